/* Stand-in for Windows' wininet.dll, built as libwininet.so: InternetSetOption, which
   AccessTokenForm calls to end the browser session. The stand-in browser engine keeps no
   session, so there is nothing to end and the call succeeds. */
int InternetSetOption(void *hInternet, int dwOption, void *lpBuffer, int dwBufferLength)
{
	return 1;
}
