// Stand-in for the WebDAV device plug-in of the file synchronizer. It signs in through the
// library's WebDavLoginForm and keeps the user and the password, encrypted, in the token file
// that the device's AuthorizeTokenClient item names; it talks to no server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using ZwSybleConfiger;

namespace SybleDeviceConfiger
{
	[Serializable]
	public class DeviceConfigContract : IDeviceConfigContract
	{
		private string m_tokenFile;
		private int m_lastError;

		public string DriverProvider { get { return "WebDav"; } }

		public string DeviceProvider { get { return "WebDav"; } }

		public string AssemblyGUID { get { return "6f1f5c3e-2b7d-4a53-9d61-3e0c1a7b9f42"; } }

		public string Description { get { return "WebDAV storage"; } }

		public string DeviceID { get { return "WebDav"; } }

		public char PathSeparator { get { return '/'; } }

		public string SerialNumber { get { return "WebDav-0001"; } }

		/// <summary>
		/// Writes the device info; a device without a token file gets one in the user's
		/// application data folder.
		/// </summary>
		public void ModifyConfigWithDeviceInfo(DeviceConfigService dcs)
		{
			dcs.CreateID(DeviceID);
			dcs.CreateSerialNumber(SerialNumber);
			dcs.CreateAssemblyGUID(AssemblyGUID);
			dcs.CreateDescription(Description);
			if (dcs.GetAuthorizeTokenClient() == null)
			{
				dcs.CreateAuthorizeTokenClient(Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZwSyble", "WebDav.token"));
			}
			m_tokenFile = dcs.GetAuthorizeTokenClient().Value;
		}

		public bool SetConfigInfo(string name, string value)
		{
			return false;
		}

		public bool IsAuthorizationRequired(DeviceConfigService dcs)
		{
			return !OpenTokenFile().HasToken;
		}

		/// <summary>
		/// Asks for the address, user and password; Cancel or an empty user or password fails.
		/// </summary>
		public bool RequireAuthorization(ApplicationAuthID appAut, DeviceConfigService dcs)
		{
			Dictionary<string, string> info = null;
			using (WebDavLoginForm form = new WebDavLoginForm())
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					info = form.GetUserInfo();
				}
			}
			if (info == null || string.IsNullOrEmpty(info["user"]) || string.IsNullOrEmpty(info["password"]))
			{
				m_lastError = (int)ErrorCode.eInvalidScope;
				return false;
			}

			CloudStorageDeviceAuthorizeTokenFile token = OpenTokenFile();
			token.TokenValue = info["user"];
			token.TokenSecret = info["password"];
			token.WriteTokenFile();
			m_lastError = (int)ErrorCode.eOK;
			return true;
		}

		public bool GetAuthorizedUserInfo(Dictionary<string, string> info)
		{
			CloudStorageDeviceAuthorizeTokenFile token = OpenTokenFile();
			if (!token.HasToken)
			{
				return false;
			}
			info["user"] = token.TokenValue;
			return true;
		}

		public Task<Dictionary<string, string>> GetAuthorizedUserInfoSync()
		{
			return Task.Run(() =>
			{
				Dictionary<string, string> info = new Dictionary<string, string>();
				return GetAuthorizedUserInfo(info) ? info : null;
			});
		}

		public int GetLastErrorCode()
		{
			return m_lastError;
		}

		public void ForceLogoff()
		{
			OpenTokenFile().Delete();
		}

		private CloudStorageDeviceAuthorizeTokenFile OpenTokenFile()
		{
			return new CloudStorageDeviceAuthorizeTokenFile(m_tokenFile, new SimpleStringEncryptor());
		}
	}
}
