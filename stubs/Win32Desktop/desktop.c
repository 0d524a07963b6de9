/*
 * Stand-in for the Windows desktop: the user32, gdi32 and dwmapi functions that ScreenShot's
 * ImportedMethods imports, over an X display (DISPLAY, e.g. Xvfb). Not the Windows API.
 * Windows are the X server's top-level windows (the root's children), an HWND is the X window id,
 * titles come from _NET_WM_NAME or WM_NAME and icons from _NET_WM_ICON. Device contexts read a
 * window's pixels with XGetImage; bitmaps and icons are libgdiplus bitmaps, the handles that
 * Mono's Image.FromHbitmap and Icon.FromHandle take.
 */
#include <stdint.h>
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

typedef int BOOL;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { uint32_t length, flags, showCmd; int32_t minPosition[2], maxPosition[2]; RECT normalPosition; } WINDOWPLACEMENT;
typedef BOOL (*WNDENUMPROC)(intptr_t hwnd, intptr_t lParam);
typedef struct { Drawable drawable; void *bitmap; } DC;

/* libgdiplus; its GdipBitmapLockBits fills a longer struct than GDI+'s BitmapData (palette, dpi, ...) */
typedef struct { uint32_t width, height; int32_t stride, format; void *scan0; uintptr_t reserved, libgdiplus[16]; } BitmapData;
typedef struct { int x, y, width, height; } GpRect;
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipBitmapLockBits(void *bitmap, const GpRect *rect, unsigned flags, int format, BitmapData *data);
int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
int GdipDisposeImage(void *image);
#define PixelFormat32bppRGB 0x22009
#define PixelFormat32bppARGB 0x26200A
#define ImageLockModeWrite 2

#define WM_GETICON 0x7F
#define ICON_BIG 1
#define SW_HIDE 0
#define SW_SHOWNORMAL 1
#define SW_SHOWMINIMIZED 2
#define SW_MINIMIZE 6
#define SW_SHOWMINNOACTIVE 7
#define SW_FORCEMINIMIZE 11
#define KEYEVENTF_KEYUP 2
#define SRCCOPY 0x00CC0020
#define DWMWA_EXTENDED_FRAME_BOUNDS 9
#define E_HANDLE ((int32_t)0x80070006)
#define E_INVALIDARG ((int32_t)0x80070057)

static Display *dpy;
static int x_error;
static XErrorHandler previous_handler;

/* Errors on this connection (a window that is gone) make the call fail instead of ending the process. */
static int on_error(Display *display, XErrorEvent *e)
{
	if (display != dpy)
		return previous_handler ? previous_handler(display, e) : 0;
	x_error = e->error_code;
	return 0;
}

static Display *display(void)
{
	if (!dpy && (dpy = XOpenDisplay(NULL)))
		previous_handler = XSetErrorHandler(on_error);
	x_error = 0;
	return dpy;
}

static unsigned char *property(Window w, const char *name, Atom type, unsigned long *count)
{
	Atom actual; int format; unsigned long after; unsigned char *data = NULL;
	*count = 0;
	if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, 1 << 20, False, type,
			&actual, &format, count, &after, &data) != Success || !data || !*count) {
		if (data) XFree(data);
		return NULL;
	}
	return data;
}

static BOOL window_rect(intptr_t hwnd, RECT *r)
{
	XWindowAttributes a; Window child; int x, y;
	if (!display() || !XGetWindowAttributes(dpy, hwnd, &a) || !XTranslateCoordinates(dpy, hwnd, a.root, 0, 0, &x, &y, &child))
		return 0;
	r->left = x - a.border_width;
	r->top = y - a.border_width;
	r->right = x + a.width + a.border_width;
	r->bottom = y + a.height + a.border_width;
	return 1;
}

/* The title in UTF-16: returns its length, writes at most max - 1 units to buf. */
static int title(intptr_t hwnd, uint16_t *buf, int max)
{
	unsigned long count; int n = 0;
	char *name = NULL;
	unsigned char *s, *text;
	if (!display())
		return 0;
	if (!(text = property(hwnd, "_NET_WM_NAME", XInternAtom(dpy, "UTF8_STRING", False), &count)) && XFetchName(dpy, hwnd, &name))
		text = (unsigned char *)name;
	for (s = text; s && *s; ) {
		uint32_t c = *s++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= 0x7F >> more;
		while (more-- > 0 && (*s & 0xC0) == 0x80)
			c = c << 6 | (*s++ & 0x3F);
		if (c >= 0x10000) {
			if (buf && n < max - 1) buf[n] = 0xD800 | (c - 0x10000) >> 10;
			n++;
			c = 0xDC00 | (c & 0x3FF);
		}
		if (buf && n < max - 1) buf[n] = c;
		n++;
	}
	if (text) XFree(text);
	return n;
}

/* ---- user32 ---- */

BOOL EnumWindows(WNDENUMPROC proc, intptr_t lParam)
{
	Window root, parent, *children = NULL; unsigned n;
	if (!display() || !XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n))
		return 0;
	/* XQueryTree lists the bottom window first; EnumWindows starts at the top. */
	while (n > 0 && proc(children[--n], lParam))
		;
	if (children) XFree(children);
	return 1;
}

BOOL IsWindowVisible(intptr_t hwnd)
{
	XWindowAttributes a;
	return display() && XGetWindowAttributes(dpy, hwnd, &a) && a.map_state == IsViewable;
}

int GetWindowTextLengthW(intptr_t hwnd)
{
	return title(hwnd, NULL, 0);
}

int GetWindowTextW(intptr_t hwnd, uint16_t *buf, int max)
{
	int n;
	if (!buf || max <= 0)
		return 0;
	n = title(hwnd, buf, max);
	n = n < max - 1 ? n : max - 1;
	buf[n] = 0;
	return n;
}

/* WM_GETICON answers the _NET_WM_ICON image nearest the size asked for (the largest for ICON_BIG).
   The icon handle stays valid until the next WM_GETICON. */
static void *last_icon;

intptr_t SendMessageTimeoutW(intptr_t hwnd, unsigned msg, uintptr_t wParam, intptr_t lParam, unsigned flags, unsigned timeout, void **result)
{
	unsigned long count, i, best = 0, *icon;
	BitmapData bits;
	GpRect r = { 0, 0, 0, 0 };
	*result = NULL;
	if (last_icon)
		GdipDisposeImage(last_icon);
	last_icon = NULL;
	if (!display())
		return 0;
	if (msg != WM_GETICON || !(icon = (unsigned long *)property(hwnd, "_NET_WM_ICON", XA_CARDINAL, &count)))
		return !x_error;
	/* entries: width, height, then width * height ARGB values (format 32 arrives as longs) */
	for (i = 0; i + 2 <= count && i + 2 + icon[i] * icon[i + 1] <= count; i += 2 + icon[i] * icon[i + 1])
		if (!r.width || (wParam == ICON_BIG ? icon[i] > (unsigned long)r.width : icon[i] < (unsigned long)r.width))
			r.width = icon[i], r.height = icon[i + 1], best = i;
	if (r.width && r.height && GdipCreateBitmapFromScan0(r.width, r.height, 0, PixelFormat32bppARGB, NULL, &last_icon) == 0
			&& GdipBitmapLockBits(last_icon, &r, ImageLockModeWrite, PixelFormat32bppARGB, &bits) == 0) {
		for (i = 0; i < (unsigned long)r.width * r.height; i++)
			((uint32_t *)((char *)bits.scan0 + i / r.width * bits.stride))[i % r.width] = icon[best + 2 + i];
		GdipBitmapUnlockBits(last_icon, &bits);
		*result = last_icon;
	}
	XFree(icon);
	return 1;
}

/* X has no window classes: no class value is set. */
uintptr_t GetClassLongPtrW(intptr_t hwnd, int index)
{
	return 0;
}

BOOL IsIconic(intptr_t hwnd)
{
	unsigned long count;
	Atom state = display() ? XInternAtom(dpy, "WM_STATE", False) : 0;
	unsigned long *data = state ? (unsigned long *)property(hwnd, "WM_STATE", state, &count) : NULL;
	BOOL iconic = data && data[0] == IconicState;
	if (data) XFree(data);
	return iconic;
}

BOOL GetWindowPlacement(intptr_t hwnd, WINDOWPLACEMENT *p)
{
	if (!window_rect(hwnd, &p->normalPosition))
		return 0;
	p->length = sizeof *p;
	p->flags = 0;
	p->showCmd = IsIconic(hwnd) ? SW_SHOWMINIMIZED : SW_SHOWNORMAL;
	p->minPosition[0] = p->minPosition[1] = p->maxPosition[0] = p->maxPosition[1] = -1;
	return 1;
}

BOOL SetProcessDPIAware(void)
{
	return 1;
}

/* Minimising asks the window manager; every other command but SW_HIDE maps the window. */
BOOL ShowWindow(intptr_t hwnd, int cmd)
{
	BOOL was_visible = IsWindowVisible(hwnd);
	if (x_error)
		return 0;
	if (cmd == SW_HIDE)
		XUnmapWindow(dpy, hwnd);
	else if (cmd == SW_SHOWMINIMIZED || cmd == SW_MINIMIZE || cmd == SW_SHOWMINNOACTIVE || cmd == SW_FORCEMINIMIZE)
		XIconifyWindow(dpy, hwnd, DefaultScreen(dpy));
	else
		XMapWindow(dpy, hwnd);
	XSync(dpy, False);
	return was_visible;
}

BOOL SetForegroundWindow(intptr_t hwnd)
{
	if (!display())
		return 0;
	XRaiseWindow(dpy, hwnd);
	XSetInputFocus(dpy, hwnd, RevertToParent, CurrentTime);
	XSync(dpy, False);
	return !x_error;
}

/* Presses or releases the Alt keys (VK_MENU, VK_LMENU, VK_RMENU) through the XTEST extension. */
void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, uintptr_t extra)
{
	KeySym sym = vk == 0x12 || vk == 0xA4 ? XK_Alt_L : vk == 0xA5 ? XK_Alt_R : NoSymbol;
	KeyCode code = sym != NoSymbol && display() ? XKeysymToKeycode(dpy, sym) : 0;
	if (code) {
		XTestFakeKeyEvent(dpy, code, !(flags & KEYEVENTF_KEYUP), CurrentTime);
		XFlush(dpy);
	}
}

BOOL GetWindowRect(intptr_t hwnd, RECT *r)
{
	return window_rect(hwnd, r);
}

intptr_t GetDesktopWindow(void)
{
	return display() ? DefaultRootWindow(dpy) : 0;
}

DC *GetWindowDC(intptr_t hwnd)
{
	DC *dc = display() ? calloc(1, sizeof(DC)) : NULL;
	if (dc)
		dc->drawable = hwnd ? hwnd : DefaultRootWindow(dpy);
	return dc;
}

int ReleaseDC(intptr_t hwnd, DC *dc)
{
	free(dc);
	return dc != NULL;
}

/* ---- gdi32 ---- */

DC *CreateCompatibleDC(DC *dc)
{
	return calloc(1, sizeof(DC));
}

void *CreateCompatibleBitmap(DC *dc, int width, int height)
{
	void *bitmap = NULL;
	return GdipCreateBitmapFromScan0(width, height, 0, PixelFormat32bppRGB, NULL, &bitmap) == 0 ? bitmap : NULL;
}

void *SelectObject(DC *dc, void *object)
{
	void *previous = dc ? dc->bitmap : NULL;
	if (dc)
		dc->bitmap = object;
	return previous;
}

static uint32_t channel(unsigned long pixel, unsigned long mask)
{
	if (!mask)
		return 0;
	for (; !(mask & 1); mask >>= 1)
		pixel >>= 1;
	return (pixel & mask) * 255 / mask;
}

/* Copies a window's pixels into the bitmap selected into a memory DC. */
BOOL BitBlt(DC *dest, int x, int y, int width, int height, DC *src, int xSrc, int ySrc, uint32_t rop)
{
	GpRect r = { x, y, width, height };
	BitmapData bits;
	XImage *image;
	int row, col;
	if (!dest || !dest->bitmap || !src || !src->drawable || (rop & 0xFFFFFF) != SRCCOPY || !display())
		return 0;
	if (!(image = XGetImage(dpy, src->drawable, xSrc, ySrc, width, height, AllPlanes, ZPixmap)))
		return 0;
	if (GdipBitmapLockBits(dest->bitmap, &r, ImageLockModeWrite, PixelFormat32bppRGB, &bits) != 0) {
		XDestroyImage(image);
		return 0;
	}
	for (row = 0; row < height; row++)
		for (col = 0; col < width; col++) {
			unsigned long p = XGetPixel(image, col, row);
			((uint32_t *)((char *)bits.scan0 + row * bits.stride))[col] = 0xFF000000u
				| channel(p, image->red_mask) << 16 | channel(p, image->green_mask) << 8 | channel(p, image->blue_mask);
		}
	GdipBitmapUnlockBits(dest->bitmap, &bits);
	XDestroyImage(image);
	return 1;
}

BOOL DeleteDC(DC *dc)
{
	free(dc);
	return dc != NULL;
}

BOOL DeleteObject(void *object)
{
	return object && GdipDisposeImage(object) == 0;
}

/* ---- dwmapi ---- */

int32_t DwmGetWindowAttribute(intptr_t hwnd, uint32_t attribute, void *value, uint32_t size)
{
	if (attribute != DWMWA_EXTENDED_FRAME_BOUNDS || size < sizeof(RECT))
		return E_INVALIDARG;
	return window_rect(hwnd, value) ? 0 : E_HANDLE;
}
