/*
 * A dialog that collects a WebDAV address, a user name and a password. The constructor replaces
 * the designer's texts with localized strings and sets the icon, both taken from the ConfigManager
 * singleton.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZwSybleResManager;

namespace ZwSybleConfiger
{
	public partial class WebDavLoginForm : Form
	{
		public WebDavLoginForm()
		{
			InitializeComponent();

			Text = ConfigManager.Instance().GetLocalizeString("WebDavFormTitle");
			Icon = ConfigManager.Instance().ResManager.GetIco("syble0");

			lbWebDavAddress.Text = ConfigManager.Instance().GetLocalizeString("WebDavFormAddress");
			lbUserName.Text = ConfigManager.Instance().GetLocalizeString("WebDavFormUserName");
			labelUserPassword.Text = ConfigManager.Instance().GetLocalizeString("WebDavFormUserPassword");
			
			btnOK.Text = ConfigManager.Instance().GetLocalizeString("WebDavFormButtonOK");
			btnCancel.Text = ConfigManager.Instance().GetLocalizeString("WebDavFormButtonCancel");
		}

		public Dictionary<string, string> GetUserInfo()
		{
			// The keys are "address", "user" and "password", and each text is returned as typed,
			// with no trimming or checks.
			return new Dictionary<string, string> { { "address", tbWebDavAddress.Text }, { "user", tbUserName.Text }, { "password", tbUserPassword.Text } };
		}
	}
}
