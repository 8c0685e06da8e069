using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using CrtImplementationDetails;

//-----------------------------------------------------------------------------
// The second part of Module1: the imports, constants and callbacks that its
// callers name and the first part does not hold, and the C runtime internals
// that the first part refers to.
//-----------------------------------------------------------------------------
internal partial class Module1
{
    internal const int SSL_VERIFY_PEER = 1;
    internal const int SSL_VERIFY_FAIL_IF_NO_PEER_CERT = 2;
    internal const int SSL_CTRL_OPTIONS = 32;
    internal const int SSL_ERROR_WANT_READ = 2;
    internal const int SSL_ERROR_ZERO_RETURN = 6;
    internal const int SSL_FILETYPE_PEM = 1;
    internal const int EVP_PKEY_RSA = 6;
    internal const int EVP_PKEY_DSA = 116;
    internal const int NID_sha1 = 64;
    internal const int SHA_DIGEST_LENGTH = 20;
    internal const int MD5_DIGEST_LENGTH = 16;
    internal const int BIO_CTRL_SET_CLOSE = 9;
    internal const int BIO_CTRL_PENDING = 10;
    internal const int Z_NO_FLUSH = 0;
    internal const int Z_FINISH = 4;
    internal const int Z_STREAM_END = 1;
    internal const int Z_BUF_ERROR = -5;
    internal const string ZLIB_VERSION = "1.2.13";

    [DllImport("SSLAPI", EntryPoint = "SSL_CTX_set_verify", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_verify(ssl_ctx_st* p0, int p1, void* p2);

    [DllImport("SSLAPI", EntryPoint = "SSL_CTX_set_default_passwd_cb", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_default_passwd_cb(ssl_ctx_st* p0, void* p1);

    [DllImport("SSLAPI", EntryPoint = "IsSessionMarkedForTermination", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int IsSessionMarkedForTermination(CFTPStats* p0, uint p1);

    [DllImport("SSLAPI", EntryPoint = "GetFTPLogWriter", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLogWriter* GetFTPLogWriter(IFTPServer* p0);

    [DllImport("SSLAPI", EntryPoint = "WriteLogEntry", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void WriteLogEntry(IFTPLogWriter* p0, int p1, int p2, char* p3, char* p4, char* p5, int p6, char* p7, int p8, int p9, int p10, char* p11, char* p12, char* p13, char* p14, int p15, int p16, uint p17, char* p18, char* p19);

    [DllImport("CRYPTO", EntryPoint = "EVP_EncryptInit_ex", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_EncryptInit_ex(evp_cipher_ctx_st* p0, evp_cipher_st* p1, engine_st* p2, byte* p3, byte* p4);

    [DllImport("CRYPTO", EntryPoint = "EVP_EncryptUpdate", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_EncryptUpdate(evp_cipher_ctx_st* p0, byte* p1, int* p2, byte* p3, int p4);

    [DllImport("CRYPTO", EntryPoint = "EVP_EncryptFinal_ex", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_EncryptFinal_ex(evp_cipher_ctx_st* p0, byte* p1, int* p2);

    [DllImport("CRYPTO", EntryPoint = "EVP_DecryptInit_ex", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DecryptInit_ex(evp_cipher_ctx_st* p0, evp_cipher_st* p1, engine_st* p2, byte* p3, byte* p4);

    [DllImport("CRYPTO", EntryPoint = "EVP_DecryptUpdate", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DecryptUpdate(evp_cipher_ctx_st* p0, byte* p1, int* p2, byte* p3, int p4);

    [DllImport("CRYPTO", EntryPoint = "EVP_DecryptFinal_ex", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int EVP_DecryptFinal_ex(evp_cipher_ctx_st* p0, byte* p1, int* p2);

    [DllImport("CRYPTO", EntryPoint = "EVP_PKEY_get1_DSA", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static dsa_st* EVP_PKEY_get1_DSA(evp_pkey_st* p0);

    [DllImport("CRYPTO", EntryPoint = "PEM_read_PrivateKey", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_pkey_st* PEM_read_PrivateKey(_iobuf* p0, evp_pkey_st** p1, void* p2, void* p3);

    [DllImport("CRYPTO", EntryPoint = "CRYPTO_free", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void CRYPTO_free(void* p0);

    //-------------------------------------------------------------------------
    // Callbacks handed to native code.  The delegates live for the process.
    //-------------------------------------------------------------------------
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int PasswordProc(sbyte* buf, int size, int rwflag, void* userdata);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioDataProc(bio_st* h, sbyte* buf, int num);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioCtrlProc(bio_st* h, int cmd, int larg, void* parg);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioProc(bio_st* h);

    internal unsafe static readonly PasswordProc s_PasswordCallback = PasswordCallback;
    internal unsafe static readonly PasswordProc s_KeyLoaderPassCB = AsymmetricKey_KeyLoader_PassCB;
    private unsafe static readonly BioDataProc s_BioStreamWrite = BioStreamWrite;
    private unsafe static readonly BioDataProc s_BioStreamRead = BioStreamRead;
    private unsafe static readonly BioCtrlProc s_BioStreamCtrl = BioStreamCtrl;
    private unsafe static readonly BioProc s_BioStreamCreate = BioStreamCreate;
    private unsafe static readonly BioProc s_BioStreamDestroy = BioStreamDestroy;
    private unsafe static readonly BioCtrlProc s_BioStreamCallbackCtrl = BioStreamCallbackCtrl;

    // the BIO_METHOD slots that CreateBioMethod fills
    internal static readonly IntPtr asc = Marshal.GetFunctionPointerForDelegate(s_BioStreamWrite);
    internal static readonly IntPtr asd = Marshal.GetFunctionPointerForDelegate(s_BioStreamRead);
    internal static readonly IntPtr asa = Marshal.GetFunctionPointerForDelegate(s_BioStreamCtrl);
    internal static readonly IntPtr arz = Marshal.GetFunctionPointerForDelegate(s_BioStreamCreate);
    internal static readonly IntPtr ase = Marshal.GetFunctionPointerForDelegate(s_BioStreamDestroy);
    internal static readonly IntPtr asb = Marshal.GetFunctionPointerForDelegate(s_BioStreamCallbackCtrl);

    internal static unsafe int BioStreamCtrl(bio_st* h, int cmd, int larg, void* parg)
    {
        switch (cmd)
        {
            case BIO_CTRL_PENDING:
                return BioStreamGetSize(*((BioStream**)((byte*)h + 32)));
            case BIO_CTRL_SET_CLOSE:
                *((int*)((byte*)h + 24)) = larg;
                return 1;
        }
        return 0;
    }

    // the BioStream rides in the method's name slot
    internal static unsafe int BioStreamCreate(bio_st* h)
    {
        *((void**)((byte*)h + 32)) = *((void**)(*((byte**)h) + 8));
        *((int*)((byte*)h + 16)) = 1;
        *((int*)((byte*)h + 20)) = 0;
        return 1;
    }

    internal static unsafe int BioStreamDestroy(bio_st* h)
    {
        BioStream* pIO = *((BioStream**)((byte*)h + 32));
        if ((pIO != null))
        {
            BioStreamDelete(pIO, 1);
            *((void**)((byte*)h + 32)) = null;
        }
        *((int*)((byte*)h + 16)) = 0;
        return 1;
    }

    internal static unsafe int BioStreamCallbackCtrl(bio_st* h, int cmd, int larg, void* parg) { return 0; }

    // append to the FIFO, growing its buffer as needed
    internal static unsafe int bwa(BioStream* h, void* data, uint len)
    {
        int held = h->iBytesRead;
        if ((long)held + len > h->nBufferSize)
        {
            uint size = (uint)h->nBufferSize;
            while (size < (long)held + len)
            {
                size = size * 2;
            }
            void* buffer = VirtualAlloc(null, size, 4096, 4);
            if ((buffer == null))
            {
                return int.MinValue | (int)SSLApi.Common.Misc.BioReturnCode.BIO_WANT_WRITE;
            }
            memmove(buffer, h->pBuffer, (uint)held);
            VirtualFree(h->pBuffer, 0, 32768);
            h->pBuffer = buffer;
            h->nBufferSize = (int)size;
        }
        memmove((byte*)h->pBuffer + held, data, len);
        h->iBytesRead = held + (int)len;
        return (int)len;
    }

    // take from the head of the FIFO
    internal static unsafe int bvz(BioStream* h, void* data, uint len)
    {
        int held = h->iBytesRead;
        if ((held == 0))
        {
            return int.MinValue | (int)SSLApi.Common.Misc.BioReturnCode.BIO_WANT_READ;
        }
        int taken = (int)Math.Min((uint)held, len);
        memmove(data, h->pBuffer, (uint)taken);
        memmove(h->pBuffer, (byte*)h->pBuffer + taken, (uint)(held - taken));
        h->iBytesRead = held - taken;
        return taken;
    }

    //-------------------------------------------------------------------------
    // C runtime and ATL internals of the original image.  No job runs them.
    //-------------------------------------------------------------------------
    [FixedAddressValueType()]
    internal static uint __native_dllmain_reason;
    [FixedAddressValueType()]
    internal static uint __native_vcclrit_reason;
    [FixedAddressValueType()]
    internal static bool awy;
    [FixedAddressValueType()]
    internal static bool awz;
    [FixedAddressValueType()]
    internal static bool axa;
    [FixedAddressValueType()]
    internal static int axb;
    [FixedAddressValueType()]
    internal static bool axj;
    [FixedAddressValueType()]
    internal static uint axp;
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* axq;
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* axr;
    [FixedAddressValueType()]
    internal static __enative_startup_state axv;

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int _atexit_m(delegate*<void> p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int _atexit_m_appdomain(delegate*<void> p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void _app_exit_callback();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void _exit_callback();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void axy(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ccx();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ccy();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cdb();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void cdp(LanguageSupport* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cds();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void cec();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static bool ced();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void cep(adj* p0, System.Object p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void ceh();

    // the at-exit destructors of the original image's statics
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void azw();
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
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity()]
    public extern static void ccq();
}
