using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using ZwSybleCore;
using ZwSybleContract;
using ZwXML;
using ZwXMLWin;
using System.Reflection;

namespace ZwSybleConfiger {
    /// <summary>
    /// A collection of related <see cref="IConfigSectionProtocol" /> loaded from the config file.
    /// </summary>
    public class ConfigDoc : IDisposable {
        /// <summary>
        /// The logical root of the document
        /// </summary>
        private ConfigSection m_rootSection;

        /// <summary>
        /// Creates the configer.
        /// </summary>
        /// <param name="configFileName">Name of the config file.</param>
        /// <returns></returns>
        public static ConfigDoc CreateConfiger(string configFileName) {
            // There is one document per process. Later calls return the existing instance and
            // ignore configFileName; use ReloadConfiger to switch files.
            if (sConfiger == null) {
                sConfiger = new ConfigDoc(configFileName);
            }
            return sConfiger;
        }

        /// <summary>
        /// Releases the configer.
        /// </summary>
        public static void Release() {
            // After this, Instance() returns null until CreateConfiger runs again.
            if (sConfiger != null) {
                sConfiger.Dispose();
            }

            sConfiger = null;
        }

        /// <summary>
        /// Reloads the configer.
        /// </summary>
        /// <param name="configFileName">Name of the config file.</param>
        /// <returns></returns>
        public static ConfigDoc ReloadConfiger(string configFileName) {
            // Disposes the current document first, so unsaved changes are lost.
            Release();
            return CreateConfiger(configFileName);
        }

        /// <summary>
        /// Instances this instance.
        /// </summary>
        /// <returns></returns>
        public static ConfigDoc Instance() {
            return sConfiger;
        }

        #region Config document
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigDoc" /> class.
        /// </summary>
        /// <param name="configFileName">Name of the config file.</param>
        protected ConfigDoc(string configFileName) {
            // The name is stored before loading so that DiscardChanges and FlushConfigFile use the
            // same path.
            m_cfgFileName = configFileName;
            LoadConfig(configFileName);
        }

        /// <summary>
        /// Gets the root section.
        /// </summary>
        /// <value>The root section.</value>
        public IConfigSectionProtocol RootSection {
            get { return m_rootSection; }
        }

        /// <summary>
        /// Loads the config.
        /// </summary>
        /// <param name="configFileName">Name of the config file.</param>
        protected void LoadConfig(string configFileName) {
            m_doc = new ZwXML.Document(new ZwXMLWin.ValidatorFactory());
            // A missing file or an empty name yields an in-memory default document. Nothing is
            // written until FlushConfigFile.
            if (!string.IsNullOrEmpty(configFileName) && File.Exists(configFileName)) {
                ZwXMLWin.XMLFileDeserializer xmlDeserializer = new ZwXMLWin.XMLFileDeserializer(configFileName);
                try {
                    m_doc.Deserialize(xmlDeserializer);
                }
                finally {
                    xmlDeserializer.Close();
                }
            }
            else {
                if (!SetupEmptyConfigDocument()) {
                    throw new Exception("Fail to load config file.");
                }
            }

            if (m_doc.Root != null) {
                m_rootSection = new ConfigSection(null, m_doc.Root);
            }
        }

        /// <summary>
        /// Discards the changes.
        /// </summary>
        public void DiscardChanges() {
            if (m_doc != null) {
                m_doc.Dispose();
            }
            m_doc = null;

            // Reloads from disk. Sections taken from RootSection before this call belong to the
            // disposed document, so fetch RootSection again afterwards.
            LoadConfig(m_cfgFileName);
        }

        /// <summary>
        /// Check and modify relationship between AssemblyName and Provider
        /// </summary>
        private void CheckAssemblyName() {
            // Reads through Instance(), so it checks the singleton's document. This matches only
            // when FlushConfigFile is called on the singleton.
            IConfigSectionProtocol rootSection = Instance().RootSection;
            if (rootSection == null) {
                return;
            }

            IConfigSectionProtocol deviceSection = rootSection.GetSectionByName(sDeviceSection);
            if (deviceSection == null) {
                return;
            }

            // Maps each supported provider name to the assembly name it must use. Entries with
            // unknown or empty providers are left as they are.
            Dictionary<string, String> providerList = DeviceInstance.AllSupportedProviders();

            foreach (IConfigSectionProtocol item in deviceSection.Sections) {
                if (item == null) {
                    continue;
                }

                string providername = item.GetItemByName(sDeviceProviderItemName).Value;
                if (string.IsNullOrEmpty(providername)
                    || !providerList.ContainsKey(providername)) {
                    continue;
                }

                string correctname = providerList[providername];
                DeviceConfigService device = new DeviceConfigService(item);
                // Compared case-insensitively, so the entry is rewritten only when the name really
                // differs.
                if (!device.GetAssemblyName().Value.Equals(correctname, StringComparison.CurrentCultureIgnoreCase)) {
                    device.CreateAssemblyName(correctname);
                }
            }
        }

        /// <summary>
        /// Flushes the config file.
        /// </summary>
        public void FlushConfigFile() {
            if (m_doc == null) {
                return;
            }

            // Corrects assembly names just before writing, so the saved file carries the expected
            // assembly for each known provider.
            CheckAssemblyName();

            // Encoding.Unicode writes UTF-16 little-endian, matching the encoding set on new
            // documents.
            using (ZwXMLWin.XMLFileSerializer xmlSerializer = new ZwXMLWin.XMLFileSerializer(Encoding.Unicode, m_cfgFileName)) {
                m_doc.Serialize(xmlSerializer);
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Setups the empty config document.
        /// </summary>
        /// <returns></returns>
        protected bool SetupEmptyConfigDocument() {
            if (m_doc == null) {
                m_doc = new Document(new ValidatorFactory());
            }

            m_doc.Encoding = UnicodeEncoding.Unicode;

            // Element names here must match the ones read elsewhere. DeviceSection is looked up by
            // sDeviceSection in CheckAssemblyName, and it starts empty.
            Element root = m_doc.AddElement("FileSynchronizer", null, null, null, null);
            Element global = m_doc.AddElement("GlobalSection", null, null, null, root);

            m_doc.AddElement("Pulse", null, null, sDefaultPulse.ToString(), global);
            m_doc.AddElement("OnDeviceConnect", null, null, true.ToString(), global);
            m_doc.AddElement("KeepFileHistory", null, null, false.ToString(), global);
            m_doc.AddElement("Compress", null, null, false.ToString(), global);
            m_doc.AddElement("Aware", null, null, AwareLevel.kNever.ToString(), global);
            // 256 * 1024 * 1024 = 268,435,456 bytes and 6 * 1024 * 1024 = 6,291,456 bytes. These
            // are int fields, so a value above 2047 MiB would overflow.
            m_doc.AddElement("MaxSingleFileSize", null, null, sMaxSingleFileSize.ToString(), global);
            m_doc.AddElement("MaxMemoryLimit", null, null, sMaxMemoryUsage.ToString(), global);
            m_doc.AddElement("MaxConcurrency", null, null, sMaxConcurrency.ToString(), global);
            // Trailing backslashes are trimmed; an executable in "C:\" gives "C:".
            string installPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd(new char[] { '\\' });
            m_doc.AddElement("ProductInstallPath", null, null, installPath, global);
            m_doc.AddElement("DeviceSection", null, null, null, root);

            return true;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged
        /// resources.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Cleared so the root section no longer points into the disposed document.
                m_rootSection = null;
                if (m_doc != null) {
                    m_doc.Dispose();
                }
                m_doc = null;
            }
        }

        /// <summary>
        /// Static instance
        /// </summary>
        private static ConfigDoc sConfiger = null;
        /// <summary>
        /// Config file name
        /// </summary>
        private string m_cfgFileName;
        /// <summary>
        /// XML document
        /// </summary>
        private Document m_doc;
        /// <summary>
        /// default sync interval
        /// </summary>
        public static readonly int sDefaultPulse = 15;   //minitus
        /// <summary>
        /// max memory to be use
        /// </summary>
        public static readonly int sMaxMemoryUsage = 6 * 1024 * 1024;    //Byte
        /// <summary>
        /// max concurrency
        /// </summary>
        public static readonly int sMaxConcurrency = 6;
        /// <summary>
        /// max file size to usr
        /// </summary>
        public static readonly int sMaxSingleFileSize = 256 * 1024 * 1024;    //Byte
        /// <summary>
        /// device section
        /// </summary>
        internal static readonly string sDeviceSection = "DeviceSection";
        /// <summary>
        /// the item name of provider
        /// </summary>
        internal static readonly string sDeviceProviderItemName = "Provider";
        /// <summary>
        /// storeage device section
        /// </summary>
        internal static readonly string sStorageDeviceSection = "StorageDevice";
    }
}
