/*
 * Binds managed code to native SSL, crypto, C runtime, OLE and Win32 exports through P/Invoke, and
 * adds small helpers that read and write native object layouts by raw pointer. The helpers fall
 * into four groups: COM-style wrappers for BSTR, VARIANT, handles, registry keys and critical
 * sections, which keep their value in the first slot of the wrapper; a memory BIO stream whose
 * read and write callbacks turn a status word into BIO retry flags; password callbacks that copy a
 * user-data string into a caller's buffer; and module start-up and teardown. Initialize stores a
 * failure message in a GC handle, counts the domain in initializedDomainCount and then calls cdp.
 * Cleanup or OnDomainUnload later lowers that count, and only the caller that brings it to zero
 * calls cds(). Defining DEBUG at the top keeps the Debug.Assert in CreateBioMethod active.
 */
#define DEBUG

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ATL;
using SSLApi;
using SSLApi.Common.Misc;
using CrtImplementationDetails;

internal partial class Module1
{
    /// <summary>
    /// OnDomainUnload sets this to 1 with Interlocked.Exchange, so its body runs once until
    /// ResetUninitialized clears it again. FixedAddressValueType keeps each of these statics at one
    /// address for the life of the domain, so a native pointer taken to it stays valid.
    /// </summary>
    [FixedAddressValueType()]
    internal static int uninitialized;
    /// <summary>
    /// One of four progress markers; ResetInitProgress1 returns it to NotStarted, and no other
    /// shown method changes it.
    /// </summary>
    [FixedAddressValueType()]
    internal static Progress.State initProgress1;
    /// <summary>
    /// Cleared by ResetStateFlag; no other shown method sets it.
    /// </summary>
    [FixedAddressValueType()]
    internal static bool stateFlag;
    [FixedAddressValueType()]
    internal static Progress.State initProgress2;
    /// <summary>
    /// OnDomainUnload does nothing while this is 0, so unload work is skipped for a module that
    /// never finished initializing; ResetInitialized sets it back to 0.
    /// </summary>
    [FixedAddressValueType()]
    internal static int initialized;
    /// <summary>
    /// Returned to NotStarted by ResetInitProgress3.
    /// </summary>
    [FixedAddressValueType()]
    internal static Progress.State initProgress3;
    /// <summary>
    /// Returned to NotStarted by ResetInitProgress4.
    /// </summary>
    [FixedAddressValueType()]
    internal static Progress.State initProgress4;
    /// <summary>
    /// Capacity of the per-domain exit list. _initatexit_app_domain sets it to 32 for a 128-byte
    /// block, so each slot is 128 / 32 = 4 bytes.
    /// </summary>
    [FixedAddressValueType()]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Its first 32-bit slot holds a raw GCHandle value, in the layout that RootHandleConstruct
    /// writes and RootHandleGet reads; 0 there means no handle.
    /// </summary>
    [FixedAddressValueType()]
    internal static RootHandle rootHandle;
    /// <summary>
    /// Start of the per-domain exit list, stored in encoded form by _encode_pointer. It must pass
    /// through _decode_pointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// End marker of the same list. It equals the begin pointer right after _initatexit_app_domain,
    /// which marks the list as empty.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Most imports from SSLAPI and CRYPTO bind by ordinal, the '#' form of EntryPoint, so only the
    /// declared signature and calling convention tie a call to its export. Cdecl means the caller
    /// removes the arguments from the stack. SetLastError lets Marshal.GetLastWin32Error read the
    /// native error afterward, and SuppressUnmanagedCodeSecurity drops the per-call permission
    /// stack walk.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3500", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_ctrl(ssl_ctx_st* p0, int p1, int p2, void* p3);

    /// <summary>
    /// Returns a raw sbyte* to a NUL-terminated string rather than a marshalled string, so the call
    /// makes no managed copy; the caller must convert the string itself.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4207", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* SSL_CIPHER_get_name(ssl_cipher_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4208", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* SSL_CIPHER_get_version(ssl_cipher_st* p0);

    /// <summary>
    /// Takes the connection object and returns the cipher handle that the SSL_CIPHER_get_name,
    /// SSL_CIPHER_get_version and SSL_CIPHER_get_bits imports around it accept.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4213", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_cipher_st* SSL_get_current_cipher(ssl_st* p0);

    /// <summary>
    /// Besides its int return value it takes an int* as a second argument, so the caller passes an
    /// address, such as a local's, for the native side to use.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4210", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CIPHER_get_bits(ssl_cipher_st* p0, int* p1);

    /// <summary>
    /// fopen and fclose come from the msvcr120 runtime by name, so a _iobuf* from this fopen
    /// belongs to that runtime's file table and is closed with this fclose.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "fclose", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int fclose(_iobuf* p0);

    [DllImport("msvcr120", EntryPoint = "fopen", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static _iobuf* fopen(sbyte* p0, sbyte* p1);

    /// <summary>
    /// Fills a _SYSTEMTIME that the caller supplies. StdCall is the Win32 convention and differs
    /// from the Cdecl used by the runtime and SSL imports.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "GetLocalTime", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void GetLocalTime(_SYSTEMTIME* p0);

    /// <summary>
    /// The @ prefix lets the C# keyword new serve as a method name. CreateBioMethod allocates its
    /// method table with it, and the delete import further down frees objects in BioStreamDelete
    /// and CriticalSectionDelete.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "??2@YAPAXI@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* @new(uint p0);

    /// <summary>
    /// The CComVariant helpers call this and treat any negative return as failure, following the
    /// HRESULT sign convention.
    /// </summary>
    [DllImport("OLEAUT32", EntryPoint = "VariantCopy", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

    /// <summary>
    /// Used with SysStringByteLen in ComBstrCopyConstruct and ComBstrCopy. The length comes from
    /// the BSTR's byte-count prefix, not from a terminator, so embedded nulls are copied too.
    /// </summary>
    [DllImport("OLEAUT32", EntryPoint = "SysAllocStringByteLen", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* SysAllocStringByteLen(sbyte* p0, uint p1);

    [DllImport("OLEAUT32", EntryPoint = "SysStringByteLen", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint SysStringByteLen(char* p0);

    /// <summary>
    /// CriticalSectionDestruct, CriticalSectionDelete and ComCriticalSectionTerm call this, each on
    /// a section that CriticalSectionConstruct set up earlier with InitializeCriticalSection.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("KERNEL32", EntryPoint = "InitializeCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// Declared StdCall, while most runtime imports in this class are Cdecl; the convention must
    /// match the export, or the stack is unbalanced after the call.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport("msvcr120", EntryPoint = "??3@YAXPAX@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void delete(void* p0);

    /// <summary>
    /// The CRYPTO constructors here pair with their own _free imports: RSA_new with RSA_free,
    /// DSA_new with DSA_free, DSA_SIG_new with DSA_SIG_free, DH_new with DH_free and BN_new with
    /// BN_free.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1692", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void RSA_free(rsa_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1546", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DSA_free(dsa_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1548", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int DSA_do_verify(byte* p0, int p1, DSA_SIG_st* p2, dsa_st* p3);

    [DllImport("CRYPTO", EntryPoint = "#1550", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static DSA_SIG_st* DSA_SIG_new();

    /// <summary>
    /// Takes no pointer, so it needs no unsafe modifier. ERR_reason_error_string below takes the
    /// returned code and gives its text as a raw sbyte*.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4226", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static uint ERR_get_error();

    [DllImport("SSLAPI", EntryPoint = "#4227", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* ERR_reason_error_string(uint p0);

    /// <summary>
    /// RSA_verify takes the signature length by value, while RSA_sign writes the length it produced
    /// through the uint* in the same position.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4290", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RSA_verify(int p0, byte* p1, uint p2, byte* p3, uint p4, rsa_st* p5);

    [DllImport("SSLAPI", EntryPoint = "#4286", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RSA_sign(int p0, byte* p1, uint p2, byte* p3, uint* p4, rsa_st* p5);

    [DllImport("SSLAPI", EntryPoint = "#4289", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RSA_size(rsa_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1549", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DSA_SIG_free(DSA_SIG_st* p0);

    /// <summary>
    /// Writes the number's bytes into p1 and returns the count, so p1 must hold at least
    /// (BN_num_bits + 7) / 8 bytes; for example, a 1025-bit value needs (1025 + 7) / 8 = 129 bytes.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#330", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_bn2bin(bignum_st* p0, byte* p1);

    [DllImport("CRYPTO", EntryPoint = "#1551", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static DSA_SIG_st* DSA_do_sign(byte* p0, int p1, dsa_st* p2);

    [DllImport("CRYPTO", EntryPoint = "#668", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BIO_free(bio_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#664", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BIO_ctrl(bio_st* p0, int p1, int p2, void* p3);

    /// <summary>
    /// Returns a new bio_st over the given pointer and length; BIO_free below releases the BIO
    /// object.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#662", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bio_st* BIO_new_mem_buf(void* p0, int p1);

    [DllImport("msvcr120", EntryPoint = "_wassert", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void _wassert(char* p0, char* p1, uint p2);

    [DllImport("CRYPTO", EntryPoint = "#1677", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static rsa_st* RSA_new();

    /// <summary>
    /// The key is passed as sbyte* so an rsa_st* or dsa_st* can be cast to it, and the int argument
    /// gives the key type stored with it.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#525", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_PKEY_assign(evp_pkey_st* p0, int p1, sbyte* p2);

    [DllImport("CRYPTO", EntryPoint = "#1528", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static dsa_st* DSA_new();

    [DllImport("CRYPTO", EntryPoint = "#312", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_num_bits(bignum_st* p0);

    /// <summary>
    /// Maps one int key type to another and takes no pointers, so it is not marked unsafe.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#821", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static int EVP_PKEY_type(int p0);

    [DllImport("CRYPTO", EntryPoint = "#534", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void EVP_PKEY_free(evp_pkey_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#526", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_pkey_st* EVP_PKEY_new();

    /// <summary>
    /// CryptoAllocate and CryptoRelease form a pair: memory from one goes back through the other,
    /// not through delete or VirtualFree.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#587", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* CryptoAllocate(uint p0);

    [DllImport("CRYPTO", EntryPoint = "#847", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void CryptoRelease(void* p0);

    /// <summary>
    /// Copies up to p2 bytes, counting a double-byte character as two. _tcsncpy and
    /// AsymmetricKey_KeyLoader_PassCB both use it.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "_mbsnbcpy", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static byte* _mbsnbcpy(byte* p0, byte* p1, uint p2);

    [DllImport("CRYPTO", EntryPoint = "#315", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_cmp(bignum_st* p0, bignum_st* p1);

    [DllImport("CRYPTO", EntryPoint = "#331", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_bn2mpi(bignum_st* p0, byte* p1);

    [DllImport("CRYPTO", EntryPoint = "#323", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* BN_bn2dec(bignum_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#326", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bignum_st* BN_bin2bn(byte* p0, int p1, bignum_st* p2);

    [DllImport("CRYPTO", EntryPoint = "#334", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bignum_st* BN_mpi2bn(byte* p0, int p1, bignum_st* p2);

    /// <summary>
    /// Takes bignum_st** so the native side can store the address of the number it parses into *p0.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#328", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_dec2bn(bignum_st** p0, sbyte* p1);

    [DllImport("CRYPTO", EntryPoint = "#313", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bignum_st* BN_copy(bignum_st* p0, bignum_st* p1);

    [DllImport("CRYPTO", EntryPoint = "#314", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void BN_free(bignum_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#316", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bignum_st* BN_new();

    [DllImport("SSLAPI", EntryPoint = "#4240", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int i2d_X509_bio(bio_st* p0, x509_st* p1);

    /// <summary>
    /// BIO_s_mem supplies the method table that BIO_new below turns into a memory BIO;
    /// CreateBioMethod builds a custom table of the same bio_method_st type by hand.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#661", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bio_method_st* BIO_s_mem();

    [DllImport("CRYPTO", EntryPoint = "#665", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bio_st* BIO_new(bio_method_st* p0);

    [DllImport("msvcr120", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("msvcr120", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static int __CxxQueryExceptionSize();

    [DllImport("msvcr120", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxDetectRethrow(void* p0);

    [DllImport("msvcr120", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

    /// <summary>
    /// The __Cxx* entries are C++ exception bookkeeping functions from msvcr120, declared here with
    /// raw void* arguments and int results.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// CriticalSectionLeave and CriticalSectionEnter wrap these two; a thread must leave a section
    /// as many times as it entered it.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "LeaveCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [DllImport("KERNEL32", EntryPoint = "EnterCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// It has no DllImport: MethodImplOptions.Unmanaged marks it as implemented natively inside
    /// this same image, and PreserveSig passes the native return value through unchanged. The other
    /// bare MethodImpl declarations below follow the same pattern.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static _TEB* NtCurrentTeb();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static int __crt_dll_initialize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static int __crt_dll_terminate();

    [DllImport("SSLAPI", EntryPoint = "#4219", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void X509_free(x509_st* p0);

    /// <summary>
    /// Returns the RSA key held by an evp_pkey_st; RSA_free above releases rsa_st objects.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#845", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static rsa_st* EVP_PKEY_get1_RSA(evp_pkey_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#881", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_pkey_st* X509_PUBKEY_get(X509_pubkey_st* p0);

    /// <summary>
    /// Takes byte** so the native parser can move the caller's input pointer past the bytes it
    /// read. Pass a copy of the pointer if the start of the buffer is still needed.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#800", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static x509_st* d2i_X509(x509_st** p0, byte** p1, int p2);

    /// <summary>
    /// ThisCall passes p0 as the object pointer of a native member function, so each CFTPStats
    /// import here needs a live CFTPStats, such as one that GetFTPStatsObject returns.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3481", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncNetErrors(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3484", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncProtocolErrors(CFTPStats* p0);

    /// <summary>
    /// A member call on a manager like the one from GetSessionQuotaMgr. After the host, user and
    /// usage-info pointers it takes four values, alternating uint and ulong.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3471", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CSessionQuotaUsage* CreateSessionQuotaUsage(CSessionQuotaMgr* p0, IFTPHost* p1, IFTPUser* p2, IFTPQuotaUsageInfo* p3, uint p4, ulong p5, uint p6, ulong p7);

    /// <summary>
    /// Looks up by the same host and user pair that CreateSessionQuotaUsage takes, and returns a
    /// CSessionQuotaUsage pointer that the quota member imports below accept.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3469", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CSessionQuotaUsage* FindSessionQuotaUsage(CSessionQuotaMgr* p0, IFTPHost* p1, IFTPUser* p2);

    [DllImport("OLE32", EntryPoint = "CoInitializeSecurity", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CoInitializeSecurity(void* p0, int p1, tagSOLE_AUTHENTICATION_SERVICE* p2, void* p3, uint p4, uint p5, void* p6, uint p7, void* p8);

    [DllImport("Kernel32", EntryPoint = "GetVersion", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static uint GetVersion();

    /// <summary>
    /// Each successful CoInitialize or CoInitializeEx on a thread is balanced by one CoUninitialize
    /// on that same thread.
    /// </summary>
    [DllImport("OLE32", EntryPoint = "CoInitializeEx", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CoInitializeEx(void* p0, uint p1);

    [DllImport("SSLAPI", EntryPoint = "#3460", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* MyFormatMessage(sbyte* p0, sbyte* p1, int p2, FTPStatsData* p3);

    /// <summary>
    /// Pairs with InitOpenSSL further down; both take no arguments and return nothing, so any
    /// failure is not reported through the call.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#1386", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void CleanupOpenSSL();

    [DllImport("SSLAPI", EntryPoint = "#3485", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SessionQuotaMgrCall(CSessionQuotaMgr* p0);

    [DllImport("SSLAPI", EntryPoint = "#3479", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int FtpStatsQuery1(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3477", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int FtpStatsQuery2(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3490", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CSessionQuotaMgr* GetSessionQuotaMgr();

    /// <summary>
    /// Takes a server pointer and a uint and returns the CFTPStats object that the ThisCall
    /// statistic imports operate on.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3491", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CFTPStats* GetFTPStatsObject(IFTPServer* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static int GetDaysRemaining();

    /// <summary>
    /// Unlike the imports around it, this one binds by export name instead of ordinal and omits
    /// SetLastError, so Marshal.GetLastWin32Error is not refreshed by this call.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "CheckOkayToRun", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CheckOkayToRun(HWND__* p0, int p1);

    /// <summary>
    /// ANSI registry call that writes the new key into *p2. That key goes back through RegCloseKey,
    /// and the CRegKey helpers further down move such a key between holders.
    /// </summary>
    [DllImport("ADVAPI32", EntryPoint = "RegCreateKeyA", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RegCreateKeyA(HKEY__* p0, sbyte* p1, HKEY__** p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EvalInit(HINSTANCE__* p0, sbyte* p1, sbyte* p2, int p3, sbyte* p4, int p5, int p6, int p7);

    /// <summary>
    /// The three factory imports here take no arguments and return raw interface pointers;
    /// CreateParseNotification further down takes the first two.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3498", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static INotificationClient* INotificationClientCreate();

    [DllImport("SSLAPI", EntryPoint = "#3501", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static INTFServer* INTFCreateServer();

    [DllImport("SSLAPI", EntryPoint = "#3502", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPSystem* IFTPCreateSystem();

    [DllImport("SSLAPI", EntryPoint = "#1384", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void InitOpenSSL();

    /// <summary>
    /// StringVPrintfWorkerA calls this with p1 as the full buffer size and p2 as the largest count
    /// to write, one less than p1.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "_vsnprintf_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int _vsnprintf_s(sbyte* p0, uint p1, uint p2, sbyte* p3, sbyte* p4);

    [DllImport("ADVAPI32", EntryPoint = "RegSetValueExA", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

    [DllImport("ADVAPI32", EntryPoint = "RegCloseKey", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int RegCloseKey(HKEY__* p0);

    [DllImport("OLE32", EntryPoint = "CoUninitialize", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void CoUninitialize();

    [DllImport("OLE32", EntryPoint = "CoInitialize", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CoInitialize(void* p0);

    /// <summary>
    /// Wide-to-narrow conversion uses these two: lstrlenW counts UTF-16 units without the
    /// terminator, and WideCharToMultiByte converts them.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "lstrlenW", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int lstrlenW(char* p0);

    [DllImport("Kernel32", EntryPoint = "WideCharToMultiByte", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// Both interlocked imports operate on 32-bit ints; the pointer helpers
    /// __InlineInterlockedCompareExchangePointer and _CrtInterlockedExchangePointer cast pointers
    /// through int to call them.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "InterlockedExchange", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int InterlockedExchange(int* p0, int p1);

    [DllImport("KERNEL32", EntryPoint = "InterlockedCompareExchange", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int InterlockedCompareExchange(int* p0, int p1, int p2);

    /// <summary>
    /// DH_size reports the number of bytes that DH_compute_key writes into p0, so the p0 buffer is
    /// sized from it.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1604", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int DH_compute_key(byte* p0, bignum_st* p1, dh_st* p2);

    [DllImport("CRYPTO", EntryPoint = "#1607", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int DH_size(dh_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1602", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int DH_generate_key(dh_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1605", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static dh_st* DH_new();

    [DllImport("CRYPTO", EntryPoint = "#336", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BN_set_word(bignum_st* p0, uint p1);

    [DllImport("CRYPTO", EntryPoint = "#1600", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DH_free(dh_st* p0);

    /// <summary>
    /// ParseFTPPath and ParseFileAndFolder take wide path strings as char* together with a starting
    /// folder and host, and return a folder interface pointer.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3435", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPFolder* ParseFTPPath(IFTPFolder* p0, IFTPHost* p1, char* p2);

    [DllImport("SSLAPI", EntryPoint = "#3436", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPFolder* ParseFileAndFolder(IFTPFolder* p0, IFTPHost* p1, char* p2, char* p3, int p4);

    /// <summary>
    /// MarshalAs U2 passes the char as a 16-bit unsigned value, matching a native wide character;
    /// the managed wcsrchr further down forwards to this import.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "wcsrchr", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* NativeWcsrchr(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);

    /// <summary>
    /// A digest runs through EVP_MD_CTX_init, then EVP_DigestInit_ex, then EVP_DigestUpdate for
    /// each chunk, then EVP_DigestFinal, which writes the digest and its length. EVP_MD_size gives
    /// the length in advance.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#503", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DigestFinal(env_md_ctx_st* p0, byte* p1, uint* p2);

    [DllImport("CRYPTO", EntryPoint = "#496", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DigestUpdate(env_md_ctx_st* p0, void* p1, uint p2);

    [DllImport("CRYPTO", EntryPoint = "#493", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DigestInit_ex(env_md_ctx_st* p0, env_md_st* p1, engine_st* p2);

    [DllImport("CRYPTO", EntryPoint = "#546", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void EVP_MD_CTX_init(env_md_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#520", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static env_md_st* EVP_get_digestbyname(sbyte* p0);

    [DllImport("CRYPTO", EntryPoint = "#548", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static env_md_st* EVP_MD_CTX_md(env_md_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#827", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_MD_size(env_md_st* p0);

    /// <summary>
    /// An HMAC runs through HMAC_CTX_init, HMAC_Init_ex, HMAC_Update for each chunk, HMAC_Final and
    /// then HMAC_CTX_cleanup. In these declarations all of them return void, so a failure is not
    /// visible from the call.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#866", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HMAC_Final(hmac_ctx_st* p0, byte* p1, uint* p2);

    [DllImport("CRYPTO", EntryPoint = "#864", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HMAC_Update(hmac_ctx_st* p0, byte* p1, uint p2);

    [DllImport("CRYPTO", EntryPoint = "#858", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HMAC_Init_ex(hmac_ctx_st* p0, void* p1, int p2, env_md_st* p3, engine_st* p4);

    [DllImport("CRYPTO", EntryPoint = "#855", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HMAC_CTX_cleanup(hmac_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#856", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HMAC_CTX_init(hmac_ctx_st* p0);

    /// <summary>
    /// Two overloads share this name at different ordinals. This one takes only the host, and the
    /// one further down also takes a user; GetFailedLoginLimitRule has the same split.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3434", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLoginRule* GetFailedLoginThresholdRule(IFTPHost* p0);

    [DllImport("SSLAPI", EntryPoint = "#3432", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLoginRule* GetFailedLoginLimitRule(IFTPHost* p0, int p1);

    /// <summary>
    /// IncUserErrors and IncOSErrors join IncNetErrors and IncProtocolErrors as separate counters
    /// on the same CFTPStats object.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3478", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncUserErrors(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3487", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncOSErrors(CFTPStats* p0);

    /// <summary>
    /// The Inc and Dec imports for transmits and receives in progress are separate exports, so a
    /// count returns to its earlier value only when each increment is followed by its matching
    /// decrement.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3475", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncTransmitsInProgress(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3488", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DecTransmitsInProgress(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3476", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncReceivesInProgress(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3472", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DecReceivesInProgress(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3482", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncrementConnectionAttempts(CFTPStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3483", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncrementLogonAttempts(CFTPStats* p0);

    /// <summary>
    /// Two lookups and an update keyed by a wide string on a CFTPStats object; FtpStatsUpdate also
    /// takes an int value.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3492", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint FtpStatsLookup1(CFTPStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3474", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint FtpStatsLookup2(CFTPStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3480", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void FtpStatsUpdate(CFTPStats* p0, char* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#3493", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int FtpStatsHostQuery(CFTPStats* p0, IFTPHost* p1, int p2);

    /// <summary>
    /// Takes the host and a uint and returns an int result; this one is Cdecl, not a member call.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3470", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int ShouldDenyAccess(IFTPHost* p0, uint p1);

    [DllImport("SSLAPI", EntryPoint = "#3489", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IParseNotification* CreateParseNotification(INTFServer* p0, INotificationClient* p1);

    /// <summary>
    /// The quota member calls take the CSessionQuotaUsage that CreateSessionQuotaUsage or
    /// FindSessionQuotaUsage returns. Most pair a uint with a ulong, and QuotaUsageGet writes both
    /// through pointers.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3440", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DecQuotaUsage(CSessionQuotaUsage* p0, uint p1, ulong p2);

    [DllImport("SSLAPI", EntryPoint = "#3443", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetFileSpaceLimits(CSessionQuotaUsage* p0, uint p1, ulong p2);

    [DllImport("SSLAPI", EntryPoint = "#3445", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void QuotaUsageGet(CSessionQuotaUsage* p0, uint* p1, ulong* p2);

    [DllImport("SSLAPI", EntryPoint = "#3451", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void QuotaUsageInfoCall1(CSessionQuotaUsage* p0, IFTPQuotaUsageInfo* p1);

    [DllImport("SSLAPI", EntryPoint = "#3449", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void QuotaUsageInfoCall2(CSessionQuotaUsage* p0, IFTPQuotaUsageInfo* p1);

    [DllImport("SSLAPI", EntryPoint = "#3433", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int GetQuotaUsageStatus(CSessionQuotaUsage* p0);

    [DllImport("SSLAPI", EntryPoint = "#3439", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int ModifySpaceUsage(CSessionQuotaUsage* p0, ulong p1, ulong p2);

    [DllImport("SSLAPI", EntryPoint = "#3452", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CheckAvailableSpace(CSessionQuotaUsage* p0, ulong p1);

    [DllImport("SSLAPI", EntryPoint = "#3438", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CheckAvailableFile(CSessionQuotaUsage* p0, ulong p1);

    [DllImport("SSLAPI", EntryPoint = "#3453", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetFileSpaceThresholds(CSessionQuotaUsage* p0, uint p1, ulong p2);

    [DllImport("SSLAPI", EntryPoint = "#3450", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int IncQuotaUsage(CSessionQuotaUsage* p0, uint p1, ulong p2);

    /// <summary>
    /// Takes the usage object from CreateSessionQuotaUsage or FindSessionQuotaUsage; the member
    /// imports above take that same object as their first argument.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3442", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DeleteSessionQuotaUsage(CSessionQuotaUsage* p0);

    /// <summary>
    /// Getters on a CFTPSessionStats object; the objects come from GetNewSessionStats further down.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3486", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint GetFilesSent(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3423", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint GetFilesReceived(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3415", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint GetFilesDeleted(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3427", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int FtpStatsFind(CFTPStats* p0, char* p1);

    /// <summary>
    /// Takes _SYSTEMTIME by value, so the whole structure is copied for the call; GetLocalTime
    /// above fills one.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3419", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SessionStatsSetTime(CFTPSessionStats* p0, _SYSTEMTIME p1);

    [DllImport("SSLAPI", EntryPoint = "#3446", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetUploadActive(CFTPSessionStats* p0, int p1);

    [DllImport("SSLAPI", EntryPoint = "#3421", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetDownloadActive(CFTPSessionStats* p0, int p1);

    /// <summary>
    /// Setters that take wide strings as char* for the session's identifying fields.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3426", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetSessionID(CFTPSessionStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3428", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetUserName(CFTPSessionStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3420", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetClientIPAddress(CFTPSessionStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3424", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* SessionStatsGetText1(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3429", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetLastCommand(CFTPSessionStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3431", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* SessionStatsGetText2(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3416", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SetCurrentDir(CFTPSessionStats* p0, char* p1);

    [DllImport("SSLAPI", EntryPoint = "#3444", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* SessionStatsGetText3(CFTPSessionStats* p0);

    /// <summary>
    /// Wide copy of up to p2 characters. Like the narrow strncpy, it leaves no terminator when the
    /// source is longer than p2.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "wcsncpy", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* wcsncpy(char* p0, char* p1, uint p2);

    /// <summary>
    /// Byte counters take a 64-bit ulong, so totals above 4 GB fit.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3437", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void AddBytesSent(CFTPSessionStats* p0, ulong p1);

    [DllImport("SSLAPI", EntryPoint = "#3441", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void AddBytesReceived(CFTPSessionStats* p0, ulong p1);

    [DllImport("SSLAPI", EntryPoint = "#3422", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncFilesDeleted(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3425", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncFilesReceived(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3417", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncFilesReceivedError(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3430", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncFilesSent(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3418", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void IncFilesSentError(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3411", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint GetSessionID(CFTPSessionStats* p0);

    [DllImport("SSLAPI", EntryPoint = "#3448", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int FtpStatsAddSession(CFTPStats* p0, char* p1, CFTPSessionStats* p2);

    [DllImport("SSLAPI", EntryPoint = "#3456", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SessionStatsInitialize(CFTPSessionStats* p0, CFTPStats* p1, char* p2, char* p3, uint p4, uint p5, uint p6, uint p7);

    /// <summary>
    /// A session record comes from GetNewSessionStats, is filled by SessionStatsInitialize with the
    /// owning CFTPStats, and is registered with FtpStatsAddSession under a wide-string key.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3494", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CFTPSessionStats* GetNewSessionStats();

    /// <summary>
    /// An SSL connection is built with SSL_new from a context, given its BIOs by SSL_set_bio,
    /// switched to server mode by SSL_set_accept_state, and released with SSL_free.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4224", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_free(ssl_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4298", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_set_accept_state(ssl_st* p0);

    /// <summary>
    /// Once a BIO has been handed to the SSL object here, SSL_free releases it together with the
    /// connection, so it is not freed separately.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4248", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_set_bio(ssl_st* p0, bio_st* p1, bio_st* p2);

    [DllImport("SSLAPI", EntryPoint = "#4232", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_st* SSL_new(ssl_ctx_st* p0);

    /// <summary>
    /// Handles source and destination ranges that overlap, unlike a plain copy.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "memmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// BioStreamConstruct reserves the stream buffer with VirtualAlloc, and BioStreamDelete and
    /// BioStreamDestruct return it with VirtualFree.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "VirtualFree", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int VirtualFree(void* p0, uint p1, uint p2);

    [DllImport("KERNEL32", EntryPoint = "VirtualAlloc", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* VirtualAlloc(void* p0, uint p1, uint p2, uint p3);

    /// <summary>
    /// Each Construct takes in p0 the storage to initialize and returns a pointer of the same type;
    /// the matching Destruct takes that same pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CHeapBuf* HeapBufConstruct(CHeapBuf* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void HeapBufDestruct(CHeapBuf* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ServerObject* ServerObjectConstruct(ServerObject* p0, IFTPServer* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void ServerObjectDestruct(ServerObject* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CertificateCollectionObject* CertificateCollectionObjectConstruct(CertificateCollectionObject* p0, IFTPCertificateCollection* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void CertificateCollectionObjectDestruct(CertificateCollectionObject* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static CertificateObject* CertificateObjectConstruct(CertificateObject* p0, IFTPCertificate* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void CertificateObjectDestruct(CertificateObject* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static TrustedAuthObject* TrustedAuthObjectConstruct(TrustedAuthObject* p0, IFTPTrustedAuthCollection* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void TrustedAuthObjectDestruct(TrustedAuthObject* p0);

    /// <summary>
    /// Writes the queued error text into a BIO; BIO_read below can then copy that text out of a
    /// memory BIO.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#674", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void ERR_print_errors(bio_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#666", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BIO_read(bio_st* p0, void* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#4235", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_free(ssl_ctx_st* p0);

    /// <summary>
    /// Takes a uint thread identifier and returns nothing.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#989", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void ERR_remove_state(uint p0);

    [DllImport("SSLAPI", EntryPoint = "#4233", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_set_session_id_context(ssl_ctx_st* p0, byte* p1, uint p2);

    /// <summary>
    /// Both method getters return a method table that SSL_CTX_new below turns into a context.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4270", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_method_st* TLSv1_server_method();

    [DllImport("SSLAPI", EntryPoint = "#4281", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_method_st* SSLv23_server_method();

    /// <summary>
    /// Takes no arguments and returns an int status from the random generator.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1081", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static int RAND_status();

    /// <summary>
    /// SSL_do_handshake and SSL_renegotiate both take the connection and return an int that
    /// SSL_get_error can classify.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4259", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_do_handshake(ssl_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4267", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_renegotiate(ssl_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4236", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_set_session_id_context(ssl_st* p0, byte* p1, uint p2);

    [DllImport("SSLAPI", EntryPoint = "#4244", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_check_private_key(ssl_ctx_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4247", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_use_PrivateKey_file(ssl_ctx_st* p0, sbyte* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#4306", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_default_passwd_cb_userdata(ssl_ctx_st* p0, void* p1);

    /// <summary>
    /// SSL_read and SSL_write return a byte count, or a value of zero or below; SSL_get_error below
    /// takes the connection and that value to classify the result.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4262", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_read(ssl_st* p0, void* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#4278", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_write(ssl_st* p0, void* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#4277", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_shutdown(ssl_st* p0);

    /// <summary>
    /// BIO_ctrl_pending below reports how many bytes a BIO still holds, for example after BIO_write
    /// has added some.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#675", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int BIO_write(bio_st* p0, void* p1, int p2);

    [DllImport("CRYPTO", EntryPoint = "#667", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint BIO_ctrl_pending(bio_st* p0);

    /// <summary>
    /// The set and get forms store and read an int verification result on the connection object.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4293", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_set_verify_result(ssl_st* p0, int p1);

    [DllImport("SSLAPI", EntryPoint = "#4294", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_get_verify_result(ssl_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4295", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static x509_st* SSL_get_peer_certificate(ssl_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4216", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_get_error(ssl_st* p0, int p1);

    /// <summary>
    /// Performs the server side of the handshake on the connection; it takes only the ssl_st
    /// pointer.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4212", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_accept(ssl_st* p0);

    /// <summary>
    /// Loads a key from an evp_pkey_st already in memory, unlike SSL_CTX_use_PrivateKey_file above,
    /// which takes a file path and an int file type.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4246", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_use_PrivateKey(ssl_ctx_st* p0, evp_pkey_st* p1);

    /// <summary>
    /// Opens a file as a BIO from a narrow path and a narrow mode string.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#673", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static bio_st* BIO_new_file(sbyte* p0, sbyte* p1);

    [DllImport("SSLAPI", EntryPoint = "#4242", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_use_certificate_chain_file(ssl_ctx_st* p0, sbyte* p1);

    /// <summary>
    /// Clears the queued errors, so a later ERR_get_error reflects only calls made after this
    /// point.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4291", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void ERR_clear_error();

    /// <summary>
    /// The cipher list is a narrow string passed as sbyte*, so a managed string must be converted
    /// before the call.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4243", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_set_cipher_list(ssl_ctx_st* p0, sbyte* p1);

    [DllImport("SSLAPI", EntryPoint = "#4200", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_set_default_verify_paths(ssl_ctx_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#4204", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SSL_CTX_load_verify_locations(ssl_ctx_st* p0, sbyte* p1, sbyte* p2);

    [DllImport("SSLAPI", EntryPoint = "#4256", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_client_CA_list(ssl_ctx_st* p0, stack_st* p1);

    /// <summary>
    /// SSL_load_client_CA_file returns a stack_st that SSL_CTX_set_client_CA_list takes, and sk_num
    /// and sk_value further down walk such stacks.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4225", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static stack_st* SSL_load_client_CA_file(sbyte* p0);

    [DllImport("SSLAPI", EntryPoint = "#4237", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_verify_depth(ssl_ctx_st* p0, int p1);

    [DllImport("SSLAPI", EntryPoint = "#4282", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_method_st* SSLv23_method();

    /// <summary>
    /// The context from SSL_CTX_new is what SSL_new takes, and SSL_CTX_free releases it.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#4234", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static ssl_ctx_st* SSL_CTX_new(ssl_method_st* p0);

    /// <summary>
    /// The W file functions take UTF-16 paths as char*. CreateFileW returns its handle as void*,
    /// and CloseHandle further down closes it.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "DeleteFileW", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int DeleteFileW(char* p0);

    [DllImport("KERNEL32", EntryPoint = "WriteFile", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [DllImport("kernel32", EntryPoint = "CreateFileW", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

    [DllImport("KERNEL32", EntryPoint = "CreateDirectoryW", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);

    /// <summary>
    /// Appends at most p2 characters and then writes a terminator, so the destination needs room
    /// for p2 + 1 more characters.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "wcsncat", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* wcsncat(char* p0, char* p1, uint p2);

    /// <summary>
    /// The X509_STORE_CTX readers work on the context passed to a certificate verification
    /// callback: error code, depth and current certificate.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1066", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int X509_STORE_CTX_get_error(x509_store_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1083", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* X509_verify_cert_error_string(int p0);

    [DllImport("CRYPTO", EntryPoint = "#1074", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void X509_STORE_CTX_set_error(x509_store_ctx_st* p0, int p1);

    [DllImport("CRYPTO", EntryPoint = "#1067", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int X509_STORE_CTX_get_error_depth(x509_store_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#1068", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static X509_name_st* X509_get_subject_name(x509_st* p0);

    /// <summary>
    /// Formats a name as one line into p1 of size p2; the result comes back as a raw sbyte*.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1109", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* X509_NAME_oneline(X509_name_st* p0, sbyte* p1, int p2);

    [DllImport("CRYPTO", EntryPoint = "#1069", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static x509_st* X509_STORE_CTX_get_current_cert(x509_store_ctx_st* p0);

    /// <summary>
    /// The comparison imports return an int, where 0 means equal.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#730", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int ASN1_STRING_cmp(asn1_string_st* p0, asn1_string_st* p1);

    [DllImport("CRYPTO", EntryPoint = "#931", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int X509_issuer_and_serial_cmp(x509_st* p0, x509_st* p1);

    [DllImport("CRYPTO", EntryPoint = "#936", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int X509_subject_name_cmp(x509_st* p0, x509_st* p1);

    [DllImport("CRYPTO", EntryPoint = "#924", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int X509_issuer_name_cmp(x509_st* p0, x509_st* p1);

    /// <summary>
    /// sk_num gives the element count and sk_value returns element p1 as sbyte*, which the caller
    /// casts to the element type; valid indices run from 0 to sk_num - 1.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#1027", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* sk_value(stack_st* p0, int p1);

    [DllImport("CRYPTO", EntryPoint = "#1031", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int sk_num(stack_st* p0);

    /// <summary>
    /// PasswordCallback copies with it; strncpy leaves no terminator when the source fills all p2
    /// bytes, which is why that callback writes one itself.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "strncpy", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

    [DllImport("KERNEL32", EntryPoint = "CloseHandle", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int CloseHandle(void* p0);

    /// <summary>
    /// The char argument is marshalled as U2, and the managed wcschr further down forwards to this
    /// import.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "wcschr", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static char* NativeWcschr(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);

    /// <summary>
    /// The cipher context imports take an evp_cipher_ctx_st pointer, and the EVP_CIPHER_* getters
    /// further down take an evp_cipher_st instead.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#553", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_CTX_set_padding(evp_cipher_ctx_st* p0, int p1);

    [DllImport("CRYPTO", EntryPoint = "#551", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void EVP_CIPHER_CTX_init(evp_cipher_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#557", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_CTX_block_size(evp_cipher_ctx_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#558", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_CTX_cleanup(evp_cipher_ctx_st* p0);

    [DllImport("SSLAPI", EntryPoint = "#3403", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPBWLimit* GetUserBWLimit(IFTPHost* p0, IFTPUser* p1);

    /// <summary>
    /// Returns two quota rules through the two IFTPQuotaRule** arguments instead of a return value;
    /// GetUserFileQuota has the same shape.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3413", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void GetUserSpaceQuota(IFTPHost* p0, IFTPUser* p1, IFTPQuotaRule** p2, IFTPQuotaRule** p3);

    [DllImport("SSLAPI", EntryPoint = "#3410", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void GetUserFileQuota(IFTPHost* p0, IFTPUser* p1, IFTPQuotaRule** p2, IFTPQuotaRule** p3);

    [DllImport("SSLAPI", EntryPoint = "#3401", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLoginRule* GetFailedLoginThresholdRule(IFTPHost* p0, IFTPUser* p1);

    [DllImport("SSLAPI", EntryPoint = "#3402", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLoginRule* GetFailedLoginLimitRule(IFTPHost* p0, IFTPUser* p1, int p2);

    [DllImport("SSLAPI", EntryPoint = "#3399", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int IsThisUsersHome(IFTPFolder* p0, IFTPUser* p1);

    /// <summary>
    /// Returns a uint permission value for a user on a wide-string path within a permission set.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "#3396", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static uint GetUserPerms(IFTPHost* p0, IFTPPermissionSet* p1, IFTPUser* p2, char* p3);

    [DllImport("SSLAPI", EntryPoint = "#3400", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPFolder* GetLandingFolder(IFTPHost* p0, IFTPUser* p1);

    /// <summary>
    /// Converts a filled _SYSTEMTIME into a _FILETIME; the int return is nonzero on success.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "SystemTimeToFileTime", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

    [DllImport("CRYPTO", EntryPoint = "#560", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_block_size(evp_cipher_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#563", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_iv_length(evp_cipher_st* p0);

    [DllImport("CRYPTO", EntryPoint = "#565", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_CIPHER_key_length(evp_cipher_st* p0);

    /// <summary>
    /// Digest and cipher getters that take no input and return a method pointer, which the digest,
    /// HMAC and cipher imports above accept.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "#586", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static env_md_st* EVP_md5();

    [DllImport("CRYPTO", EntryPoint = "#595", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static env_md_st* EVP_sha1();

    [DllImport("CRYPTO", EntryPoint = "#613", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_cipher_st* EVP_cast5_cbc();

    [DllImport("CRYPTO", EntryPoint = "#621", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_cipher_st* EVP_bf_cbc();

    [DllImport("CRYPTO", EntryPoint = "#640", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_cipher_st* EVP_aes_256_cbc();

    [DllImport("CRYPTO", EntryPoint = "#660", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_cipher_st* EVP_aes_128_cbc();

    [DllImport("CRYPTO", EntryPoint = "#610", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_cipher_st* EVP_des_ede3_cbc();

    /// <summary>
    /// The compression stream imports come from msvcr120 by name. Each inflateInit_ or deflateInit_
    /// on a z_stream_s pairs with inflateEnd or deflateEnd on the same stream.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "inflate", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int inflate(z_stream_s* p0, int p1);

    [DllImport("msvcr120", EntryPoint = "deflate", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int deflate(z_stream_s* p0, int p1);

    [DllImport("msvcr120", EntryPoint = "inflateEnd", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int inflateEnd(z_stream_s* p0);

    [DllImport("msvcr120", EntryPoint = "deflateEnd", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int deflateEnd(z_stream_s* p0);

    /// <summary>
    /// The trailing version string and int size let the native side check that the caller's
    /// z_stream_s layout matches its own.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "inflateInit_", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int inflateInit_(z_stream_s* p0, sbyte* p1, int p2);

    [DllImport("msvcr120", EntryPoint = "deflateInit_", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int deflateInit_(z_stream_s* p0, int p1, sbyte* p2, int p3);

    /// <summary>
    /// Another bare MethodImpl declaration, implemented natively in this image and returning a
    /// void*.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _getFiberPtrId();

    /// <summary>
    /// Takes an int code and returns nothing.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void __security_init_cookie();

    /// <summary>
    /// Blocks the calling thread for p0 milliseconds.
    /// </summary>
    [DllImport("KERNEL32", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void Sleep(uint p0);

    /// <summary>
    /// Always throws. Initialize passes the message read back from the GC root and the caught
    /// exception, which becomes InnerException.
    /// </summary>
    public static void ThrowModuleLoadException(string p0, Exception p1) { throw new Exception(p0, p1); }

    /// <summary>
    /// Always throws, with the given message and no inner exception.
    /// </summary>
    public static void ThrowModuleLoadException(string p0) { throw new Exception(p0); }

    /// <summary>
    /// Always throws, with a fixed message and no inner exception.
    /// </summary>
    public static void ThrowModuleLoadFailure() { throw new Exception("The C++ module failed to load.\n"); }

    /// <summary>
    /// Array.FindAll drops null entries, so when Cleanup passes null for one argument the
    /// AggregateException holds only the other; with both null it holds none.
    /// </summary>
    public static void ThrowNestedModuleLoadException(Exception p0, Exception p1) { throw new AggregateException("The C++ module failed to load, and its cleanup failed too.\n", Array.FindAll(new[] { p0, p1 }, e => e != null)); }

    /// <summary>
    /// Hooks the same handler to both DomainUnload and ProcessExit, so it can run twice;
    /// OnDomainUnload's interlocked flag lets only the first call do the work.
    /// </summary>
    public static void RegisterDomainUnload(EventHandler p0) { AppDomain.CurrentDomain.DomainUnload += p0; AppDomain.CurrentDomain.ProcessExit += p0; }

    /// <summary>
    /// DefaultDomainExit calls this only while axj is set.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "?__cexit@Module1@@YAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void _cexit();

    /// <summary>
    /// The exit-list start pointers are stored in encoded form through _encode_pointer.
    /// _decode_pointer gives the usable pointer back, and _encoded_null gives the encoded form of
    /// null.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "_encode_pointer", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _encode_pointer(void* p0);

    [DllImport("msvcr120", EntryPoint = "_decode_pointer", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _decode_pointer(void* p0);

    [DllImport("msvcr120", EntryPoint = "_encoded_null", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _encoded_null();

    [DllImport("msvcr120", EntryPoint = "terminate", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public extern static void terminate();

    /// <summary>
    /// Takes the exception pointers and returns an int filter result.
    /// </summary>
    [DllImport("msvcr120", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Stores the HRESULT in the first 32-bit slot of the exception object and returns the same
    /// pointer, in the construct-into-given-storage style used throughout this class.
    /// </summary>
    internal static unsafe CAtlException* AtlExceptionConstruct(CAtlException* h, int hr)
    {
        *((int*)h) = hr;
        return h;
    }

    /// <summary>
    /// The wrapper's storage begins with the Win32 critical section, so it is deleted in place. The
    /// method always returns 0.
    /// </summary>
    internal static unsafe int ComCriticalSectionTerm(CComCriticalSection* h)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
        return 0;
    }

    /// <summary>
    /// Copy constructor for a BSTR wrapper. It reads the BSTR pointer from the first slot of src
    /// and stores a fresh duplicate, or null, in the first slot of h.
    /// </summary>
    internal static unsafe CComBSTR* ComBstrCopyConstruct(CComBSTR* h, CComBSTR* src)
    {
        char* copy;
        char* source = *((char**)src);
        // A null source yields a null copy with no allocation and no exception.
        if (source == null)
        {
            copy = null;
        }
        else
        {
            // The byte length from SysStringByteLen drives the copy, so a 3-character BSTR is
            // copied as 6 bytes, with a terminator added after them.
            copy = SysAllocStringByteLen((sbyte*)source, SysStringByteLen(source));
        }
        *((char**)h) = copy;
        // The copy is stored before this check, so h already holds null when AtlThrow runs. Only a
        // failed allocation for a non-null source throws.
        if ((source != null) && (copy == null))
        {
            // The negative HRESULT constant is passed to AtlThrow, which raises it.
            AtlThrow(-2147024882);
        }
        return h;
    }

    /// <summary>
    /// Returns a new BSTR for the caller, or null when the wrapper is empty. Unlike the copy
    /// constructor, it does not throw when allocation yields null; it passes the null back.
    /// </summary>
    internal static unsafe char* ComBstrCopy(CComBSTR* h)
    {
        char* str = *((char**)h);
        if (str == null)
        {
            return null;
        }
        else
        {
            return SysAllocStringByteLen((sbyte*)str, SysStringByteLen(str));
        }
    }

    /// <summary>
    /// Compares the first 32-bit slot, where the BSTR pointer sits, with zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ComBstrIsNull(CComBSTR* h) { return *((int*)h) == 0; }

    /// <summary>
    /// Clears the 16-bit type field first so that VariantCopy finds an empty destination rather
    /// than stale memory it would try to release.
    /// </summary>
    internal static unsafe CComVariant* ComVariantCopyConstruct(CComVariant* h, CComVariant* varSrc)
    {
        *((ushort*)h) = 0;
        int hr = VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc);
        // On failure the type field is set to 10 and the HRESULT is written at byte offset 8
        // before AtlThrow, so the object holds the error code rather than a half-made copy.
        if (hr < 0)
        {
            *((ushort*)h) = 10;
            *((int*)((byte*)h + 8)) = hr;
            AtlThrow(hr);
        }
        return h;
    }

    /// <summary>
    /// Returns VariantCopy's HRESULT without acting on it. h is not cleared first, so it must
    /// already hold a valid VARIANT.
    /// </summary>
    internal static unsafe int ComVariantInternalCopy(CComVariant* h, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)h, pSrc);
    }

    /// <summary>
    /// Same failure handling as ComVariantCopyConstruct, but h is an existing VARIANT and is not
    /// cleared to empty first.
    /// </summary>
    internal static unsafe void ComVariantCopyOrThrow(CComVariant* h, tagVARIANT* pSrc)
    {
        int hr = VariantCopy((tagVARIANT*)h, pSrc);
        if (hr < 0)
        {
            *((ushort*)h) = 10;
            *((int*)((byte*)h + 8)) = hr;
            AtlThrow(hr);
        }
    }

    /// <summary>
    /// Moves the handle: the source slot is set to null before t receives the value, so afterward
    /// only t holds it.
    /// </summary>
    internal static unsafe CHandle* HandleMoveConstruct(CHandle* t, CHandle* h)
    {
        void* handle = *((void**)h);
        *((void**)h) = null;
        *((void**)t) = handle;
        return t;
    }

    /// <summary>
    /// Overwrites the slot without closing any handle already in it, so the caller must detach or
    /// close the old value first if it matters.
    /// </summary>
    internal static unsafe void HandleAttach(CHandle* t, void* h)
    {
        *((void**)t) = h;
    }

    /// <summary>
    /// Returns the handle to the caller and leaves the wrapper null, so the wrapper's own cleanup
    /// will not close it.
    /// </summary>
    internal static unsafe void* HandleDetach(CHandle* h)
    {
        void* handle = *((void**)h);
        *((void**)h) = null;
        return handle;
    }

    /// <summary>
    /// Nothing to initialize; it returns the storage unchanged.
    /// </summary>
    internal static unsafe CAtlReleaseManagedClassFactories* ReleaseManagedClassFactoriesConstruct(CAtlReleaseManagedClassFactories* h) { return h; }

    /// <summary>
    /// Passes azw's address to _atexit_m. Every numbered RegisterAtExit method below follows this
    /// pattern, each with its own target.
    /// </summary>
    internal static unsafe void RegisterAtExit1() { _atexit_m(&azw); }

    /// <summary>
    /// Moves the key from key to h and nulls the source slot first, so the key is held by one
    /// wrapper at a time.
    /// </summary>
    internal static unsafe CRegKey* RegKeyMoveConstruct(CRegKey* h, CRegKey* key)
    {
        HKEY__* hKey = *((HKEY__**)key);
        *((HKEY__**)key) = null;
        *((HKEY__**)h) = hKey;
        return h;
    }

    /// <summary>
    /// Returns the key and empties the wrapper, so closing the key is now up to the caller.
    /// </summary>
    internal static unsafe HKEY__* RegKeyDetach(CRegKey* h)
    {
        HKEY__* hKey = *((HKEY__**)h);
        *((HKEY__**)h) = null;
        return hKey;
    }

    /// <summary>
    /// Stores the key without closing one already held, just as HandleAttach does.
    /// </summary>
    internal static unsafe void RegKeyAttach(CRegKey* h, HKEY__* hKey)
    {
        *((HKEY__**)h) = hKey;
    }

    /// <summary>
    /// Initializes the section in place and returns the same pointer; CriticalSectionDestruct or
    /// CriticalSectionDelete undoes it.
    /// </summary>
    internal static unsafe CriticalSection* CriticalSectionConstruct(CriticalSection* h)
    {
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)h);
        return h;
    }

    internal static unsafe void CriticalSectionDestruct(CriticalSection* h) { DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h); }

    /// <summary>
    /// Always deletes the section, then frees the memory with delete only when bit 0 of t is set: t
    /// = 1 frees the object, and t = 0 leaves the storage to its owner.
    /// </summary>
    internal static unsafe void* CriticalSectionDelete(CriticalSection* h, uint t)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
        if ((t & 1) != 0)
        {
            delete(h);
            return h;
        }
        else
        {
            return h;
        }
    }

    /// <summary>
    /// Forwards to _mbsnbcpy, so _Count is a byte count, not a character count.
    /// </summary>
    internal static unsafe sbyte* _tcsncpy(sbyte* _Dst, sbyte* _Source, uint _Count) { return (sbyte*)_mbsnbcpy((byte*)_Dst, (byte*)_Source, _Count); }

    internal static unsafe void RegisterAtExit2() { _atexit_m(&bbp); }

    /// <summary>
    /// Matches a password callback's shape: it copies the password from pUserData into pszBuf,
    /// ignores nRW, and returns the length up to the first zero byte; user data "abc" gives 3.
    /// </summary>
    internal static unsafe int AsymmetricKey_KeyLoader_PassCB(sbyte* pszBuf, int nLen, int nRW, void* pUserData)
    {
        _mbsnbcpy((byte*)pszBuf, (byte*)pUserData, (uint)nLen);
        sbyte* end = pszBuf;
        // An empty copied string leaves end at pszBuf, so the result is 0.
        if (*pszBuf != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        // The distance between the terminator and the buffer start is the password length the
        // callback reports.
        return (int)(end - pszBuf);
    }

    internal static unsafe void RegisterAtExit3() { _atexit_m(&bcx); }

    internal static unsafe void RegisterAtExit4() { _atexit_m(&bef); }

    internal static unsafe void CriticalSectionEnter(CriticalSection* h) { EnterCriticalSection((_RTL_CRITICAL_SECTION*)h); }

    internal static unsafe void CriticalSectionLeave(CriticalSection* h) { LeaveCriticalSection((_RTL_CRITICAL_SECTION*)h); }

    internal static unsafe void RegisterAtExit5() { _atexit_m(&bfs); }

    /// <summary>
    /// Casts the pointers to int for the 32-bit import. Destination becomes ExChange only if it
    /// equals Comperand, and the previous value is returned either way.
    /// </summary>
    internal static unsafe void* __InlineInterlockedCompareExchangePointer(void** Destination, void* ExChange, void* Comperand) { return (void*)InterlockedCompareExchange((int*)Destination, (int)ExChange, (int)Comperand); }

    internal static unsafe void RegisterAtExit6() { _atexit_m(&bhb); }

    /// <summary>
    /// Stores pNew into *pp as one interlocked operation and returns the previous value, cast
    /// through int like the compare-exchange helper above.
    /// </summary>
    internal static unsafe void* _CrtInterlockedExchangePointer(void** pp, void* pNew) { return (void*)InterlockedExchange((int*)pp, (int)pNew); }

    /// <summary>
    /// Formats into a buffer of cchDest narrow characters. It returns 0 on success, or one of two
    /// negative HRESULTs for an empty buffer or an output that did not fit.
    /// </summary>
    internal static unsafe int StringVPrintfWorkerA(sbyte* pszDest, uint cchDest, sbyte* pszFormat, sbyte* argList)
    {
        uint cchMax;
        int nWritten;
        int hr = 0;
        // A zero-size buffer has no room for a terminator, so the method returns an error at once
        // and writes nothing.
        if (cchDest == 0)
        {
            hr = -2147024809;
        }
        else
        {
            // Keeps one slot for the terminator: with cchDest = 10, at most 9 characters are
            // formatted.
            cchMax = cchDest - 1;
            nWritten = _vsnprintf_s(pszDest, cchDest, cchMax, pszFormat, argList);
            // A count from 0 to cchMax means the text fitted; a negative count is treated as
            // truncation or failure.
            if ((nWritten >= 0) && ((uint)nWritten <= cchMax))
            {
                // When exactly cchMax characters were written, the terminator is placed by hand at
                // the last slot; with cchDest = 10 and 9 characters written, pszDest[9] becomes 0.
                if (nWritten == (int)cchMax)
                {
                    pszDest[cchMax] = 0;
                }
            }
            else
            {
                // On truncation the buffer is still terminated at its last slot, so the caller
                // gets a usable prefix together with an HRESULT different from the empty-buffer
                // case.
                pszDest[cchMax] = 0;
                hr = -2147024774;
            }
        }
        return hr;
    }

    internal static unsafe void RegisterAtExit7() { _atexit_m(&bij); }

    /// <summary>
    /// Managed forwarder to NativeWcsrchr, with the same 16-bit character marshalling.
    /// </summary>
    internal static unsafe char* wcsrchr(char* _Str, [MarshalAs(UnmanagedType.U2)] char _Ch) { return NativeWcsrchr(_Str, _Ch); }

    internal static unsafe void RegisterAtExit8() { _atexit_m(&bjr); }

    internal static unsafe void RegisterAtExit9() { _atexit_m(&bkz); }

    internal static unsafe void RegisterAtExit10() { _atexit_m(&bmh); }

    internal static unsafe void RegisterAtExit11() { _atexit_m(&bnp); }

    internal static unsafe void RegisterAtExit12() { _atexit_m(&box); }

    internal static unsafe void RegisterAtExit13() { _atexit_m(&bqf); }

    internal static unsafe void RegisterAtExit14() { _atexit_m(&brn); }

    internal static unsafe void RegisterAtExit15() { _atexit_m(&bsv); }

    internal static unsafe void RegisterAtExit16() { _atexit_m(&bud); }

    internal static unsafe void RegisterAtExit17() { _atexit_m(&bvm); }

    /// <summary>
    /// Returns iBytesRead as the stream's size; nBufferSize is not consulted.
    /// </summary>
    internal static unsafe int BioStreamGetSize(BioStream* h) { return h->iBytesRead; }

    /// <summary>
    /// Releases the VirtualAlloc buffer and clears pBuffer, then frees the object itself only when
    /// bit 0 of t is set, as CriticalSectionDelete does.
    /// </summary>
    internal static unsafe void* BioStreamDelete(BioStream* h, uint t)
    {
        void* buffer = h->pBuffer;
        // A null pBuffer skips VirtualFree, so a buffer that was never allocated or has already
        // been released is not freed again.
        if (buffer != null)
        {
            VirtualFree(buffer, 0, 32768);
            h->pBuffer = null;
        }
        if ((t & 1) != 0)
        {
            delete(h);
            return h;
        }
        else
        {
            return h;
        }
    }

    /// <summary>
    /// Reads a status word whose top bit marks failure and whose lower 31 bits hold a
    /// BioReturnCode. It ORs 1 into the int at byte offset 0x14 of the BIO for BIO_WANT_READ, ORs 2
    /// for BIO_WANT_WRITE, and ignores other codes.
    /// </summary>
    internal static unsafe void SetBioRetryFlags(bio_st* pBio, int rc)
    {
        // With the top bit clear the word is a success count, and the flags are not touched.
        if ((rc & int.MinValue) != 0)
        {
            BioReturnCode code = (BioReturnCode)(rc & int.MaxValue);
            if (code != BioReturnCode.BIO_WANT_READ)
            {
                if (code == BioReturnCode.BIO_WANT_WRITE)
                {
                    *((int*)((byte*)pBio + 0x14)) = *((int*)((byte*)pBio + 0x14)) | 2;
                }
            }
            else
            {
                *((int*)((byte*)pBio + 0x14)) = *((int*)((byte*)pBio + 0x14)) | 1;
            }
        }
    }

    /// <summary>
    /// BIO write callback. The BioStream pointer sits at byte offset 32 of the BIO, and
    /// BioStreamAppend stores the data and returns a status word. The retry-flag logic repeats
    /// SetBioRetryFlags inline at offset 20, which is the same offset as 0x14.
    /// </summary>
    internal static unsafe int BioStreamWrite(bio_st* h, sbyte* buf, int num)
    {
        int result = BioStreamAppend(*((BioStream**)((byte*)h + 32)), buf, (uint)num);
        // The top bit is kept separately so the flag update and the return value below both test
        // the same failure state.
        uint failed = (uint)(result & int.MinValue);
        if (failed != 0)
        {
            BioReturnCode code = (BioReturnCode)(result & int.MaxValue);
            if (code != BioReturnCode.BIO_WANT_READ)
            {
                if (code == BioReturnCode.BIO_WANT_WRITE)
                {
                    *((int*)((byte*)h + 20)) = *((int*)((byte*)h + 20)) | 2;
                }
            }
            else
            {
                *((int*)((byte*)h + 20)) = *((int*)((byte*)h + 20)) | 1;
            }
        }
        // Any failure returns -1, and the flags tell the caller whether to retry. Otherwise the
        // low 31 bits are the byte count, so 512 appended bytes return 512.
        if (failed != 0)
        {
            return -1;
        }
        else
        {
            return result & int.MaxValue;
        }
    }

    /// <summary>
    /// BIO read callback, the mirror of BioStreamWrite: BioStreamTake fills buf from the stream at
    /// BIO offset 32, and its status word sets the same flags at offset 20.
    /// </summary>
    internal static unsafe int BioStreamRead(bio_st* h, sbyte* buf, int size)
    {
        int result = BioStreamTake(*((BioStream**)((byte*)h + 32)), buf, (uint)size);
        uint failed = (uint)(result & int.MinValue);
        if (failed != 0)
        {
            BioReturnCode code = (BioReturnCode)(result & int.MaxValue);
            if (code != BioReturnCode.BIO_WANT_READ)
            {
                if (code == BioReturnCode.BIO_WANT_WRITE)
                {
                    *((int*)((byte*)h + 20)) = *((int*)((byte*)h + 20)) | 2;
                }
            }
            else
            {
                *((int*)((byte*)h + 20)) = *((int*)((byte*)h + 20)) | 1;
            }
        }
        // Returns -1 on failure; otherwise the low 31 bits give the number of bytes copied into
        // buf.
        if (failed != 0)
        {
            return -1;
        }
        else
        {
            return result & int.MaxValue;
        }
    }

    internal static unsafe bio_method_st* CreateBioMethod(BioStream* pBioStream)
    {
        // Debug.Assert runs only when DEBUG is defined; the #define at the top keeps it active, so
        // a null stream fails here.
        Debug.Assert(pBioStream != null);
        // Ten pointer-sized slots: 40 bytes with 4-byte pointers, or 80 with 8-byte pointers.
        bio_method_st* method = (bio_method_st*)@new((uint)(10 * sizeof(void*)));
        if (method != null)
        {
            *((void**)method + 1) = pBioStream;
            *((nint*)method) = 1300;
            *((void**)method + 2) = (void*)pfnBioStreamWrite;
            *((void**)method + 3) = (void*)pfnBioStreamRead;
            *((void**)method + 4) = null;
            *((void**)method + 5) = null;
            *((void**)method + 6) = (void*)pfnBioStreamCtrl;
            *((void**)method + 7) = (void*)pfnBioStreamCreate;
            *((void**)method + 8) = (void*)pfnBioStreamDestroy;
            *((void**)method + 9) = (void*)pfnBioStreamCallbackCtrl;
        }
        return method;
    }

    /// <summary>
    /// Starts with a read count of 0 and an 8192-byte buffer from VirtualAlloc. If the allocation
    /// fails, pBuffer is null while nBufferSize still reads 8192.
    /// </summary>
    internal static unsafe BioStream* BioStreamConstruct(BioStream* h)
    {
        h->iBytesRead = 0;
        h->nBufferSize = 8192;
        h->pBuffer = VirtualAlloc(null, 8192, 4096, 4);
        return h;
    }

    /// <summary>
    /// Releases the buffer as BioStreamDelete does but never frees the object. After an earlier
    /// release pBuffer is null, and nothing more is freed.
    /// </summary>
    internal static unsafe void BioStreamDestruct(BioStream* h)
    {
        void* buffer = h->pBuffer;
        if (buffer != null)
        {
            VirtualFree(buffer, 0, 32768);
            h->pBuffer = null;
        }
    }

    /// <summary>
    /// Managed forwarder to NativeWcschr, with the same 16-bit character marshalling.
    /// </summary>
    internal static unsafe char* wcschr(char* _Str, [MarshalAs(UnmanagedType.U2)] char _Ch) { return NativeWcschr(_Str, _Ch); }

    internal static unsafe void RegisterAtExit18() { _atexit_m(&bxi); }

    /// <summary>
    /// Copies at most size bytes of the userdata string into buf, then zeroes the last slot, so
    /// long passwords are cut to size - 1 characters. With size 8 and a 10-character password, 7
    /// characters are kept and 7 is returned; rwflag is ignored.
    /// </summary>
    internal static unsafe int PasswordCallback(sbyte* buf, int size, int rwflag, void* userdata)
    {
        strncpy(buf, (sbyte*)userdata, (uint)size);
        // strncpy writes no terminator when the source fills all size bytes, so one is forced at
        // the end of the buffer.
        buf[size - 1] = 0;
        sbyte* end = buf;
        if (*buf != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        return (int)(end - buf);
    }

    internal static unsafe void RegisterAtExit19() { _atexit_m(&bys); }

    internal static unsafe void RegisterAtExit20() { _atexit_m(&caa); }

    internal static unsafe void RegisterAtExit21() { _atexit_m(&cbi); }

    internal static unsafe void RegisterAtExit22() { _atexit_m(&ccq); }

    /// <summary>
    /// 0xFFFFFFFF serves as the no-reason value for __native_dllmain_reason; any other value means
    /// a DllMain reason has been recorded.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasDllMainReason()
    {
        return __native_dllmain_reason != 0xFFFFFFFF;
    }

    /// <summary>
    /// Compares with 1, the Win32 process-attach reason, just as IsProcessDetach below compares
    /// with 0, the detach reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessAttach() { return __native_dllmain_reason == 1; }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessDetach() { return __native_dllmain_reason == 0; }

    /// <summary>
    /// Uses the same 0xFFFFFFFF no-reason value, here for __native_vcclrit_reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasVcclritReason()
    {
        return __native_vcclrit_reason != 0xFFFFFFFF;
    }

    /// <summary>
    /// Allows initialization when no DllMain reason is recorded, when a vcclrit reason is set, or
    /// when the DllMain reason is neither 1 nor 0. For example, reason 1 with no vcclrit reason
    /// returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForInitialization()
    {
        if (__native_dllmain_reason == 0xFFFFFFFF)
        {
            return true;
        }
        if (__native_vcclrit_reason != 0xFFFFFFFF)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    /// <summary>
    /// Returns 0 for any cookie, matching the int-from-void* callback shape that DefaultDomainExit
    /// also has.
    /// </summary>
    internal static unsafe int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in two cases: ccx() holds and awy is false, or ccy() holds, axa is false and the native
    /// startup state is still __uninitialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldInitialize()
    {
        return (ccx() && !awy) || (ccy() && !axa && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetInitFlag() { return initFlag; }

    /// <summary>
    /// Each Reset method returns exactly one marker to 0, false or NotStarted and touches nothing
    /// else, so callers choose which ones to reset.
    /// </summary>
    internal static void ResetInitialized() { initialized = 0; }

    internal static void ResetUninitialized() { uninitialized = 0; }

    internal static void ResetStateFlag() { stateFlag = false; }

    internal static void ResetInitProgress3() { initProgress3 = Progress.State.NotStarted; }

    internal static void ResetInitProgress2() { initProgress2 = Progress.State.NotStarted; }

    internal static void ResetInitProgress4() { initProgress4 = Progress.State.NotStarted; }

    internal static void ResetInitProgress1() { initProgress1 = Progress.State.NotStarted; }

    /// <summary>
    /// Stores the message before calling cdb(), so anything that reads this root after a failure,
    /// as Initialize's catch does, gets text naming the default-appdomain step.
    /// </summary>
    internal static unsafe void InitializeDefaultDomain(LanguageSupport* h) { GcRootAssign((GcRoot*)h, "The C++ module failed to load while attempting to initialize the default appdomain.\n"); cdb(); }

    /// <summary>
    /// Same message-first pattern as InitializeDefaultDomain: the text is set, then
    /// RegisterDomainUnload hooks OnDomainUnload to both DomainUnload and ProcessExit.
    /// </summary>
    [DebuggerStepThrough()]
    internal static unsafe void InitializeUninitializer(LanguageSupport* h)
    {
        GcRootAssign((GcRoot*)h, "The C++ module failed to load during registration for the unload events.\n");
        RegisterDomainUnload(OnDomainUnload);
    }

    internal static void CallAppExitCallback() { _app_exit_callback(); }

    /// <summary>
    /// Runs _exit_callback and clears awy. Only when axj is set does it call _cexit, reset the
    /// native startup state and clear axj. axa is cleared in every case, and 0 is returned.
    /// </summary>
    internal static unsafe int DefaultDomainExit(void* cookie)
    {
        _exit_callback();
        awy = false;
        if (axj)
        {
            // _cexit runs before the startup state goes back to __uninitialized, so
            // ShouldInitialize sees that state only after the teardown call has returned.
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            axj = false;
        }
        axa = false;
        return 0;
    }

    /// <summary>
    /// PrePrepareMethod asks the runtime to prepare the method ahead of time, and the reliability
    /// contract promises not to corrupt state, so the handler can run during unload.
    /// </summary>
    [PrePrepareMethod, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnDomainUnload(System.Object source, EventArgs arguments)
    {
        // Works only once initialized is nonzero and this call is the one that flips uninitialized
        // from 0 to 1; a later ProcessExit call after DomainUnload finds 1 and returns.
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            // The domain that takes the count to 0 calls cds() after the exit callback. With two
            // domains loaded, the first unload leaves 1 and skips cds().
            bool isLast = Interlocked.Decrement(ref initializedDomainCount) == 0;
            _app_exit_callback();
            if (isLast)
            {
                cds();
            }
        }
    }

    /// <summary>
    /// Undoes the count taken in Initialize. A failure during cleanup is combined with
    /// innerException by ThrowNestedModuleLoadException, so the caller sees both errors.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), DebuggerStepThrough()]
    internal static unsafe void Cleanup(LanguageSupport* h, Exception innerException)
    {
        try
        {
            // Same last-domain test as OnDomainUnload: only the caller that brings
            // initializedDomainCount to 0 runs cds().
            bool isLast = Interlocked.Decrement(ref initializedDomainCount) == 0;
            CallAppExitCallback();
            if (isLast)
            {
                cds();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            // Catches anything not caught as Exception and passes null, so the aggregate holds
            // only innerException when that is set.
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Sets the generic failure message, counts this domain and then calls cdp(h). If anything
    /// throws after the count was taken, Cleanup undoes it before the load exception is raised with
    /// the stored message.
    /// </summary>
    [DebuggerStepThrough(), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void Initialize(LanguageSupport* h)
    {
        bool flag = false;
        // Prepares the constrained region so the code in the finally blocks below is compiled
        // before the try begins.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GcRootAssign((GcRoot*)h, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in the finally of an empty try, so a thread abort
            // cannot fall between them; flag is true exactly when the count was raised.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref initializedDomainCount);
                flag = true;
            }
            // The catch reads the root at failure time, so any GcRootAssign made during this call
            // decides the text that is reported.
            cdp(h);
        }
        catch (Exception ex)
        {
            // Without this check, a failure before the increment would lower a count that was
            // never raised.
            if (flag)
            {
                Cleanup(h, ex);
            }
            // Cleanup throws on its own failure, so this line runs only after cleanup succeeded or
            // was skipped.
            ThrowModuleLoadException(GcRootGet((GcRoot*)h), ex);
        }
        catch
        {
            if (flag)
            {
                Cleanup(h, null);
            }
            ThrowModuleLoadException(GcRootGet((GcRoot*)h), null);
        }
    }

    /// <summary>
    /// A LanguageSupport begins with a GcRoot, so constructing it only allocates the GC handle.
    /// </summary>
    internal static unsafe LanguageSupport* LanguageSupportConstruct(LanguageSupport* h)
    {
        GcRootConstruct((GcRoot*)h);
        return h;
    }

    /// <summary>
    /// Frees the GC handle that LanguageSupportConstruct allocated.
    /// </summary>
    internal static unsafe void LanguageSupportDestruct(LanguageSupport* h) { GcRootDestruct((GcRoot*)h); }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its raw value in the first slot.
    /// GcRootAssign later sets the target, and GcRootDestruct frees the handle.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe GcRoot* GcRootConstruct(GcRoot* h)
    {
        System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(null);
        *((void**)h) = handle.ToPointer();
        return h;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the first 32-bit slot, frees it and zeroes the slot. Call it once
    /// per GcRootConstruct, since a freed handle cannot be used again.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void GcRootDestruct(GcRoot* h)
    {
        System.IntPtr pointer = new System.IntPtr(*((int*)h));
        GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *((int*)h) = 0;
    }

    /// <summary>
    /// Changes only the handle's target, so the handle value stored in h stays the same and every
    /// holder of h sees the new string.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe GcRoot* GcRootAssign(GcRoot* h, string t)
    {
        System.IntPtr pointer = new System.IntPtr(*((int*)h));
        GCHandle handle = (GCHandle)pointer;
        handle.Target = t;
        return h;
    }

    /// <summary>
    /// Returns the current target as a string; before any GcRootAssign it is null.
    /// </summary>
    internal static unsafe string GcRootGet(GcRoot* h)
    {
        System.IntPtr pointer = new System.IntPtr(*((int*)h));
        GCHandle handle = (GCHandle)pointer;
        return (string)handle.Target;
    }

    /// <summary>
    /// Passes ceh's address to _atexit_m_appdomain, the per-domain counterpart of the
    /// RegisterAtExit methods.
    /// </summary>
    internal static unsafe void RegisterAppDomainAtExit() { _atexit_m_appdomain(&ceh); }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureInitialized()
    {
        // Calls cec() only when ced() is false, then checks ced() again, so the result tells
        // whether initialization now holds.
        if (!ced()) { cec(); }
        return ced();
    }

    /// <summary>
    /// Allocates a 128-byte block for 32 exit entries and stores its encoded start as both begin
    /// and end, which marks the list as empty, then returns 1. It returns 0 and allocates nothing
    /// when EnsureInitialized fails.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result;
        if (EnsureInitialized())
        {
            // AllocHGlobal throws OutOfMemoryException rather than returning zero, so the pointer
            // stored below is never null.
            System.IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32;
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Same setup for the per-domain list in the fixed-address fields above, but it returns 1 even
    /// when EnsureInitialized fails and nothing is allocated.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (EnsureInitialized())
        {
            System.IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }

    /// <summary>
    /// Zeroes the handle slot so RootHandleAssign starts from 0, not from whatever the storage
    /// held.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void RootHandleConstruct(RootHandle* h, System.Object value)
    {
        *((int*)h) = 0;
        RootHandleAssign(h, value);
    }

    /// <summary>
    /// Reads the first 32-bit slot; 0 returns null. Any other value is turned back into a GCHandle
    /// with FromIntPtr and returned boxed as a ValueType.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe System.ValueType RootHandleGet(RootHandle* h)
    {
        uint handle = (uint)*((int*)h);
        if (handle != 0)
        {
            System.IntPtr pointer = new System.IntPtr(handle);
            return (System.ValueType)GCHandle.FromIntPtr(pointer);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The module that defines ThisModule is taken as this assembly's module for token lookups.
    /// </summary>
    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle() { return typeof(ThisModule).Module.ModuleHandle; }

    /// <summary>
    /// Treats the incoming pointer value as a method metadata token, resolves it in this module and
    /// returns the native entry point that the runtime reports for that method.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        System.RuntimeMethodHandle methodHandle = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
        System.IntPtr pointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
