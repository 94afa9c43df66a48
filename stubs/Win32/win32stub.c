/*
 * Stand-in for the few Windows system functions (kernel32, user32) the program calls directly,
 * for running it where Windows is not: a high-resolution clock, the state of a key on the
 * keyboard (read from the X display), a window's extra values, and ShowWindow (no windows to hide).
 * The program's libraries map kernel32/user32 to this library in TELTANEX.VALRIBEX.dll.config
 * (the cache tool in AssemblyPreparseUtility.exe.config).
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <time.h>

/* kernel32 */

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *count = (int64_t)t.tv_sec * 1000000000LL + t.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

/* user32: GetAsyncKeyState reads the keyboard of the X display in DISPLAY. libX11 is loaded at
 * run time, so building needs no X11 headers. */

typedef void *(*XOpenDisplayFn)(const char *);
typedef int (*XQueryKeymapFn)(void *, char *);
typedef unsigned char (*XKeysymToKeycodeFn)(void *, unsigned long);

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static void *x_display;
static XQueryKeymapFn x_query_keymap;
static XKeysymToKeycodeFn x_keysym_to_keycode;

static int open_display(void)
{
    if (x_display == 0)
    {
        void *lib = dlopen("libX11.so.6", RTLD_NOW);
        if (lib == 0)
            return 0;
        XOpenDisplayFn open = (XOpenDisplayFn)dlsym(lib, "XOpenDisplay");
        x_query_keymap = (XQueryKeymapFn)dlsym(lib, "XQueryKeymap");
        x_keysym_to_keycode = (XKeysymToKeycodeFn)dlsym(lib, "XKeysymToKeycode");
        if (open == 0 || x_query_keymap == 0 || x_keysym_to_keycode == 0)
            return 0;
        x_display = open(0);
    }
    return x_display != 0;
}

/* X keysyms of a Windows virtual key; up to two (left and right). */
static int keysyms_of(int vk, unsigned long *syms)
{
    switch (vk)
    {
    case 0x10: syms[0] = 0xffe1; syms[1] = 0xffe2; return 2; /* VK_SHIFT: Shift_L, Shift_R */
    case 0x11: syms[0] = 0xffe3; syms[1] = 0xffe4; return 2; /* VK_CONTROL: Control_L, Control_R */
    case 0x12: syms[0] = 0xffe9; syms[1] = 0xffea; return 2; /* VK_MENU: Alt_L, Alt_R */
    case 0xA0: syms[0] = 0xffe1; return 1;                   /* VK_LSHIFT */
    case 0xA1: syms[0] = 0xffe2; return 1;                   /* VK_RSHIFT */
    case 0xA2: syms[0] = 0xffe3; return 1;                   /* VK_LCONTROL */
    case 0xA3: syms[0] = 0xffe4; return 1;                   /* VK_RCONTROL */
    }
    if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z'))
    {
        syms[0] = (vk >= 'A') ? (unsigned long)(vk - 'A' + 'a') : (unsigned long)vk;
        return 1;
    }
    return 0;
}

/* 0x8000 when the key is down now, else 0. */
short GetAsyncKeyState(int vk)
{
    unsigned long syms[2];
    char keys[32];
    short result = 0;
    int n = keysyms_of(vk, syms);
    pthread_mutex_lock(&x_lock);
    if (n > 0 && open_display() && x_query_keymap(x_display, keys))
    {
        for (int i = 0; i < n; i++)
        {
            unsigned char code = x_keysym_to_keycode(x_display, syms[i]);
            if (code != 0 && (keys[code / 8] & (1 << (code % 8))))
                result = (short)0x8000;
        }
    }
    pthread_mutex_unlock(&x_lock);
    return result;
}

/* user32: a window's extra values (styles), kept per window and index. */

#define MAX_LONGS 1024

static struct { intptr_t hwnd; int index; int value; } longs[MAX_LONGS];
static int long_count;

int GetWindowLong(intptr_t hwnd, int index)
{
    int value = 0;
    pthread_mutex_lock(&x_lock);
    for (int i = 0; i < long_count; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index)
            value = longs[i].value;
    pthread_mutex_unlock(&x_lock);
    return value;
}

/* Returns the previous value. */
int SetWindowLong(intptr_t hwnd, int index, int value)
{
    int previous = 0;
    int i;
    pthread_mutex_lock(&x_lock);
    for (i = 0; i < long_count; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index)
            break;
    if (i == long_count && long_count < MAX_LONGS)
    {
        longs[i].hwnd = hwnd;
        longs[i].index = index;
        longs[i].value = 0;
        long_count++;
    }
    if (i < long_count)
    {
        previous = longs[i].value;
        longs[i].value = value;
    }
    pthread_mutex_unlock(&x_lock);
    return previous;
}

/* user32: ShowWindow. The cache tool hides its console window; a program run here has no window
 * to show or hide. Returns whether the window was visible before: never. */
int ShowWindow(intptr_t hwnd, int cmd)
{
    (void)hwnd;
    (void)cmd;
    return 0;
}
