using ZwBase;

namespace ZwSybleConfiger
{
    /// <summary>
    /// throw when client call GetDevicerAssemblyName to get the assemblyName by the provider name
    /// but the input provider is illegal that NOT included in provider list
    /// </summary>
    public class DeviceProviderNotSupportedException : ZwException
    {
        /// <summary>
        /// Initializes a new instance of the DeviceProviderNotSupportedException class.
        /// </summary>
        /// <param name="provider"></param>
        public DeviceProviderNotSupportedException(string provider)
            : base("", "", string.Format("'{0}' is not a supported provider name", provider), FaultLevel.DefaultLevel)
        {
        }
    }
}
