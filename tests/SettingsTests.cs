/*
 * Checks the settings file and the manager's lifetime. A missing file yields a default document
 * that is saved as UTF-16 with a byte-order mark and read back by Recreate. The tests also cover
 * refused creates, localized strings falling back to their key, Discard reverting unsaved changes,
 * assembly-name correction on save, and the removal of the auto-run value from the registry.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Microsoft.Win32;
using Xunit;
using ZwSybleCore;

namespace ZwSybleConfiger.Tests
{
	public class SettingsTests : ManagerTest
	{
		[Fact]
		public void MissingFileGivesTheDefaultDocumentWhichIsSavedAsUtf16AndReadBack()
		{
			// Each test has a fresh Dir, so no file exists before the first save.
			Assert.False(File.Exists(ConfigFile));
			Manager.IsSybleEnabled = true;
			Manager.SaveSettings();

			byte[] bytes = File.ReadAllBytes(ConfigFile);
			// FF FE is the UTF-16 little-endian byte-order mark, and it agrees with the utf-16
			// declaration.
			Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes.Take(2));
			Assert.Contains("encoding=\"utf-16\"", Encoding.Unicode.GetString(bytes));
			Assert.Equal(new[] { "GlobalSection", "DeviceSection", "Application" }, Saved().Elements().Select(e => e.Name.LocalName));
			Assert.Equal("FileSynchronizer", Saved().Name);
			Assert.Equal("15", (string)Saved().Element("GlobalSection").Element("Pulse"));

			// Recreate reads the saved file, so the enabled flag must come back.
			Assert.True(Recreate().IsSybleEnabled);
		}

		[Fact]
		public void CreateRefusesASecondManagerAndAnUnknownLanguage()
		{
			// While one manager exists, a second Create throws. Release empties Instance. A
			// language name that cannot be parsed throws ApplicationException, and after another
			// Release a plain Create becomes the instance.
			Assert.ThrowsAny<Exception>(() => Create());
			Service.Release();
			Assert.Null(Service.Instance());
			Assert.Throws<ApplicationException>(() => Create("xx-bad-!"));
			Service.Release();
			Assert.Same(Create(), Service.Instance());
		}

		[Fact]
		public void LocalizedStringsFallBackToTheirName()
		{
			Assert.Equal("Browse for Folder", Manager.GetLocalizeString("CloudBrowserTitle"));
			// An unknown key comes back unchanged.
			Assert.Equal("NoSuchString", Manager.GetLocalizeString("NoSuchString"));
		}

		[Fact]
		public void ApplicationSettingsSurviveSavingAndDiscardDropsAChange()
		{
			Assert.Equal(new[] { "WebDav", "LocalFolder" }, Manager.Providers);
			Assert.False(Manager.IsSybleEnabled);
			Assert.False(Manager.SyncCustomSettings);

			Manager.SyncCustomSettings = true;
			Manager.SaveSettings();
			Assert.True(Recreate().SyncCustomSettings);

			Manager.IsSybleEnabled = true;
			// Discard reverts the unsaved enabled flag but keeps the custom-settings flag saved
			// before it.
			Manager.DiscardSettings();
			Assert.False(Manager.IsSybleEnabled);
			Assert.True(Manager.SyncCustomSettings);
		}

		[Fact]
		public void SaveCorrectsTheAssemblyNameOfAKnownProvider()
		{
			// An entry with a wrong assembly name is written straight into the ConfigDoc
			// singleton. Saving must replace that name with the provider's own DLL name.
			IConfigSectionProtocol device = ConfigDoc.Instance().RootSection.GetSectionByName("DeviceSection").AddNewSection("StorageDevice");
			device.AddNewItem("Provider", null, null, "WebDav");
			device.AddNewItem("AssemblyName", null, null, "Old.dll");
			Manager.SaveSettings();
			Assert.Equal("WebDavDeviceConfiger.dll", (string)Device(Saved(), "WebDav").Element("AssemblyName"));
		}

		[Fact]
		public void SweepAutoRunRemovesOnlyTheSynchronizer()
		{
			const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
			using (RegistryKey run = Registry.CurrentUser.CreateSubKey(runKey))
			{
				run.SetValue("ZwSyble.exe", "/opt/zwsyble/ZwSyble.exe");
				run.SetValue("zwsyble-test-other", "other");
			}
			// Only the "ZwSyble.exe" value may go. The test then deletes its own value, because
			// the registry outlives Dir.
			Manager.SweepAutoRun();
			using (RegistryKey run = Registry.CurrentUser.OpenSubKey(runKey, true))
			{
				Assert.DoesNotContain("ZwSyble.exe", run.GetValueNames());
				Assert.Equal("other", run.GetValue("zwsyble-test-other"));
				run.DeleteValue("zwsyble-test-other");
			}
		}
	}
}
