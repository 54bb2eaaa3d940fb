/*
 * Wraps one device's config section and reads or writes its named items, such as ID, Path,
 * Destination and SyncDelete, through paired Get and Create methods. Get returns null for a
 * missing item. Create adds the item if needed and then overwrites its value, so repeated calls do
 * not add a second item. File extensions go in a child "Extension" section, with an Ignore entry
 * and one "Name" item per extension. SetExtensions writes them and GetExtensions joins them back.
 */
using System;

using System.Text;

namespace ZwSybleConfiger
{
	public class DeviceConfigService
	{
		public DeviceConfigService(ZwSybleCore.IConfigSectionProtocol  csp)
		{
			this.m_csp = csp;
		}

		public ZwSybleContract.GlobalConfigerContext Context
		{
			get
			{
				// Needs a created ConfigManager, since Instance returns null before
				// CreateConfigManager and after Release.
				return ConfigManager.Instance().GlobalContext;
			}
		}

		public ZwSybleCore.IConfigSectionProtocol ConfigSection
		{
			get{return this.m_csp;}
		}
		public ZwSybleCore.IConfigItemProtocol Get(string name)
		{
			return this.m_csp.GetItemByName(name);
		}
		/// <summary>
		/// Callers pass bool values as bool.ToString(), so they are stored as "True" or "False".
		/// </summary>
		public ZwSybleCore.IConfigItemProtocol Create(string name , string value)
		{
			var cip = this.m_csp.GetItemByName(name);
			if (cip == null)
			{
				cip = this.m_csp.AddNewItem(name);
			}
			cip.Value = value;
			return cip;
		}
		/// <summary>
		/// Reads and renames the wrapped section itself, not an item inside it.
		/// </summary>
		public string DeviceName
		{
			get
			{
				return this.m_csp.Name;
			}
			set
			{
				this.m_csp.Name = value;
			}
		}
		/// <summary>
		/// Reuses an existing Extension section or else adds one, then sets its Ignore entry
		/// through the section's indexer.
		/// </summary>
		public ZwSybleCore.IConfigSectionProtocol CreateExtensionSection(bool bIgnore)
		{
			var csp = this.m_csp.GetSectionByName("Extension");
			if (csp == null)
			{
				csp = this.m_csp.AddNewSection("Extension");
			}
			csp["Ignore"] = bIgnore.ToString();
			return csp;
		}

		public void DeleteExtensionSection()
		{
			this.m_csp.RemoveSection(GetExtensionSection());
		}

		/// <summary>
		/// Joins non-empty item values with ';'. For example, items ".txt" and "doc" give
		/// ".txt;doc". A missing or empty section gives an empty string.
		/// </summary>
		public string GetExtensions()
		{
			var extSec = GetExtensionSection();
			if (extSec == null || extSec.ItemCount <= 0)
			{
				return string.Empty;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (var each in extSec.Items)
			{
				if (each == null || string.IsNullOrEmpty(each.Value))
				{
					continue;
				}
				sb.Append(each.Value + @";");
			}
			
			var exts = sb.ToString();
			// Trim(';') drops the separator appended after the last value.
			if (string.IsNullOrEmpty(exts)) return exts;
			return exts.Trim(';');
		}
		/// <summary>
		/// A null or empty list deletes the whole Extension section. Otherwise the list is split on
		/// ';' and each entry is checked with its outer dots trimmed. Entries that still contain a
		/// dot, or were only dots, are skipped; the rest are stored as given. For example,
		/// ".txt;tar.gz;..;doc" stores ".txt" and "doc".
		/// </summary>
		public void SetExtensions(bool bIgnore, string exts)
		{
			if (string.IsNullOrEmpty(exts))
			{
				DeleteExtensionSection();
				return;
			}
			var extSec = CreateExtensionSection(bIgnore);
			extSec.RemoveAll();
			
			string[] splitexts = exts.Trim(';').Split(';');
			string checker = null;
			foreach(var f in splitexts)
			{
                if (string.IsNullOrEmpty(f)) continue;
                checker = f.Trim('.');
                if (checker.Contains(@".")) continue;
				if (string.IsNullOrEmpty(checker)) continue;
				// Every extension item shares the name "Name", so only their values tell them
				// apart.
				var item = extSec.AddNewItem("Name");

				if (item != null)
				{
					item.Value = f;
				}
			}
		}

		public ZwSybleCore.IConfigSectionProtocol GetExtensionSection()
		{
			return this.m_csp.GetSectionByName("Extension");
		}
		public ZwSybleCore.IConfigItemProtocol CreateID(string id)
		{
			return Create("ID", id);
		}

		public ZwSybleCore.IConfigItemProtocol GetID()
		{
			return Get("ID");
		}

		public ZwSybleCore.IConfigItemProtocol CreateSerialNumber(string serialNumb)
		{
			return this.Create("SerialNumber", serialNumb);
		}

		public ZwSybleCore.IConfigItemProtocol GetSerialNumber()
		{
			return this.Get("SerialNumber");
		}


		public ZwSybleCore.IConfigItemProtocol GetAssemblyName()
		{
			return this.Get("AssemblyName");
		}

		public ZwSybleCore.IConfigItemProtocol CreateAssemblyName(string assmblyName)
		{
			return this.Create("AssemblyName", assmblyName);
		}
		public ZwSybleCore.IConfigItemProtocol GetAssemblyGUID()
		{
			return this.Get("AssemblyGUID");
		}

		public ZwSybleCore.IConfigItemProtocol CreateAssemblyGUID(string guid)
		{
			return this.Create("AssemblyGUID", guid);
		}
		public ZwSybleCore.IConfigItemProtocol GetDescription()
		{
			return this.Get("Description");
		}

		public ZwSybleCore.IConfigItemProtocol CreateDescription(string desc)
		{
			return this.Create("Description", desc);
		}
		public ZwSybleCore.IConfigItemProtocol GetDestination()
		{
			return this.Get("Destination");
		}
		public ZwSybleCore.IConfigItemProtocol CreateDestination(string dest)
		{
			return this.Create("Destination", dest);
		}
		public ZwSybleCore.IConfigItemProtocol GetPath()
		{
			return this.Get("Path");
		}
		public ZwSybleCore.IConfigItemProtocol CreatePath(string path)
		{
			return Create("Path" , path);
		}
		public ZwSybleCore.IConfigItemProtocol GetSyncDelete()
		{
			return this.Get("SyncDelete");
		}
		public ZwSybleCore.IConfigItemProtocol CreateSyncDelete(bool bSyncDel)
		{
			return this.Create("SyncDelete", bSyncDel.ToString());
		}
		public ZwSybleCore.IConfigItemProtocol GetReverseSync()
		{
			return this.Get("ReverseSync");
		}
		public ZwSybleCore.IConfigItemProtocol CreateReverseSync(bool bReverse)
		{
			return this.Create("ReverseSync", bReverse.ToString());
		}
		public ZwSybleCore.IConfigItemProtocol GetAuthorizeTokenHost()
		{
			return this.Get("AuthorizeTokenHost");
		}
		public ZwSybleCore.IConfigItemProtocol CreateAuthorizeTokenHost(string hostTokenPath)
		{
			return this.Create("AuthorizeTokenHost", hostTokenPath);
		}
		public ZwSybleCore.IConfigItemProtocol GetAuthorizeTokenClient()
		{
			return this.Get("AuthorizeTokenClient");
		}
		public ZwSybleCore.IConfigItemProtocol CreateAuthorizeTokenClient(string clientTokenPath)
		{
			return this.Create("AuthorizeTokenClient", clientTokenPath);
		}

		public ZwSybleCore.IConfigItemProtocol GetTopDirectoryOnly()
		{
			return this.Get("TopDirectoryOnly");
		}

		public ZwSybleCore.IConfigItemProtocol CreateTopDirectoryOnly(bool bTopDirectoryOnly)
		{
			return this.Create("TopDirectoryOnly", bTopDirectoryOnly.ToString());
		}
		public void ValidateSetting()
		{
		}

		private ZwSybleCore.IConfigSectionProtocol m_csp;
	}
}
