using System;
using System.Collections.Generic;

using ZwSybleConfiger;

namespace ZwSybleContract
{
	/// <summary>
	/// Receives one field of the signed-in user's info.
	/// </summary>
	public delegate void UserInfoCallback(string value);

	/// <summary>
	/// What the host tells the settings library about the product; copied into the library
	/// through <see cref="SerializableParam" />.
	/// </summary>
	[Serializable]
	public class GlobalConfigerContext
	{
		/// <param name="serializableParam">the product's install folder</param>
		public GlobalConfigerContext(string serializableParam)
		{
			ProductInstallPath = serializableParam;
		}

		public string SerializableParam
		{
			get { return ProductInstallPath; }
		}

		/// <summary>
		/// The folder that holds the device plug-ins.
		/// </summary>
		public string ProductInstallPath { get; set; }
	}

	/// <summary>
	/// Creates and releases the one settings manager of an app domain.
	/// </summary>
	public interface IDynamicAppDomainService
	{
		IConfigManager Create(string cfgFilePath, GlobalConfigerContext ctx, string LanguageString);

		IConfigManager Instance();

		void Release();
	}

	/// <summary>
	/// The settings manager as the host sees it.
	/// </summary>
	public interface IConfigManager : IDisposable
	{
		GlobalConfigerContext GlobalContext { get; }

		void SetExtensions(bool bIgnore, string exts);

		string SyncRootPath { get; set; }

		string GetLocalizeString(string resName);

		IList<string> Providers { get; }

		bool IsSybleEnabled { get; set; }

		bool SyncCustomSettings { get; set; }

		string ActiveProvider { get; set; }

		bool IsAuthorizationRequired { get; }

		Dictionary<string, string> AuthorizedUserInfo { get; }

		void GetUserInfoFieldSync(string fieldName, IntPtr callback);

		void SweepAutoRun();

		string GetUserInfoField(string fieldName);

		bool RequireAuthorization(string pub, string priv);

		bool RequireAuthorization(ApplicationAuthID auth);

		void MakeSynchronizePair(string provider1Org, string provider2Org);

		bool ValidateSettings();

		void SaveSettings();

		void DiscardSettings();

		int GetLastErrorCode();

		void Logoff();

		string ShowCloudFolderBrowser(int parentWnd, string rootPath, string rootName);
	}
}
