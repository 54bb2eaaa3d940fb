using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

using Xunit;
using ZwSybleConfiger;
using ZwSybleContract;

// ConfigManager and ConfigDoc are process singletons and Mono's Forms want one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZwSybleConfiger.Tests
{
	/// <summary>
	/// Each test gets its own folder, config file and token folder, and a manager created as
	/// the host creates it, released when the test ends.
	/// </summary>
	public abstract class ManagerTest : IDisposable
	{
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "zwsyble-" + Guid.NewGuid().ToString("N"));
		protected readonly IDynamicAppDomainService Service = new DynamicAppDomainService();
		protected IConfigManager Manager;
		private readonly List<Timer> m_timers = new List<Timer>();

		protected ManagerTest()
		{
			Directory.CreateDirectory(Dir);
			// The WebDav stand-in keeps its token under the application data folder.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
			Manager = Create();
		}

		protected string ConfigFile
		{
			get { return Path.Combine(Dir, "config.xml"); }
		}

		protected IConfigManager Create(string language = "en-US")
		{
			return Service.Create(ConfigFile, new GlobalConfigerContext(AppDomain.CurrentDomain.BaseDirectory), language);
		}

		protected IConfigManager Recreate()
		{
			Service.Release();
			return Manager = Create();
		}

		protected XElement Saved()
		{
			return XDocument.Load(ConfigFile).Root;
		}

		protected static XElement Device(XElement root, string provider)
		{
			return root.Element("DeviceSection").Elements().Single(d => (string)d.Element("Provider") == provider);
		}

		/// <summary>
		/// Runs act once on the first visible form of type T, from the modal loop that shows it.
		/// </summary>
		protected void OnShown<T>(Action<T> act) where T : Form
		{
			Timer timer = StartTimer();
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form != null)
				{
					timer.Stop();
					act(form);
				}
			};
		}

		/// <summary>
		/// Answers every message box until the test ends and collects their texts.
		/// </summary>
		protected List<string> AnswerMessageBoxes(DialogResult answer)
		{
			List<string> texts = new List<string>();
			Timer timer = StartTimer();
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.DialogResult == DialogResult.None && f.GetType().Name == "MessageBoxForm").ToList())
				{
					texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
					box.DialogResult = answer;
				}
			};
			return texts;
		}

		protected static void Click(Form form, string button)
		{
			((Button)form.Controls[button]).PerformClick();
		}

		protected static void Type(Form form, string textBox, string text)
		{
			form.Controls[textBox].Text = text;
		}

		private Timer StartTimer()
		{
			Timer timer = new Timer { Interval = 50 };
			m_timers.Add(timer);
			timer.Start();
			return timer;
		}

		public void Dispose()
		{
			m_timers.ForEach(timer => timer.Dispose());
			Service.Release();
			Directory.Delete(Dir, true);
		}
	}
}
