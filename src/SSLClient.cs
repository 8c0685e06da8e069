using System; 
using NativeMethods = Module1;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SSLApi
{
    /// <summary>
	/// This is the model class that wraps the OpenSSL ssl_st 
	/// so that we can insulate users from the ugly unsafe
	/// code that would otherwise have to be written to work 
	/// directly with OpenSSL's structure.
	/// </summary>
	/// <remarks>
	/// This object is tightly integrated with the server portion 
	/// of the SSLApi by design. For example, the SSLClient contains 
	/// the object that the SSLApi uses as a transport. The class 
	/// is not written to be a general-purpose wrapper object.
	/// </remarks>
	public sealed class SSLClient : IDisposable
	{
		private bool m_bDisposed;
		private bool m_bFailedInit;
		private bool m_bInHandShakeLoop;
        private bool m_bDataChannelClient;
        private bool m_bClearDataChannel;
        private bool m_bClearControlChannel;
        private bool m_bPBSZNegotiated;
		private int m_nCurrentCommand;
		private unsafe ssl_st* m_pSSL;
		private unsafe bio_st* m_pBIORead;
		private unsafe bio_st* m_pBIOWrite;
		private object m_pTransport;
		private byte[] m_ReadBuffer;
	    private byte[] m_SendBuffer;
        private System.Net.Sockets.Socket m_pSocket;

		// MUST MATCH CHAR_BUFFER_SIZE IN C++ CFTPUser! (and +1 for the null)
		private const Int32 BUFFER_SIZE = 18436;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pSSLCtx">
		/// A SSL_CTX we'll use to create our ssl object. You can think of this as a sort of cloning effect.
		/// </param>
		/// <param name="pTransport">
		/// This can be anything, the only requirement is that it implements
		/// the IDataTransport interface - in particular, the Read and Send functions.
		/// WE DO NOT DO ANY RAW OPERATIONS ON THIS, WE ONLY PASS IT BACK TO C++
		/// </param>
		/// <param name="pSocket">
		/// This is the .NET socket from and to which bytes will read and sent.
		/// WE DO NOT DO ANY RAW OPERATIONS ON THIS, WE ONLY PASS IT BACK TO C++
		/// </param>
        /// <param name="bDataChannelClient">
        /// TRUE if this client is for the data channel.
        /// </param>
        unsafe public SSLClient(ssl_ctx_st* pSSLCtx,
								Object pTransport,
								System.Net.Sockets.Socket pSocket,
                                [MarshalAs(UnmanagedType.U1)] bool bDataChannelClient)
		{
			m_bDisposed=false;
			m_bFailedInit=false;
			// Starts true, so the first exchange is treated as handshake. Dispose sets it to
			// false.
			m_bInHandShakeLoop=true;
            m_bDataChannelClient = bDataChannelClient;
            m_bClearDataChannel = false;
            m_bClearControlChannel = false;
            m_bPBSZNegotiated = false;
            m_nCurrentCommand = 0;
			m_pSSL=null;
			m_pBIORead=null;
			m_pBIOWrite=null;
			m_pTransport=pTransport;
			m_SendBuffer=null;
            m_pSocket = pSocket;

			// This is checked only in debug builds. In release builds a null context goes straight
			// to SSL_new.
			System.Diagnostics.Debug.Assert(null != pSSLCtx);

			// create the security context
			m_pSSL = NativeMethods.SSL_new(pSSLCtx);

			// create the BIOs, falling back to memory bios
			BioStream* pIO = null;
			// Each BIO gets its own BioStream and its own method from CreateBioMethod, so reads
			// and writes never share a FIFO.
			bio_method_st* pMeth = null;

			// READ WRITE FOR MEMORY
			pIO = (BioStream*)NativeMethods.@new((uint)sizeof(BioStream));
			try
			{
				unsafe
				{
					if (null!=pIO)
					{
						pIO->iBytesRead=0;
						// This is the starting size. BioStreamAppend doubles it as needed, from
						// 8192 to 16384 to 32768.
						pIO->nBufferSize=8192;
						pIO->pBuffer=NativeMethods.VirtualAlloc(null, 8192, 0x1000, 0x04);
					}
				}
			}
			catch
			{
				// The stream is deleted only on an exception here, since no BIO owns it yet.
				NativeMethods.delete((void*)pIO);
				throw;
			}


			/////////////////////////////////////////////////////////////////
			// READ BIO core
			unsafe
			{
				if (null != pIO)
				{
					pMeth=NativeMethods.CreateBioMethod(pIO);

					if (null!=pMeth)
					{
						m_pBIORead = NativeMethods.BIO_new(pMeth);
					}
				}
				else
				{
					// If the BioStream could not be allocated, a plain memory BIO is used in its
					// place.
					m_pBIORead = NativeMethods.BIO_new(NativeMethods.BIO_s_mem());
				}
			}

			// FOR WRITE
			pIO = (BioStream*)NativeMethods.@new((uint)sizeof(BioStream));
			try
			{
				unsafe
				{
					if (null!=pIO)
					{
						pIO->iBytesRead=0;
						pIO->nBufferSize=8192;
						pIO->pBuffer=NativeMethods.VirtualAlloc(null, 8192, 0x1000, 0x04);
					}
				}
			}
			catch
			{
				NativeMethods.delete((void*)pIO);
				throw;
			}

			/////////////////////////////////////////////////////////////////
			// WRITE BIO core
			unsafe
			{
				if (null != pIO)
				{
					pMeth=NativeMethods.CreateBioMethod(pIO);

					if (null!=pMeth)
					{
						m_pBIOWrite = NativeMethods.BIO_new(pMeth);
					}
				}
				else
				{
					m_pBIOWrite = NativeMethods.BIO_new(NativeMethods.BIO_s_mem());
				}
			}

			// One byte beyond BUFFER_SIZE, 18437 bytes in all, for the terminating null that the
			// comment on BUFFER_SIZE calls for.
			m_ReadBuffer=new byte[BUFFER_SIZE+1];

			bool bFailed=false;
			unsafe
			{
				// If any of these is null, the object is good only for reading InitFailed. Every
				// native pointer is freed and nulled below.
				bFailed=((null == m_pSSL)
						||(null == m_pBIORead)
						||(null == m_pBIOWrite)
						||(null == m_ReadBuffer));
			}

			m_bFailedInit=bFailed;

			// success, set up everything
			if (!bFailed)
			{
				// attach the BIOs to the SSL so that OpenSSL will
				// know what to do with our data
				unsafe
				{
					// From here the SSL owns both BIOs and frees them in SSL_free, so Dispose
					// never calls BIO_free.
					NativeMethods.SSL_set_bio(m_pSSL, m_pBIORead, m_pBIOWrite);

					// we're client by default, switch to server mode
					// before we do our security handshake
					NativeMethods.BIO_ctrl(m_pBIOWrite, NativeMethods.BIO_CTRL_SET_CLOSE, 1, null);
					// BioStreamCtrl stores this value, and both BIOs get the same one.
					NativeMethods.BIO_ctrl(m_pBIORead, NativeMethods.BIO_CTRL_SET_CLOSE, 1, null);
					// This must run before the first handshake call, which needs the role already
					// set.
					NativeMethods.SSL_set_accept_state(m_pSSL);
				}

			}

			// failed to initialize, release any resources we acquired
			else
			{
				unsafe
				{
					// SSL_set_bio has not run on this path, so each BIO must be freed on its own.
					if (null != m_pSSL)
					{
						NativeMethods.SSL_free(m_pSSL);
						m_pSSL=null;
					}

					if (null != m_pBIOWrite)
					{
						NativeMethods.BIO_free(m_pBIOWrite);
						m_pBIOWrite=null;
					}

					if (null != m_pBIORead)
					{
						NativeMethods.BIO_free(m_pBIORead);
						m_pBIORead=null;
					}
				}
			}
		}

		/// <summary>
		/// The standard IDisposable.Dispose
		/// </summary>
		/// <param name="disposing">TRUE if the client is disposing</param>
		unsafe public void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The guard frees the native SSL only once, whether Dispose or the finalizer runs
			// first.
			if (!m_bDisposed)
			{
				// destroy the SSL
				unsafe
				{
					ssl_st* pSSL = m_pSSL;

					if (null != pSSL)
					{
						NativeMethods.SSL_free(pSSL);
						// The BIOs were freed along with the SSL, so their pointers are cleared
						// without being freed again.
						m_pSSL=null;
						m_pBIORead=null;
						m_pBIOWrite=null;
					}
				}

				// release the references to the .NET objects
				// so that the memory is freed
				m_pSocket=null;
				m_pTransport=null;
				m_SendBuffer=null;
				m_bInHandShakeLoop=false;

				m_bDisposed=true;
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~SSLClient()
		{
			// The finalizer also frees the SSL, because no managed object owns that native memory.
			Dispose(false);
		}

		/// <summary>
		/// The standard IDisposable.Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// The SSL is already freed, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Returns a pointer to the internal SSL
		/// </summary>
		unsafe public ssl_st* ssl()
		{
			// Returns null after Dispose or a failed construction. bio_read and bio_write behave
			// the same way.
			return m_pSSL;
		}

		/// <summary>
		/// Returns a pointer to the internal read memory BIO
		/// </summary>
		unsafe public bio_st* bio_read()
		{
			return m_pBIORead;
		}

		/// <summary>
		/// Returns a pointer to the internal send memory BIO
		/// </summary>
		unsafe public bio_st* bio_write()
		{
			return m_pBIOWrite;
		}

		/// <summary>
		/// Did the SSL or BIOs fail to initialize?
		/// </summary>
		public bool InitFailed
		{
			[return: MarshalAs(UnmanagedType.U1)]get {return m_bFailedInit;}
		}

		/// <summary>
		/// Are we currently in the handshake loop?
		/// true if we are
		/// </summary>
		public bool InHandShakeLoop
		{
			[return: MarshalAs(UnmanagedType.U1)]get {return m_bInHandShakeLoop;}
			[param: MarshalAs(UnmanagedType.U1)]set {m_bInHandShakeLoop=value;}
		}

		/// <summary>
		/// Get the object this client instance was associated
		/// with when we did SSLApi.AddClient
		/// </summary>
		public Object Transport
		{
			get {return m_pTransport;}
		}

        /// <summary>
        /// TRUE if this wrapper object is representing a data channel
        /// connection
        /// </summary>
        public bool IsDataChannelClient
        {
            [return: MarshalAs(UnmanagedType.U1)]get { return m_bDataChannelClient; }
        }

		/// <summary>
		/// The FTP command being worked on by the server on
		/// behalf of the FTP client as contained within CFTPUser.
		/// This was added as a sort of "reverse throttling"
		/// </summary>
		/// <value></value>
		public int CurrentCommand
		{
			get {return m_nCurrentCommand;}
			set {m_nCurrentCommand=value;}
		}

		/// <summary>
		/// Get a reference to the buffer read from the socket
		/// which contains the block to be decrypted by OpenSSL
		/// </summary>
		public byte[] ReadBuffer
		{
			get {return m_ReadBuffer;}
		}

		/// <summary>
		/// Get or set a reference to the buffer to be sent
		/// to the underlying socket. This contains the encrypted
		/// bytes from OpenSSL.
		/// </summary>
		public byte[] SendBuffer
		{
			get {return m_SendBuffer;}
			set {m_SendBuffer=value;}
		}

		/// <summary>
		/// Is the send buffer ready? That is, does it contain
		/// bytes that are ready to go to the client?
		/// </summary>
		public bool SendBufferReady
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
			    // False both for a null buffer and for an empty one.
			    return (null != m_SendBuffer && m_SendBuffer.Length > 0) ? true : false;
			}
		}

		/// <summary>
		/// The socket to and from which bytes will be sent
		/// </summary>
		public System.Net.Sockets.Socket Socket
		{
			get {return m_pSocket;}
		}

		/// <summary>
		/// Is the socket still open and usable?
		/// </summary>
		public bool SocketReady
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
                // Connected reflects the socket's state as of its last operation; it does not test
                // the connection live.
                return (null != m_pSocket && m_pSocket.Connected) ? true : false;
			}
		}

        /// <summary>
        /// TRUE if the data channel is to be encrypted, FALSE if it is to be
        /// cleartext. Note that PROT P is all we are concerned with,
        /// that is, if it is set to clear then we turn on clear.
        /// </summary>
        public bool ClearDataChannel
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {return m_bClearDataChannel;}
            [param: MarshalAs(UnmanagedType.U1)]
            set {m_bClearDataChannel=value;}
        }

        /// <summary>
        /// TRUE if the control channel is to be encrypted, FALSE if it is to be
        /// cleartext.
        /// </summary>
        public bool ClearControlChannel
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bClearControlChannel; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bClearControlChannel = value; }
        }

        /// <summary>
        /// TRUE if we're connected via the control channel, and we've done
        /// a successful PBSZ 0. The only acceptable values for PBSZ are
        /// 0 and 0xffffffff (4294967295), which on the wire is transmitted
        /// in network byte order.
        ///
        /// If true then we do not do a sanity-check
        ///
        /// Oh, and PBSZ must be sent before data is transferred.
        /// </summary>
        public bool PBSZNegotiated
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bPBSZNegotiated; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bPBSZNegotiated = value; }
        }

		/// <summary>
		/// Get the protocol version number of the negotiated protocol
		/// </summary>
		public Int32 NegotiatedVersionNumber
		{
			get
			{
				Int32 nRet = 0;

				unsafe
				{
					// A current cipher means the handshake has finished. Before that the result is
					// 0.
					if (null != NativeMethods.SSL_get_current_cipher(m_pSSL))
					{
						// Reads the first int of the SSL, which is the field ssl_st declares as
						// version.
						nRet=*(Int32*)m_pSSL;
						return nRet;
					}
				}

				return 0;
			}

		} //NegotiatedVersionNumber

		/// <summary>
		/// Get the protocol version of the negotiated cipher
		/// </summary>
		public String NegotiatedVersion
		{
			get
			{
				unsafe
				{
					ssl_cipher_st* pCipher=NativeMethods.SSL_get_current_cipher(m_pSSL);
					if (null != pCipher)
					{
						// The name is read as a null-terminated 8-bit string that OpenSSL owns,
						// and only a copy is kept.
						return new String(NativeMethods.SSL_CIPHER_get_version(pCipher));
					}
				}
				return String.Empty;
			}
		} //NegotiatedVersion

		/// <summary>
		/// The negotiated cipher name
		/// </summary>
		public String NegotiatedCipherName
		{
			get
			{
				unsafe
				{
					ssl_cipher_st* pCipher=NativeMethods.SSL_get_current_cipher(m_pSSL);
					if (null!=pCipher)
					{
						return new String(NativeMethods.SSL_CIPHER_get_name(pCipher));
					}
				}
				return String.Empty;
			}
		} //NegotiatedCipherName

	} //SSLClient
} //SSLApi
