/*
 * Stand-in for the Windows GL host (not part of the studio): the few user32, gdi32 and opengl32
 * wgl* functions that MoNo.OpenGL calls, served over GLX on the X display (Xvfb in the tests).
 * Mono's dllmap (MoNo.OpenGL.dll.config) sends those calls here, the rest of opengl32 to
 * libGL.so.1 and glu32 to libGLU.so.1; Windows never loads this file.
 *
 * A window's DC is its X window (under Mono a WinForms Control.Handle is the X window). A pixel
 * format is a GLX visual. The memory DC of CreateCompatibleDC renders into a GLX pixmap whose
 * pixels are copied to the selected DIB section's bits on wglSwapBuffers and when its context
 * stops being current.
 */
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/glx.h>

#define EXPORT __attribute__((visibility("default")))

enum { PFD_DOUBLEBUFFER = 1, PFD_DRAW_TO_BITMAP = 8 };

typedef struct {
	unsigned short nSize, nVersion;
	unsigned int dwFlags;
	unsigned char iPixelType, cColorBits, cRedBits, cRedShift, cGreenBits, cGreenShift,
		cBlueBits, cBlueShift, cAlphaBits, cAlphaShift, cAccumBits, cAccumRedBits,
		cAccumGreenBits, cAccumBlueBits, cAccumAlphaBits, cDepthBits, cStencilBits,
		cAuxBuffers, iLayerType, bReserved;
	unsigned int dwLayerMask, dwVisibleMask, dwDamageMask;
} PIXELFORMATDESCRIPTOR;

typedef struct {
	int biSize, biWidth, biHeight;
	short biPlanes, biBitCount;
	int biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
} BITMAPINFOHEADER;

typedef struct Bitmap { int width, height, bitCount; unsigned char *bits; } Bitmap;

/* A DC: an X window (memory == 0, handle == the window id) or a memory DC (handle == itself). */
typedef struct DC {
	void *handle;
	int memory;
	Bitmap *bitmap;
	XVisualInfo *visual;
	Pixmap pixmap;
	GLXDrawable drawable;
	struct DC *next;
} DC;

static Display *display;
static DC *dcs;
static __thread DC *currentDC;
static __thread GLXContext currentRC;

static Display *Dpy(void)
{
	if (!display) display = XOpenDisplay(NULL);
	return display;
}

static DC *FindDC(void *handle)
{
	for (DC *dc = dcs; dc; dc = dc->next)
		if (dc->handle == handle) return dc;
	return NULL;
}

static DC *NewDC(void *handle, int memory)
{
	DC *dc = calloc(1, sizeof(DC));
	dc->handle = handle ? handle : dc;
	dc->memory = memory;
	dc->next = dcs;
	dcs = dc;
	return dc;
}

/* Copies the pixmap to the DIB bits: bottom-up rows of 4-byte aligned B,G,R(,A) pixels. */
static void CopyToBitmap(DC *dc)
{
	Bitmap *bm = dc->bitmap;
	if (!dc->memory || !dc->pixmap || !bm) return;
	glXWaitGL();
	XImage *img = XGetImage(Dpy(), dc->pixmap, 0, 0, bm->width, bm->height, AllPlanes, ZPixmap);
	if (!img) return;
	int bpp = bm->bitCount / 8, stride = (bm->width * bpp + 3) & ~3;
	for (int y = 0; y < bm->height; y++) {
		unsigned char *row = bm->bits + (size_t)(bm->height - 1 - y) * stride;
		for (int x = 0; x < bm->width; x++) {
			unsigned long p = XGetPixel(img, x, y);
			row[x * bpp] = p & 0xff;
			row[x * bpp + 1] = (p >> 8) & 0xff;
			row[x * bpp + 2] = (p >> 16) & 0xff;
			if (bpp == 4) row[x * bpp + 3] = 0xff;
		}
	}
	XDestroyImage(img);
}

/* user32 */

EXPORT void *GetDC(void *hwnd)
{
	DC *dc = FindDC(hwnd);
	return (dc ? dc : NewDC(hwnd, 0))->handle;
}

/* gdi32 */

EXPORT void *CreateCompatibleDC(void *hdc)
{
	return NewDC(NULL, 1)->handle;
}

EXPORT void *CreateDIBSection(void *hdc, const BITMAPINFOHEADER *bmi, unsigned usage, void **bits, void *section, int offset)
{
	Bitmap *bm = calloc(1, sizeof(Bitmap));
	bm->width = bmi->biWidth;
	bm->height = abs(bmi->biHeight);
	bm->bitCount = bmi->biBitCount == 24 ? 24 : 32;
	bm->bits = calloc((size_t)bm->height, (bm->width * bm->bitCount / 8 + 3) & ~3);
	if (bits) *bits = bm->bits;
	return bm;
}

EXPORT void *SelectObject(void *hdc, void *obj)
{
	DC *dc = FindDC(hdc);
	if (!dc || !dc->memory) return NULL;
	Bitmap *old = dc->bitmap;
	dc->bitmap = obj;
	return old;
}

/* A window takes the format only if the window's own visual has it (GLX draws to a window only
 * with the window's visual); a memory DC gets the visual glXChooseVisual picks. */
EXPORT int ChoosePixelFormat(void *hdc, const PIXELFORMATDESCRIPTOR *pfd)
{
	DC *dc = FindDC(hdc);
	if (!dc || !Dpy()) return 0;
	int depth = pfd->cDepthBits > 24 ? 24 : pfd->cDepthBits;
	int stencil = pfd->cStencilBits > 8 ? 8 : pfd->cStencilBits;
	int db = (pfd->dwFlags & PFD_DOUBLEBUFFER) != 0;
	if (!dc->memory) {
		XWindowAttributes wa;
		XVisualInfo t, *vi;
		int n, v, ok = 1;
		if (!XGetWindowAttributes(Dpy(), (Window)hdc, &wa)) return 0;
		t.visualid = XVisualIDFromVisual(wa.visual);
		if (!(vi = XGetVisualInfo(Dpy(), VisualIDMask, &t, &n))) return 0;
		ok = !glXGetConfig(Dpy(), vi, GLX_USE_GL, &v) && v && !glXGetConfig(Dpy(), vi, GLX_RGBA, &v) && v;
		ok = ok && !glXGetConfig(Dpy(), vi, GLX_DOUBLEBUFFER, &v) && v >= db;
		ok = ok && !glXGetConfig(Dpy(), vi, GLX_DEPTH_SIZE, &v) && v >= depth;
		ok = ok && !glXGetConfig(Dpy(), vi, GLX_STENCIL_SIZE, &v) && v >= stencil;
		XFree(vi);
		return ok ? (int)t.visualid : 0;
	}
	int attrs[] = { GLX_RGBA, GLX_RED_SIZE, 8, GLX_GREEN_SIZE, 8, GLX_BLUE_SIZE, 8,
		GLX_ALPHA_SIZE, pfd->cAlphaBits ? 8 : 0, GLX_DEPTH_SIZE, depth, GLX_STENCIL_SIZE, stencil,
		db ? GLX_DOUBLEBUFFER : None, None };
	XVisualInfo *vi = glXChooseVisual(Dpy(), DefaultScreen(Dpy()), attrs);
	int fmt = vi ? (int)vi->visualid : 0;
	if (vi) XFree(vi);
	return fmt;
}

/* A DC takes one pixel format; setting another afterwards fails as on Windows. */
EXPORT int SetPixelFormat(void *hdc, int format, const PIXELFORMATDESCRIPTOR *pfd)
{
	DC *dc = FindDC(hdc);
	XVisualInfo t;
	int n;
	if (!dc || format == 0 || !Dpy()) return 0;
	if (dc->visual) return dc->visual->visualid == (VisualID)format;
	t.visualid = format;
	if (!(dc->visual = XGetVisualInfo(Dpy(), VisualIDMask, &t, &n))) return 0;
	if (!dc->memory) {
		dc->drawable = (Window)hdc;
	} else if (dc->bitmap) {
		dc->pixmap = XCreatePixmap(Dpy(), DefaultRootWindow(Dpy()), dc->bitmap->width, dc->bitmap->height, dc->visual->depth);
		dc->drawable = glXCreateGLXPixmap(Dpy(), dc->visual, dc->pixmap);
	}
	return dc->drawable != 0;
}

/* opengl32 wgl* */

EXPORT void *wglCreateContext(void *hdc)
{
	DC *dc = FindDC(hdc);
	if (!dc || !dc->visual) return NULL;
	return glXCreateContext(Dpy(), dc->visual, NULL, True);
}

EXPORT int wglMakeCurrent(void *hdc, void *hglrc)
{
	DC *dc = hglrc ? FindDC(hdc) : NULL;
	if (hglrc && (!dc || !dc->drawable)) return 0;
	if (currentDC) CopyToBitmap(currentDC);
	if (!glXMakeCurrent(Dpy(), dc ? dc->drawable : None, hglrc)) return 0;
	currentDC = dc;
	currentRC = hglrc;
	return 1;
}

EXPORT int wglDeleteContext(void *hglrc)
{
	if (!hglrc) return 0;
	if (hglrc == currentRC) wglMakeCurrent(NULL, NULL);
	glXDestroyContext(Dpy(), hglrc);
	return 1;
}

/* Without a pixel format on the DC there is nothing to swap, as on Windows. */
EXPORT int wglSwapBuffers(void *hdc)
{
	DC *dc = FindDC(hdc);
	if (!dc || !dc->drawable) return 0;
	if (dc->memory) {
		if (dc == currentDC) CopyToBitmap(dc);
	} else {
		glXSwapBuffers(Dpy(), dc->drawable);
	}
	return 1;
}

EXPORT void *wglGetCurrentContext(void) { return currentRC; }

EXPORT void *wglGetCurrentDC(void) { return currentDC ? currentDC->handle : NULL; }

/* Like Windows, no address without a current context. */
EXPORT void *wglGetProcAddress(const char *name)
{
	return currentRC ? (void *)glXGetProcAddressARB((const GLubyte *)name) : NULL;
}
