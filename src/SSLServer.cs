/*
 * Runs the server side of TLS over in-memory BIOs. Bytes read from a socket are written into the
 * client's read BIO. OpenSSL then either advances the handshake or decrypts records, and whatever
 * it puts in the write BIO is taken out and sent through DispatchSend, or handed to DoShutDown.
 * Initialize must come first: it builds the SSL_CTX and keeps unmanaged copies of the file names
 * and password until Dispose. OSSLNegotiate repeats SSL_accept until it returns 1, then clears
 * InHandShakeLoop and passes any early application data to DecryptDataHelper. Before each OpenSSL
 * call the error queue is cleared, so GetErrorReason reports that call's failure.
 */
using System;
using Externals = Module1;
using System.Runtime.InteropServices;
using SSLApi.Common.Misc;
using SSLApi.Common.Exceptions;

namespace SSLApi
{
	public sealed partial class SSLServer
	{
		//-------------------------------------------------------------------------
		// Initialize
		// Create the SSL context from the certificate (chain) file, the PEM key
		// file and its password.  With a trusted authority file, its CAs are used
		// to verify the clients' certificates and are sent as the CA list.
		//-------------------------------------------------------------------------
		unsafe public void Initialize(string CertFile, string KeyFile, string Password, string TrustedAuthDB, SecurityProviderProtocol Protocol)
		{
			m_pwszCertFile      = (char*)Marshal.StringToHGlobalUni(CertFile);
			m_pwszKeyFile       = (char*)Marshal.StringToHGlobalUni(KeyFile);
			m_pwszTrustedAuthDB = (char*)Marshal.StringToHGlobalUni(TrustedAuthDB);
			// A null password becomes an empty string, so the callback user data is never a null
			// pointer. This buffer is freed only in Dispose.
			m_pszPassword       = (sbyte*)Marshal.StringToHGlobalAnsi(Password ?? String.Empty);

			// Only PROT_TLS1 pins TLSv1. Every other value, including PROT_SSL3, selects the
			// SSLv23 method.
			if (Protocol == SecurityProviderProtocol.PROT_TLS1)
				m_pSSLMethod = Externals.TLSv1_server_method();
			else
				m_pSSLMethod = Externals.SSLv23_server_method();

			Externals.ERR_clear_error();
			m_pSSLCtx = Externals.SSL_CTX_new(m_pSSLMethod);
			if (m_pSSLCtx == null)
				throw new SSLException(GetErrorReason("SSL_CTX_new failed: "));

			Externals.SSL_CTX_set_default_passwd_cb(m_pSSLCtx, (void*)Marshal.GetFunctionPointerForDelegate(Externals.s_PasswordCallback));
			Externals.SSL_CTX_set_default_passwd_cb_userdata(m_pSSLCtx, m_pszPassword);

			// The ANSI copies are needed only for the loading calls and are freed in the finally
			// block even when a load throws. A null TrustedAuthDB gives IntPtr.Zero, which
			// FreeHGlobal ignores.
			IntPtr pszCertFile = Marshal.StringToHGlobalAnsi(CertFile);
			IntPtr pszKeyFile  = Marshal.StringToHGlobalAnsi(KeyFile);
			IntPtr pszCAFile   = Marshal.StringToHGlobalAnsi(TrustedAuthDB);
			try
			{
				if (Externals.SSL_CTX_use_certificate_chain_file(m_pSSLCtx, (sbyte*)pszCertFile) != 1)
					throw new SSLException(GetErrorReason("Cannot load the certificate " + CertFile + ": "));

				if (Externals.SSL_CTX_use_PrivateKey_file(m_pSSLCtx, (sbyte*)pszKeyFile, Externals.SSL_FILETYPE_PEM) != 1)
					throw new SSLException(GetErrorReason("Cannot load the private key " + KeyFile + ": "));

				// This check runs after both files are loaded and fails when the key is not the
				// one of the certificate.
				if (Externals.SSL_CTX_check_private_key(m_pSSLCtx) != 1)
					throw new SSLException(GetErrorReason("The private key does not match the certificate: "));

				if (TrustedAuthDB != null)
				{
					if (Externals.SSL_CTX_load_verify_locations(m_pSSLCtx, (sbyte*)pszCAFile, null) != 1)
						throw new SSLException(GetErrorReason("Cannot load the trusted authorities " + TrustedAuthDB + ": "));

					// The same file serves as the verification store and as the list of CA names
					// offered to clients.
					Externals.SSL_CTX_set_client_CA_list(m_pSSLCtx, Externals.SSL_load_client_CA_file((sbyte*)pszCAFile));
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pszCertFile);
				Marshal.FreeHGlobal(pszKeyFile);
				Marshal.FreeHGlobal(pszCAFile);
			}
		}

		unsafe private void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			// m_bDisposed makes a second call do nothing. The context is freed before the password
			// buffer its callback user data points at.
			if (!m_bDisposed)
			{
				if (m_pSSLCtx != null)
				{
					Externals.SSL_CTX_free(m_pSSLCtx);
					m_pSSLCtx = null;
				}

				Marshal.FreeHGlobal((IntPtr)m_pwszCertFile);
				Marshal.FreeHGlobal((IntPtr)m_pwszKeyFile);
				Marshal.FreeHGlobal((IntPtr)m_pwszTrustedAuthDB);
				Marshal.FreeHGlobal((IntPtr)m_pszPassword);
				m_pwszCertFile      = null;
				m_pwszKeyFile       = null;
				m_pwszTrustedAuthDB = null;
				m_pszPassword       = null;

				m_bDisposed = true;
			}
		}

		//-------------------------------------------------------------------------
		// Hand the bytes read from the socket to OpenSSL through the read BIO.
		//-------------------------------------------------------------------------
		unsafe private void WriteToBio(SSLClient pClient, byte[] data, int ActualLen)
		{
			int nWritten;
			fixed (byte* p = data)
			{
				nWritten = Externals.BIO_write(pClient.bio_read(), p, ActualLen);
			}

			// A short write throws rather than silently losing part of the ciphertext.
			if (nWritten != ActualLen)
				throw new SSLReadException("Cannot buffer the data read from the socket.");
		}

		//-------------------------------------------------------------------------
		// Take what OpenSSL wrote to the write BIO; SendFromBio sends it.
		//-------------------------------------------------------------------------
		unsafe private byte[] TakeFromBio(SSLClient pClient)
		{
			// Gives the number of bytes waiting. With nothing pending the array is empty, so
			// callers can test Length.
			int nPending = (int)Externals.BIO_ctrl_pending(pClient.bio_write());
			byte[] buf = new byte[nPending];

			if (nPending > 0)
			{
				fixed (byte* p = buf)
				{
					Externals.BIO_read(pClient.bio_write(), p, nPending);
				}
			}
			return buf;
		}

		unsafe private void SendFromBio(SSLClient pClient)
		{
			byte[] buf = TakeFromBio(pClient);

			if (buf.Length > 0)
			{
				fixed (byte* p = buf)
				{
					DispatchSend(p, (UInt32)buf.Length, pClient);
				}
			}
		}

		//-------------------------------------------------------------------------
		// One step of the server side handshake.
		//-------------------------------------------------------------------------
		unsafe private void OSSLNegotiate(SSLClient pClient)
		{
			ssl_st* pSSL = pClient.ssl();

			Externals.ERR_clear_error();
			// On memory BIOs, SSL_accept returns a value of 0 or less with WANT_READ until the
			// client's next flight has been written into the read BIO.
			int nRet = Externals.SSL_accept(pSSL);

			// whatever the handshake produced goes to the client
			SendFromBio(pClient);

			// Sending comes before this check because the call that returns 1 has also written the
			// server's final flight, which would otherwise stay in the BIO.
			if (nRet == 1)
			{
				pClient.InHandShakeLoop = false;

				// The certificate is reported only when m_bAskClientForAuth is set.
				if (m_bAskClientForAuth)
					ReportClientCert(pClient);

				DoHandShakeSuccess(pClient);

				// application data may have come with the last flight
				DecryptDataHelper(pClient);
				return;
			}

			// WANT_READ means wait for the next socket read. Any other error aborts the handshake.
			if (Externals.SSL_get_error(pSSL, nRet) == Externals.SSL_ERROR_WANT_READ)
				return;

			throw new SSLException(GetErrorReason("SSL handshake failed: "));
		}

		unsafe private void ReportClientCert(SSLClient pClient)
		{
			CeriticateInfo info = new CeriticateInfo();
			info.PolStatus = (ServerCertChainPolicyStatus)Externals.SSL_get_verify_result(pClient.ssl());
			// CertData stays empty when the client sent no certificate, so DoClientCertVerify
			// always gets an array.
			info.CertData = new byte[0];

			x509_st* pCert = Externals.SSL_get_peer_certificate(pClient.ssl());
			if (pCert != null)
			{
				BioStream* pIO = Externals.BioStreamConstruct((BioStream*)Externals.@new((uint)sizeof(BioStream)));
				bio_st* pBio = Externals.BIO_new(Externals.CreateBioMethod(pIO));

				// The DER encoding goes through a BIO backed by a BioStream. The bytes are then
				// copied out by the stream's size.
				Externals.i2d_X509_bio(pBio, pCert);
				info.CertData = new byte[Externals.BioStreamGetSize(pIO)];
				Marshal.Copy((IntPtr)pIO->pBuffer, info.CertData, 0, info.CertData.Length);

				Externals.BIO_free(pBio);
				// The certificate reference returned by SSL_get_peer_certificate is released here
				// after copying.
				Externals.X509_free(pCert);
			}

			DoClientCertVerify(info);
		}

		//-------------------------------------------------------------------------
		// Decrypt all that the read BIO holds and hand it to the connection.
		//-------------------------------------------------------------------------
		unsafe private void DecryptDataHelper(SSLClient pClient)
		{
			ssl_st* pSSL = pClient.ssl();
			byte[] buf = pClient.ReadBuffer;

			for (;;)
			{
				int nRead;

				Externals.ERR_clear_error();
				fixed (byte* p = buf)
				{
					// Each call reads at most buf.Length - 1 bytes into the per-client buffer.
					nRead = Externals.SSL_read(pSSL, p, buf.Length - 1);
					if (nRead > 0)
						DispatchPlainData(p, nRead, pClient);
				}

				// One socket read can hold several records, so reading continues while plaintext
				// comes out.
				if (nRead > 0)
					continue;

				int nErr = Externals.SSL_get_error(pSSL, nRead);

				// the client sent its close_notify: answer with ours
				if (nErr == Externals.SSL_ERROR_ZERO_RETURN)
				{
					// SSL_shutdown writes our close_notify into the write BIO. It is handed to
					// DoShutDown rather than DispatchSend, so that callback is the one that sends
					// it.
					Externals.SSL_shutdown(pSSL);
					DoShutDown(TakeFromBio(pClient), pClient);
					return;
				}

				// Pending output, such as an alert, is sent before this method returns on
				// WANT_READ or throws on any other error.
				SendFromBio(pClient);

				if (nErr == Externals.SSL_ERROR_WANT_READ)
					return;

				throw new SSLReadException(GetErrorReason("SSL_read failed: "));
			}
		}

		unsafe private static string GetErrorReason(string pszWhat)
		{
			// ERR_get_error removes the earliest queued error. With none queued the reason is null
			// and "unknown error" is used.
			sbyte* pszReason = Externals.ERR_reason_error_string(Externals.ERR_get_error());
			return pszWhat + (pszReason != null ? new String(pszReason) : "unknown error");
		}
	}
}
