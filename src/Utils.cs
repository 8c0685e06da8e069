using System;
using Externals = Module1;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace UtilAPI
{
	public class Utils
	{
		/// <summary>
		/// Matches by substring, and the first hit in this order wins, so a name such as
		/// "aes128-cbc@x" selects AES-128-CBC. Returns null when nothing matches, and the key, IV
		/// and block-size helpers then return 0.
		/// </summary>
		unsafe static public evp_cipher_st* GetCipherAlgorithm(string pszCipher)
		{
			if (pszCipher.IndexOf("3des-cbc") >= 0)
				return Externals.EVP_des_ede3_cbc();
			else
			if (pszCipher.IndexOf("aes128-cbc") >= 0)
				return Externals.EVP_aes_128_cbc();
			else
			if (pszCipher.IndexOf("aes256-cbc") >= 0)
				return Externals.EVP_aes_256_cbc();
			else 
			if (pszCipher.IndexOf("blowfish-cbc") >= 0)
				return Externals.EVP_bf_cbc();
			if (pszCipher.IndexOf("cast128-cbc") >= 0)
				return Externals.EVP_cast5_cbc();

			return null;
		}

		/// <summary>
		/// A null name selects SHA-1. "sha1" is checked before "md5", and any other name gives
		/// null.
		/// </summary>
		unsafe static public env_md_st* GetHashAlgorithm(string pszAlgo)
		{
			if (pszAlgo == null || pszAlgo.IndexOf("sha1") >= 0)
				return Externals.EVP_sha1();
			if (pszAlgo.IndexOf("md5") >= 0)
				return Externals.EVP_md5();
			
			return null;
		}

		/// <summary>
		/// Unlike GetHashAlgorithm, a null name gives 0 here, not the SHA-1 length. For example,
		/// "hmac-sha1" gives 20 and "hmac-md5" gives 16.
		/// </summary>
		static public int GetHMACKeyLength(string pszAlgo)
		{
			if (pszAlgo == null)
				return 0;

			
			if (pszAlgo.IndexOf("sha1") >= 0)
				return Externals.SHA_DIGEST_LENGTH;

			return pszAlgo.IndexOf("md5") >= 0 ? Externals.MD5_DIGEST_LENGTH  : 0;
		}
        
		/// <summary>
		/// Digest size in bytes of the algorithm picked by GetHashAlgorithm, for example 20 for
		/// SHA-1.
		/// </summary>
		unsafe static public int GetHashSize(string pszAlgo)
		{
			return Externals.EVP_MD_size(GetHashAlgorithm(pszAlgo));
		}

		/// <summary>
		/// 0 for an unrecognised cipher. For example, "aes256-cbc" gives 32 and "3des-cbc" gives
		/// 24.
		/// </summary>
		unsafe static public int GetCipherKeyLength(string strCipher)
		{
			evp_cipher_st * p = GetCipherAlgorithm(strCipher);
			if (p == null)
				return 0;
			else
				return Externals.EVP_CIPHER_key_length(p);
		}

		/// <summary>
		/// 0 for an unrecognised cipher. For example, "aes128-cbc" gives 16 and "3des-cbc" gives 8.
		/// </summary>
		unsafe static public int GetCipherIVLength(string strCipher)
		{
			evp_cipher_st * p = GetCipherAlgorithm(strCipher);
			if (p == null)
				return 0;
			else
				return Externals.EVP_CIPHER_iv_length(p);
		}

		/// <summary>
		/// 0 for an unrecognised cipher. For example, AES gives 16 and 3DES or Blowfish give 8.
		/// </summary>
		unsafe static public int GetCipherBlockSize(string strCipher)
		{
			evp_cipher_st * p = GetCipherAlgorithm(strCipher);
			if (p == null)
				return 0;
			else
				return Externals.EVP_CIPHER_block_size(p);
		}
	}

	//-------------------------------------------------------------------------
	// Symmetric Transformation API
	//-------------------------------------------------------------------------
	public partial class SymmetricTransform : ICryptoTransform
	{
		unsafe protected evp_cipher_ctx_st * m_pCTX;
		protected bool m_bEnableTransform;
 
		unsafe public SymmetricTransform()
		{
			m_pCTX = null;
			m_pInitFunc = null;
			m_pUpdateFunc = null;
			m_pFinalFunc = null;
			m_bEnableTransform = false;
		}

		public virtual void Dispose()
		{
		}

		public string GetCipherString()
		{
			return null;
		}
        
		public void EnableTransform([MarshalAs(UnmanagedType.U1)] bool bEnable)
		{
			m_bEnableTransform = bEnable;
		}
        
		unsafe public int GetBlockSize()
		{
			// Reports 8 until a cipher context exists.
			return m_pCTX != null ? Externals.EVP_CIPHER_CTX_block_size(m_pCTX) : 8;
		}

		public virtual bool CanReuseTransform
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual bool CanTransformMultipleBlocks
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual int InputBlockSize
		{
			get
			{
				// An input block of 1 lets callers pass any byte count per call.
				return 1;
			}
		}

		public virtual int OutputBlockSize
		{
			get
			{
				return this.GetBlockSize();
			}
		}
	}

	//-------------------------------------------------------------------------
	// This class is responsible for convert a BigNum data format which
	// was supported by openssl into plain decimal string format.
	//-------------------------------------------------------------------------
	public class BigNum
	{
		unsafe protected bignum_st * m_pBN;

		unsafe public BigNum()
		{
			// Create a BN from OpenSSL
			// Border check ok.  Allocate will always return a valid pointer.
			m_pBN = Externals.BN_new();
		}

		unsafe public virtual bignum_st* GetBN()
		{
			return m_pBN;
		}

		/// <summary>
		/// Returns a new BIGNUM that the caller owns and must free. m_pBN is left untouched.
		/// </summary>
		unsafe public virtual bignum_st* GetBNCopy()
		{
			// Border chek ok.  Allocate will always return a valid pointer.
			bignum_st * t = Externals.BN_new();
			Externals.BN_copy(t, m_pBN);
			return t;
		}

		unsafe public virtual void FromBN(bignum_st * pBN)
		{
			Externals.BN_copy(m_pBN, pBN);
		}

		/// <summary>
		/// BN_bn2dec allocates the text, so it is freed right after being copied into the managed
		/// string.
		/// </summary>
		unsafe public virtual string ToDecimalString()
		{
			// Border check:
			// Implicit.  We need to make sure BN_bn2dec will return a valid 
			// pointer.
			sbyte * psz = Externals.BN_bn2dec(m_pBN);
			string s = new string(psz);
			Externals.CRYPTO_free(psz);
			return s;
		}


		public override string ToString()
		{
			return ToDecimalString();
		}

		/// <summary>
		/// The pointer is nulled after freeing, so a second Dispose does nothing.
		/// </summary>
		unsafe public void Dispose()
		{
			if (m_pBN != null)
			{
				Externals.BN_free(m_pBN);
				m_pBN = null;
			}
		}

		/// <summary>
		/// Hands ownership of the BIGNUM to the caller. After this, Dispose frees nothing.
		/// </summary>
		unsafe public bignum_st * Detach()
		{
			bignum_st * p = m_pBN;
			m_pBN = null;

			return p;
		}
	}

	public class DHUtil
	{
		unsafe protected dh_st * m_pDH;

		/// <summary>
		/// Frees any current DH before clearing the pointer, so reuse does not leak it.
		/// </summary>
		unsafe protected void _Reset()
		{
			if (m_pDH != null)
				Externals.DH_free(m_pDH);
			m_pDH = null;
		}

		unsafe public DHUtil()
		{
			if (m_pDH != null)
				Externals.DH_free(m_pDH);
			m_pDH = null;
		}
	}

	//-------------------------------------------------------------------------
	// RSA Parameters
	//-------------------------------------------------------------------------
	public class RSAParams
	{
		protected BigNum m_E;
		protected BigNum m_N;

		public RSAParams()
		{
			m_E = null;
			m_N = null;
		}

		public BigNum E
		{
			get
			{
				return m_E;
			}
			set
			{
				m_E = value;
			}
		}

		public BigNum N
		{
			get
			{
				return m_N;
			}
			set
			{
				m_N = value;
			}
		}
	}

	//-------------------------------------------------------------------------
	// DSA Parameters
	//-------------------------------------------------------------------------
	public class DSAParams
	{
		protected BigNum m_P;
		protected BigNum m_Q;
		protected BigNum m_G;
		protected BigNum m_Y;

		public DSAParams()
		{
			m_P = null;
			m_Q = null;
			m_G = null;
			m_Y = null;
		}

		public BigNum P
		{
			get
			{
				return m_P;
			}
			set
			{
				m_P = value;
			}
		}

		public BigNum Q
		{
			get
			{
				return m_Q;
			}
			set
			{
				m_Q = value;
			}
		}

		public BigNum G
		{
			get
			{
				return m_G;
			}
			set
			{
				m_G = value;
			}
		}

		public BigNum Y
		{
			get
			{
				return m_Y;
			}
			set
			{
				m_Y = value;
			}
		}
	}

	//-------------------------------------------------------------------------
	// OpenSSL supported key type
	//-------------------------------------------------------------------------
	public enum KeyType
	{
	  // Empty Key
	  EMPTY_KEY = 0,

	  // RSA Key
	  RSA_KEY = 1,

	  // DSA Key
	  DSA_KEY = 2
	}

	public class AsymmetricKey
	{
		unsafe protected evp_pkey_st * m_pKey;

		unsafe public AsymmetricKey()
		{
			// Create a public key structure.
			m_pKey = Externals.EVP_PKEY_new();
		}

		unsafe public evp_pkey_st * GetEVP_PKEY()
		{
			return m_pKey;
		}

		/// <summary>
		/// Any key type other than DSA or RSA, and a missing key, map to EMPTY_KEY.
		/// </summary>
		unsafe public KeyType GetKeyType()
		{
			if (m_pKey == null)
				return KeyType.EMPTY_KEY;
			else
				if (Externals.EVP_PKEY_type(m_pKey->type) == Externals.EVP_PKEY_DSA)
			{
				return KeyType.DSA_KEY;
			}
				else
					return Externals.EVP_PKEY_type(m_pKey->type) == Externals.EVP_PKEY_RSA ? KeyType.RSA_KEY : KeyType.EMPTY_KEY;
		}

		/// <summary>
		/// Returns the SSH public key algorithm name, or an empty string for other key types.
		/// </summary>
		unsafe public string GetKeyName() 
		{
			if (m_pKey != null)
			{
				if (Externals.EVP_PKEY_type(m_pKey->type) == Externals.EVP_PKEY_DSA)
					return "ssh-dss";
				if (Externals.EVP_PKEY_type(m_pKey->type) == Externals.EVP_PKEY_RSA)
					return "ssh-rsa";
			}
            
			return "";
		}

		/// <summary>
		/// Frees the previous key and builds a new one. Each parameter is copied, so pDSA keeps its
		/// own BigNums. Any null parameter property throws before the key is assigned.
		/// </summary>
		unsafe public void SetDSAParams(DSAParams pDSA)
		{
			if (m_pKey != null)
				Externals.EVP_PKEY_free(m_pKey);
			m_pKey = Externals.EVP_PKEY_new();
			
			dsa_st * pUseDSA = Externals.DSA_new();

			// Set the following parameters
			pUseDSA->p = pDSA.P.GetBNCopy();
			pUseDSA->q = pDSA.Q.GetBNCopy();
			pUseDSA->g = pDSA.G.GetBNCopy();
			pUseDSA->pub_key = pDSA.Y.GetBNCopy();

			// Tell the EVP Object that this is a DSA structure.
			// Border check ok.  This call is safe.
			Externals.EVP_PKEY_assign(m_pKey, Externals.EVP_PKEY_DSA, (sbyte*)pUseDSA);
		}
        
		/// <summary>
		/// Same pattern as SetDSAParams: the old key is freed, e and n are copied, and the new key
		/// takes ownership of the RSA.
		/// </summary>
		unsafe public void SetRSAParams(RSAParams pRSA)
		{
			if (m_pKey != null)
				Externals.EVP_PKEY_free(m_pKey);
			m_pKey = Externals.EVP_PKEY_new();
			
			rsa_st * pUseRSA = Externals.RSA_new();
			// Set the following parameters
			// Border check ok.  The pointers are always valid.
			pUseRSA->e = pRSA.E.GetBNCopy();
			pUseRSA->n = pRSA.N.GetBNCopy();

			// Tell the EVP Object that this is a RSA structure.
			// Border check ok.  This call is safe.
			Externals.EVP_PKEY_assign(m_pKey, Externals.EVP_PKEY_RSA, (sbyte*)pUseRSA);
		}

		//-------------------------------------------------------------------------
		// Load a PEM private key file; null when it cannot be read or decrypted.
		//-------------------------------------------------------------------------
		unsafe public static AsymmetricKey KeyLoader(string FileName, string Password)
		{
			// The native strings are ANSI copies, released in the finally block even if reading
			// throws. A null password is passed as an empty string.
			IntPtr pszFile = Marshal.StringToHGlobalAnsi(FileName);
			IntPtr pszMode = Marshal.StringToHGlobalAnsi("r");
			IntPtr pszPassword = Marshal.StringToHGlobalAnsi(Password ?? "");
			evp_pkey_st * pKey = null;

			try
			{
				_iobuf * fp = Externals.fopen((sbyte*)pszFile, (sbyte*)pszMode);
				if (fp != null)
				{
					// The password string is handed to the callback as its user data pointer.
					pKey = Externals.PEM_read_PrivateKey(fp, null, (void*)Marshal.GetFunctionPointerForDelegate(Externals.s_KeyLoaderPassCB), (void*)pszPassword);
					Externals.fclose(fp);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pszFile);
				Marshal.FreeHGlobal(pszMode);
				Marshal.FreeHGlobal(pszPassword);
			}

			if (pKey == null)
				return null;

			// The empty key made by the constructor is freed before the loaded one is adopted, so
			// it does not leak.
			AsymmetricKey Key = new AsymmetricKey();
			Externals.EVP_PKEY_free(Key.m_pKey);
			Key.m_pKey = pKey;
			return Key;
		}
	}

	//-------------------------------------------------------------------------
	// Signature
	//
	// Signature is responsible for signing the given hash value.
	// This class supports RSA, DSA, algorithms at SSH level.  Might
	// be extended to other algorithms if needed.
	//-------------------------------------------------------------------------
	public partial class Signature
	{
		public Signature()
		{
		}

		/// <summary>
		/// Returns null for a key that is neither DSA nor RSA.
		/// </summary>
		public byte[] Sign(byte[] Hash, AsymmetricKey Key)
		{
			byte[] pSignature = null;

			if (Key.GetKeyType() == KeyType.DSA_KEY)
				pSignature = _SignDSA(Hash, Key);
			else
				if (Key.GetKeyType() == KeyType.RSA_KEY)
				pSignature = _SignRSA(Hash, Key);
			else
				return null;

			return pSignature;
		}
	}

	//-------------------------------------------------------------------------
	// Signature Verifier Type.  These are the algorithms supported at the
	// SSH2 level specified in the internet draft.
	//-------------------------------------------------------------------------
	public enum SignatureVerifierType
	{
		NONE = 0,
		RSA = 1,
		DSA = 2,
	}

	//-------------------------------------------------------------------------
	// Signature Verifier
	//
	// Signature verifier is responsible for verify the hash they had calculated
	// correctly against the input signature has been generated from the client.
	// This class supports RSA, DSA, algorithms at SSH level.  Might
	// be extended to other algorithms if needed.
	// 
	// m_pRsa and m_pDsa are two OpenSSL representation of RSA & DSA public key
	// format generated from parameters.
	//-------------------------------------------------------------------------
	public class SignatureVerifier : System.IDisposable
	{
		private unsafe dsa_st * m_pDsa;
		private unsafe rsa_st * m_pRsa;
		private bool m_bDisposed;
		private string m_pReason;

		/// <summary>
		/// Any type other than RSA, including NONE, creates a DSA verifier.
		/// </summary>
		unsafe public SignatureVerifier(SignatureVerifierType type)
		{
			m_pDsa = null;
			m_pRsa = null;
			m_bDisposed = false;
			m_pReason = null;

			if (type == SignatureVerifierType.RSA)
				m_pRsa = Externals.RSA_new();
			else
				m_pDsa = Externals.DSA_new();
		}

		public string Reason
		{
			get
			{
				return m_pReason;
			}
		}

		/// <summary>
		/// Copies the values, so the caller keeps ownership of E and N. Does nothing on a DSA
		/// verifier.
		/// </summary>
		unsafe public void SetRSAParams(BigNum E, BigNum N)
		{
			if (m_pRsa != null)
			{
				// Border check OK.  The m_pRSA pointers are always valid.
				m_pRsa->e = E.GetBNCopy();
				m_pRsa->n = N.GetBNCopy();
			}
		}

		/// <summary>
		/// Copies all four values. Does nothing on an RSA verifier.
		/// </summary>
		unsafe public void SetDSAParams(BigNum P, BigNum Q, BigNum G, BigNum Y)
		{
			if (m_pDsa != null)
			{
				// Border check OK.  The m_pDSA pointers are always valid.
				m_pDsa->p = P.GetBNCopy();
				m_pDsa->q = Q.GetBNCopy();
				m_pDsa->g = G.GetBNCopy();
				m_pDsa->pub_key = Y.GetBNCopy();
			}
		}

		unsafe private void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			if (!m_bDisposed)
			{
				if (m_pDsa != null)
				{
					Externals.DSA_free(m_pDsa);
					m_pDsa = null;
				}
            
				if (m_pRsa != null)
				{
					Externals.RSA_free(m_pRsa);
					m_pRsa = null;
				}

				m_bDisposed = true;
			}
		}

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		unsafe private bool RSAVerify(byte * pDigest,
			int nDigest,
			byte * pSignature,
			int nSignature)
		{
			// The digest is always checked as a SHA-1 digest. RSA_verify returns 1 only on a
			// match.
			return Externals.RSA_verify(Externals.NID_sha1, pDigest, (uint)nDigest, pSignature, (uint)nSignature, m_pRsa) == 1;
		}

		unsafe public bool Verify(byte[] Hash, byte[] Sig)
		{
			bool bRet;

			// Clears the error queue first, so any reason recorded below comes from this call.
			Externals.ERR_clear_error();
			fixed (byte* pHash = Hash, pSig = Sig)
			{
				if (m_pRsa != null)
					bRet = RSAVerify(pHash, Hash.Length, pSig, Sig.Length);
				else
				{
					// ssh-dss: r and s, half the signature each
					DSA_SIG_st * pDSASig = Externals.DSA_SIG_new();
					// Integer halving: a 40-byte signature gives r and s of 20 bytes each. With 41
					// bytes, both still take 20 and the last byte is never read.
					pDSASig->r = Externals.BN_bin2bn(pSig, Sig.Length / 2, null);
					pDSASig->s = Externals.BN_bin2bn(pSig + Sig.Length / 2, Sig.Length / 2, null);
					bRet = Externals.DSA_do_verify(pHash, Hash.Length, pDSASig, m_pDsa) == 1;
					Externals.DSA_SIG_free(pDSASig);
				}
			}

			if (!bRet)
			{
				// Uses the OpenSSL reason text for the latest error, or a fixed message when the
				// queue gives none.
				sbyte * pszReason = Externals.ERR_reason_error_string(Externals.ERR_get_error());
				m_pReason = pszReason != null ? new string(pszReason) : "The signature does not match.";
			}
			return bRet;
		}
	}
}

namespace UtilAPI
{
	public class CHMAC
	{
		unsafe protected hmac_ctx_st * m_pCtx;
		
		/// <summary>
		/// The context is allocated by size and must be initialised before any HMAC call uses it.
		/// </summary>
		unsafe public CHMAC()
		{
			// Create a HMAC Context
			// Border check:  Allocate will always return a valid pointer.
			m_pCtx = (hmac_ctx_st *)Externals.@new((uint)sizeof(hmac_ctx_st));
			Externals.HMAC_CTX_init(m_pCtx);
		}
	}
}
namespace UtilAPI
{
	//-------------------------------------------------------------------------
	// HMAC Transformation API
	//-------------------------------------------------------------------------
	public partial class HMACTransform : ICryptoTransform
	{
		unsafe protected hmac_ctx_st * m_pCtx;
		protected int		 m_nMACSize;
		protected int		 m_nHashSize;
		protected bool		 m_bEnableTransform;

		unsafe public HMACTransform()
		{
			// Border check:  Allocate will always return a valid pointer.
			m_pCtx = (hmac_ctx_st *)Externals.@new((uint)sizeof(hmac_ctx_st));
			Externals.HMAC_CTX_init(m_pCtx);
			m_nMACSize = 0;
			m_nHashSize = 0;
			m_bEnableTransform = true;
		}

		public virtual void Dispose()
		{
		}

		public void EnableTransform([MarshalAs(UnmanagedType.U1)] bool bEnable)
		{
			m_bEnableTransform = bEnable;
		}
        
		public virtual bool CanReuseTransform
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual bool CanTransformMultipleBlocks
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual int InputBlockSize
		{
			get
			{
				return 1;
			}
		}

		public virtual int OutputBlockSize
		{
			get
			{
				return 1;
			}
		}
	}
}

namespace UtilAPI
{
	//-------------------------------------------------------------------------
	// Hash Generator
	//-------------------------------------------------------------------------
	public class Hash
	{
		unsafe protected env_md_ctx_st * m_pCtx;

		unsafe public Hash()
		{
			// Create the context for Hash use
			m_pCtx = (env_md_ctx_st *)Externals.@new((uint)sizeof(env_md_ctx_st));
			Externals.EVP_MD_CTX_init(m_pCtx);
		}

		/// <summary>
		/// The result depends on the digest currently set on the context.
		/// </summary>
		unsafe public int Size()
		{
			return Externals.EVP_MD_size(Externals.EVP_MD_CTX_md(m_pCtx));
		}
	}

	//-------------------------------------------------------------------------
	// Message Parser
	//-------------------------------------------------------------------------
	public class ParseNotification
	{
		unsafe protected IParseNotification * m_pParseObj;

		unsafe public ParseNotification()
		{
			// Border check ok.  This function always return a valid pointer.
			m_pParseObj = Externals.CreateParseNotification(Core.GetNTFServer(), Core.GetNTFClient());
		}
	}
}
