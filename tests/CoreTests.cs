using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using UtilAPI;
using Xunit;

// The FTP server's part, done through the stand-in host (stubs/ftphost.c).
static unsafe class FtpHost
{
	const string Lib = "libSecurityStubs.so";

	[DllImport(Lib)] public static extern CFTPStats* GetFTPStatsObject(IntPtr server, uint service);
	[DllImport(Lib)] public static extern long FtpStatsCounter(CFTPStats* stats, int which);
	[DllImport(Lib)] public static extern void MarkSessionForTermination(CFTPStats* stats, uint id);
	[DllImport(Lib)] public static extern CSessionQuotaMgr* GetSessionQuotaMgr();
	[DllImport(Lib)] public static extern CSessionQuotaUsage* CreateSessionQuotaUsage(CSessionQuotaMgr* mgr, IntPtr host, IntPtr user, IntPtr info,
		uint fileLimit, ulong spaceLimit, uint fileThreshold, ulong spaceThreshold);
	[DllImport(Lib)] public static extern void QuotaUsageGet(CSessionQuotaUsage* squ, out uint files, out ulong space);
	[DllImport(Lib)] public static extern IFTPHost* CreateFTPHost();
	[DllImport(Lib)] public static extern void AddDenyRule(IFTPHost* host, uint addr, uint mask);
	[DllImport(Lib)] public static extern void* CreateHostObject();
	[DllImport(Lib)] public static extern int LiveHostObjects();
	[DllImport(Lib)] public static extern void* ParseNotificationPart(IParseNotification* p, int which);
	[DllImport(Lib)] public static extern void SetLogFile(string path);

	/// <summary>
	/// Reads counter "which" from the same shared stats object that Core uses.
	/// </summary>
	public static long Counter(int which) => FtpStatsCounter(GetFTPStatsObject(IntPtr.Zero, 0), which);
}

// lets the test see what the wrapper holds
class ParseNotificationProbe : ParseNotification
{
	public unsafe IParseNotification* Obj => m_pParseObj;
}

class SessionStatsProbe : SessionStats
{
	public unsafe CFTPSessionStats* Obj => m_pSessionStats;
}

public unsafe class CoreTests
{
	[DllImport("libSecurityStubs.so")] static extern IntPtr SessionStatsText(CFTPSessionStats* s, int which);
	[DllImport("libSecurityStubs.so")] static extern ulong SessionStatsValue(CFTPSessionStats* s, int which);

	/// <summary>
	/// xUnit builds a new instance for every test, so Core.Init runs before each one.
	/// </summary>
	public CoreTests()
	{
		Core.Init();
	}

	[Fact]
	public void InitTakesTheHostsObjects()
	{
		Assert.True(Core.GetStatsObject() == FtpHost.GetFTPStatsObject(IntPtr.Zero, 0));
		Assert.True(Core.GetNTFServer() != null);
		Assert.True(Core.GetNTFClient() != null);
		Assert.True(Core.GetLogWriter() != null);
	}

	[Fact]
	public void CountersReachTheHostsStats()
	{
		// Counters are compared against their values before the calls, so increments from earlier
		// tests don't matter.
		long[] before = new long[8];
		for (int i = 0; i < 8; i++)
			before[i] = FtpHost.Counter(i);

		Host host = new Host(null);
		host.IncNetErrors();
		host.IncProtocolErrors();
		host.IncUserErrors();
		host.IncUserErrors();
		host.IncOSErrors();
		host.IncTransmitsInProgress();
		host.IncTransmitsInProgress();
		host.DecTransmitsInProgress();
		host.IncReceivesInProgress();
		host.DecReceivesInProgress();
		Core.IncConnectionAttempts();
		Core.IncLogonAttempts();
		Core.IncLogonAttempts();

		// By index: net 1, protocol 1, user 2, OS 1, transmits 2−1=1, receives 1−1=0, connection
		// attempts 1, logon attempts 2.
		long[] expected = { 1, 1, 2, 1, 1, 0, 1, 2 };
		for (int i = 0; i < 8; i++)
			Assert.Equal(before[i] + expected[i], FtpHost.Counter(i));
	}

	[Fact]
	public void LicenceIsRefused()
	{
		// The host library's check returns non-zero here.
		Assert.False(Core.IsOKToRun());
	}

	[Fact]
	public void CoInitSucceeds()
	{
		// The repeated call must also succeed.
		Assert.True(Core.CoInit(true));
		Assert.True(Core.CoInit(false));
	}

	[Fact]
	public void LogWritesTheFormattedEntryThroughTheHost()
	{
		string file = Path.GetTempFileName();
		FtpHost.SetLogFile(file);
		try
		{
			Core.Log(LogLevel.Verbose, LogSeverity.Warning, LogType.NetError, "STOR", "a.txt", "FTP", 10054, "Upload of {0} failed after {1} bytes", "a.txt", 42);
			Core.Log(LogLevel.ErrorOnly, LogSeverity.Error, LogType.ProtError, "SSH", 7, "Bad packet");
			Core.Log(LogLevel.Verbose, 9, "joe", "10.0.0.2", "192.0.2.1", 21, "ftp.example", 50001, LogSeverity.Error, LogType.OSError,
				"STOR", "a.txt", "a.txt", "FTP", 1234, 5, 28, "disk full", "Upload of {0} failed", "a.txt");
		}
		finally
		{
			FtpHost.SetLogFile(null);
		}

		string[] lines = System.IO.File.ReadAllLines(file);
		Assert.Equal(3, lines.Length);
		// Verbose→3, Warning→2, NetError→4. Fields the overload doesn't take are written as 0 or
		// empty, and the message is formatted with its args.
		Assert.Equal("3\t0\t\t\t\t0\t\t0\t2\t4\tSTOR\ta.txt\t\tFTP\t0\t0\t10054\t\tUpload of a.txt failed after 42 bytes", lines[0]);
		// ErrorOnly→1, Error→3, ProtError→5. This overload leaves cmd and arg empty.
		Assert.Equal("1\t0\t\t\t\t0\t\t0\t3\t5\t\t\t\tSSH\t0\t0\t7\t\tBad packet", lines[1]);
		Assert.Equal("3\t9\tjoe\t10.0.0.2\t192.0.2.1\t21\tftp.example\t50001\t3\t3\tSTOR\ta.txt\ta.txt\tFTP\t1234\t5\t28\tdisk full\tUpload of a.txt failed", lines[2]);
	}

	[Fact]
	public void ShouldDenyAccessFollowsTheHostsRules()
	{
		IFTPHost* pHost = FtpHost.CreateFTPHost();
		FtpHost.AddDenyRule(pHost, (uint)IPAddress.Parse("10.1.0.0").Address, (uint)IPAddress.Parse("255.255.0.0").Address);
		Host host = new Host(pHost);

		Assert.True(host.ShouldDenyAccess(IPAddress.Parse("10.1.2.3")));
		Assert.False(host.ShouldDenyAccess(IPAddress.Parse("10.2.2.3")));
		// A Host without a native object denies nothing.
		Assert.False(new Host(null).ShouldDenyAccess(IPAddress.Parse("10.1.2.3")));
		host.Dispose();
	}

	[Fact]
	public void SessionStatsReachTheHost()
	{
		SessionStatsProbe stats = new SessionStatsProbe();
		stats.SetSessionID("17");
		stats.SetUserName("anonymous");
		stats.SetClientIPAddress("127.0.0.1");
		stats.SetLastCommand("RETR a.txt");
		stats.SetCurrentDir("/pub");
		stats.IncFilesSent();
		stats.IncFilesSent();
		stats.IncFilesSentError();
		stats.IncFilesReceived();
		stats.IncFilesReceivedError();
		stats.IncFilesDeleted();
		stats.AddBytesSent(1000);
		stats.AddBytesSent(24);
		stats.AddBytesReceived(5);
		stats.SetUploadActive(true);
		stats.SetDownloadActive(false);

		Assert.Equal(2, stats.GetFilesSent());
		Assert.Equal(1, stats.GetFilesReceived());
		Assert.Equal(1, stats.GetFilesDeleted());
		string[] texts = { "17", "anonymous", "127.0.0.1", "RETR a.txt", "/pub" };
		for (int i = 0; i < texts.Length; i++)
			Assert.Equal(texts[i], Marshal.PtrToStringUni(SessionStatsText(stats.Obj, i)));
		// 1024 is the 1000 + 24 bytes sent. The last two values are upload active (1) and download
		// inactive (0).
		ulong[] values = { 1, 1, 1, 2, 1, 1024, 5, 1, 0 };
		for (int i = 0; i < values.Length; i++)
			Assert.Equal(values[i], SessionStatsValue(stats.Obj, i));
	}

	[Fact]
	public void SessionMarkedForTerminationByTheHost()
	{
		SessionStatsProbe marked = new SessionStatsProbe(), other = new SessionStatsProbe();
		FtpHost.MarkSessionForTermination(Core.GetStatsObject(), GetSessionID(marked.Obj));

		Assert.True(marked.IsSessionMarkedForTermination());
		Assert.False(other.IsSessionMarkedForTermination());
	}

	[DllImport("libSecurityStubs.so")] static extern uint GetSessionID(CFTPSessionStats* s);

	[Fact]
	public void QuotaUsageReportsEachFlag()
	{
		SessionQuotaUsage squ = new SessionQuotaUsage(FtpHost.CreateSessionQuotaUsage(FtpHost.GetSessionQuotaMgr(), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero,
			SessionQuotaUsage.NO_FILE_LIMIT, SessionQuotaUsage.NO_SPACE_LIMIT, SessionQuotaUsage.NO_FILE_THRESHOLD, SessionQuotaUsage.NO_SPACE_THRESHOLD));
		squ.SetFileSpaceLimits(3, 1000);
		squ.SetFileSpaceThresholds(2, 800);

		// Limits are 3 files and 1000 bytes, thresholds 2 files and 800 bytes. Usage becomes 2
		// files and 700 bytes.
		Assert.Equal(QuotaUsageStatus.EXCEED_NONE, squ.IncQuotaUsage(2, 700));
		// One more file makes 3, over the threshold of 2 but not over the limit.
		Assert.Equal(QuotaUsageStatus.EXCEED_FILETHRESHOLD, squ.CheckAvailableFile(10));
		// 700 + 200 = 900 passes the 800 threshold; 700 + 301 = 1001 also passes the 1000 limit.
		Assert.Equal(QuotaUsageStatus.EXCEED_SPACETHRESHOLD, squ.CheckAvailableSpace(200));
		Assert.Equal(QuotaUsageStatus.EXCEED_SPACELIMIT | QuotaUsageStatus.EXCEED_SPACETHRESHOLD, squ.CheckAvailableSpace(301));
		// Checks leave usage unchanged, so the status is still clear.
		Assert.Equal(QuotaUsageStatus.EXCEED_NONE, squ.GetQuotaUsageStatus());

		// 4 files and 1100 bytes exceed every limit and threshold.
		Assert.Equal(QuotaUsageStatus.EXCEED_ALL, squ.IncQuotaUsage(2, 400));
		// 1100 + 100 − 400 = 800 is no longer over the space threshold, but 4 files still are.
		Assert.Equal(QuotaUsageStatus.EXCEED_FILELIMIT | QuotaUsageStatus.EXCEED_FILETHRESHOLD, squ.ModifySpaceUsage(100, 400));
		squ.DecQuotaUsage(2, 0);
		// Back to 2 files and 800 bytes. Equalling a threshold does not count as exceeding it.
		Assert.Equal(QuotaUsageStatus.EXCEED_NONE, squ.GetQuotaUsageStatus());

		FtpHost.QuotaUsageGet(squ.GetWrappedPtr(), out uint files, out ulong space);
		Assert.Equal(2u, files);
		Assert.Equal(800ul, space);

		squ.Dispose();
		Assert.True(squ.GetWrappedPtr() == null);
	}

	[Fact]
	public void ParseNotificationHoldsTheServersNotificationObjects()
	{
		ParseNotificationProbe parse = new ParseNotificationProbe();

		Assert.True(FtpHost.ParseNotificationPart(parse.Obj, 0) == Core.GetNTFServer());
		Assert.True(FtpHost.ParseNotificationPart(parse.Obj, 1) == Core.GetNTFClient());
	}

	[Fact]
	public void WrappersHoldTheirObjectsAndReleaseThemOnce()
	{
		int live = FtpHost.LiveHostObjects();
		void* perm = FtpHost.CreateHostObject(), login = FtpHost.CreateHostObject(), quota = FtpHost.CreateHostObject(), listen = FtpHost.CreateHostObject();
		Assert.Equal(live + 4, FtpHost.LiveHostObjects());

		PermissionSet p = new PermissionSet((IFTPPermissionSet*)perm);
		LoginRule l = new LoginRule((IFTPLoginRule*)login);
		QuotaRule q = new QuotaRule((IFTPQuotaRule*)quota);
		Listener n = new Listener();
		n.SetListener((IFTPListener*)listen);
		Assert.True(p.GetPermissionSet() == perm);
		Assert.True(l.GetLoginRule() == login);
		Assert.True(q.GetQuotaRule() == quota);

		p.Dispose();
		l.Dispose();
		q.Dispose();
		n.Dispose();
		Assert.Equal(live, FtpHost.LiveHostObjects());

		// a second Dispose does nothing
		FtpHost.CreateHostObject();
		// The extra object created just before means the count must stay at live + 1, which shows
		// that p did not release again.
		p.Dispose();
		Assert.Equal(live + 1, FtpHost.LiveHostObjects());
	}
}
