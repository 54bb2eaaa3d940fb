/*
 * Keeps one process-wide settings manager over the shared ConfigDoc. CreateConfigManager builds it
 * once, loading the config file and a resource manager for the given culture; Instance returns it
 * until Release disposes it and releases ConfigDoc. Settings live in an "Application" section that
 * GetAppSection creates on demand, with default items and a rebuilt Providers list. Setting
 * ActiveProvider creates a DeviceInstance for that provider. Authorization, user info, extensions,
 * sync root and error codes are then forwarded to that device, and each fails or returns a default
 * when none is active.
 */
using ZwSybleContract;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Globalization;

using Microsoft.Win32;

using IOPath = System.IO.Path;

using System.IO;

namespace ZwSybleConfiger
{
	public class ConfigManager : IDisposable, IConfigManager
	{


		/// <summary>
		/// Names of sections and items in the config document. sProviderName is the name given to
		/// every item in the Providers section; the item's value holds the provider key.
		/// </summary>
		public static readonly string sAppSectionName = "Application";
		public static readonly string sProviderSecName = "Providers";
		public static readonly string sProviderName = "PRV";
		public static readonly string sEnableName = "Enabled";
		public static readonly string sSyncCustomSettingName = "SyncCustomSetting";
		/// <summary>
		/// The single instance used by CreateConfigManager, Instance and Release. It is null before
		/// creation and after Release.
		/// </summary>
		private static ConfigManager sConfigMgr = null;
		/// <summary>
		/// Provider key as resolved by GetLocalizeString, or null when no device is active; the
		/// ActiveProvider setter keeps it in step with m_activeDev.
		/// </summary>
		private string m_activeProvider;
		private DeviceInstance m_activeDev;
		private GlobalConfigerContext m_globalCtx;
		public ZwSybleResManager.Manager ResManager;

		/// <summary>
		/// Returns the existing instance when there is one, so the arguments count only on the
		/// first call after start-up or after Release.
		/// </summary>
		public static ConfigManager CreateConfigManager(string cfgFile , GlobalConfigerContext ctx , string LanguageString)
		{
			if (sConfigMgr != null)
			{
				return sConfigMgr;
			}
			sConfigMgr = new ConfigManager(cfgFile, ctx , LanguageString);
			return sConfigMgr;
		}

		public GlobalConfigerContext GlobalContext
		{
			get
			{
                return m_globalCtx;
			}
		}

		public void SetExtensions(bool bIgnore,string exts)
		{
			if (m_activeDev == null)
			{
				return;
			}
			m_activeDev.SetExtensions(bIgnore,exts);
		}

		public string SyncRootPath
		{
			get
			{
				if (m_activeDev == null)
				{
					return null;
				}
				return m_activeDev.SyncRootPath;
			}
			set
			{
				if (m_activeDev == null)
				{
					throw new InvalidOperationException("there is no active device");
				}
				m_activeDev.SyncRootPath = value;
			}
		}

		public static ConfigManager Instance()
		{
			return sConfigMgr;
		}

		/// <summary>
		/// Disposes the instance, which disposes its active device, then releases the shared
		/// ConfigDoc, so the next CreateConfigManager runs the constructor again.
		/// </summary>
		public static void Release()
		{
			if (sConfigMgr != null)
			{
				sConfigMgr.Dispose();
			}
			sConfigMgr = null;
			ConfigDoc.Release();
		}

		/// <summary>
		/// Falls back to the resource name itself when the lookup returns null or empty or throws;
		/// for example, a name with no resource entry comes back unchanged.
		/// </summary>
		public string GetLocalizeString(string resName)
		{
            try
            {
                string localeString = this.ResManager.GetString(resName);
                return string.IsNullOrEmpty(localeString) ? resName : localeString;
            }
            catch (Exception)
            {
                return resName;
            }
		}

		/// <summary>
		/// Copies GlobalSection/ProductInstallPath into the context. A missing section or an empty
		/// value leaves the context's path as it was copied from ctx.
		/// </summary>
		private void SetInstallPath()
		{
			var rootSec = ConfigDoc.Instance().RootSection;
			if (rootSec == null) return;
			var globalSec = rootSec.GetSectionByName("GlobalSection");
			if (globalSec == null) return;
			var instPath = globalSec.GetItemValue("ProductInstallPath");
			if (string.IsNullOrEmpty(instPath)) return;
			this.GlobalContext.ProductInstallPath = instPath;
		}
		/// <summary>
		/// Order matters: ConfigDoc must exist before SetInstallPath reads its root section.
		/// Culture and resource failures are rethrown as ApplicationException naming the language
		/// or culture.
		/// </summary>
		protected ConfigManager(string cfgFile, GlobalConfigerContext ctx , string LanguageString)
		{
			if (ctx == null)
			{
				throw new ArgumentNullException("global config context");
			}
			// Builds a new context from ctx.SerializableParam, so SetInstallPath writes
			// ProductInstallPath on this object, not on ctx.
			m_globalCtx = new GlobalConfigerContext(
						ctx.SerializableParam);
			if (string.IsNullOrEmpty(cfgFile))
			{
				throw new ArgumentNullException();
			}
			ConfigDoc.CreateConfiger(cfgFile);
			this.SetInstallPath();

			System.Globalization.CultureInfo ci = null;
            try
            {
                ci = new System.Globalization.CultureInfo(LanguageString);
            }
            catch (System.Exception)
            {
                throw new System.ApplicationException(string.Format("Unsupported language \"{0}\"", LanguageString));
            }

            try
            {
                this.ResManager = ZwSybleResManager.Manager.LoadResource(ci);
            }
            catch (Exception)
            {
                throw new System.ApplicationException(
                    string.Format("Fail to load resource manager with culture \"{0}\"", ci.Name));
            }

		}

		/// <summary>
		/// Clears the section, then adds one item per non-empty key from
		/// DeviceInstance.AllSupportedProviders, so the stored list is rebuilt from the supported
		/// providers on each call.
		/// </summary>
		protected void BuildSupportedProviderSection(ZwSybleCore.IConfigSectionProtocol provSec)
		{
			if (provSec == null) return;
			provSec.RemoveAll();
			var providers = DeviceInstance.AllSupportedProviders().Keys;
			if (providers == null) return;
            foreach (var provider in providers)
            {
                if (string.IsNullOrEmpty(provider)) continue;
                if (provSec.GetItemByName(provider) != null) continue;

                provSec.AddNewItem(
                    sProviderName, null, null, provider);
            }
		}
		/// <summary>
		/// Creates missing pieces as it goes: the Application section, plus Enabled and
		/// SyncCustomSetting items defaulting to "False". It throws LogicalException when the
		/// document has no root, and returns null only if a new section cannot be added. The
		/// Providers section is rebuilt only once CreateConfigManager has stored the instance, so
		/// calls made while the constructor runs leave it alone.
		/// </summary>
		protected ZwSybleCore.IConfigSectionProtocol GetAppSection()
		{
			var rootSec = ConfigDoc.Instance().RootSection;
			if (rootSec == null)
			{
				throw new ZwBase.LogicalException(this.GetType().FullName, "GetAppSection",
								"null syble setting root");
			}

			ZwSybleCore.IConfigSectionProtocol appSec = rootSec.GetSectionByName(sAppSectionName);
			if (appSec == null)
			{
				appSec = rootSec.AddNewSection(sAppSectionName);
				if (appSec == null) return null;
			}

			if (ConfigManager.Instance() != null) //config manager initialized
			{
				var provSec = appSec.GetSectionByName(sProviderSecName);
				if (provSec == null)
				{
					provSec = appSec.AddNewSection(sProviderSecName);
				}

				this.BuildSupportedProviderSection(provSec);
			}

			if (appSec.GetItemByName(sEnableName) == null)
			{
				appSec.AddNewItem(sEnableName, null, null, false.ToString());
			}
			if (appSec.GetItemByName(sSyncCustomSettingName) == null)
			{
				appSec.AddNewItem(sSyncCustomSettingName, null, null, false.ToString());
			}

			return appSec;
		}
		/// <summary>
		/// Goes through GetAppSection, so each read rebuilds the Providers section before listing
		/// it. Every stored key is passed through GetLocalizeString, so callers see display names
		/// where resources define them.
		/// </summary>
		public IList<string> Providers
		{
			get
			{
				var provSec = this.GetAppSection().GetSectionByName(sProviderSecName);
				if (provSec == null) return null;
				string[] provs = new string[provSec.ItemCount];
				int i = 0;
                foreach (var prov in provSec.Items)
                {
                    if (prov == null) continue;
                    if (string.IsNullOrEmpty(prov.Value)) continue;
                    provs[i++] = GetLocalizeString(prov.Value);
                }

				return provs;
			}
		}

        public bool IsSybleEnabled
        {
            get
            {
                var syblEnable = this.GetAppSection().GetItemByName(sEnableName);
                if (syblEnable == null) return false;
                return syblEnable.BoolValue;
            }
            // Adds the item when it is missing instead of failing, storing value.ToString(), e.g.
            // "True".
            set
            {
                var syblEnable = this.GetAppSection().GetItemByName(sEnableName);
                if (syblEnable == null)
                {
                    this.GetAppSection().AddNewItem(sEnableName, null, null, value.ToString());
                    return;
                }
                syblEnable.BoolValue = value;
            }
        }

		public bool SyncCustomSettings
		{
			get
			{
				var syncset = this.GetAppSection().GetItemByName(sSyncCustomSettingName);
				if (syncset == null) return false;
				return syncset.BoolValue;
			}
			set
			{
				var syncset = this.GetAppSection().GetItemByName(sSyncCustomSettingName);
				if (syncset == null)
				{
					this.GetAppSection().AddNewItem(
						sSyncCustomSettingName, null, null, value.ToString());
					return;
				}
				syncset.BoolValue = value;
			}
		}

		public string ActiveProvider
		{
			get
			{
				return this.m_activeProvider;
			}
			// A null or empty value disposes the current device and clears both fields. Otherwise
			// the value is resolved with GetLocalizeString and rejected if unsupported. A new
			// device is created only when the key differs from the current one ignoring case, so
			// setting "ABC" while "abc" is active keeps the same device.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					m_activeProvider = null;
					if (m_activeDev != null)
					{
						m_activeDev.Dispose();
					}
					m_activeDev = null;
					return;
				}
				string provider = GetLocalizeString(value);
				if (!DeviceInstance.DoesProviderSupported(provider))
				{
					throw new InvalidOperationException(
						string.Format("provider '{0}' doesn't supported",
						provider));
				}

				if (string.IsNullOrEmpty(m_activeProvider) ||
                    !m_activeProvider.Equals(provider, System.StringComparison.CurrentCultureIgnoreCase))
				{
					m_activeProvider = provider;
					if (this.m_activeDev != null)
					{
						this.m_activeDev.Dispose();
					}
					// Create may return null; the check below then throws while m_activeProvider
					// already holds the new key.
					m_activeDev = DeviceInstance.Create(m_activeProvider);
				}

				if (m_activeDev == null)
				{
					throw new InvalidOperationException(
						string.Format("there is no device instance for provider '{0}'",
						m_activeProvider));
				}
			}
		}
		/// <summary>
		/// Throws when no provider is active, so AuthorizedUserInfo, GetUserInfoField and
		/// GetUserInfoFieldSync with a non-empty name throw as well.
		/// </summary>
		public bool IsAuthorizationRequired
		{
			get
			{
				if (m_activeDev == null)
				{
					throw new InvalidOperationException("no provider was specified");
				}
				return m_activeDev.IsAuthorizationRequired;
			}
		}

		/// <summary>
		/// Returns null while authorization is still required or when the device reports a failed
		/// fetch. Otherwise it returns a new dictionary filled by the device.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> AuthorizedUserInfo
		{
			get
			{
				if (IsAuthorizationRequired)
				{
					return null;
				}
				System.Collections.Generic.Dictionary<string, string> userInfo
					= new System.Collections.Generic.Dictionary<string, string>();
				bool fetchSuc = this.m_activeDev.GetAuthorizedUserInfo(userInfo);
				if (!fetchSuc)
				{
					return null;
				}

				return userInfo;
			}
		}

		/// <summary>
		/// Turns the native function pointer into a UserInfoCallback and returns at once. The
		/// callback runs later in the continuation, and only when the fetched info contains
		/// fieldName.
		/// </summary>
		public void GetUserInfoFieldSync(string fieldName, IntPtr callback){
			if(string.IsNullOrEmpty(fieldName)){
				return;
			}
			if(IsAuthorizationRequired){
				return;
			}
			UserInfoCallback f = (UserInfoCallback)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(callback, typeof(UserInfoCallback));
			m_activeDev.GetAuthorizedUserInfoSync().ContinueWith(task => {
				if(task.Exception != null){
					throw task.Exception;
				}
				if(task.Result != null && task.Result.ContainsKey(fieldName)
				   && f != null)
				{
					f.Invoke(task.Result[fieldName]);
				}
			});
		}

		/// <summary>
		/// Removes the "ZwSyble.exe" value from the current user's Run key, the per-user autostart
		/// list in Windows. A missing key or value is ignored, and any other error is swallowed.
		/// </summary>
		public void SweepAutoRun(){
			try
			{
                string name = "ZwSyble.exe";

                var key = Registry.CurrentUser.OpenSubKey(
                        "Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (key == null) return;
                key.DeleteValue(name,false);
				key.Close();
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Returns null for an empty name, for unavailable user info, or for a field that is not
		/// present.
		/// </summary>
		public string GetUserInfoField(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				return null;
			}
			System.Collections.Generic.Dictionary<string, string> userInfo = AuthorizedUserInfo;
			if (userInfo == null)
			{
				return null;
			}
			if (userInfo.ContainsKey(fieldName))
			{
				return userInfo[fieldName];
			}
			return null;
		}
		public bool RequireAuthorization(string pub, string priv)
		{
            return this.RequireAuthorization(new ApplicationAuthID(pub, priv));
		}
		/// <summary>
		/// Returns false when no device is active; a device exception is written to Trace and also
		/// gives false.
		/// </summary>
		public bool RequireAuthorization(ApplicationAuthID auth)
		{
			if (m_activeDev == null)
			{
				return false;
			}

			bool ret = false;
			try
			{
				ret = this.m_activeDev.RequireAuthorization(auth, this.m_globalCtx);
			}
			catch (System.Exception ex)
			{
				Trace.WriteLine(ex);
			}

			return ret;
		}

		/// <summary>
		/// Records each provider as the other's destination. The active device is reused when its
		/// key matches exactly. Any other provider gets a temporary DeviceInstance, which the
		/// finally block disposes even if CreateDestination throws; the active device stays open.
		/// Unsupported names raise DeviceProviderNotSupportedException before any device is
		/// created.
		/// </summary>
		public void MakeSynchronizePair(string provider1Org, string provider2Org)
		{
			if (string.IsNullOrEmpty(provider1Org) ||
                string.IsNullOrEmpty(provider2Org))
			{
				return;
			}
            string provider1 = GetLocalizeString(provider1Org);
            string provider2 = GetLocalizeString(provider2Org);

            if (!DeviceInstance.DoesProviderSupported(provider1))
            {
                throw new DeviceProviderNotSupportedException(provider1);
            }

            if (!DeviceInstance.DoesProviderSupported(provider2))
            {
                throw new DeviceProviderNotSupportedException(provider2);
            }


			string activeProvider = this.ActiveProvider;
            DeviceInstance device1 = null;
            DeviceInstance device2 = null;

            if (activeProvider != provider1)
            {
                device1 = DeviceInstance.Create(provider1);
            }
            else
            {
                device1 = this.m_activeDev;
            }


            if (activeProvider != provider2)
            {
                device2 = DeviceInstance.Create(provider2);
            }
            else
            {
                device2 = this.m_activeDev;
            }

            try
            {
                device1.ConfigService.CreateDestination(provider2);
                device2.ConfigService.CreateDestination(provider1);
            }
            finally
            {
                if (activeProvider != provider1)
                {
                    device1.Dispose();
                }

                if (activeProvider != provider2)
                {
                    device2.Dispose();
                }
            }
            
		}

		public bool ValidateSettings()
		{
			return true;
		}

		public void SaveSettings()
		{
			ConfigDoc.Instance().FlushConfigFile();
		}

		public void DiscardSettings()
		{
			ConfigDoc.Instance().DiscardChanges();
		}
		public int GetLastErrorCode()
		{
			if (this.m_activeDev == null)
			{
				return 0;
			}
			return this.m_activeDev.GetLastErrorCode();
		}

		public void Logoff()
		{
			this.m_activeDev.Logoff();
		}

        /// <summary>
        /// Initializes the browser only if it reports not yet initialized. It returns the chosen
        /// path on OK; any other result, or any exception, gives an empty string.
        /// </summary>
        public string ShowCloudFolderBrowser(int parentWnd , string rootPath, string rootName)
        {
            try
            {
                using (CloudFolderBrowser browser = new CloudFolderBrowser())
                {
                    if (!browser.IsInitialized)
                    {
                        browser.Initialize(rootPath, rootName);
                    }
                    if (System.Windows.Forms.DialogResult.OK == browser.ShowDialog())
                    {
                        return browser.SelectPath;
                    }
                    return string.Empty;
                }
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposes the active device and clears both provider fields; the shared instance and
        /// ConfigDoc are left for Release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_activeDev != null)
                {
                    this.m_activeDev.Dispose();
                }
                this.m_activeDev = null;
                this.m_activeProvider = null;
            }
        }
    }
}
