/*
 * Stand-in for the user32.dll function that part 007 (CalleFen.Platform.WinForms) calls on the paths
 * that run here: SendMessage, with which a choose box sets the text rectangle of its edit field
 * (EM_SETRECT) when it is resized. The windows of Mono's WinForms are not user32 windows, so no handle
 * names a window of this library: like Windows for a handle that is no window, the call delivers
 * nothing, fails with ERROR_INVALID_WINDOW_HANDLE and returns 0.
 */
#include "win32.h"

#define ERROR_INVALID_WINDOW_HANDLE 1400

EXPORT intptr_t SendMessageW(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
	(void)hWnd;
	(void)msg;
	(void)wParam;
	(void)lParam;
	errno = ERROR_INVALID_WINDOW_HANDLE;
	return 0;
}
