/*
 * Checks the device side of a manager that ManagerTest creates fresh for each test. The tests
 * choose providers, save, and read the DeviceSection back from the written file through Saved and
 * Device. They also sign in through the WebDAV dialog, driven from a timer. OnShown must be
 * registered before the call that opens the dialog, because that call blocks in the dialog's modal
 * loop until the registered action presses a button.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

using Xunit;
using ZwSybleContract;

namespace ZwSybleConfiger.Tests
{
	public class DeviceTests : ManagerTest
	{
		[Fact]
		public void ActiveProviderLoadsThePluginWhichWritesItsDeviceSection()
		{
			// Choosing a known provider is expected to fill its saved device entry with the
			// assembly name, ID, description, a non-empty serial number and an assembly GUID.
			Manager.ActiveProvider = "WebDav";
			Manager.SaveSettings();
			XElement device = Device(Saved(), "WebDav");
			Assert.Equal("WebDavDeviceConfiger.dll", (string)device.Element("AssemblyName"));
			Assert.Equal("WebDav", (string)device.Element("ID"));
			Assert.Equal("WebDAV storage", (string)device.Element("Description"));
			Assert.False(string.IsNullOrEmpty((string)device.Element("SerialNumber")));
			Assert.False(string.IsNullOrEmpty((string)device.Element("AssemblyGUID")));

			// An unknown name throws, and the message quotes the name. The provider chosen before
			// stays active.
			InvalidOperationException refused = Assert.Throws<InvalidOperationException>(() => Manager.ActiveProvider = "Nope");
			Assert.Contains("'Nope'", refused.Message);
			Assert.Equal("WebDav", Manager.ActiveProvider);

			// The empty string clears the choice. With no provider, SyncRootPath reads null and
			// IsAuthorizationRequired throws instead of answering.
			Manager.ActiveProvider = "";
			Assert.Null(Manager.ActiveProvider);
			Assert.Null(Manager.SyncRootPath);
			Assert.Throws<InvalidOperationException>(() => Manager.IsAuthorizationRequired);
		}

		[Fact]
		public void SyncRootPathAndExtensionsAreKeptInTheDeviceSection()
		{
			Manager.ActiveProvider = "LocalFolder";
			Manager.SyncRootPath = "/srv/sync";
			// Of the four entries only "txt" and ".doc" are expected to be saved. "tar.gz" and
			// "..." are dropped, while the leading dot of ".doc" is kept as typed. The first
			// argument becomes the Ignore attribute.
			Manager.SetExtensions(true, "txt;.doc;tar.gz;...");
			Manager.SaveSettings();
			XElement device = Device(Saved(), "LocalFolder");
			Assert.Equal("/srv/sync", (string)device.Element("Path"));
			Assert.Equal("True", (string)device.Element("Extension").Attribute("Ignore"));
			Assert.Equal(new[] { "txt", ".doc" }, device.Element("Extension").Elements("Name").Select(e => e.Value));

			// Recreate builds a new manager from the saved file, and the path comes back once the
			// same provider is chosen again.
			Recreate().ActiveProvider = "LocalFolder";
			Assert.Equal("/srv/sync", Manager.SyncRootPath);
			// An empty list removes the Extension element altogether rather than saving an empty
			// one.
			Manager.SetExtensions(false, "");
			Manager.SaveSettings();
			Assert.Null(Device(Saved(), "LocalFolder").Element("Extension"));
		}

		[Fact]
		public void WebDavSignsInThroughItsDialogAndKeepsTheTokenEncrypted()
		{
			Manager.ActiveProvider = "WebDav";
			Assert.True(Manager.IsAuthorizationRequired);
			// The dialog fields are filled and OK is pressed from the modal loop that
			// RequireAuthorization starts.
			OnShown<WebDavLoginForm>(form =>
			{
				Type(form, "tbWebDavAddress", "https://dav.localhost/");
				Type(form, "tbUserName", "alice");
				Type(form, "tbUserPassword", "s3cret");
				Click(form, "btnOK");
			});
			// After the dialog succeeds, the user typed there is reported through both
			// GetUserInfoField and AuthorizedUserInfo, and the error code is zero.
			Assert.True(Manager.RequireAuthorization("key", "secret"));
			Assert.False(Manager.IsAuthorizationRequired);
			Assert.Equal(0, Manager.GetLastErrorCode());
			Assert.Equal("alice", Manager.GetUserInfoField("user"));
			Assert.Equal("alice", Manager.AuthorizedUserInfo["user"]);

			// The token lives under the XDG_CONFIG_HOME folder that ManagerTest points at Dir, and
			// it must not hold the user name or password in plain text.
			string token = File.ReadAllText(Path.Combine(Dir, "ZwSyble", "WebDav.token"));
			Assert.DoesNotContain("alice", token);
			Assert.DoesNotContain("s3cret", token);

			string called = null;
			ManualResetEvent done = new ManualResetEvent(false);
			// The callback is handed over as a native function pointer, and its answer may arrive
			// on another thread, so the test waits up to five seconds on the event.
			UserInfoCallback callback = value => { called = value; done.Set(); };
			Manager.GetUserInfoFieldSync("user", Marshal.GetFunctionPointerForDelegate(callback));
			Assert.True(done.WaitOne(5000));
			// KeepAlive stops the delegate from being collected while the native pointer to it may
			// still be called.
			GC.KeepAlive(callback);
			Assert.Equal("alice", called);

			// Logging off drops the sign-in: authorization is required again and the user field
			// reads null.
			Manager.Logoff();
			Assert.True(Manager.IsAuthorizationRequired);
			Assert.Null(Manager.GetUserInfoField("user"));
		}

		[Fact]
		public void WebDavSignInFailsOnCancelOrAnEmptyPassword()
		{
			Manager.ActiveProvider = "WebDav";
			// Cancelling the dialog makes RequireAuthorization return false and leaves a non-zero
			// error code.
			OnShown<WebDavLoginForm>(form => Click(form, "btnCancel"));
			Assert.False(Manager.RequireAuthorization("key", "secret"));
			Assert.NotEqual(0, Manager.GetLastErrorCode());

			// Pressing OK with only a user name, so with an empty password, fails the same way
			// through the ApplicationAuthID overload and leaves authorization required.
			OnShown<WebDavLoginForm>(form =>
			{
				Type(form, "tbUserName", "alice");
				Click(form, "btnOK");
			});
			Assert.False(Manager.RequireAuthorization(new ApplicationAuthID("key", "secret")));
			Assert.NotEqual(0, Manager.GetLastErrorCode());
			Assert.True(Manager.IsAuthorizationRequired);
		}

		[Fact]
		public void MakeSynchronizePairWritesEachAsTheOthersDestination()
		{
			Manager.ActiveProvider = "WebDav";
			// Each provider's entry gets the other as its Destination, and the active provider is
			// left unchanged.
			Manager.MakeSynchronizePair("WebDav", "LocalFolder");
			Manager.SaveSettings();
			Assert.Equal("LocalFolder", (string)Device(Saved(), "WebDav").Element("Destination"));
			Assert.Equal("WebDav", (string)Device(Saved(), "LocalFolder").Element("Destination"));
			Assert.Equal("WebDav", Manager.ActiveProvider);

			// A second provider that is not known throws DeviceProviderNotSupportedException.
			Assert.Throws<DeviceProviderNotSupportedException>(() => Manager.MakeSynchronizePair("WebDav", "Nope"));
		}
	}
}
