using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using ZwSybleContract;
using ZwSybleCore;

namespace ZwSybleConfiger
{
	/// <summary>
	/// One storage device: its section under DeviceSection in the config document, joined to the
	/// provider's plug-in, which is loaded from the product's install folder.
	/// </summary>
	public class DeviceInstance : IDisposable
	{
		/// <summary>
		/// Each supported provider and the plug-in file that serves it.
		/// </summary>
		private static readonly Dictionary<string, string> sProviders = new Dictionary<string, string>
		{
			{ "WebDav", "WebDavDeviceConfiger.dll" },
			{ "LocalFolder", "LocalFolderDeviceConfiger.dll" }
		};

		private DeviceLifecycleObject m_device;
		private DeviceConfigService m_service;

		private DeviceInstance(DeviceLifecycleObject device, DeviceConfigService service)
		{
			m_device = device;
			m_service = service;
		}

		/// <summary>
		/// Maps each provider name to its plug-in's assembly name; the caller gets its own copy.
		/// </summary>
		public static Dictionary<string, string> AllSupportedProviders()
		{
			return new Dictionary<string, string>(sProviders);
		}

		public static bool DoesProviderSupported(string provider)
		{
			return !string.IsNullOrEmpty(provider) && sProviders.ContainsKey(provider);
		}

		/// <summary>
		/// Finds the provider's device section, or adds one with its Provider and AssemblyName
		/// items, loads the plug-in and lets it write its device info there. Null when the plug-in
		/// cannot be loaded.
		/// </summary>
		public static DeviceInstance Create(string provider)
		{
			if (!DoesProviderSupported(provider))
			{
				throw new DeviceProviderNotSupportedException(provider);
			}

			IConfigSectionProtocol rootSection = ConfigDoc.Instance().RootSection;
			IConfigSectionProtocol deviceSection = rootSection.GetSectionByName(ConfigDoc.sDeviceSection)
				?? rootSection.AddNewSection(ConfigDoc.sDeviceSection);
			IConfigSectionProtocol storage = null;
			foreach (IConfigSectionProtocol section in deviceSection.Sections)
			{
				if (provider == section.GetItemValue(ConfigDoc.sDeviceProviderItemName))
				{
					storage = section;
					break;
				}
			}
			DeviceConfigService service = new DeviceConfigService(storage ?? deviceSection.AddNewSection(ConfigDoc.sStorageDeviceSection));
			if (storage == null)
			{
				service.Create(ConfigDoc.sDeviceProviderItemName, provider);
				service.CreateAssemblyName(sProviders[provider]);
			}

			DeviceLifecycleObject device = DeviceLifecycleObject.LoadDevice(
				Path.Combine(ConfigManager.Instance().GlobalContext.ProductInstallPath, sProviders[provider]));
			if (device == null)
			{
				return null;
			}
			device.Contract.ModifyConfigWithDeviceInfo(service);
			return new DeviceInstance(device, service);
		}

		public DeviceConfigService ConfigService
		{
			get { return m_service; }
		}

		/// <summary>
		/// The device's Path item; null when it has none.
		/// </summary>
		public string SyncRootPath
		{
			get
			{
				ZwSybleCore.IConfigItemProtocol path = m_service.GetPath();
				return path == null ? null : path.Value;
			}
			set
			{
				m_service.CreatePath(value);
			}
		}

		public void SetExtensions(bool bIgnore, string exts)
		{
			m_service.SetExtensions(bIgnore, exts);
		}

		public bool IsAuthorizationRequired
		{
			get { return m_device.Contract.IsAuthorizationRequired(m_service); }
		}

		/// <summary>
		/// The plug-in reads the host's context through <see cref="DeviceConfigService.Context" />.
		/// </summary>
		public bool RequireAuthorization(ApplicationAuthID auth, GlobalConfigerContext ctx)
		{
			return m_device.Contract.RequireAuthorization(auth, m_service);
		}

		public bool GetAuthorizedUserInfo(Dictionary<string, string> info)
		{
			return m_device.Contract.GetAuthorizedUserInfo(info);
		}

		public Task<Dictionary<string, string>> GetAuthorizedUserInfoSync()
		{
			return m_device.Contract.GetAuthorizedUserInfoSync();
		}

		public int GetLastErrorCode()
		{
			return m_device.Contract.GetLastErrorCode();
		}

		public void Logoff()
		{
			m_device.Contract.ForceLogoff();
		}

		/// <summary>
		/// Unloads the plug-in; the device section stays in the document.
		/// </summary>
		public void Dispose()
		{
			m_device.Dispose();
		}
	}
}
