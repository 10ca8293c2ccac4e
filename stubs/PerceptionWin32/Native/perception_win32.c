/* Part of the Windows API stand-in: the native stand-in library libPerceptionWin32Native.so for the parts
 * that import user32 and kernel32 directly (Mono dllmap entries in the calling assembly's .config point
 * their imports here).
 * - keybd_event: a key press or release on the X display ($DISPLAY) through the XTest extension (libX11
 *   and libXtst are loaded when first needed); returns 0 where there is no display or no XTest. X repeats
 *   a key that stays down, Windows does not repeat an injected key-down: so a key-down of Tab is sent as a
 *   press and a release (one key stroke), while Shift, Control and Alt stay down until their key-up.
 * - LoadLibrary: loads a shared library, first from this library's folder (the program folder, as Windows
 *   looks first in the program's folder), then through the system's search path; returns 0 if none loads. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

typedef void *(*XOpenDisplayFn)(const char *);
typedef unsigned char (*XKeysymToKeycodeFn)(void *, unsigned long);
typedef int (*XFlushFn)(void *);
typedef int (*XTestFakeKeyEventFn)(void *, unsigned int, int, unsigned long);

#define KEYEVENTF_KEYUP 0x2

static void *s_display;
static XKeysymToKeycodeFn s_keysymToKeycode;
static XFlushFn s_flush;
static XTestFakeKeyEventFn s_fakeKeyEvent;

static int OpenDisplay(void)
{
    if (s_display)
        return 1;
    void *x11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL);
    void *xtst = dlopen("libXtst.so.6", RTLD_NOW);
    if (!x11 || !xtst)
        return 0;
    XOpenDisplayFn openDisplay = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
    s_keysymToKeycode = (XKeysymToKeycodeFn)dlsym(x11, "XKeysymToKeycode");
    s_flush = (XFlushFn)dlsym(x11, "XFlush");
    s_fakeKeyEvent = (XTestFakeKeyEventFn)dlsym(xtst, "XTestFakeKeyEvent");
    if (!openDisplay || !s_keysymToKeycode || !s_flush || !s_fakeKeyEvent)
        return 0;
    s_display = openDisplay(NULL);
    return s_display != NULL;
}

/* X keysym of a Windows virtual-key code: Tab, Shift, Control and Alt (VK_MENU). */
static unsigned long KeysymOf(unsigned char vk)
{
    switch (vk)
    {
    case 0x09: return 0xff09;
    case 0x10: return 0xffe1;
    case 0x11: return 0xffe3;
    case 0x12: return 0xffe9;
    default: return 0;
    }
}

int keybd_event(unsigned char bVk, unsigned char bScan, unsigned int dwFlags, long dwExtraInfo)
{
    (void)bScan;
    (void)dwExtraInfo;
    unsigned long keysym = KeysymOf(bVk);
    if (!keysym || !OpenDisplay())
        return 0;
    unsigned char keycode = s_keysymToKeycode(s_display, keysym);
    if (!keycode)
        return 0;
    int modifier = bVk >= 0x10 && bVk <= 0x12;
    if (!(dwFlags & KEYEVENTF_KEYUP))
        s_fakeKeyEvent(s_display, keycode, 1, 0);
    if ((dwFlags & KEYEVENTF_KEYUP) || !modifier)
        s_fakeKeyEvent(s_display, keycode, 0, 0);
    s_flush(s_display);
    return 1;
}

void *LoadLibrary(const char *lpLibFileName)
{
    Dl_info self;
    if (!strchr(lpLibFileName, '/') && dladdr((void *)LoadLibrary, &self) && self.dli_fname)
    {
        char path[4096];
        const char *slash = strrchr(self.dli_fname, '/');
        int folderLength = slash ? (int)(slash - self.dli_fname) : 0;
        snprintf(path, sizeof path, "%.*s/%s", folderLength, self.dli_fname, lpLibFileName);
        void *library = slash ? dlopen(path, RTLD_NOW) : NULL;
        if (library)
            return library;
    }
    return dlopen(lpLibFileName, RTLD_NOW);
}
