/*
 * Gives managed code typed pointers for native objects. The empty structs exist only to be pointed
 * at. The few with fields declare just the fields the code reads, at the owning library's offsets.
 * Where no Size is given, sizeof here is not the native size, so those types are only read through
 * pointers the native side hands out.
 */
using System;
using System.Runtime.InteropServices;

//-----------------------------------------------------------------------------
// Native types named by Module1 and its callers.  The opaque ones stay empty:
// the code only holds pointers to them.  Where the code touches fields, the
// layout is the one of the library that owns the object (OpenSSL 3.0, zlib,
// LP64).
//-----------------------------------------------------------------------------

// OpenSSL
public struct asn1_string_st { }
public struct bignum_st { }
public struct bio_method_st { }
public struct bio_st { }
public struct dh_st { }
public struct engine_st { }
public struct env_md_st { }
public struct evp_cipher_st { }
public struct stack_st { }
public struct ssl_cipher_st { }
public struct ssl_ctx_st { }
public struct ssl_method_st { }
public struct x509_st { }
public struct x509_store_ctx_st { }
public struct X509_name_st { }
public struct X509_pubkey_st { }

/// <summary>
/// Only the leading version field is declared, and it is read at offset 0.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ssl_st
{
	public int version;
}

/// <summary>
/// The key type number sits at offset 0 and can be compared with EVP_PKEY_RSA (6) or EVP_PKEY_DSA
/// (116).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct evp_pkey_st
{
	public int type;
}

/// <summary>
/// Only the modulus and exponent pointers are mapped, at offsets 40 and 48.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct rsa_st
{
	[FieldOffset(40)] public bignum_st* n;
	[FieldOffset(48)] public bignum_st* e;
}

/// <summary>
/// Size fixes the struct at 112 bytes, even though the highest mapped field ends at 112 anyway.
/// pub_key sits after the gap from 32 to 104, which is left unmapped.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 112)]
public unsafe struct dsa_st
{
	[FieldOffset(8)]   public bignum_st* p;
	[FieldOffset(16)]  public bignum_st* q;
	[FieldOffset(24)]  public bignum_st* g;
	[FieldOffset(104)] public bignum_st* pub_key;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct DSA_SIG_st
{
	/// <summary>
	/// The two signature halves are declared in the order r, then s.
	/// </summary>
	public bignum_st* r;
	public bignum_st* s;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct hmac_ctx_st
{
	/// <summary>
	/// The digest pointer comes first, followed by three context pointers in sequence.
	/// </summary>
	public env_md_st* md;
	public void* md_ctx;
	public void* i_ctx;
	public void* o_ctx;
}

// EVP_MD_CTX is 72 bytes and EVP_CIPHER_CTX 184 bytes in OpenSSL 3.0.
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct env_md_ctx_st { }

/// <summary>
/// Size makes sizeof return the native context size, so callers can reserve storage for the context
/// even though no field is visible.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
public struct evp_cipher_ctx_st { }

// zlib (LP64: uLong is 8 bytes)
[StructLayout(LayoutKind.Sequential)]
public unsafe struct z_stream_s
{
	/// <summary>
	/// zlib reads this block directly, so the field order and widths must match its header exactly.
	/// nuint gives the 8-byte uLong fields.
	/// </summary>
	public byte* next_in;
	public uint avail_in;
	public nuint total_in;
	public byte* next_out;
	public uint avail_out;
	public nuint total_out;
	public sbyte* msg;
	public void* state;
	public void* zalloc;
	public void* zfree;
	public void* opaque;
	public int data_type;
	public nuint adler;
	public nuint reserved;
}

// The FIFO behind each of SSLClient's BIOs
[StructLayout(LayoutKind.Sequential)]
public unsafe struct BioStream
{
	/// <summary>
	/// pBuffer is a VirtualAlloc block holding nBufferSize bytes. iBytesRead is the number of
	/// unread bytes at its start.
	/// </summary>
	public void* pBuffer;
	public int nBufferSize;
	public int iBytesRead;
}

// FTP server core
public struct CFTPSessionStats { }
public struct CFTPStats { }
public struct CIFTPLicenseInfo { }
public struct CSessionQuotaMgr { }
public struct CSessionQuotaUsage { }
/// <summary>
/// CriticalSection is opaque here, and Core allocates 24 bytes for it before constructing it.
/// </summary>
public struct CriticalSection { }
public struct FTPStatsData { }
public struct IFTPBWLimit { }
public struct IFTPCertificate { }
public struct IFTPCertificateCollection { }
public struct IFTPFilesystemObject { }
public struct IFTPFolder { }
public struct IFTPFolderCollection { }
public struct IFTPHost { }
public struct IFTPListener { }
public struct IFTPLogEntryData { }
public struct IFTPLogWriter { }
public struct IFTPLoginRule { }
public struct IFTPPermissionSet { }
public struct IFTPQuotaRule { }
public struct IFTPQuotaUsageInfo { }
public struct IFTPReleasable { }
public struct IFTPServer { }
public struct IFTPSiteCommand { }
public struct IFTPSystem { }
public struct IFTPTrustedAuthCollection { }
public struct IFTPUser { }
public struct INTFServer { }
public struct INotificationClient { }
public struct IParseNotification { }
public struct CHeapBuf { }
public struct ServerObject { }
public struct CertificateCollectionObject { }
public struct CertificateObject { }
public struct TrustedAuthObject { }

// Win32 and the C runtime
public struct _EXCEPTION_POINTERS { }
public struct _FILETIME { }
public struct _iobuf { }
public struct _OVERLAPPED { }
public struct _RTL_CRITICAL_SECTION { }
public struct _s__ThrowInfo { }
public struct _SECURITY_ATTRIBUTES { }
public struct _SYSTEMTIME { }
public struct _TEB { }
public struct HINSTANCE__ { }
public struct HKEY__ { }
public struct HWND__ { }
public struct tagSOLE_AUTHENTICATION_SERVICE { }
public struct tagVARIANT { }

namespace ATL
{
	public struct CAtlException { }
	public struct CAtlReleaseManagedClassFactories { }
	public struct CComBSTR { }
	public struct CComCriticalSection { }
	public struct CComVariant { }
	public struct CHandle { }
	public struct CRegKey { }
}

namespace CrtImplementationDetails
{
	public struct LanguageSupport { }
	public struct GcRoot { }
	public struct RootHandle { }
	internal class ThisModule { }

	internal class Progress
	{
		/// <summary>
		/// The three values 0, 1 and 2 run from NotStarted through Started to Finished.
		/// </summary>
		internal enum State
		{
			NotStarted = 0,
			Started = 1,
			Finished = 2
		}
	}
}

// the C runtime's native start-up state
public enum __enative_startup_state
{
	/// <summary>
	/// These values are the ones the C runtime start-up state field holds.
	/// </summary>
	__uninitialized = 0,
	__initializing = 1,
	__initialized = 2
}
