/*
 * Stand-in for the Windows host that the program calls (kernel32, user32, gdi32 and the wgl
 * part of opengl32), for running it under Mono on X11. It is not the Windows API: each call
 * does the nearest X11/GLX work, and Mono reaches it through the dll maps in App.config and
 * Tao.Platform.Windows.dll.config. A device context is the window itself (Mono's
 * Control.Handle is an X window), and the X display is the one Mono's WinForms driver opened.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/glx.h>

typedef void *(*fn_image_loaded)(const char *);
typedef void *(*fn_class_from_name)(void *, const char *, const char *);
typedef void *(*fn_field_from_name)(void *, const char *);
typedef void *(*fn_domain_get)(void);
typedef void *(*fn_class_vtable)(void *, void *);
typedef void (*fn_static_get_value)(void *, void *, void *);
typedef void *(*fn_method_from_name)(void *, const char *, int);
typedef void *(*fn_runtime_invoke)(void *, void *, void **, void **);
typedef void *(*fn_object)(void *);
typedef void *(*fn_thread_current)(void);

static Display *display;
static void *x11Class;

/* System.Windows.Forms.XplatUIX11, Mono's WinForms driver, through the runtime's embedding API. */
static void *driverClass(void)
{
	if (x11Class == NULL)
	{
		fn_image_loaded imageLoaded = (fn_image_loaded)dlsym(RTLD_DEFAULT, "mono_image_loaded");
		fn_class_from_name classFromName = (fn_class_from_name)dlsym(RTLD_DEFAULT, "mono_class_from_name");
		void *image = imageLoaded ? imageLoaded("System.Windows.Forms") : NULL;

		if (image != NULL)
			x11Class = classFromName(image, "System.Windows.Forms", "XplatUIX11");
	}
	return x11Class;
}

static void driverStatic(const char *name, void *value)
{
	fn_field_from_name fieldFromName = (fn_field_from_name)dlsym(RTLD_DEFAULT, "mono_class_get_field_from_name");
	fn_domain_get domainGet = (fn_domain_get)dlsym(RTLD_DEFAULT, "mono_domain_get");
	fn_class_vtable classVtable = (fn_class_vtable)dlsym(RTLD_DEFAULT, "mono_class_vtable");
	fn_static_get_value staticGetValue = (fn_static_get_value)dlsym(RTLD_DEFAULT, "mono_field_static_get_value");

	staticGetValue(classVtable(domainGet(), driverClass()), fieldFromName(driverClass(), name), value);
}

/* Calls a method of obj's class that takes at most one argument. */
static void *invoke(void *obj, const char *name, void *arg)
{
	fn_object objectClass = (fn_object)dlsym(RTLD_DEFAULT, "mono_object_get_class");
	fn_method_from_name methodFromName = (fn_method_from_name)dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
	fn_runtime_invoke runtimeInvoke = (fn_runtime_invoke)dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
	void *args[1] = { arg };

	return runtimeInvoke(methodFromName(objectClass(obj), name, arg ? 1 : 0), obj, args, NULL);
}

static int invokeInt(void *obj, const char *name)
{
	fn_object unbox = (fn_object)dlsym(RTLD_DEFAULT, "mono_object_unbox");

	return *(int *)unbox(invoke(obj, name, NULL));
}

/* The X display that Mono's WinForms driver opened (XplatUIX11.DisplayHandle). */
static Display *monoDisplay(void)
{
	if (display == NULL && driverClass() != NULL)
		driverStatic("DisplayHandle", &display);
	return display;
}

/* Messages WinForms holds for this thread beside X's: posted ones and windows waiting to paint. */
static int driverQueued(void)
{
	fn_thread_current threadCurrent = (fn_thread_current)dlsym(RTLD_DEFAULT, "mono_thread_current");
	void *driver = NULL, *queue;

	driverStatic("Instance", &driver);
	queue = invoke(driver, "ThreadQueue", threadCurrent());
	return invokeInt(queue, "get_Count") > 0 || invokeInt(invoke(queue, "get_Paint", NULL), "get_Count") > 0;
}

static XVisualInfo *windowVisual(Window window)
{
	XWindowAttributes attributes;
	XVisualInfo pattern;
	int count;

	if (monoDisplay() == NULL || !XGetWindowAttributes(display, window, &attributes))
		return NULL;
	pattern.visualid = XVisualIDFromVisual(attributes.visual);
	return XGetVisualInfo(display, VisualIDMask, &pattern, &count);
}

/* kernel32 */

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec now;

	clock_gettime(CLOCK_MONOTONIC, &now);
	*count = (int64_t)now.tv_sec * 1000000000LL + now.tv_nsec;
	return 1;
}

int SetProcessWorkingSetSize(void *process, intptr_t minimum, intptr_t maximum)
{
	return 1;
}

void *LoadLibrary(const char *name)
{
	return dlopen(name, RTLD_NOW);
}

/* user32 */

/* PM_NOREMOVE only: answers whether X or WinForms has a message waiting for this thread. */
int PeekMessage(void *msg, void *window, unsigned int filterMin, unsigned int filterMax, unsigned int flags)
{
	return monoDisplay() != NULL && (XPending(display) > 0 || driverQueued());
}

void *GetDC(void *window)
{
	return window;
}

int ReleaseDC(void *window, void *dc)
{
	return 1;
}

/* Display modes are not changed: a new mode is refused (DISP_CHANGE_BADMODE), a reset succeeds. */
int ChangeDisplaySettings(void *mode, unsigned int flags)
{
	return mode == NULL ? 0 : -2;
}

/* gdi32: the pixel format is the window's own visual, when GL can draw to it. */

int ChoosePixelFormat(void *dc, void *descriptor)
{
	XVisualInfo *info = windowVisual((Window)dc);
	int useGl = 0, format = 0;

	if (info == NULL)
		return 0;
	if (glXGetConfig(display, info, GLX_USE_GL, &useGl) == 0 && useGl)
		format = (int)info->visualid;
	XFree(info);
	return format;
}

int SetPixelFormat(void *dc, int format, void *descriptor)
{
	XVisualInfo *info = windowVisual((Window)dc);
	int matches;

	if (info == NULL)
		return 0;
	matches = (int)info->visualid == format;
	XFree(info);
	return matches;
}

int SwapBuffers(void *dc)
{
	if (monoDisplay() == NULL)
		return 0;
	glXSwapBuffers(display, (Window)dc);
	return 1;
}

/* opengl32 wgl */

void *wglCreateContext(void *dc)
{
	XVisualInfo *info = windowVisual((Window)dc);
	GLXContext context;

	if (info == NULL)
		return NULL;
	context = glXCreateContext(display, info, NULL, True);
	XFree(info);
	return context;
}

int wglMakeCurrent(void *dc, void *context)
{
	if (monoDisplay() == NULL)
		return 0;
	return glXMakeCurrent(display, (Window)dc, (GLXContext)context);
}

int wglDeleteContext(void *context)
{
	if (monoDisplay() == NULL)
		return 0;
	glXDestroyContext(display, (GLXContext)context);
	return 1;
}

/* No wgl extension exists on GLX, so Tao falls back to its own imports. */
void *wglGetProcAddress(const char *name)
{
	return NULL;
}
