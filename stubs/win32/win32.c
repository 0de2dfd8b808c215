/*
 * Stand-in for the Windows host (user32/gdi32) under Mono, which has neither.
 * It answers the few calls that AboutForm makes (FWUUI.Win32) so the About window opens and
 * closes; it draws nothing. src/App.config maps user32.dll and gdi32.dll to this library.
 */
#include <stdint.h>

static intptr_t next_handle = 0x1000;

intptr_t GetDC(intptr_t hwnd) { return ++next_handle; }
int ReleaseDC(intptr_t hwnd, intptr_t hdc) { return 1; }
intptr_t CreateCompatibleDC(intptr_t hdc) { return ++next_handle; }
int DeleteDC(intptr_t hdc) { return 1; }
intptr_t SelectObject(intptr_t hdc, intptr_t obj) { return obj; }
int DeleteObject(intptr_t obj) { return 1; }
int UpdateLayeredWindow(intptr_t hwnd, intptr_t hdcDst, void *pptDst, void *psize, intptr_t hdcSrc,
	void *pptSrc, int32_t crKey, void *pblend, int32_t dwFlags) { return 1; }
