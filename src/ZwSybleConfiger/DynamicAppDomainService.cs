/*
 * Exposes the ConfigManager singleton through IDynamicAppDomainService. Create builds the manager
 * from a config path, a context and a language. Instance returns the current manager, and Release
 * passes the call to ConfigManager.Release. The class is serializable but keeps no fields:
 * GetObjectData and the serialization constructor do nothing, so a serialized copy carries no
 * state.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;

using ZwBase;
using ZwSybleContract;
using ZwXML;
using ZwXMLWin;


namespace ZwSybleConfiger {
    /// <summary />
    [Serializable]
    public class DynamicAppDomainService : System.Runtime.Serialization.ISerializable, IDynamicAppDomainService {
        /// <summary />
        public DynamicAppDomainService() {}
        /// <summary />
        protected DynamicAppDomainService(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {}

        /// <summary />
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {}

        #region IDynamicAppDomainService Members
        /// <summary>
        /// create instance of class
        /// </summary>
        /// <param name="cfgFilePath">file name</param>
        /// <param name="ctx">ctx object</param>
        /// <param name="LanguageString">current language</param>
        /// <returns></returns>
        public IConfigManager Create(string cfgFilePath, GlobalConfigerContext ctx, string LanguageString) {
            // Create will not build a second manager while ConfigManager.Instance() still returns
            // one; in that case it traces the message and then throws it as a plain Exception.
            if(ConfigManager.Instance() != null)
            {
                Trace.WriteLine("Manager is not null!");
                throw new Exception("Manager is not null!");
            }
            return ConfigManager.CreateConfigManager(cfgFilePath, ctx, LanguageString);
        }

        /// <summary>
        /// create instance of class
        /// </summary>
        /// <returns>ConfigManager object</returns>
        public IConfigManager Instance() {
            return ConfigManager.Instance();
        }

        /// <summary>
        /// release device
        /// </summary>
        public void Release() {
            ConfigManager.Release();
        }
        #endregion
    }
}
