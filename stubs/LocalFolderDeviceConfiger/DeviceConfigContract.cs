// Stand-in for the local folder device plug-in of the file synchronizer: a folder on this
// machine, which needs no sign-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using ZwSybleConfiger;

namespace SybleDeviceConfiger
{
	[Serializable]
	public class DeviceConfigContract : IDeviceConfigContract
	{
		public string DriverProvider { get { return "LocalFolder"; } }

		public string DeviceProvider { get { return "LocalFolder"; } }

		public string AssemblyGUID { get { return "0b8e4d2a-7c19-4f36-a5e2-91d4c6b3f870"; } }

		public string Description { get { return "Local folder"; } }

		public string DeviceID { get { return "LocalFolder"; } }

		public char PathSeparator { get { return Path.DirectorySeparatorChar; } }

		public string SerialNumber { get { return "LocalFolder-0001"; } }

		public void ModifyConfigWithDeviceInfo(DeviceConfigService dcs)
		{
			dcs.CreateID(DeviceID);
			dcs.CreateSerialNumber(SerialNumber);
			dcs.CreateAssemblyGUID(AssemblyGUID);
			dcs.CreateDescription(Description);
		}

		public bool SetConfigInfo(string name, string value)
		{
			return false;
		}

		public bool IsAuthorizationRequired(DeviceConfigService dcs)
		{
			return false;
		}

		public bool RequireAuthorization(ApplicationAuthID appAut, DeviceConfigService dcs)
		{
			return true;
		}

		/// <summary>
		/// The user is the one running the program.
		/// </summary>
		public bool GetAuthorizedUserInfo(Dictionary<string, string> info)
		{
			info["user"] = Environment.UserName;
			return true;
		}

		public Task<Dictionary<string, string>> GetAuthorizedUserInfoSync()
		{
			Dictionary<string, string> info = new Dictionary<string, string>();
			GetAuthorizedUserInfo(info);
			return Task.FromResult(info);
		}

		public int GetLastErrorCode()
		{
			return (int)ErrorCode.eOK;
		}

		public void ForceLogoff()
		{
		}
	}
}
