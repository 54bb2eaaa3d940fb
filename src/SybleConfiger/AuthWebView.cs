/*
 * Shows a caption, a URL and a window rectangle through the native ShowWebUI export of ZwWebUILib
 * and returns its boolean result; any exception from the call becomes a trace line and a false
 * return.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SybleConfiger
{
    public class AuthWebView
    {
        /// <summary>
        /// CharSet.Unicode sends the strings as UTF-16, and the result is marshaled as a one-byte
        /// boolean.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ZwWebUILib", SetLastError = false, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        private static extern bool ShowWebUI(string sCaption, string sUrl, int x, int y, int width, int height, StringBuilder sRedirectUrl);

        public static bool ShowAuthDialog(string sCaption, string sUrl, int x, int y, int width, int height, StringBuilder sRedirectUrl)
        {
            bool ret = false;
            try
            {
                ret = ShowWebUI(sCaption, sUrl, x, y, width, height, sRedirectUrl);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return ret;
        }
    }
}
