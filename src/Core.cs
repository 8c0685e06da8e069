/*
 * Wraps the host server's native objects for managed callers. Init pulls the stats object, the
 * notification server and client, and the log writer from m_pServer, so m_pServer must be set
 * before Init runs. Log turns a resource-keyed message into one native log entry. Log does nothing
 * until Init has supplied the writer, and it serialises every write through the critical section
 * that Init creates. BaseWrapper._Dispose gives back one wrapped object and its lock.
 */
using System;
using NativeMethods = Module1;
using System.Runtime.InteropServices;

namespace UtilAPI
{
	//-----------------------------------------------------------------------------
	unsafe public partial class BaseWrapper
	{
		// Release the wrapped host object through the first slot of its table,
		// then the critical section.  Only the first call does anything.
		unsafe protected void _Dispose()
		{
			// The field is cleared before the release call, so a second call finds null and skips
			// both the object release and the lock delete.
			IFTPReleasable* pObj=m_pObj;
			m_pObj=null;

			if (null != pObj)
			{
				((delegate* unmanaged[Stdcall]<IFTPReleasable*, uint>)(**(void***)pObj))(pObj);
			}

			CriticalSection* pCS=m_pCS;
			m_pCS=null;

			if (null != pCS)
			{
				NativeMethods.CriticalSectionDelete(pCS, 1);
			}
		}
	}

	//-----------------------------------------------------------------------------
	unsafe public partial class Core
	{
		// Take the server's objects from the host.
		unsafe public static void Init()
		{
			m_pStats=NativeMethods.GetFTPStatsObject(m_pServer, 0);
			m_pNTFServer=NativeMethods.INTFCreateServer();
			m_pNTFClient=NativeMethods.INotificationClientCreate();
			m_pLogWriter=NativeMethods.GetFTPLogWriter(m_pServer);

			if (null == m_pLogCS)
			{
				// The lock is built only when it is absent, so a second Init keeps the lock that
				// other threads may already hold. Init reserves 24 bytes and constructs the lock
				// in place.
				m_pLogCS=NativeMethods.CriticalSectionConstruct((CriticalSection*)NativeMethods.@new(24u));
			}
		}

		unsafe public static CFTPStats* GetStatsObject()
		{
			return m_pStats;
		}

		// Format the message and hand the entry to the host's log writer.
		unsafe public static void Log(LogLevel level,
						Int32 nSessionID, string user, string clientAddr, string serverAddr,
						Int32 nServerPort, string host, Int32 nClientPort,
						LogSeverity severity,
						LogType type,
						string cmd, string arg, string file, string service,
						Int32 nBytes, Int32 nElapsed, uint errnum, string errText,
						string msgID, params Object[] args)
		{
			// Before Init runs, the writer is null and the entry is dropped quietly, with no
			// formatting done.
			if (null == m_pLogWriter)
				return;

			string pszFormat=null;
			// If there is no resource manager or no resource for the key, msgID itself becomes the
			// format. For example, msgID "Hello" with no resource is logged as "Hello".
			if (null != m_pResMgr)
				pszFormat=m_pResMgr.GetString(msgID);
			if (null == pszFormat)
				pszFormat=msgID;

			// String.Format runs only when args are given, so a format that contains braces passes
			// through unchanged when there are none.
			string pszMessage=(null != args && args.Length > 0) ? String.Format(pszFormat, args) : pszFormat;

			NativeMethods.CriticalSectionEnter(m_pLogCS);
			try
			{
				// Each string is pinned for the native call, and a null string pins to a null
				// pointer.
				fixed (char* pwszUser=user, pwszClientAddr=clientAddr, pwszServerAddr=serverAddr, pwszHost=host, pwszCmd=cmd, pwszArg=arg,
					pwszFile=file, pwszService=service, pwszErrText=errText, pwszMessage=pszMessage)
				{
					NativeMethods.WriteLogEntry(m_pLogWriter, _GetLogLevel(level), nSessionID, pwszUser, pwszClientAddr, pwszServerAddr,
						nServerPort, pwszHost, nClientPort, _GetLogSeverity(severity), _GetLogType(type), pwszCmd, pwszArg, pwszFile,
						pwszService, nBytes, nElapsed, errnum, pwszErrText, pwszMessage);
				}
				// The counter moves only after the native write returns, and it moves inside the
				// lock. The finally block leaves the lock even when the write throws.
				m_nLogEntry++;
			}
			finally
			{
				NativeMethods.CriticalSectionLeave(m_pLogCS);
			}
		}
	}
}
