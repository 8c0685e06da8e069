using System;
using Externals = Module1;
using System.Net.Sockets;
using System.Security.Permissions; 
using System.Diagnostics;
using System.Runtime.InteropServices;
using UtilAPI;

namespace SSLApi
{
	//-------------------------------------------------------------------------
	// HandShake Success
	// Tell the caller that the HandShake has succeeded.  At this extreme point, 
	// you should tell the connection ready event.
	//-------------------------------------------------------------------------
	public delegate void HandShakeSuccess(SSLClient pClient);

	//-------------------------------------------------------------------------
	// DoPlainData
	// After all SSL Data has been decrypted we need to tell the user we have
	// a plain data here.  This event will be called to let the connection
	// has the data to process.
	//-------------------------------------------------------------------------
	public delegate void PlainData(byte[] data, SSLClient pClient);

	//-------------------------------------------------------------------------
	// DoShutDown
	// Tell the connection the SSL has been closed by his partner.
	// We need to send the shutdown notification to the other side to finish 
	// the shutdown process.
	//-------------------------------------------------------------------------
	public delegate void SSLShutDown(byte[] data, SSLClient pClient);

	//-------------------------------------------------------------------------
	// DoWrite
	// Tell the connection we had an encrypted data, it should send it back to
	// the client.
	//-------------------------------------------------------------------------
	public delegate bool WriteSSL(byte[] data, SSLClient pClient);
}

namespace SSLApi.Common.Misc
{
	//-------------------------------------------------------------------------
	// Secure Provider Type
	//-------------------------------------------------------------------------
	public enum SecurityProviderProtocol
	{
		PROT_SSL3 = 0,
		PROT_TLS1 = 1
	}

	//-------------------------------------------------------------------------
	// Certificate Status
	// The Certificate Status Code can be used to test why a client certificate
	// is rejected to participate in SSL Communication.
	//-------------------------------------------------------------------------
	public enum ServerCertChainPolicyStatus
	{
		CERT_OK = 0,
		X509ERR_UNABLE_TO_GET_ISSUER_CERT = 2,
		X509ERR_UNABLE_TO_GET_CRL = 3,
		X509ERR_UNABLE_TO_DECRYPT_CERT_SIGNATURE = 4,
		X509ERR_UNABLE_TO_DECRYPT_CRL_SIGNATURE = 5,
		X509ERR_UNABLE_TO_DECODE_ISSUER_PUBLIC_KEY = 6,
		X509ERR_CERT_SIGNATURE_FAILURE = 7,
		X509ERR_CRL_SIGNATURE_FAILURE  = 8,
		X509ERR_CERT_NOT_YET_VALID     = 9,
		X509ERR_CERT_HAS_EXPIRED       = 10,
		X509ERR_CRL_NOT_YET_VALID	   = 11,
		X509ERR_CRL_HAS_EXPIRED        = 12,
		X509ERR_ERROR_IN_CERT_NOT_BEFORE_FIELD = 13,
		X509ERR_ERROR_IN_CERT_NOT_AFTER_FIELD  = 14,
		X509ERR_ERROR_IN_CRL_LAST_UPDATE_FIELD = 15,
		X509ERR_ERROR_IN_CRL_NEXT_UPDATE_FIELD = 16,
		X509ERR_OUT_OF_MEM = 17,
		X509ERR_DEPTH_ZERO_SELF_SIGNED_CERT = 18,
		X509ERR_SELF_SIGNED_CERT_IN_CHAIN = 19,
		X509ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY = 20,
		X509ERR_UNABLE_TO_VERIFY_LEAF_SIGNATURE = 21,
		X509ERR_CERT_CHAIN_TOO_LONG = 22,
		X509ERR_CERT_REVOKED = 23,
		X509ERR_INVALID_CA = 24,
		X509ERR_PATH_LENGTH_EXCEEDED = 25,
		X509ERR_INVALID_PURPOSE = 26,
		X509ERR_CERT_UNTRUSTED = 27,
		X509ERR_CERT_REJECTED = 28,
		X509ERR_SUBJECT_ISSUER_MISMATCH = 29,
		X509ERR_AKID_SKID_MISMATCH = 30,
		X509ERR_AKID_ISSUER_SERIAL_MISMATCH = 31,
		X509ERR_KEYUSAGE_NO_CERTSIGN = 32,
		X509ERR_APPLICATION_VERIFICATION = 50,
		X509ERR_COMMON_NAME_MISMATCH = 51
	}

	/// <summary>
	/// Values 1 and 2 name which direction the BIO is waiting on.
	/// </summary>
	public enum BioReturnCode
	{
		BIO_WANT_READ = 1,
		BIO_WANT_WRITE = 2
	}

	//-------------------------------------------------------------------------
	// This structure is used in the verify client certificate callback to
	// provide the certificate and its chains' policy.
	//-------------------------------------------------------------------------
	public struct CeriticateInfo
	{
		//-------------------------------------------------------
		// The certificate in DER format.  All the certificate chains
		// are wrapped in this certificates.
		//-------------------------------------------------------
		public byte[] CertData;

		//-------------------------------------------------------
		// The overall policy of the chain.
		//-------------------------------------------------------
		public ServerCertChainPolicyStatus PolStatus;
	}
}

namespace SSLApi
{
	using SSLApi.Common.Misc;
	/// <summary>
	/// Receives the client certificate in DER form together with the chain's policy status.
	/// </summary>
	public delegate void VerifyClientCert(CeriticateInfo ClientCertInfo);
}

namespace SSLApi
{
	using System.Runtime.InteropServices;

	using UtilAPI;

	public  sealed partial class SSLServer : System.IDisposable
	{
		#region Callback Methods

		public WriteSSL DoWrite;

		public PlainData DoPlainData;

		public VerifyClientCert DoClientCertVerify;

		public HandShakeSuccess DoHandShakeSuccess;

		public SSLShutDown DoShutDown;

		#endregion 

		#region private 

		private bool			m_bDisposed;
		private bool			m_bAskClientForAuth;
		private bool			m_bSupportVersion2;
		private unsafe ssl_ctx_st*		m_pSSLCtx;
		private unsafe ssl_method_st* 	m_pSSLMethod;
		private unsafe char*			m_pwszCertFile;
		private unsafe char*			m_pwszKeyFile;
		private unsafe char*			m_pwszTrustedAuthDB;
		private unsafe sbyte*			m_pszPassword;
		#endregion
		
		/// <summary>
		/// The certificate, key, trust store and password pointers start null, and client
		/// authentication and version 2 support start off.
		/// </summary>
		public unsafe SSLServer()
		{
			m_bAskClientForAuth = false;
			m_bSupportVersion2  = false;
			m_pwszCertFile      = null;
			m_pwszKeyFile       = null;
			m_pwszTrustedAuthDB = null;
			m_pszPassword       = null;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Clear control-channel bytes go straight to DoPlainData. Everything else is written to
		/// the BIO first, then either decrypted or used to continue the handshake.
		/// </summary>
		unsafe public void DecryptData(byte[] data, int ActualLen, SSLClient pClient)
		{
			Debug.Assert(pClient != null);
			Debug.Assert(ActualLen > 0);

			if (pClient.ClearControlChannel)
			{
				// For Clear control channel, we can receive the
				// data directly without SSL.  It may contain
				// "AUTH TLS" command.
				// But for Data channel, we don't allow clear data.
				Debug.Assert(!pClient.IsDataChannelClient);
                
				// Only the first ActualLen bytes are passed on, because the receive buffer can be
				// larger than what arrived.
				byte[] h = new byte[ActualLen];
				Array.Copy(data, h, ActualLen);
				DoPlainData(h, pClient);
			}
			else
			{
				// Write the data to the Bio.
				this.WriteToBio(pClient, data, ActualLen);

				// While the handshake is still running, the new bytes belong to the negotiation.
				// Only after it finishes are they decrypted into application data.
				if (!pClient.InHandShakeLoop)
					this.DecryptDataHelper(pClient);
				else
					this.OSSLNegotiate(pClient);
			}
		}

		/// <summary>
		/// Returns null when the SSLClient reports InitFailed. That client is disposed here, so the
		/// caller never receives a half-initialised one.
		/// </summary>
		public unsafe SSLClient GetSSLClient(object pTransport, Socket pSocket, [MarshalAs(UnmanagedType.U1)] bool bDataChannelClient)
		{
			Debug.Assert(m_pSSLCtx != null && pTransport != null && pSocket != null);
			
			SSLClient h = new SSLClient(m_pSSLCtx, pTransport, pSocket, bDataChannelClient);
			if (h != null && h.InitFailed)
			{
				h.Dispose();
				h = null;
			}
			return h;
		}

		public int MaxDataChunkSize
		{
			get
			{
				Debug.Assert(false);
				// 4096*4 = 16384 bytes.
				return 4096*4;
			}
		}

		public bool AskClientForAuth
		{
			set
			{
				unsafe
				{
				m_bAskClientForAuth = value;
				// When true, the peer must present a certificate and the handshake fails if it has
				// none. When false, both verify flags are masked out of the current options value.
				if (value)
					Externals.SSL_CTX_set_verify(m_pSSLCtx, Externals.SSL_VERIFY_PEER | Externals.SSL_VERIFY_FAIL_IF_NO_PEER_CERT, null);
				else
					Externals.SSL_CTX_set_verify(m_pSSLCtx, Externals.SSL_CTX_ctrl(m_pSSLCtx, Externals.SSL_CTRL_OPTIONS, 0, null) & ~(Externals.SSL_VERIFY_PEER | Externals.SSL_VERIFY_FAIL_IF_NO_PEER_CERT), null);
				}
			}
		}

		public bool SupportVersion2
		{
			get
			{
				unsafe
				{
				return this.m_bSupportVersion2;
				}
			}
		}

		/// <summary>
		/// Copies t bytes out of native memory into a new managed array before calling DoWrite. The
		/// result is whatever DoWrite returns.
		/// </summary>
		unsafe private bool DispatchSend(void * h, UInt32 t, SSLClient x)
		{
			byte[] buf = new byte[t];
			IntPtr p = new IntPtr(h);
			Marshal.Copy(p, buf, 0, (int)t);

			return DoWrite(buf, x);
		}

		/// <summary>
		/// Copies t bytes of native decrypted output into a managed array, so DoPlainData never
		/// sees the native buffer.
		/// </summary>
		unsafe private void DispatchPlainData(void * h, int t, SSLClient x)
		{
			byte[] buf = new byte[t];
			IntPtr p = new IntPtr(h);
			Marshal.Copy(p, buf, 0, (int)t);

			DoPlainData(buf, x);	
		}
	}
}
