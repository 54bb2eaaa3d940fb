/*
 * Loads a device plug-in assembly into its own AppDomain and creates its
 * SybleDeviceConfiger.DeviceConfigContract object there as an IDeviceConfigContract. Loaded
 * plug-ins are cached in a static dictionary keyed by lowercased path, so LoadDevice for the same
 * file returns the same object. Dispose removes the cache entry and unloads the domain, which
 * drops the contract for everyone holding that cached object.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Security.Policy;


using ZwSybleContract;
using System.Security.Cryptography;


namespace ZwSybleConfiger
{
    internal class DeviceLifecycleObject : IDisposable
    {
		protected DeviceLifecycleObject(string assemblyLocation,
										AppDomain appDomain,
										IDeviceConfigContract contract)
		{
			this.m_assemblyLocation = assemblyLocation;
			this.m_appDomain = appDomain;
			this.m_contract = contract;
		}

		/// <summary>
		/// The cache dictionary is created on first use.
		/// </summary>
		protected static Dictionary<string, DeviceLifecycleObject> GetRefCounter()
		{
			if (sDeviceDllRefCounter == null)
			{
				sDeviceDllRefCounter = new Dictionary<string, DeviceLifecycleObject>();
			}
			return sDeviceDllRefCounter;
		}
		public IDeviceConfigContract Contract
		{
			get
			{
				return m_contract;
			}
		}

		public string AssemblyLocation
		{
			get
			{
				return this.m_assemblyLocation;
			}
		}
		/// <summary>
		/// Returns null for an empty path, a missing file (the exception thrown there is caught
		/// below), a type that is not an IDeviceConfigContract, or any load error.
		/// </summary>
		public static DeviceLifecycleObject LoadDevice(string devLocation)
		{
			AppDomain newDomain = null;
			try
			{
				if (string.IsNullOrEmpty(devLocation))
				{
					return null;
				}
				// Lowercasing makes the cache key case-insensitive, matching Windows paths
				// differing only in case. The file itself is found by the path as given.
				string devKey = devLocation.ToLower(System.Globalization.CultureInfo.CurrentCulture);
				if (GetRefCounter().ContainsKey(devKey))
				{
					return GetRefCounter()[devKey];
				}

				if (!File.Exists(devLocation))
				{
					Trace.WriteLine("Devlocation not exists!");
					throw new Exception("Devlocation not exists");
				}
				
				var appName = Path.GetFileNameWithoutExtension(devLocation);
				// The new domain gets the current domain's evidence and is named after the file;
				// for example, "C:\Dev\Box.dll" gives "Box".
				System.Security.Policy.Evidence newEvidence = AppDomain.CurrentDomain.Evidence;

                newDomain = AppDomain.CreateDomain(appName, newEvidence);
				IDeviceConfigContract contract = newDomain.CreateInstanceFromAndUnwrap(
					devLocation, sDeviceContractName)
					as IDeviceConfigContract;
				if (contract == null)
				{
					AppDomain.Unload(newDomain);
					return null;
				}
				// The lowercased key becomes AssemblyLocation, which Dispose uses to find the
				// cache entry.
				DeviceLifecycleObject newDLO = new DeviceLifecycleObject(
					devKey, newDomain, contract);

				GetRefCounter().Add(devKey, newDLO);
				return newDLO;
			}
			catch (Exception)
			{
				// A domain made before the failure is unloaded with the plug-in it holds.
				if (newDomain != null)
				{
					AppDomain.Unload(newDomain);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Clears the contract and domain fields before unloading, so a later Dispose sees a null
		/// domain and only clears fields.
		/// </summary>
		protected void UnloadDevice()
		{
			if (this.m_appDomain == null)
			{
				Trace.WriteLine("null appdomain!");
				throw new Exception("null appdomain!");
			}

			this.m_contract = null;

			AppDomain domain = this.m_appDomain;

			this.m_appDomain = null;

			AppDomain.Unload(domain);
			
			GC.Collect();
		}


		#region dispose pattern

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// The object must still be in the cache, or an exception is thrown. Its entry is removed
		/// before unloading, so a later LoadDevice loads the file again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.m_appDomain == null)
				{
					this.m_contract = null;
					this.m_assemblyLocation = null;
					return;
				}

				if (!GetRefCounter().ContainsKey(this.m_assemblyLocation))
				{
					Trace.WriteLine("Device has no assembly location!");
					throw new Exception("Device has no assembly location");
				}
				GetRefCounter().Remove(this.m_assemblyLocation);

				UnloadDevice();

				this.m_assemblyLocation = null;
			}
		}
		#endregion dispose pattern


		private static Dictionary<string, DeviceLifecycleObject> sDeviceDllRefCounter = null;
		private AppDomain m_appDomain;
		private IDeviceConfigContract m_contract = null;
		private string m_assemblyLocation = null;

		/// <summary>
		/// Full type name created inside each plug-in assembly.
		/// </summary>
		private static string sDeviceContractName = "SybleDeviceConfiger.DeviceConfigContract";
    }
}
