// Stand-in for the WebKit browser engine that Mono's System.Windows.Forms.WebBrowser loads as
// the assembly mono-webkit when MONO_BROWSER_ENGINE=webkit. It renders nothing: it fetches each
// page over HTTP, follows redirects, and reports each navigation from the message loop.
using System;
using System.Net;
using System.Windows.Forms;

using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	public class WebBrowser : IWebBrowser
	{
		private readonly Navigation m_navigation;
		private Control m_control;

		public WebBrowser()
		{
			m_navigation = new Navigation(this);
		}

		/// <summary>
		/// Keeps the control whose window hosts the browser: its message loop runs navigations.
		/// </summary>
		public bool Load(IntPtr handle, int width, int height)
		{
			m_control = Control.FromHandle(handle);
			return m_control != null;
		}

		public void Shutdown() { }
		public void FocusIn(FocusOption focus) { }
		public void FocusOut() { }
		public void Activate() { }
		public void Deactivate() { }
		public void Resize(int width, int height) { }
		public void Render(byte[] content) { }
		public void Render(string html) { }
		public void Render(string html, string uri, string contentType) { }
		public void ExecuteScript(string script) { }

		public bool Initialized { get { return true; } }
		public IWindow Window { get { return null; } }
		public IDocument Document { get { return null; } }
		public bool Offline { get; set; }
		public INavigation Navigation { get { return m_navigation; } }

		public event NodeEventHandler KeyDown;
		public event NodeEventHandler KeyPress;
		public event NodeEventHandler KeyUp;
		public event NodeEventHandler MouseClick;
		public event NodeEventHandler MouseDoubleClick;
		public event NodeEventHandler MouseDown;
		public event NodeEventHandler MouseEnter;
		public event NodeEventHandler MouseLeave;
		public event NodeEventHandler MouseMove;
		public event NodeEventHandler MouseUp;
		public event EventHandler Focus;
		public event CreateNewWindowEventHandler CreateNewWindow;
		public event AlertEventHandler Alert;
		public event LoadStartedEventHandler LoadStarted;
		public event LoadCommitedEventHandler LoadCommited;
		public event ProgressChangedEventHandler ProgressChanged;
		public event LoadFinishedEventHandler LoadFinished;
		public event StatusChangedEventHandler StatusChanged;
		public event SecurityChangedEventHandler SecurityChanged;
		public event ContextMenuEventHandler ContextMenuShown;
		public event NavigationRequestedEventHandler NavigationRequested;

		/// <summary>
		/// Posts the navigation to the message loop; a redirect posts a navigation of its own.
		/// </summary>
		internal void Navigate(string url)
		{
			m_control.BeginInvoke((MethodInvoker)delegate
			{
				string location = Open(url);
				if (location != null)
				{
					Navigate(location);
				}
			});
		}

		/// <summary>
		/// Raises LoadStarted, fetches the page and raises LoadCommited. Returns the absolute
		/// target of a 3xx answer with a Location header; null when there is none or a handler
		/// cancels.
		/// </summary>
		private string Open(string url)
		{
			LoadStartedEventArgs started = new LoadStartedEventArgs(url, string.Empty);
			if (LoadStarted != null)
			{
				LoadStarted(this, started);
			}
			if (started.Cancel)
			{
				return null;
			}
			string location = Fetch(url);
			if (LoadCommited != null)
			{
				LoadCommited(this, new LoadCommitedEventArgs(url));
			}
			return location;
		}

		/// <summary>
		/// The absolute redirect target of an HTTP page, or null.
		/// </summary>
		private static string Fetch(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return null;
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.AllowAutoRedirect = false;
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					int status = (int)response.StatusCode;
					string location = response.Headers[HttpResponseHeader.Location];
					return status >= 300 && status < 400 && location != null ? new Uri(uri, location).AbsoluteUri : null;
				}
			}
			catch (WebException)
			{
				// An error page is still a page: the navigation is committed without a redirect.
				return null;
			}
		}
	}

	/// <summary>
	/// Go returns at once; the page is loaded from the message loop.
	/// </summary>
	internal class Navigation : INavigation
	{
		private readonly WebBrowser m_browser;

		public Navigation(WebBrowser browser)
		{
			m_browser = browser;
		}

		public bool CanGoBack { get { return false; } }
		public bool CanGoForward { get { return false; } }
		public int HistoryCount { get { return 0; } }
		public bool Back() { return false; }
		public bool Forward() { return false; }
		public void Home() { }
		public void Reload() { }
		public void Reload(ReloadOption option) { }
		public void Stop() { }
		public void Go(int index) { }
		public void Go(int index, bool relative) { }

		public void Go(string url)
		{
			m_browser.Navigate(url);
		}

		public void Go(string url, LoadFlags flags)
		{
			m_browser.Navigate(url);
		}
	}
}
