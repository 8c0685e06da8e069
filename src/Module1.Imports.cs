/*
 * Names the OpenSSL and zlib numbers that the code compares against or passes, and binds the
 * exports it calls by name. SSLAPI exports both OpenSSL's SSL functions and the FTP server's own
 * entry points, and CRYPTO exports the cipher, key and memory functions. Every import uses
 * SetLastError, so the OS error from the call stays readable through Marshal.GetLastWin32Error.
 * The server's member functions use ThisCall, which passes the first argument as the object
 * pointer. All the OpenSSL functions use Cdecl.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

//-----------------------------------------------------------------------------
// Module1: the OpenSSL and zlib constants that the code names, and the
// imports that OpenSSL 3.0 and the FTP server core take by name.
//-----------------------------------------------------------------------------
internal partial class Module1
{
    /// <summary>
    /// The two flags combine by OR: 1 | 2 = 3 asks for a peer certificate and fails the handshake
    /// when none comes.
    /// </summary>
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
    /// <summary>
    /// BioStreamCtrl switches on these two values. Every other control command gets 0.
    /// </summary>
    internal const int BIO_CTRL_SET_CLOSE = 9;
    internal const int BIO_CTRL_PENDING = 10;
    /// <summary>
    /// Z_NO_FLUSH and Z_FINISH are flush modes passed to zlib. Z_STREAM_END and Z_BUF_ERROR are
    /// return codes, and the error codes are the negative ones.
    /// </summary>
    internal const int Z_NO_FLUSH = 0;
    internal const int Z_FINISH = 4;
    internal const int Z_STREAM_END = 1;
    internal const int Z_BUF_ERROR = -5;
    /// <summary>
    /// zlib compares this string with its own version when a stream is initialised.
    /// </summary>
    internal const string ZLIB_VERSION = "1.2.13";

    /// <summary>
    /// The third argument is the verify callback pointer and may be null.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "SSL_CTX_set_verify", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_verify(ssl_ctx_st* p0, int p1, void* p2);

    [DllImport("SSLAPI", EntryPoint = "SSL_CTX_set_default_passwd_cb", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void SSL_CTX_set_default_passwd_cb(ssl_ctx_st* p0, void* p1);

    /// <summary>
    /// With ThisCall, the CFTPStats pointer becomes the object the session check runs on, and the
    /// second argument is the session number.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "IsSessionMarkedForTermination", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int IsSessionMarkedForTermination(CFTPStats* p0, uint p1);

    [DllImport("SSLAPI", EntryPoint = "GetFTPLogWriter", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static IFTPLogWriter* GetFTPLogWriter(IFTPServer* p0);

    /// <summary>
    /// WriteLogEntry takes 20 arguments after the writer, in the order Core.Log passes them.
    /// Strings go as UTF-16 char pointers, and level, severity and type go as ints already mapped
    /// by Core.
    /// </summary>
    [DllImport("SSLAPI", EntryPoint = "WriteLogEntry", SetLastError = true, CallingConvention = CallingConvention.ThisCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void WriteLogEntry(IFTPLogWriter* p0, int p1, int p2, char* p3, char* p4, char* p5, int p6, char* p7, int p8, int p9, int p10, char* p11, char* p12, char* p13, char* p14, int p15, int p16, uint p17, char* p18, char* p19);

    /// <summary>
    /// The EVP init, update and final calls return 1 on success. Update and final write the number
    /// of bytes produced through the int pointer.
    /// </summary>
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

    /// <summary>
    /// A get1 call returns a reference that the caller owns and must release separately from the
    /// EVP_PKEY.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "EVP_PKEY_get1_DSA", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static dsa_st* EVP_PKEY_get1_DSA(evp_pkey_st* p0);

    /// <summary>
    /// This reads from a C FILE. The last two arguments are a password callback and the user data
    /// handed to it, which fits PasswordProc's final parameter.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "PEM_read_PrivateKey", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static evp_pkey_st* PEM_read_PrivateKey(_iobuf* p0, evp_pkey_st** p1, void* p2, void* p3);

    /// <summary>
    /// CRYPTO_free releases memory that OpenSSL allocated, such as strings it returned.
    /// </summary>
    [DllImport("CRYPTO", EntryPoint = "CRYPTO_free", SetLastError = true, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void CRYPTO_free(void* p0);
}
