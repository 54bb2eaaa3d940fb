/*
 * Runs one settings session from the command line: it creates the manager for the config file,
 * selects the provider, signs in when the device asks for it, lets the user pick a sync folder
 * under the root and saves the document. Release in the finally block runs on every return after
 * the manager is created, including a failed sign-in.
 */
using System;
using System.IO;

using ZwSybleConfiger;
using ZwSybleContract;

namespace ConfigHost
{
	/// <summary>
	/// An example host: it does the host's part with the settings library, through
	/// IConfigManager only.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: ConfigHost.exe CONFIG_FILE PROVIDER ROOT_FOLDER");
				return 2;
			}
			IDynamicAppDomainService service = new DynamicAppDomainService();
			// The program's own base folder becomes ProductInstallPath, the folder DeviceInstance
			// loads the provider plug-ins from.
			IConfigManager manager = service.Create(Path.GetFullPath(args[0]),
				new GlobalConfigerContext(AppDomain.CurrentDomain.BaseDirectory), "en-US");
			try
			{
				Console.WriteLine("Providers: " + string.Join(", ", manager.Providers));
				manager.ActiveProvider = args[1];
				// Sign-in is attempted only when the active provider says it is needed.
				if (manager.IsAuthorizationRequired && !manager.RequireAuthorization("ConfigHost", string.Empty))
				{
					Console.Error.WriteLine("Sign-in failed, error " + manager.GetLastErrorCode());
					return 1;
				}
				Console.WriteLine("User: " + manager.GetUserInfoField("user"));

				string root = Path.GetFullPath(args[2]);
				string folder = manager.ShowCloudFolderBrowser(0, root, Path.GetFileName(root));
				// An empty result leaves the current sync folder as it was.
				if (folder.Length > 0)
				{
					manager.SyncRootPath = folder;
				}
				Console.WriteLine("Sync folder: " + manager.SyncRootPath);
				manager.SaveSettings();
				Console.WriteLine("Saved " + args[0]);
				return 0;
			}
			finally
			{
				service.Release();
			}
		}
	}
}
