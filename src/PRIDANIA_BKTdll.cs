/*
 * Declares five stateless classes of P/Invoke bindings. Each maps one shared set of exported
 * function names onto a different native library file, and the 71k and 73k classes also add
 * ExtSetDataMode. Every call passes straight through the runtime marshaler to the named DLL. The
 * runtime finds and loads that DLL on the first call into it, not when the class loads. Each class
 * also imports GetForegroundWindow from user32.dll, whose Int32 result has the same type as the
 * Int32 parameter of ExtSetHwnd. Callers pick a library only by naming the class directly.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Binds to PRIDANIAExtension7k.dll and, having no access modifier, is internal to its assembly.
/// The DLL name carries no path, so the runtime searches the usual DLL locations. If the file is
/// absent, the first call to any member throws DllNotFoundException. An export missing from a
/// present file throws EntryPointNotFoundException only for the member that names it.
/// </summary>
class PridaniaExtension7kNative
{
    /// <summary>
    /// A bool return uses default marshaling as a 4-byte Win32 BOOL, so any nonzero native result
    /// becomes true and only 0 becomes false.
    /// </summary>
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern bool ExtInit();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetVersionDLL();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetVersionPrg();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetFrequency();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void  ExtSetFrequency(Int32 fr);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtExit(Int32 n);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetMode();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSetMode(Int32 mode);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetFilter();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSetFilter(Int32 fl);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetSplit();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSetSplit(Int32 sp);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetSignal();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtGetSQL();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSelectVFOA();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSelectVFOB();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSetVFOAB();
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtRecord(Int32 on);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtPause(Int32 on);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern Int32 ExtPlay(Int32 on);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtSetHwnd(Int32 h);
    [DllImport("PRIDANIAExtension7k.dll")]
    public static extern void ExtPTT(Int32 on);

    /// <summary>
    /// GetForegroundWindow can return 0 when no window is in the foreground, so a 0 result is a
    /// possible value, not a failure of the call.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern Int32 GetForegroundWindow();
}

/// <summary>
/// Same members and signatures as the class above, bound to PridaniaExtension.dll. Because each
/// class names its own library, each loads its DLL independently, and a missing file breaks only
/// calls made through that class.
/// </summary>
class PridaniaExtension706Native
{
    [DllImport("PridaniaExtension.dll")]
    public static extern bool ExtInit();
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetVersionDLL();
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetVersionPrg();
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetFrequency();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetFrequency(Int32 fr);
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtExit(Int32 n);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetMode();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetMode(Int32 mode);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetFilter();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetFilter(Int32 fl);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetSplit();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetSplit(Int32 sp);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetSignal();
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtGetSQL();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSelectVFOA();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSelectVFOB();
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetVFOAB();
    /// <summary>
    /// These three return Int32 results that callers receive unchanged.
    /// </summary>
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtRecord(Int32 on);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtPause(Int32 on);
    [DllImport("PridaniaExtension.dll")]
    public static extern Int32 ExtPlay(Int32 on);
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtSetHwnd(Int32 h);
    [DllImport("PridaniaExtension.dll")]
    public static extern void ExtPTT(Int32 on);

    [DllImport("user32.dll")]
    public static extern Int32 GetForegroundWindow();
}

/// <summary>
/// Carries the common member list plus ExtSetDataMode, bound to PridaniaExtension71k.dll.
/// </summary>
class PridaniaExtension71kNative
{
    [DllImport("PridaniaExtension71k.dll")]
    public static extern bool ExtInit();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetVersionDLL();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetVersionPrg();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetFrequency();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetFrequency(Int32 fr);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtExit(Int32 n);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetMode();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetMode(Int32 mode);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetFilter();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetFilter(Int32 fl);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetSplit();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetSplit(Int32 sp);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetSignal();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtGetSQL();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSelectVFOA();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSelectVFOB();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetVFOAB();
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtRecord(Int32 on);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtPause(Int32 on);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern Int32 ExtPlay(Int32 on);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetHwnd(Int32 h);
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtPTT(Int32 on);
    /// <summary>
    /// The bool argument is marshaled by default as a 4-byte Win32 BOOL, so true arrives at the
    /// native side as 1 and false as 0.
    /// </summary>
    [DllImport("PridaniaExtension71k.dll")]
    public static extern void ExtSetDataMode(bool on);

    [DllImport("user32.dll")]
    public static extern Int32 GetForegroundWindow();
}

/// <summary>
/// Same surface as the 71k class, including ExtSetDataMode, but bound to PridaniaExtension73k.dll.
/// </summary>
class PridaniaExtension73kNative
{
	[DllImport("PridaniaExtension73k.dll")]
	public static extern bool ExtInit();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetVersionDLL();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetVersionPrg();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetFrequency();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetFrequency(Int32 fr);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtExit(Int32 n);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetMode();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetMode(Int32 mode);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetFilter();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetFilter(Int32 fl);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetSplit();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetSplit(Int32 sp);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetSignal();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtGetSQL();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSelectVFOA();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSelectVFOB();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetVFOAB();
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtRecord(Int32 on);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtPause(Int32 on);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern Int32 ExtPlay(Int32 on);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtSetHwnd(Int32 h);
	[DllImport("PridaniaExtension73k.dll")]
	public static extern void ExtPTT(Int32 on);
    /// <summary>
    /// Marshaled as a 4-byte BOOL, exactly as in the 71k class.
    /// </summary>
    [DllImport("PridaniaExtension73k.dll")]
    public static extern void ExtSetDataMode(bool on);

    [DllImport("user32.dll")]
	public static extern Int32 GetForegroundWindow();
}

/// <summary>
/// Carries the common member list without ExtSetDataMode, bound to CatPridaniaExtension.dll.
/// Data-mode switching is reachable only through the 71k or 73k class, each of which loads a
/// different DLL.
/// </summary>
class CatPridaniaExtensionNative
{
    [DllImport("CatPridaniaExtension.dll")]
    public static extern bool ExtInit();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetVersionDLL();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetVersionPrg();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetFrequency();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetFrequency(Int32 fr);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtExit(Int32 n);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetMode();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetMode(Int32 mode);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetFilter();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetFilter(Int32 fl);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetSplit();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetSplit(Int32 sp);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetSignal();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtGetSQL();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSelectVFOA();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSelectVFOB();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetVFOAB();
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtRecord(Int32 on);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtPause(Int32 on);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern Int32 ExtPlay(Int32 on);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtSetHwnd(Int32 h);
    [DllImport("CatPridaniaExtension.dll")]
    public static extern void ExtPTT(Int32 on);

    /// <summary>
    /// As in every class here, this import resolves against the system user32.dll rather than the
    /// extension library.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern Int32 GetForegroundWindow();
}
