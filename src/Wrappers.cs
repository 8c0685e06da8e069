/*
 * Wraps native FTP-server objects and counters in managed classes so the rest of the program can
 * reach them through plain methods. BaseWrapper allocates a native critical section and holds an
 * IFTPReleasable view of the wrapped object; each derived constructor stores its typed pointer and
 * points m_pObj at the same object. Core keeps process-wide static pointers and flags and maps
 * managed log enums to native integers. Host, Core and SessionStats forward counter changes to
 * native statistics objects and silently skip the call when the target pointer is null. Strings
 * bound for native code are copied to the unmanaged heap and freed after the call.
 */
using System;
using NativeMethods = Module1;
using System.Net;
using System.Resources;
using System.Runtime.InteropServices;

namespace UtilAPI
{
	//-----------------------------------------------------------------------------
	public class ArrayUtil
	{
        /// <summary>
        /// Copies min(Buf.Length, nNewLen) bytes into a new array; for example, a 5-byte Buf
        /// resized to 3 keeps bytes 0..2, and resized to 8 keeps all 5 with indexes 5..7 left zero.
        /// A negative nNewLen makes the array allocation throw. With nNewLen 0 the loop test stops
        /// before Buf.Length is read, so a null Buf then yields an empty array.
        /// </summary>
        public static unsafe Byte[] Resize(Byte[] Buf, Int32 nNewLen)
        {
            Byte[] result = new Byte[nNewLen];
            Int32 i = 0;

            for (i = 0; i < nNewLen && i < Buf.Length; i++)
            {
                result[i] = Buf[i];
            }
            return result;
        }
    }

	//-----------------------------------------------------------------------------
	unsafe public partial class BaseWrapper : IDisposable
	{
		/// <summary>
		/// Common releasable view of the wrapped native object; it stays null until a derived
		/// constructor or SetListener assigns it.
		/// </summary>
		protected unsafe IFTPReleasable* m_pObj;
		protected unsafe CriticalSection* m_pCS;

		public unsafe BaseWrapper()
		{
			m_pObj=null;
			// Allocates 24 bytes through the native allocator to hold the critical section; if the
			// allocation returns null, m_pCS ends up null.
			CriticalSection* pCS=(CriticalSection*)NativeMethods.@new(24u);

			try
			{
				if (null != pCS)
                {
				    // If initialization throws, the catch frees the raw block and rethrows, so a
				    // failed constructor leaves no allocation behind.
				    NativeMethods.InitializeCriticalSection((_RTL_CRITICAL_SECTION*)pCS);
				}
            }
            catch
            {
				NativeMethods.delete((void*)pCS);
				throw;
			}

			m_pCS=pCS;
		}

		~BaseWrapper()
		{
			_Dispose();
		}

		/// <summary>
		/// Runs the same cleanup as the finalizer, then suppresses finalization so that cleanup is
		/// not repeated when the object is collected.
		/// </summary>
		public virtual void Dispose()
		{
			_Dispose();
			GC.SuppressFinalize(this);
		}
	}

	//-----------------------------------------------------------------------------
	public class User : BaseWrapper
	{
		protected unsafe IFTPUser* m_pUser;
		protected bool m_bNTPermission;

		public bool NTPermission
		{
			// Marshals the flag as a single byte for native callers; the field is only read here.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_bNTPermission; }
		}
	}

	//-----------------------------------------------------------------------------
	public class Rule : BaseWrapper
	{
	}

	//-----------------------------------------------------------------------------
	public class LoginRule : Rule
	{
		protected unsafe IFTPLoginRule* m_pLoginRule;
	
		public unsafe LoginRule(IFTPLoginRule* pLoginRule)
		{
			m_pLoginRule = pLoginRule;
			// The same pointer is stored twice: typed for GetLoginRule and as IFTPReleasable for
			// the base class.
			m_pObj = (IFTPReleasable*)pLoginRule;
		}

		unsafe public IFTPLoginRule* GetLoginRule()
		{
			return m_pLoginRule;
		}
	}

	//-----------------------------------------------------------------------------
	public class QuotaRule : Rule
	{
		protected unsafe IFTPQuotaRule* m_pQuotaRule;

		public unsafe QuotaRule(IFTPQuotaRule* pQuotaRule)
		{
			m_pQuotaRule = pQuotaRule;
			// As in LoginRule, the base class holds the quota rule through its IFTPReleasable
			// view.
			m_pObj = (IFTPReleasable*)pQuotaRule;
		}

		unsafe public IFTPQuotaRule* GetQuotaRule()
		{
			return m_pQuotaRule;
		}
	}

	//-----------------------------------------------------------------------------
	public class Host : BaseWrapper
	{
		protected unsafe IFTPHost* m_pHost;

		unsafe public Host(IFTPHost* pHost)
		{
			try
			{
				m_pObj=(IFTPReleasable*)pHost;
				m_pHost=pHost;
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool ShouldDenyAccess(IPAddress pAddress)
		{
			if (null != m_pHost)
			{
				UInt32 IPv4Address=(UInt32)pAddress.Address;
				// Any nonzero native result means deny; with no host pointer the method returns
				// false and access is not denied.
				return (NativeMethods.ShouldDenyAccess(m_pHost, IPv4Address)!=0)?true:false;
			}
			return false;
		}

		unsafe public void IncNetErrors()
		{
			// The stats object is fetched again on every call rather than cached, and the
			// increment is skipped when none is available; the other counter methods below follow
			// the same pattern.
			CFTPStats* pStat=Core.GetStatsObject();

			if (null!=pStat)
				NativeMethods.IncNetErrors(pStat);
		}

		unsafe public void IncProtocolErrors()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null!=pStat)
				NativeMethods.IncProtocolErrors(pStat);
		}

		unsafe public void IncUserErrors()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null!=pStat)
				NativeMethods.IncUserErrors(pStat);
		}

		unsafe public void IncOSErrors()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null != pStat)
				NativeMethods.IncOSErrors(pStat);
		}

		unsafe public void IncTransmitsInProgress()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null != pStat)
				NativeMethods.IncTransmitsInProgress(pStat);
		}

		unsafe public void DecTransmitsInProgress()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null != pStat)
				NativeMethods.DecTransmitsInProgress(pStat);
		}

		unsafe public void IncReceivesInProgress()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null != pStat)
				NativeMethods.IncReceivesInProgress(pStat);
		}

		unsafe public void DecReceivesInProgress()
		{
			CFTPStats* pStat=Core.GetStatsObject();

			if (null != pStat)
				NativeMethods.DecReceivesInProgress(pStat);
		}
	}

	//-----------------------------------------------------------------------------
	public class Listener : BaseWrapper
	{
		protected unsafe IFTPListener* m_pListener;

		unsafe public Listener()
		{
			try
			{
				// The listener pointer stays null until SetListener is called.
				m_pListener=null;
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Empty hook meant to be overridden by derived listeners; the base does nothing on a
		/// heartbeat.
		/// </summary>
		public virtual void OnHeartbeat()
		{
		}

		/// <summary>
		/// Sets both the typed pointer and the base releasable view so the two always refer to the
		/// same native listener.
		/// </summary>
		unsafe public void SetListener(IFTPListener* pListener)
		{
			m_pObj=(IFTPReleasable*)pListener;
			m_pListener=pListener;
		}
	}

	//-----------------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential)]
	public struct QuotaUsageInfo
	{
		/// <summary>
		/// Sequential layout keeps the field order; with default packing the ulong is aligned to
		/// offset 8, giving a 16-byte struct.
		/// </summary>
		public uint m_nFileCount;
		public ulong m_nTotalFileSize;
	}

	//-----------------------------------------------------------------------------
	unsafe public class FilesystemObject : BaseWrapper
	{
		unsafe protected IFTPFilesystemObject* m_pFilesystemObject;
	}

	//-----------------------------------------------------------------------------
	public class Folder : FilesystemObject
	{
		unsafe protected IFTPFolder* m_pFolder;
	}

	//-----------------------------------------------------------------------------
	public class File : FilesystemObject
	{
	}

	//-----------------------------------------------------------------------------
	unsafe public class PermissionSet : BaseWrapper
	{
		private unsafe IFTPPermissionSet* m_pPermSet;

		public unsafe PermissionSet(IFTPPermissionSet* pPermSet)
		{
			try
			{
				m_pPermSet = pPermSet;  
				m_pObj = (IFTPReleasable*)pPermSet;
			}

			catch
			{
				Dispose();
				throw;
			}
		}

		unsafe public IFTPPermissionSet* GetPermissionSet()
		{
			return m_pPermSet;
		}
	}

	//-----------------------------------------------------------------------------
	public class FolderCollection : BaseWrapper
	{
		private unsafe IFTPFolderCollection* m_pFolderCollection;
	}

	//-----------------------------------------------------------------------------
	public class Certificate : BaseWrapper
	{
        protected const UInt32 MAX_CERT_LEN = 8192;
		protected unsafe IFTPCertificate* m_pCertificate;
    }

	//-----------------------------------------------------------------------------
	unsafe public class SessionQuotaUsage
	{
		protected unsafe CSessionQuotaUsage* m_pSqu;

		unsafe public SessionQuotaUsage(CSessionQuotaUsage* pSqu)
		{
			try
			{
				m_pSqu=pSqu;
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Deletes the native usage object and clears the pointer, so a second call does nothing.
		/// The class has no finalizer, so the native object is freed only when Dispose is called.
		/// </summary>
		unsafe public void Dispose()
		{
			CSessionQuotaUsage* pSqu = m_pSqu;

			if (null != pSqu)
			{
				NativeMethods.DeleteSessionQuotaUsage(pSqu);
				m_pSqu=null;
			}
		}

		unsafe public CSessionQuotaUsage* GetWrappedPtr()
		{
			return m_pSqu;
		}

		/// <summary>
		/// Each of these sentinels equals its type's MaxValue, so SetFileSpaceLimits(NO_FILE_LIMIT,
		/// NO_SPACE_LIMIT) passes 4294967295 and 18446744073709551615.
		/// </summary>
		public static UInt32 NO_FILE_LIMIT=UInt32.MaxValue;
		public static UInt64 NO_SPACE_LIMIT=UInt64.MaxValue;
		public static UInt32 NO_FILE_THRESHOLD=UInt32.MaxValue;
		public static UInt64 NO_SPACE_THRESHOLD=UInt64.MaxValue;

		unsafe public QuotaUsageStatus IncQuotaUsage(UInt32 nFileCount, UInt64 nFileSize)
		{
			// The native integer is cast straight to QuotaUsageStatus, so the enum values must
			// match the native status codes.
			return (QuotaUsageStatus)NativeMethods.IncQuotaUsage(m_pSqu, nFileCount, nFileSize);
		}

		unsafe public void DecQuotaUsage(UInt32 nFileCount, UInt64 nFileSize)
		{
			NativeMethods.DecQuotaUsage(m_pSqu, nFileCount, nFileSize);
		}

		unsafe public QuotaUsageStatus CheckAvailableSpace(UInt64 nInc)
		{
			return (QuotaUsageStatus)NativeMethods.CheckAvailableSpace(m_pSqu, nInc);
		}

		unsafe public QuotaUsageStatus CheckAvailableFile(UInt64 fileSize)
		{
			return (QuotaUsageStatus)NativeMethods.CheckAvailableFile(m_pSqu, fileSize);
		}

		unsafe public QuotaUsageStatus ModifySpaceUsage(UInt64 nInc, UInt64 nDec)
		{
			return (QuotaUsageStatus)NativeMethods.ModifySpaceUsage(m_pSqu, nInc, nDec);
		}

		unsafe public QuotaUsageStatus GetQuotaUsageStatus()
		{
			return (QuotaUsageStatus)NativeMethods.GetQuotaUsageStatus(m_pSqu);
		}

		unsafe public void SetFileSpaceLimits(UInt32 nFileLimit, UInt64 nSpaceLimit)
		{
			NativeMethods.SetFileSpaceLimits(m_pSqu, nFileLimit, nSpaceLimit);
		}

		unsafe public void SetFileSpaceThresholds(UInt32 nFileThreshold, UInt64 nSpaceThreshold)
		{
			NativeMethods.SetFileSpaceThresholds(m_pSqu, nFileThreshold, nSpaceThreshold);
		}
	}

	//-----------------------------------------------------------------------------
	unsafe public partial class Core
	{
		/// <summary>
		/// These static fields are shared by the whole process; every Core member reads or writes
		/// the same values.
		/// </summary>
		protected unsafe static CriticalSection* m_pCS;

		protected unsafe static IFTPServer* m_pServer;
		protected unsafe static IFTPSystem* m_pSystem;
		protected unsafe static INTFServer* m_pNTFServer;
		protected unsafe static INotificationClient* m_pNTFClient;
		protected unsafe static CFTPStats* m_pStats;
		protected unsafe static CIFTPLicenseInfo* m_pLicInfo;
		protected static bool m_bOkToRun;

		protected unsafe static CriticalSection* m_pLogCS;

		protected unsafe static IFTPLogWriter* m_pLogWriter;
		protected unsafe static IFTPLogEntryData* m_pLogEntryData;
		protected static Int32 m_nLogEntry;
		protected static System.DateTime m_dtLastCheck;

		protected static ResourceManager m_pResMgr;

		protected static bool m_bExiting;
		protected static bool m_bDisposedCRT;

		protected unsafe static CSessionQuotaMgr* m_pSQMgr;

		unsafe public static INTFServer* GetNTFServer()
		{
			return m_pNTFServer;
		}

		unsafe public static INotificationClient* GetNTFClient()
		{
			return m_pNTFClient;
		}
		
		// this function verifies heart beat
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public static bool IsOKToRun()
		{
            // Only a zero result counts as success; the result is also cached in m_bOkToRun.
            Int32 nRet = NativeMethods.CheckOkayToRun(null, 0x00000001);
			
			// if the heart beat is valid, it is okay to run the server
			if (nRet == 0)
			{
				m_bOkToRun=true;
			}
			else
			{
				m_bOkToRun=false;
			}

			return m_bOkToRun;
		}

        //////////////////////////////////////////////////////////////////////
		// 
		// Purpose: a delegate function for callback, which has to be 
		//          implement by the wrapper class  
		//
		public delegate Listener NewListenerCB(); //return new object derived from class Listener

		public static void Log(LogLevel level,
                        LogSeverity severity,
						LogType type,
						string cmd, string arg, string service, uint errnum,
						string msgID, params Object[] args)
		{
			// Forwards to the full overload, filling the unused positional parameters with zeros
			// and nulls and passing cmd and arg through.
			Log(level, 0, null, null, null, 0, null, 0,
				severity, type, cmd, arg, null, service, 0, 0, errnum, null, msgID, args);
		}

		public static void Log(LogLevel level,
                        LogSeverity severity,
						LogType type,
						string service, uint errnum,
						string msgID, params Object[] args)
		{
			// Same as the overload above, but with cmd and arg also passed as null.
			Log(level, 0, null, null, null, 0, null, 0,
				severity, type, null, null, null, service, 0, 0, errnum, null, msgID, args);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsExiting()
		{
			// A plain static flag, set through SetExiting and read without locking.
			return m_bExiting;
		}

		public static void SetExiting([MarshalAs(UnmanagedType.U1)] bool bExiting)
		{
			m_bExiting=bExiting;
		}

		[return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool CoInit([MarshalAs(UnmanagedType.U1)] bool bInitSecurity)
		{
            // Any HRESULT of zero or above counts as success, which includes the case where COM
            // was already initialized on this thread.
            Int32 hr = NativeMethods.CoInitializeEx(null, 0);

			if (hr>=0)
			{
				if (bInitSecurity)
				{
                    UInt32 capInfoFlags = 0x40;

                    // The low byte of GetVersion is the major OS version; below 5 the capability
                    // flags are cleared to 0 before security is set up.
                    if ((Byte)NativeMethods.GetVersion() < 5)
					{
						capInfoFlags = 0;
					}

                    hr = NativeMethods.CoInitializeSecurity(null, -1, null, null, 0, 3, null, capInfoFlags, null);
				}

				if (hr>=0)
				{
					// success
                    return true;
				}
			}

			// Reached when either the COM initialization or the security call returns a negative
			// HRESULT.
			return false;
		}

		unsafe public static IFTPLogWriter* GetLogWriter()
		{
			return m_pLogWriter;
		}

		unsafe public static void IncConnectionAttempts()
		{
			// Uses the cached m_pStats directly instead of Core.GetStatsObject, and does nothing
			// while it is null.
			if (null!=m_pStats) 
            {
				NativeMethods.IncrementConnectionAttempts(m_pStats);
			}
		}

		unsafe public static void IncLogonAttempts()
		{
			if (null!=m_pStats) 
			{
				NativeMethods.IncrementLogonAttempts(m_pStats);
			}
		}

		private static Int32 _GetLogSeverity(LogSeverity severity)
		{
			// Maps Info to 1, Warning to 2 and Error to 3; any other severity becomes 0.
			if (severity == LogSeverity.Info)
                return 1;
            else if (severity == LogSeverity.Warning)
                return 2;
            else if (severity == LogSeverity.Error)
                return 3;

			return 0;
		}

		private static Int32 _GetLogType(LogType type)
		{
			// Maps Completion through ProtError to 1 through 5; any other type becomes 0.
			if (type == LogType.Completion)
                return 1;
            else if (type == LogType.UserError)
                return 2;
            else if (type == LogType.OSError)
                return 3;
            else if (type == LogType.NetError)
                return 4;
            else if (type == LogType.ProtError)
                return 5;

			return 0;
		}

		private static Int32 _GetLogLevel(LogLevel level)
		{
			if (level == LogLevel.None) 
				return 0;

			if (level == LogLevel.ErrorOnly)
                return 1;
            else if (level == LogLevel.Verbose)
                return 3;
            else if (level == LogLevel.Packet)
                return 4;

			// Any level not matched above falls through to 2, the value between ErrorOnly (1) and
			// Verbose (3).
			return 2;
		}
	}

	//-----------------------------------------------------------------------------
	unsafe public class SessionStats
	{
		protected unsafe CFTPSessionStats* m_pSessionStats;
		protected unsafe char* m_pszHostName;

		unsafe public SessionStats()
		{
			// The native call may return null; every method below checks for that and then does
			// nothing or returns a default.
			m_pSessionStats=NativeMethods.GetNewSessionStats();
		}

		unsafe public void IncFilesDeleted()
		{
			// The field is copied into a local so the null test and the call use the same pointer
			// value.
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.IncFilesDeleted(pStats);
			}
		}
		
		unsafe public void IncFilesReceived()
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.IncFilesReceived(pStats);
			}
		}

		unsafe public void IncFilesReceivedError()
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.IncFilesReceivedError(pStats);
			}
		}
		
		unsafe public void IncFilesSent()
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.IncFilesSent(pStats);
			}
		}

		unsafe public void IncFilesSentError()
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.IncFilesSentError(pStats);
			}
		}

		unsafe public void AddBytesSent(Int32 bytes)
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				// Callers are expected to pass non-negative counts; a negative Int32 converts to a
				// very large ulong, so -1 becomes 18446744073709551615.
				NativeMethods.AddBytesSent(pStats, (ulong)bytes); 
			}
		}

		unsafe public void AddBytesReceived(Int32 bytes)
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				NativeMethods.AddBytesReceived(pStats, (ulong)bytes); 
			}
		}

		unsafe public void SetSessionID(String pszID)
		{
			if (null!=m_pSessionStats)
			{
				char* pwszID=null;

				try
				{
                    unsafe
                    {
                        // Copies the string to the unmanaged heap as null-terminated UTF-16; a
                        // null string yields a null pointer, which is passed on as null and not
                        // freed.
                        pwszID = (char*)Marshal.StringToHGlobalUni(pszID);
                    }
						
					NativeMethods.SetSessionID(m_pSessionStats, pwszID);
				}
				finally
				{
					// The copy is freed even if the native call throws, so the pointer given to
					// native code is valid only during that call.
					if (null!=pwszID)
					{
                        IntPtr Ptr=new IntPtr((void*)pwszID);

                        Marshal.FreeHGlobal(Ptr);
					}
				}
			}
		}

		unsafe public void SetUserName(String pszUser)
		{
			if (null!=m_pSessionStats)
			{
				char* pwszUser = null;

				try
				{
                    unsafe
				    {
                        // Same copy, call and free pattern as SetSessionID; the setters that
                        // follow repeat it for the address, command and directory.
                        pwszUser = (char *)Marshal.StringToHGlobalUni(pszUser);
                    }
					
					NativeMethods.SetUserName(m_pSessionStats, pwszUser);
				}
				finally
				{
					if (null!=pwszUser)
					{
                        IntPtr Ptr=new IntPtr((void*)pwszUser);

                        Marshal.FreeHGlobal(Ptr);
					}
				}
			}
		}

		unsafe public void SetClientIPAddress(String pszAddr)
		{
			if (null!=m_pSessionStats)
			{
                char* pwszAddr = null;

				try
				{
                    unsafe
                    {
                        pwszAddr = (char*)Marshal.StringToHGlobalUni(pszAddr);
                    }
					
					NativeMethods.SetClientIPAddress(m_pSessionStats, pwszAddr);
				}
				finally
				{
					if (null!=pwszAddr)
					{
                        IntPtr Ptr=new IntPtr((void*)pwszAddr);

                        Marshal.FreeHGlobal(Ptr);
					}
				}
			}
		}

		unsafe public void SetLastCommand(String pszCmd)
		{
			if (null!=m_pSessionStats)
			{
                char* pwszCmd = null;

				try
				{
                    unsafe
                    {
                        pwszCmd = (char*)Marshal.StringToHGlobalUni(pszCmd);
                    }
					
					NativeMethods.SetLastCommand(m_pSessionStats, pwszCmd);
				}
				finally
				{
					if (null!=pwszCmd)
					{
                        IntPtr Ptr=new IntPtr((void*)pwszCmd);

                        Marshal.FreeHGlobal(Ptr);
					}
				}
			}
		}

		unsafe public void SetCurrentDir(String pszDir)
		{
			if (null!=m_pSessionStats)
			{
                char* pwszDir = null;

				try
				{
                    unsafe
                    {
                        pwszDir = (char *)Marshal.StringToHGlobalUni(pszDir);
                    }

					NativeMethods.SetCurrentDir(m_pSessionStats, pwszDir);
				}
				finally
				{
					if (null!=pwszDir)
					{
                        IntPtr Ptr=new IntPtr((void*)pwszDir);

                        Marshal.FreeHGlobal(Ptr);
					}
				}
			}
		}

		unsafe public void SetUploadActive([MarshalAs(UnmanagedType.U1)] bool bActive)
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
                //Bool->Int32
				NativeMethods.SetUploadActive(pStats, bActive?1:0);	
			}
		}

		unsafe public void SetDownloadActive([MarshalAs(UnmanagedType.U1)] bool bActive)
		{
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
                //Bool->Int32
                NativeMethods.SetDownloadActive(pStats, bActive ? 1 : 0);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool IsSessionMarkedForTermination()
		{
			// The check needs both the global stats object and this session's stats. The session
			// ID read from the session stats is the key looked up in the global stats, and the
			// result is false if either object is missing.
			CFTPStats* pStats = Core.GetStatsObject();
			bool bRet = false;

            if (null != pStats)
            {
                CFTPSessionStats* pSesStats = m_pSessionStats;
                if (null != pSesStats)
                {
                    uint sessionID = NativeMethods.GetSessionID(pSesStats);

                    bRet = (NativeMethods.IsSessionMarkedForTermination(pStats, sessionID) != 0) ? true : false;
                }
            }

			return bRet;
		}

		unsafe public Int32 GetFilesSent()
		{
			Int32 nRet=0;
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				// Returns 0 when no session stats exist; otherwise the native count is narrowed to
				// Int32.
				nRet=(Int32)NativeMethods.GetFilesSent(pStats);
			}

			return nRet;
		}

		unsafe public Int32 GetFilesReceived()
		{
			Int32 nRet=0;
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				nRet=(Int32)NativeMethods.GetFilesReceived(pStats);
			}

			return nRet;
		}

		unsafe public Int32 GetFilesDeleted()
		{
			Int32 nRet=0;
			CFTPSessionStats* pStats = m_pSessionStats;

			if (null != pStats)
			{
				nRet=(Int32)NativeMethods.GetFilesDeleted(pStats);
			}

			return nRet;
		}
	}

	//-----------------------------------------------------------------------------
	unsafe public class SiteCommand : BaseWrapper
	{
		unsafe private IFTPSiteCommand* m_pSiteCommand;
	}
}
