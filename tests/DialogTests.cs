/*
 * Drives the folder browser through Manager.ShowCloudFolderBrowser, builds the WebDAV login form
 * directly, and checks the token form against a small local HTTP server. Work inside a dialog is
 * scheduled with OnShown or a local timer before the blocking call. The helpers find controls by
 * name and flatten the tree into a depth-first list. They start new-folder label edits, send keys
 * through the protected OnKeyDown, and list the folders on disk as sorted relative paths so the
 * tree and the disk can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using SybleConfiger;
using Xunit;

namespace ZwSybleConfiger.Tests
{
	public class DialogTests : ManagerTest
	{
		/// <summary>
		/// A root folder with the subfolders a, b/c and the hidden .h.
		/// </summary>
		private string MakeRoot()
		{
			// The root sits under Dir, so ManagerTest.Dispose deletes it with everything the
			// dialogs create.
			string root = Path.Combine(Dir, "root");
			Directory.CreateDirectory(Path.Combine(root, "a"));
			Directory.CreateDirectory(Path.Combine(root, "b", "c"));
			Directory.CreateDirectory(Path.Combine(root, ".h"));
			return root;
		}

		private static TreeView Tree(Form browser)
		{
			return (TreeView)browser.Controls["tvBrowser"];
		}

		private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			// Each node comes before its children. For the test root this yields Root, a, b, c.
			return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Nodes(node.Nodes)));
		}

		/// <summary>
		/// Presses New Folder under the node shown as parent and types name into the label.
		/// </summary>
		private static void NewFolder(Form browser, string parent, string name)
		{
			TreeView tree = Tree(browser);
			// The parent is selected first because the new folder is added under the selected
			// node. First throws when no node carries that label.
			tree.SelectedNode = Nodes(tree.Nodes).First(node => node.Text == parent);
			Click(browser, "btnNewFolder");
			// While a label is being edited, the tree hosts a TextBox. EndEdit with false commits
			// the edit instead of cancelling it.
			tree.Controls.OfType<TextBox>().First().Text = name;
			tree.SelectedNode.EndEdit(false);
		}

		private static void Press(Control control, Keys key)
		{
			// OnKeyDown is protected, so reflection calls it directly with the key, without
			// needing focus or a real key message.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });
		}

		private static string[] Folders(string root)
		{
			// Substring drops the root and one separator, so root/b/c becomes "b/c". Ordinal
			// sorting puts ".h" before "a".
			return Directory.GetDirectories(root, "*", SearchOption.AllDirectories).Select(dir => dir.Substring(root.Length + 1)).OrderBy(dir => dir, StringComparer.Ordinal).ToArray();
		}

		[Fact]
		public void FolderBrowserListsCreatesAndReturnsTheChosenFolder()
		{
			string root = MakeRoot();
			string[] listed = null;
			OnShown<CloudFolderBrowser>(browser =>
			{
				// The listed labels leave out the hidden ".h" folder.
				listed = Nodes(Tree(browser).Nodes).Select(node => node.Text).OrderBy(text => text, StringComparer.Ordinal).ToArray();
				NewFolder(browser, "a", "n");
				Click(browser, "btnOK");
			});
			// The test expects the new folder "n" to be the one returned after OK. Backslashes are
			// turned into slashes before the full path is compared.
			string chosen = Manager.ShowCloudFolderBrowser(0, root, "Root");
			Assert.Equal(new[] { "Root", "a", "b", "c" }, listed);
			Assert.True(Directory.Exists(Path.Combine(root, "a", "n")));
			Assert.Equal(Path.Combine(root, "a", "n"), chosen.Replace('\\', '/'));

			// A root written with backslashes, as a network share is, keeps its leading one.
			OnShown<CloudFolderBrowser>(browser =>
			{
				NewFolder(browser, "Root", "m");
				Click(browser, "btnCancel");
			});
			// The folder made before Cancel is expected to remain, so Cancel does not undo a
			// creation.
			Manager.ShowCloudFolderBrowser(0, root.Replace('/', '\\'), "Root");
			Assert.True(Directory.Exists(Path.Combine(root, "m")));
		}

		[Fact]
		public void NewFolderRefusesATakenOrIllegalNameWithAWarning()
		{
			string root = MakeRoot();
			// The answering timer is started before any dialog, so each warning box is closed with
			// OK and its text is kept in order.
			List<string> warnings = AnswerMessageBoxes(DialogResult.OK);
			string[] taken = null;
			// "a" already exists, while ".." and "x/y" are illegal. Each attempt is refused, and
			// the dialog is cancelled and returns "".
			foreach (string name in new[] { "a", "..", "x/y" })
			{
				OnShown<CloudFolderBrowser>(browser =>
				{
					NewFolder(browser, "Root", name);
					if (name == "a")
					{
						taken = Nodes(Tree(browser).Nodes).Where(node => node.Name.EndsWith("a")).Select(node => node.Text).ToArray();
					}
					Click(browser, "btnCancel");
				});
				Assert.Equal("", Manager.ShowCloudFolderBrowser(0, root, "Root"));
			}
			// The refused node takes neither the name nor the path of the folder "a".
			Assert.Equal(new[] { "a" }, taken);
			string illegal = Manager.GetLocalizeString("CloudBrowserErrorIllegalPath");
			// The expected order is one folder-exists warning followed by two illegal-path
			// warnings.
			Assert.Equal(new[] { Manager.GetLocalizeString("CloudBrowserErrorFolderExists"), illegal, illegal }, warnings);
			// The folders on disk are exactly the ones MakeRoot created, so no refused name
			// reached the disk.
			Assert.Equal(new[] { ".h", "a", "b", "b/c" }, Folders(root));
		}

		[Fact]
		public void CancelAndEscapeReturnNothing()
		{
			string root = MakeRoot();
			OnShown<CloudFolderBrowser>(browser => Click(browser, "btnCancel"));
			Assert.Equal("", Manager.ShowCloudFolderBrowser(0, root, "Root"));
			// Escape on the tree is expected to close the dialog just as Cancel does.
			OnShown<CloudFolderBrowser>(browser => Press(Tree(browser), Keys.Escape));
			Assert.Equal("", Manager.ShowCloudFolderBrowser(0, root, "Root"));
		}

		[Fact]
		public void DeleteKeyRemovesTheFolderOnceConfirmed()
		{
			string root = MakeRoot();
			List<string> prompts = AnswerMessageBoxes(DialogResult.OK);
			OnShown<CloudFolderBrowser>(browser =>
			{
				TreeView tree = Tree(browser);
				// The root itself is not deleted.
				tree.SelectedNode = tree.Nodes[0];
				// Only one prompt is expected for the two presses, so Delete on the root asks
				// nothing.
				Press(tree, Keys.Delete);
				tree.SelectedNode = Nodes(tree.Nodes).First(node => node.Text == "b");
				// Once the prompt is answered OK, "b" is removed together with its subfolder "c".
				Press(tree, Keys.Delete);
				Click(browser, "btnCancel");
			});
			Manager.ShowCloudFolderBrowser(0, root, "Root");
			Assert.Equal(new[] { Manager.GetLocalizeString("CloudBrowserDeletePrompt") }, prompts);
			Assert.Equal(new[] { ".h", "a" }, Folders(root));
		}

		[Fact]
		public void MissingRootReturnsNothing()
		{
			// No OnShown action is registered, so the call is expected to return "" without
			// waiting on a dialog.
			Assert.Equal("", Manager.ShowCloudFolderBrowser(0, Path.Combine(Dir, "missing"), "Root"));
		}

		[Fact]
		public void CaptionsSetBeforeInitializeAreShown()
		{
			// Captions given through the properties before Initialize must survive it, and the New
			// Folder button keeps its English text.
			using (CloudFolderBrowser browser = new CloudFolderBrowser { TitleText = "Pick", OkText = "Use" })
			{
				browser.Initialize(MakeRoot(), "Root");
				Assert.Equal("Pick", browser.Text);
				Assert.Equal("Use", browser.Controls["btnOK"].Text);
				Assert.Equal("New Folder", browser.Controls["btnNewFolder"].Text);
			}
		}

		[Fact]
		public void WebDavLoginFormIsLocalizedAndReturnsWhatWasTyped()
		{
			// Built directly, the form shows English captions. GetUserInfo returns the three
			// fields under the keys address, user and password.
			using (WebDavLoginForm form = new WebDavLoginForm())
			{
				Assert.Equal("WebDAV Sign-in", form.Text);
				Assert.Equal("User name", form.Controls["lbUserName"].Text);
				Type(form, "tbWebDavAddress", "https://dav.localhost/");
				Type(form, "tbUserName", "alice");
				Type(form, "tbUserPassword", "s3cret");
				Dictionary<string, string> info = form.GetUserInfo();
				Assert.Equal("https://dav.localhost/", info["address"]);
				Assert.Equal("alice", info["user"]);
				Assert.Equal("s3cret", info["password"]);
			}
		}

		/// <summary>
		/// Serves /start as a redirect to /done?code=42 and every other page as a plain page.
		/// </summary>
		private sealed class SignInServer : IDisposable
		{
			private readonly HttpListener m_listener = new HttpListener();

			public SignInServer()
			{
				// Port 0 makes the system pick a free port. The probe is stopped so HttpListener
				// can bind the same port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				m_listener.Prefixes.Add(Root);
				m_listener.Start();
				// Requests are served one at a time. Only /start gets a redirect, and every other
				// path gets an empty response.
				Task.Run(() =>
				{
					while (m_listener.IsListening)
					{
						HttpListenerContext context = m_listener.GetContext();
						if (context.Request.Url.AbsolutePath == "/start")
						{
							context.Response.Redirect(Root + "done?code=42");
						}
						context.Response.Close();
					}
				});
			}

			public string Root { get; private set; }

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		/// <summary>
		/// Shows the form until it closes itself or, after the timeout, is closed here; true when
		/// it closed itself.
		/// </summary>
		private static bool ClosesItself(Form form, int timeout)
		{
			bool timedOut = false;
			// This WinForms timer ticks on the UI thread inside the ShowDialog loop, so it can
			// close the form.
			using (Timer timer = new Timer { Interval = timeout })
			{
				timer.Tick += delegate
				{
					timedOut = true;
					form.Close();
				};
				timer.Start();
				form.ShowDialog();
			}
			// The result is true only when the form closed before the first tick.
			return !timedOut;
		}

		[Fact]
		public void AccessTokenFormHandsTheRedirectToTheCallbackAndCloses()
		{
			using (SignInServer server = new SignInServer())
			{
				List<Uri> results = new List<Uri>();
				// The callback is expected to receive the whole redirect address, query included,
				// once the page reaches the "done" prefix.
				AccessTokenForm form = new AccessTokenForm("Sign in", server.Root + "start", server.Root + "done", results.Add);
				Assert.True(ClosesItself(form, 10000));
				Assert.Equal(new[] { new Uri(server.Root + "done?code=42") }, results);
			}
		}

		[Fact]
		public void AccessTokenFormStaysOpenWithoutTheRedirect()
		{
			using (SignInServer server = new SignInServer())
			{
				List<Uri> results = new List<Uri>();
				AccessTokenForm form = new AccessTokenForm("Sign in", server.Root + "other", server.Root + "done", results.Add);
				// Since /other never redirects to "done", the form is expected to stay open for
				// the two seconds, and the callback is never called.
				Assert.False(ClosesItself(form, 2000));
				Assert.Empty(results);
			}
		}

		[Fact]
		public void AuthDialogFillsTheRedirectUrl()
		{
			// The buffer has room for 512 characters, and the test expects it to hold the address
			// that was passed in, unchanged.
			StringBuilder redirect = new StringBuilder(512);
			Assert.True(AuthWebView.ShowAuthDialog("Sign in", "https://login.localhost/authorize?state=7", 0, 0, 640, 480, redirect));
			Assert.Equal("https://login.localhost/authorize?state=7", redirect.ToString());
		}
	}
}
