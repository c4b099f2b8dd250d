/*
 * Stand-in for the radio and its CAT extension library, which can't be had here.
 * Not the maker's library: it keeps a radio's state in memory (frequency in Hz, mode 1-9,
 * split, VFO, PTT, data mode), answers every get from that state, and prints each call it
 * gets as one line on standard error. The Makefile builds it under the five names that
 * src/PRIDANIA_BKTdll.cs binds; LIB is the name it was built as.
 */
#include <stdio.h>

static int frequenza = 14074000, modo = 2, split = 0, vfo = 0, ptt = 0, datamode = 0, hwnd = 0;

#define LOG(...) (fprintf(stderr, LIB ": " __VA_ARGS__), fputc('\n', stderr))

int ExtInit(void) { LOG("ExtInit"); return 1; }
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
