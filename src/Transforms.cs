/*
 * Wraps OpenSSL for cipher, HMAC and signature work. SymmetricTransform picks the encrypt or
 * decrypt EVP functions in Init, and later calls go through those pointers on one context that is
 * reused across Init calls. HMACTransform passes data through unchanged while feeding it to the
 * MAC; TransformFinalBlock emits the MAC and readies the context for the next one. Signature signs
 * a given SHA-1 hash with RSA or DSA. When m_bEnableTransform is false, both transforms pass the
 * data through unchanged.
 */
using System;
using Externals = Module1;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace UtilAPI
{
	//-------------------------------------------------------------------------
	// Symmetric Transformation API: the EVP calls of the chosen direction.
	//-------------------------------------------------------------------------
	public partial class SymmetricTransform
	{
		unsafe protected delegate*<evp_cipher_ctx_st*, evp_cipher_st*, engine_st*, byte*, byte*, int> m_pInitFunc;
		unsafe protected delegate*<evp_cipher_ctx_st*, byte*, int*, byte*, int, int> m_pUpdateFunc;
		unsafe protected delegate*<evp_cipher_ctx_st*, byte*, int*, int> m_pFinalFunc;

		unsafe public void Init(string Cipher, byte[] Key, byte[] IV, [MarshalAs(UnmanagedType.U1)] bool bEncrypt)
		{
			if (bEncrypt)
			{
				m_pInitFunc = &Externals.EVP_EncryptInit_ex;
				m_pUpdateFunc = &Externals.EVP_EncryptUpdate;
				m_pFinalFunc = &Externals.EVP_EncryptFinal_ex;
			}
			else
			{
				m_pInitFunc = &Externals.EVP_DecryptInit_ex;
				m_pUpdateFunc = &Externals.EVP_DecryptUpdate;
				m_pFinalFunc = &Externals.EVP_DecryptFinal_ex;
			}

			// The context is allocated only on the first Init. Later Init calls reinitialize the
			// same context with the new key and IV.
			if (m_pCTX == null)
			{
				m_pCTX = (evp_cipher_ctx_st *)Externals.@new((uint)sizeof(evp_cipher_ctx_st));
				Externals.EVP_CIPHER_CTX_init(m_pCTX);
			}

			int nRet;
			fixed (byte* pKey = Key, pIV = IV)
			{
				nRet = m_pInitFunc(m_pCTX, Utils.GetCipherAlgorithm(Cipher), null, pKey, pIV);
			}
			if (nRet != 1)
				throw new CryptographicException("Cannot initialize the cipher " + Cipher);

			// With padding off, nothing is added or stripped, so the total input must be a
			// multiple of the cipher's block size.
			Externals.EVP_CIPHER_CTX_set_padding(m_pCTX, 0);
		}

		unsafe public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (!m_bEnableTransform)
			{
				Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
				return inputCount;
			}

			int nOut = 0;
			fixed (byte* pIn = inputBuffer, pOut = outputBuffer)
			{
				// Returns the count that EVP reports writing, not inputCount.
				m_pUpdateFunc(m_pCTX, pOut + outputOffset, &nOut, pIn + inputOffset, inputCount);
			}
			return nOut;
		}

		unsafe public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			// The buffer leaves one spare block for the final call. For example, 32 bytes of input
			// with a 16-byte block give a 48-byte buffer; update writes 32, final writes 0, and
			// the result is trimmed to 32.
			byte[] pOutput = new byte[inputCount + GetBlockSize()];
			int nOut = TransformBlock(inputBuffer, inputOffset, inputCount, pOutput, 0);

			if (m_bEnableTransform)
			{
				int nFinal = 0;
				fixed (byte* pOut = pOutput)
				{
					m_pFinalFunc(m_pCTX, pOut + nOut, &nFinal);
				}
				nOut += nFinal;
			}
			return ArrayUtil.Resize(pOutput, nOut);
		}
	}

	//-------------------------------------------------------------------------
	// HMAC Transformation API
	//-------------------------------------------------------------------------
	public partial class HMACTransform
	{
		unsafe public void Init(string Algo, byte[] Key)
		{
			env_md_st* pMD = Utils.GetHashAlgorithm(Algo);

			m_nHashSize = Externals.EVP_MD_size(pMD);
			// A name containing "-96" truncates the MAC to 12 bytes; with a 20-byte digest, the
			// last 8 bytes are dropped.
			m_nMACSize = Algo.IndexOf("-96") >= 0 ? 12 : m_nHashSize;

			fixed (byte* pKey = Key)
			{
				// The key length comes from GetHMACKeyLength(Algo), not from the array's length.
				Externals.HMAC_Init_ex(m_pCtx, pKey, Utils.GetHMACKeyLength(Algo), pMD, null);
			}
		}

		unsafe public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (m_bEnableTransform)
			{
				fixed (byte* pIn = inputBuffer)
				{
					Externals.HMAC_Update(m_pCtx, pIn + inputOffset, (uint)inputCount);
				}
			}

			// A null output buffer lets TransformFinalBlock feed the MAC without copying.
			if (outputBuffer != null)
				Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
			return inputCount;
		}

		// The MAC of all data since the last one; the next MAC starts with the same key.
		unsafe public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			if (!m_bEnableTransform)
				return new byte[0];

			TransformBlock(inputBuffer, inputOffset, inputCount, null, 0);

			// HMAC_Final writes the full digest, which is then trimmed to m_nMACSize.
			byte[] pMAC = new byte[m_nHashSize];
			uint nLen = 0;
			fixed (byte* pOut = pMAC)
			{
				Externals.HMAC_Final(m_pCtx, pOut, &nLen);
			}
			Externals.HMAC_Init_ex(m_pCtx, null, 0, null, null);

			return ArrayUtil.Resize(pMAC, m_nMACSize);
		}
	}

	//-------------------------------------------------------------------------
	// Signature: ssh-rsa and ssh-dss signing of a SHA-1 hash.
	//-------------------------------------------------------------------------
	public partial class Signature
	{
		unsafe protected byte[] _SignRSA(byte[] Hash, AsymmetricKey Key)
		{
			// get1 returns a counted reference, which RSA_free releases once signing is done.
			rsa_st* pRSA = Externals.EVP_PKEY_get1_RSA(Key.GetEVP_PKEY());
			byte[] pSig = new byte[Externals.RSA_size(pRSA)];
			uint nLen = 0;
			int nRet;

			fixed (byte* pHash = Hash, pOut = pSig)
			{
				// RSA_sign with NID_sha1 wraps the 20-byte hash in a PKCS#1 v1.5 DigestInfo. A
				// failure makes the method return null.
				nRet = Externals.RSA_sign(Externals.NID_sha1, pHash, (uint)Hash.Length, pOut, &nLen, pRSA);
			}
			Externals.RSA_free(pRSA);

			return nRet == 1 ? ArrayUtil.Resize(pSig, (int)nLen) : null;
		}

		// r and s, each as long as q (20 bytes for ssh-dss), as ssh-dss sends them
		unsafe protected byte[] _SignDSA(byte[] Hash, AsymmetricKey Key)
		{
			dsa_st* pDSA = Externals.EVP_PKEY_get1_DSA(Key.GetEVP_PKEY());
			// This is the byte length of q; a 160-bit q gives (160 + 7) / 8 = 20.
			int nHalf = (Externals.BN_num_bits(pDSA->q) + 7) / 8;
			DSA_SIG_st* pDSASig;

			fixed (byte* pHash = Hash)
			{
				pDSASig = Externals.DSA_do_sign(pHash, Hash.Length, pDSA);
			}
			Externals.DSA_free(pDSA);

			if (pDSASig == null)
				return null;

			byte[] pSig = new byte[2 * nHalf];
			fixed (byte* pOut = pSig)
			{
				// Each value is right-aligned in its half. A 19-byte r lands at offset 1, and byte
				// 0 keeps the zero from the new array.
				Externals.BN_bn2bin(pDSASig->r, pOut + nHalf - (Externals.BN_num_bits(pDSASig->r) + 7) / 8);
				Externals.BN_bn2bin(pDSASig->s, pOut + 2 * nHalf - (Externals.BN_num_bits(pDSASig->s) + 7) / 8);
			}
			Externals.DSA_SIG_free(pDSASig);

			return pSig;
		}
	}
}
