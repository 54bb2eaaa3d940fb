/* Stand-in for the native sign-in dialog library ZwWebUILib, built as libZwWebUILib.so. It is
   no browser: it shows no window and loads no page, so the dialog ends at once on the URL it
   was given, which it copies into the caller's redirect buffer. Strings are UTF-16. */
#include <stdint.h>

unsigned char ShowWebUI(const uint16_t *caption, const uint16_t *url, int x, int y, int width, int height, uint16_t *redirectUrl)
{
	int i = 0;
	if (url == 0 || redirectUrl == 0)
		return 0;
	for (; url[i] != 0; i++)
		redirectUrl[i] = url[i];
	redirectUrl[i] = 0;
	return 1;
}
