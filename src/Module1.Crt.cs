/*
 * Declares, for the rest of Module1 to name, static state and functions of the C runtime's
 * start-up and exit handling and of ATL. Every field carries FixedAddressValueType, so its storage
 * stays at one address and native code can keep a pointer to it. Every method is extern with
 * MethodImplOptions.Unmanaged and PreserveSig and has no DllImport. Its body is native code, no
 * library name is resolved when it is called, and its return value is handed back unchanged rather
 * than turned into an exception. _atexit_m and _atexit_m_appdomain each take a delegate*<void>,
 * which is the shape of every parameterless void function declared at the end.
 */
using System.Runtime.CompilerServices;
using System.Security;
using CrtImplementationDetails;

//-----------------------------------------------------------------------------
// Module1: the C runtime and ATL internals of the original image that the
// rest of Module1 refers to.  Nothing in the library runs them.
//-----------------------------------------------------------------------------
internal partial class Module1
{
    [FixedAddressValueType()]
    internal static uint __native_dllmain_reason;
    [FixedAddressValueType()]
    internal static uint __native_vcclrit_reason;
    [FixedAddressValueType()]
    internal static bool awy;
    [FixedAddressValueType()]
    internal static bool initFlag;
    [FixedAddressValueType()]
    internal static bool axa;
    /// <summary>
    /// initializedDomainCount is the one int among these flags, so it holds a count and not a
    /// yes/no.
    /// </summary>
    [FixedAddressValueType()]
    internal static int initializedDomainCount;
    [FixedAddressValueType()]
    internal static bool axj;
    [FixedAddressValueType()]
    internal static uint __exit_list_size;
    /// <summary>
    /// __onexitbegin_m and __onexitend_m both point at delegate*&lt;void&gt; entries, the same type
    /// that the at-exit registration functions take.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitbegin_m;
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitend_m;
    /// <summary>
    /// This field is typed by __enative_startup_state, so it holds one of three values: 0
    /// uninitialized, 1 initializing or 2 initialized.
    /// </summary>
    [FixedAddressValueType()]
    internal static __enative_startup_state __native_startup_state;

    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the unmanaged-code permission stack walk on .NET
    /// Framework and has no effect on later runtimes. The int result is returned as the native code
    /// gives it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int _atexit_m(delegate*<void> p0);

    /// <summary>
    /// It has the same signature as _atexit_m, and the declaration shows nothing else that sets the
    /// two apart.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int _atexit_m_appdomain(delegate*<void> p0);

    /// <summary>
    /// _app_exit_callback takes nothing and returns nothing, so its address fits a
    /// delegate*&lt;void&gt;.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void _app_exit_callback();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void _exit_callback();

    /// <summary>
    /// AtlThrow takes one int and declares no result.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void AtlThrow(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ccx();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ccy();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cdb();

    /// <summary>
    /// LanguageSupport is an empty struct here, so only its address crosses to cdp.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void cdp(LanguageSupport* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cds();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cec();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ced();

    /// <summary>
    /// RootHandleAssign is the only declaration here that takes a managed object, and it pairs that
    /// object with a RootHandle pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void RootHandleAssign(RootHandle* p0, System.Object p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void ceh();

    // the at-exit destructors of the original image's statics
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void azw();
    /// <summary>
    /// bbp is void with no parameters, like azw above, so it can be passed to _atexit_m as a
    /// delegate*&lt;void&gt;.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bbp();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bcx();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bef();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bfs();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bhb();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bij();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bjr();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bkz();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bmh();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bnp();
    /// <summary>
    /// box has the same shape, and it is also void with no parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void box();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bqf();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void brn();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bsv();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bud();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bvm();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bxi();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void bys();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void caa();
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cbi();
    /// <summary>
    /// ccq is the last of the parameterless void functions.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void ccq();
}
