/*
 * Stand-in for the radio and its CAT extension library, which can't be had here.
 * Not the maker's library: it keeps a radio's state in memory (frequency in Hz, mode 1-9,
 * split, VFO, PTT, data mode), answers every get from that state, and prints each call it
 * gets as one line on standard error. The Makefile builds it under the five names that
 * src/PRIDANIA_BKTdll.cs binds; LIB is the name it was built as.
 * Its front panel: lines on the program's standard input (freq 7074000, mode 3, split 1, exit)
 * turn its knobs and post the matching WM_USER message to the window given by ExtSetHwnd, the
 * way Mono's X11 driver takes a posted message (a "_SWF_PostMessageAtom" ClientMessage).
 */
#include <stdio.h>
#include <string.h>
#include <pthread.h>
#include <X11/Xlib.h>

static int frequenza = 14074000, modo = 2, split = 0, vfo = 0, ptt = 0, datamode = 0, hwnd = 0;

#define LOG(...) (fprintf(stderr, LIB ": " __VA_ARGS__), fputc('\n', stderr))

#define WM_USER (0x0400 + 900)

static void posta(Display *d, int wparam, int lparam)
{
    XEvent ev;
    if (d == NULL || hwnd == 0)
        return;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = hwnd;
    ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = hwnd;
    ev.xclient.data.l[1] = WM_USER;
    ev.xclient.data.l[2] = wparam;
    ev.xclient.data.l[3] = lparam;
    XSendEvent(d, hwnd, False, NoEventMask, &ev);
    XFlush(d);
}

static void *pannello(void *arg)
{
    char riga[100];
    int v;
    Display *d = XOpenDisplay(NULL);
    while (fgets(riga, sizeof riga, stdin) != NULL) {
        if (sscanf(riga, "freq %d", &v) == 1)
            posta(d, 0, frequenza = v);
        else if (sscanf(riga, "mode %d", &v) == 1)
            posta(d, 2, modo = v);
        else if (sscanf(riga, "split %d", &v) == 1)
            posta(d, 6, split = v);
        else if (strncmp(riga, "exit", 4) == 0)
            posta(d, 12, 0);
    }
    return arg;
}

int ExtInit(void)
{
    static pthread_t t;
    LOG("ExtInit");
    if (t == 0)
        pthread_create(&t, NULL, pannello, NULL);
    return 1;
}
void ExtExit(int n) { LOG("ExtExit %d", n); }
int ExtGetFrequency(void) { LOG("ExtGetFrequency %d", frequenza); return frequenza; }
void ExtSetFrequency(int fr) { frequenza = fr; LOG("ExtSetFrequency %d", fr); }
int ExtGetMode(void) { LOG("ExtGetMode %d", modo); return modo; }
void ExtSetMode(int m) { modo = m; LOG("ExtSetMode %d", m); }
int ExtGetSplit(void) { LOG("ExtGetSplit %d", split); return split; }
void ExtSetSplit(int sp) { split = sp; LOG("ExtSetSplit %d", sp); }
void ExtSelectVFOA(void) { vfo = 0; LOG("ExtSelectVFOA"); }
void ExtSelectVFOB(void) { vfo = 1; LOG("ExtSelectVFOB"); }
void ExtPTT(int on) { ptt = on; LOG("ExtPTT %d", on); }
void ExtSetHwnd(int h) { hwnd = h; LOG("ExtSetHwnd %d", h); }
void ExtSetDataMode(int on) { datamode = on; LOG("ExtSetDataMode %d", on); }
