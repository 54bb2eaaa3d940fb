/*
 * Declares what a device configuration provider must supply: identity strings, a path separator
 * and a serial number. It also has hooks that take a DeviceConfigService to adjust configuration
 * and to check and request authorization, plus queries for the authorized user and the last error.
 * ErrorCode names three numeric codes, where zero means OK.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZwSybleConfiger
{
	public delegate void AuthCompletedCallback(Uri result);

	public enum ErrorCode
	{
		eOK = 0,
		eInvalidScope = 1,
		eNoNetWork = 2
	};

	public interface IDeviceConfigContract
	{
		string DriverProvider { get; }

		string DeviceProvider { get; }

		string AssemblyGUID { get; }

		string Description { get; }

		string DeviceID { get; }

		char PathSeparator { get; }

		string SerialNumber { get; }

		void ModifyConfigWithDeviceInfo(DeviceConfigService dcs);

		bool SetConfigInfo(string name, string value);

		bool IsAuthorizationRequired(DeviceConfigService dcs);

		bool RequireAuthorization(ApplicationAuthID appAut, DeviceConfigService dcs);

		bool GetAuthorizedUserInfo(Dictionary<string, string> info);

		/// <summary>
		/// Unlike GetAuthorizedUserInfo, which fills a dictionary from the caller and returns a
		/// bool, this returns a new dictionary through a Task.
		/// </summary>
		System.Threading.Tasks.Task<Dictionary<string, string>> GetAuthorizedUserInfoSync();

		int GetLastErrorCode();

		void ForceLogoff();
	}
}
