/*
 * Hosts a WebBrowser that opens a start URL and checks each completed navigation. On reaching an
 * address that begins with the end URL, the form hands that full URL to the callback and moves to
 * about:blank. Reaching about:blank then closes the form. The constructor ends the WinINet session
 * before the first navigation, so earlier session cookies are not reused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZwSybleConfiger
{
    public class AccessTokenForm : Form
    {
        private readonly string blankUrl = "about:blank";
        private readonly int END_SESSION = 42;
        private readonly string startUrl;
        private readonly string endUrl;
        private readonly AuthCompletedCallback callback;

        private IContainer components;
        private WebBrowser webBrowser1;

        [DllImport("wininet.dll")]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        public AccessTokenForm(string title, string startUrl, string endUrl, AuthCompletedCallback callback)
        {
            InitializeComponent();
            Text = ConfigManager.Instance().GetLocalizeString(title);
            this.Icon = ConfigManager.Instance().ResManager.GetIco("syble0");
            this.startUrl = startUrl;
            this.endUrl = endUrl;
            this.callback = callback;
            // end the browser session so that session cookies are dropped
            InternetSetOption(IntPtr.Zero, END_SESSION, IntPtr.Zero, 0);
            this.webBrowser1.Navigate(startUrl);
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // This is a prefix test, so query text after the end URL still matches.
            if (this.webBrowser1.Url.AbsoluteUri.StartsWith(this.endUrl))
            {
                if (callback != null)
                {
                    callback(this.webBrowser1.Url);
                    // The move to blank happens only when a callback exists, so with a null
                    // callback the form stays open at the end URL.
                    this.webBrowser1.Navigate(blankUrl);
                }
            }
            else if (e.Url.ToString() == blankUrl)
            {
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZwSybleConfiger.AccessTokenForm));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(952, 438);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
            // 
            // AccessTokenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(952, 438);
            this.Controls.Add(this.webBrowser1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AccessTokenForm";
            this.Text = "AccessTokenForm";
            this.ResumeLayout(false);
        }
    }
}
