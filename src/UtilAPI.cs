using System;
using Externals = Module1;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace UtilAPI
{
	//-------------------------------------------------------------------------
	// This enum indicates where the current user account is logged at.
	//    WSFTP:	  Value 1.
	//    ODBC:       Value 2.
	//    ActiveDir:  Value 3.
	//    NT:	      Value 4.
	//-------------------------------------------------------------------------
	public enum AuthDBType
	{
		NONE   = 0,
		WSFTP  = 1,
		ODBC   = 2,
		AD	   = 3,
		NT     = 4
	}

	//-------------------------------------------------------------------------
	// This enum represents the return value when login quota is being checked.
	// It can be any combination of the following flags.
	//-------------------------------------------------------------------------
	public enum QuotaUsageStatus
	{
		EXCEED_NONE,                // 0x0: No Errors.
		EXCEED_FILELIMIT     = 1,   // 0x1: FileCount has exceeded its limit.
		EXCEED_SPACELIMIT    = 2,   // 0x2: Space usage has exceeded its limit.
		EXCEED_LIMITS        = 3,   // 0x3: Combination of EXCEED_FILELIMIT & EXCEED_SPACELIMIT.
		EXCEED_FILETHRESHOLD = 4,   // 0x4: FileCount has exceeded its threshold.
		EXCEED_SPACETHRESHOLD= 8,   // 0x8: Space usage has exceeded its threshold.
		EXCEED_THRESHOLDS    = 12,  // 0xC: Combination of EXCEED_FILETHRESHOLD & EXCEED_SPACETHRESHOLD.
		EXCEED_ALL           = 15   // 0xF: All of above.
	}

	//-------------------------------------------------------------------------
	// Permissions that user has, each letter/character presents the permission
	// authorized.
	// Multiple UserPermissions flags can be or-ed together to get the final
	// result.
	//-------------------------------------------------------------------------
	[Flags]
	public enum UserPermissions
	{
		None    = 0,
		Read    = (1 << 0),
		Write   = (1 << 1),
		Delete  = (1 << 2),
		Rename  = (1 << 3),
		List    = (1 << 4),
		MkDir   = (1 << 5)
	}

	//-------------------------------------------------------------------------
	// This enum indicates what kind of login notification the user can get.
	// Notification will be sent out in following situations.
	//       a) Failed Attempts
	//       b) Expired
	//       c) Invalid User
	//       d) Password Expires
	//-------------------------------------------------------------------------
	public enum LoginRuleNotificationReason
	{
		/// <summary>
		/// The values are bit flags: FailedAttempts 1, Expired 2, InvalidUser 4, PaswordExpired 8.
		/// </summary>
		NoReason = 0,
		FailedAttempts = (1 << 0),
		Expired = (1 << 1),
		/// <summary>
		/// Declared out of bit order: this is bit 3 (8), and InvalidUser below is bit 2 (4).
		/// </summary>
		PaswordExpired = (1 << 3),
		InvalidUser = (1 << 2)
	}

	//-------------------------------------------------------------------------
	// This enum indicates what kind of activity the notification is.  There're
	// two kinds, one is the DATA channel usage, the other is authorization
	// activity.
	// Notification will be sent out in following situations.
	//          a) GetTotalSize
	//          b) GetFileCount
	//          c) FailedLoginLimit
	//          d) DisabledAccount
	//          e) InvalidUser
	//          f) PasswordExpires
	//          g) Expires
	//          h) FailedAttempts
	// plus          
	//          a) Failed MkDir
	//          b) Success MkDir
	//          c) Failed Delete
	//          d) Success Delete
	//          e) Failed Rename
	//          f) Success Rename
	//          g) Failed Download
	//          h) Success Download
	//          i) Failed Upload
	//          j) Success Upload
	//-------------------------------------------------------------------------
	public enum PARSENotiEvent
	{
		NOTI_UNKOWN			 = 0,
		NOTI_SUCCESS_UPLOAD	 = 1,
		NOTI_FAILED_UPLOAD	 = 2,
		NOTI_SUCCESS_DOWNLOAD = 3,
		NOTI_FAILED_DOWNLOAD	 = 4,
		NOTI_SUCCESS_RENAME	 = 5,
		NOTI_FAILED_RENAME	 = 6,
		NOTI_SUCCESS_DELETE	 = 7,
		NOTI_FAILED_DELETE	 = 8,
		NOTI_SUCCESS_MKDIR	 = 9,
		NOTI_FAILED_MKDIR	 = 10,
		NOTI_FAILEDATTEMPTS	 = 11,
		NOTI_EXPIRED			 = 12,
		NOTI_PASSWORDEXPIRED  = 13,
		NOTI_INVALIDUSER		 = 14,
		NOTI_DISABLEACCOUNT	 = 15,
		NOTI_FAILEDLOGINLIMIT = 16,
		NOTI_FILECOUNT		 = 17,
		NOTI_TOTALSIZE		 = 18
	}

	//-------------------------------------------------------------------------
	// This enum indicates the severity of a log entry.
	//-------------------------------------------------------------------------
	public enum LogSeverity
	{
		Normal  = 0,
		Info    = 1,
		Warning = 2,
		Error   = 3
	}
	
    //-------------------------------------------------------------------------
    // This enum represents different log types available.
    //-------------------------------------------------------------------------
	public enum LogType
	{
		Info    = 0,
		Completion = 1,
		UserError = 2,
		OSError = 3,
		NetError = 4,
		ProtError = 5
	}

	//-------------------------------------------------------------------------
	// Service Type
	//-------------------------------------------------------------------------
	public enum ServiceType
	{
		/// <summary>
		/// The values equal the standard ports, 21 for FTP and 22 for SSH.
		/// </summary>
		FTP = 21,
		SSH = 22
	}

	//-------------------------------------------------------------------------
	// Security Type
	//-------------------------------------------------------------------------
	public enum SSLType
	{
		Clear = 0,
		Explicit = 1,
		Implicit = 2
	}

	//-------------------------------------------------------------------------
	// Log Level
	//-------------------------------------------------------------------------
	public enum LogLevel
	{
		None = 0,
		ErrorOnly = 1,
		Normal = 2,
		Verbose = 3,
		Packet = 4
	}
}

namespace UtilAPI
{
	public partial class ZLibStream : System.IO.Stream
	{
		protected bool m_bCompress;
		protected Stream m_pIOStream;
		unsafe protected z_stream_s * m_pZWriteStream;
		protected byte[] m_Buf; 
		protected int m_nLevel;
		protected bool m_bEnableTransform;
		protected int m_nDecompressedLength;
		protected bool m_bDisposed;

		/// <summary>
		/// All fields are set before _Reset runs, so it sees the requested mode and level. The work
		/// buffer is 4096*16 = 65536 bytes.
		/// </summary>
		unsafe public ZLibStream([MarshalAs(UnmanagedType.U1)] bool bCompress, Stream pStream, int nLevel)
		{
			m_bEnableTransform = true;
			m_bCompress        = bCompress;
			m_pIOStream        = pStream;
			m_pZWriteStream    = null;
			m_nLevel           = nLevel;
			m_nDecompressedLength = 0;
			m_bDisposed        = false;
			m_Buf              = new byte[4096*16];
			this._Reset();
		}

		/// <summary>
		/// m_bDisposed is set first, so a second call does nothing. The native stream is only
		/// released when one exists.
		/// </summary>
		unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			if (bDisposing && !m_bDisposed)
			{
				m_bDisposed = true;
                
				if (m_pZWriteStream != null)
				{
					// Close flushes pending output while the native stream still exists. It must
					// run before delete.
					Close();
                    
					Externals.delete((void*)m_pZWriteStream);
					m_pZWriteStream = null;
				}
			}
		}

		/// <summary>
		/// Flushes under the old mode and level before switching, so buffered data is not processed
		/// with the new settings.
		/// </summary>
		public virtual void Reset([MarshalAs(UnmanagedType.U1)] bool bCompress, int nLevel)
		{
			this.Flush();

			m_bCompress = bCompress;
			m_nLevel = nLevel;

			_Reset();
		}

		public virtual void EnableTransform([MarshalAs(UnmanagedType.U1)] bool bEnable)
		{
			m_bEnableTransform = bEnable;
		}

		public int CompressionLevel
		{
			get
			{
				return m_nLevel;
			}
		}

		public Stream IOStream
		{
			get
			{
				return m_pIOStream;
			}

			set
			{
				m_pIOStream = value;
			}
		}

		public int DecompressedLength
		{
			get
			{
				return m_nDecompressedLength;
			}

			set
			{
                
				m_nDecompressedLength = value;
			}
		}

		/// <summary>
		/// This stream is write-only and unseekable. Length, Position and Seek always report 0, and
		/// setting Position is ignored.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override long Length
		{
			get
			{
				return 0;
			}
		}

		public override long Position
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Flush runs before the base close so buffered output still reaches the stream.
		/// </summary>
		public override void Close()
		{
			Flush();
			base.Close();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return 0;
		}

		public override void SetLength(long value)
		{
			Debug.Assert(false);
		}

		public override int Read([In, Out] byte[] Input,
			int	offset,
			int	count)
		{
			Debug.Assert(false);
			return 0;
		}
	}
}
