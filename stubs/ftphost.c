/*
 * Stand-in for the FTP server's native core (the non-OpenSSL exports of
 * SSLAPI), which cannot be had here.  It keeps real state so that the
 * wrappers in UtilAPI run against it:
 * - the stats object and its counters, session stats with ids and marks for
 *   termination, session quota usage with limits and thresholds;
 * - host objects with IPv4 deny rules, notification objects, the log writer
 *   (appends a line a entry to the file that the host names);
 * - every host object is released through the first slot of its table;
 * - the licence: CheckOkayToRun always refuses.
 * The functions under "host side" are what the FTP server itself would do;
 * the tests call them in its place.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

static pthread_mutex_t host_lock = PTHREAD_MUTEX_INITIALIZER;

/* ----------------------------------------------------------------------- */
/* released objects: the first slot of the table is Release */

typedef struct releasable releasable;

typedef struct
{
	unsigned int (*Release)(releasable *);
} releasable_vtbl;

struct releasable
{
	const releasable_vtbl *vtbl;
	int refs;
};

static int live_objects;

static unsigned int object_release(releasable *obj)
{
	int refs;

	pthread_mutex_lock(&host_lock);
	refs = --obj->refs;
	if (refs == 0)
		live_objects--;
	pthread_mutex_unlock(&host_lock);
	if (refs == 0)
		free(obj);
	return (unsigned int)refs;
}

static const releasable_vtbl object_vtbl = { object_release };

static void *object_new(size_t size)
{
	releasable *obj = calloc(1, size);

	obj->vtbl = &object_vtbl;
	obj->refs = 1;
	pthread_mutex_lock(&host_lock);
	live_objects++;
	pthread_mutex_unlock(&host_lock);
	return obj;
}

/* ----------------------------------------------------------------------- */
/* UTF-16 strings as the managed side hands them */

static uint16_t *u16dup(const uint16_t *s)
{
	size_t n = 0;
	uint16_t *d;

	if (s == NULL)
		return NULL;
	while (s[n])
		n++;
	d = malloc((n + 1) * sizeof(uint16_t));
	memcpy(d, s, (n + 1) * sizeof(uint16_t));
	return d;
}

static void fput_u16(FILE *f, const uint16_t *s)
{
	for (; s != NULL && *s; s++)
	{
		uint32_t c = *s;

		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
		{
			c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00);
			s++;
		}
		if (c < 0x80)
			fputc(c, f);
		else if (c < 0x800)
			fprintf(f, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
		else if (c < 0x10000)
			fprintf(f, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
		else
			fprintf(f, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
	}
}

/* ----------------------------------------------------------------------- */
/* the server's stats */

enum
{
	STAT_NET_ERRORS, STAT_PROTOCOL_ERRORS, STAT_USER_ERRORS, STAT_OS_ERRORS,
	STAT_TRANSMITS, STAT_RECEIVES, STAT_CONNECTION_ATTEMPTS, STAT_LOGON_ATTEMPTS,
	STAT_COUNT
};

#define MAX_MARKED 64

typedef struct
{
	long counters[STAT_COUNT];
	unsigned int marked[MAX_MARKED];
	int nmarked;
} CFTPStats;

static CFTPStats server_stats;

CFTPStats *GetFTPStatsObject(void *server, unsigned int service)
{
	return &server_stats;
}

static void stat_add(CFTPStats *s, int which, int n)
{
	pthread_mutex_lock(&host_lock);
	s->counters[which] += n;
	pthread_mutex_unlock(&host_lock);
}

void IncNetErrors(CFTPStats *s) { stat_add(s, STAT_NET_ERRORS, 1); }
void IncProtocolErrors(CFTPStats *s) { stat_add(s, STAT_PROTOCOL_ERRORS, 1); }
void IncUserErrors(CFTPStats *s) { stat_add(s, STAT_USER_ERRORS, 1); }
void IncOSErrors(CFTPStats *s) { stat_add(s, STAT_OS_ERRORS, 1); }
void IncTransmitsInProgress(CFTPStats *s) { stat_add(s, STAT_TRANSMITS, 1); }
void DecTransmitsInProgress(CFTPStats *s) { stat_add(s, STAT_TRANSMITS, -1); }
void IncReceivesInProgress(CFTPStats *s) { stat_add(s, STAT_RECEIVES, 1); }
void DecReceivesInProgress(CFTPStats *s) { stat_add(s, STAT_RECEIVES, -1); }
void IncrementConnectionAttempts(CFTPStats *s) { stat_add(s, STAT_CONNECTION_ATTEMPTS, 1); }
void IncrementLogonAttempts(CFTPStats *s) { stat_add(s, STAT_LOGON_ATTEMPTS, 1); }

int IsSessionMarkedForTermination(CFTPStats *s, unsigned int id)
{
	int i, found = 0;

	pthread_mutex_lock(&host_lock);
	for (i = 0; i < s->nmarked; i++)
		found |= s->marked[i] == id;
	pthread_mutex_unlock(&host_lock);
	return found;
}

/* host side */
long FtpStatsCounter(CFTPStats *s, int which)
{
	return s->counters[which];
}

void MarkSessionForTermination(CFTPStats *s, unsigned int id)
{
	pthread_mutex_lock(&host_lock);
	if (s->nmarked < MAX_MARKED)
		s->marked[s->nmarked++] = id;
	pthread_mutex_unlock(&host_lock);
}

/* ----------------------------------------------------------------------- */
/* one session's stats */

enum { TEXT_SESSION_ID, TEXT_USER, TEXT_CLIENT, TEXT_COMMAND, TEXT_DIR, TEXT_COUNT };
enum
{
	VALUE_FILES_DELETED, VALUE_FILES_RECEIVED, VALUE_FILES_RECEIVED_ERROR, VALUE_FILES_SENT,
	VALUE_FILES_SENT_ERROR, VALUE_BYTES_SENT, VALUE_BYTES_RECEIVED, VALUE_UPLOAD_ACTIVE,
	VALUE_DOWNLOAD_ACTIVE, VALUE_COUNT
};

typedef struct
{
	unsigned int id;
	uint16_t *text[TEXT_COUNT];
	unsigned long long values[VALUE_COUNT];
} CFTPSessionStats;

static unsigned int last_session_id;

CFTPSessionStats *GetNewSessionStats(void)
{
	CFTPSessionStats *s = calloc(1, sizeof(*s));

	pthread_mutex_lock(&host_lock);
	s->id = ++last_session_id;
	pthread_mutex_unlock(&host_lock);
	return s;
}

static void session_set_text(CFTPSessionStats *s, int which, const uint16_t *text)
{
	uint16_t *copy = u16dup(text);

	pthread_mutex_lock(&host_lock);
	free(s->text[which]);
	s->text[which] = copy;
	pthread_mutex_unlock(&host_lock);
}

static void session_add(CFTPSessionStats *s, int which, unsigned long long n)
{
	pthread_mutex_lock(&host_lock);
	s->values[which] += n;
	pthread_mutex_unlock(&host_lock);
}

void IncFilesDeleted(CFTPSessionStats *s) { session_add(s, VALUE_FILES_DELETED, 1); }
void IncFilesReceived(CFTPSessionStats *s) { session_add(s, VALUE_FILES_RECEIVED, 1); }
void IncFilesReceivedError(CFTPSessionStats *s) { session_add(s, VALUE_FILES_RECEIVED_ERROR, 1); }
void IncFilesSent(CFTPSessionStats *s) { session_add(s, VALUE_FILES_SENT, 1); }
void IncFilesSentError(CFTPSessionStats *s) { session_add(s, VALUE_FILES_SENT_ERROR, 1); }
void AddBytesSent(CFTPSessionStats *s, unsigned long long n) { session_add(s, VALUE_BYTES_SENT, n); }
void AddBytesReceived(CFTPSessionStats *s, unsigned long long n) { session_add(s, VALUE_BYTES_RECEIVED, n); }
void SetUploadActive(CFTPSessionStats *s, int active) { s->values[VALUE_UPLOAD_ACTIVE] = active; }
void SetDownloadActive(CFTPSessionStats *s, int active) { s->values[VALUE_DOWNLOAD_ACTIVE] = active; }
void SetSessionID(CFTPSessionStats *s, const uint16_t *t) { session_set_text(s, TEXT_SESSION_ID, t); }
void SetUserName(CFTPSessionStats *s, const uint16_t *t) { session_set_text(s, TEXT_USER, t); }
void SetClientIPAddress(CFTPSessionStats *s, const uint16_t *t) { session_set_text(s, TEXT_CLIENT, t); }
void SetLastCommand(CFTPSessionStats *s, const uint16_t *t) { session_set_text(s, TEXT_COMMAND, t); }
void SetCurrentDir(CFTPSessionStats *s, const uint16_t *t) { session_set_text(s, TEXT_DIR, t); }
unsigned int GetFilesSent(CFTPSessionStats *s) { return (unsigned int)s->values[VALUE_FILES_SENT]; }
unsigned int GetFilesReceived(CFTPSessionStats *s) { return (unsigned int)s->values[VALUE_FILES_RECEIVED]; }
unsigned int GetFilesDeleted(CFTPSessionStats *s) { return (unsigned int)s->values[VALUE_FILES_DELETED]; }
unsigned int GetSessionID(CFTPSessionStats *s) { return s->id; }

/* host side */
const uint16_t *SessionStatsText(CFTPSessionStats *s, int which)
{
	return s->text[which];
}

unsigned long long SessionStatsValue(CFTPSessionStats *s, int which)
{
	return s->values[which];
}

/* ----------------------------------------------------------------------- */
/* session quota usage */

enum
{
	EXCEED_FILELIMIT = 1, EXCEED_SPACELIMIT = 2, EXCEED_FILETHRESHOLD = 4, EXCEED_SPACETHRESHOLD = 8
};

typedef struct
{
	int unused;
} CSessionQuotaMgr;

typedef struct
{
	unsigned int files;
	unsigned long long space;
	unsigned int file_limit;
	unsigned long long space_limit;
	unsigned int file_threshold;
	unsigned long long space_threshold;
} CSessionQuotaUsage;

static CSessionQuotaMgr quota_mgr;

CSessionQuotaMgr *GetSessionQuotaMgr(void)
{
	return &quota_mgr;
}

CSessionQuotaUsage *CreateSessionQuotaUsage(CSessionQuotaMgr *mgr, void *host, void *user, void *info,
	unsigned int file_limit, unsigned long long space_limit, unsigned int file_threshold, unsigned long long space_threshold)
{
	CSessionQuotaUsage *q = calloc(1, sizeof(*q));

	q->file_limit = file_limit;
	q->space_limit = space_limit;
	q->file_threshold = file_threshold;
	q->space_threshold = space_threshold;
	return q;
}

static int quota_status(const CSessionQuotaUsage *q, unsigned long long files, unsigned long long space)
{
	int status = 0;

	if (files > q->file_limit)
		status |= EXCEED_FILELIMIT;
	if (space > q->space_limit)
		status |= EXCEED_SPACELIMIT;
	if (files > q->file_threshold)
		status |= EXCEED_FILETHRESHOLD;
	if (space > q->space_threshold)
		status |= EXCEED_SPACETHRESHOLD;
	return status;
}

int IncQuotaUsage(CSessionQuotaUsage *q, unsigned int files, unsigned long long size)
{
	q->files += files;
	q->space += size;
	return quota_status(q, q->files, q->space);
}

void DecQuotaUsage(CSessionQuotaUsage *q, unsigned int files, unsigned long long size)
{
	q->files = files > q->files ? 0 : q->files - files;
	q->space = size > q->space ? 0 : q->space - size;
}

int ModifySpaceUsage(CSessionQuotaUsage *q, unsigned long long inc, unsigned long long dec)
{
	q->space += inc;
	q->space = dec > q->space ? 0 : q->space - dec;
	return quota_status(q, q->files, q->space);
}

int CheckAvailableSpace(CSessionQuotaUsage *q, unsigned long long inc)
{
	return quota_status(q, q->files, q->space + inc);
}

int CheckAvailableFile(CSessionQuotaUsage *q, unsigned long long size)
{
	return quota_status(q, (unsigned long long)q->files + 1, q->space + size);
}

int GetQuotaUsageStatus(CSessionQuotaUsage *q)
{
	return quota_status(q, q->files, q->space);
}

void SetFileSpaceLimits(CSessionQuotaUsage *q, unsigned int files, unsigned long long space)
{
	q->file_limit = files;
	q->space_limit = space;
}

void SetFileSpaceThresholds(CSessionQuotaUsage *q, unsigned int files, unsigned long long space)
{
	q->file_threshold = files;
	q->space_threshold = space;
}

void QuotaUsageGet(CSessionQuotaUsage *q, unsigned int *files, unsigned long long *space)
{
	*files = q->files;
	*space = q->space;
}

void DeleteSessionQuotaUsage(CSessionQuotaUsage *q)
{
	free(q);
}

/* ----------------------------------------------------------------------- */
/* host objects: the FTP host with its deny rules, and the others the
   wrappers hold (listener, permission set, login and quota rules) */

#define MAX_RULES 16

typedef struct
{
	releasable obj;
	unsigned int addr[MAX_RULES];
	unsigned int mask[MAX_RULES];
	int nrules;
} IFTPHost;

/* deny the address when it falls in one of the host's rules */
int ShouldDenyAccess(IFTPHost *host, unsigned int addr)
{
	int i;

	for (i = 0; i < host->nrules; i++)
		if ((addr & host->mask[i]) == (host->addr[i] & host->mask[i]))
			return 1;
	return 0;
}

/* host side */
IFTPHost *CreateFTPHost(void)
{
	return object_new(sizeof(IFTPHost));
}

void AddDenyRule(IFTPHost *host, unsigned int addr, unsigned int mask)
{
	if (host->nrules < MAX_RULES)
	{
		host->addr[host->nrules] = addr;
		host->mask[host->nrules] = mask;
		host->nrules++;
	}
}

void *CreateHostObject(void)
{
	return object_new(sizeof(releasable));
}

int LiveHostObjects(void)
{
	return live_objects;
}

/* ----------------------------------------------------------------------- */
/* notifications */

typedef struct
{
	releasable obj;
} INTFServer, INotificationClient;

typedef struct
{
	releasable obj;
	INTFServer *server;
	INotificationClient *client;
} IParseNotification;

INTFServer *INTFCreateServer(void)
{
	return object_new(sizeof(INTFServer));
}

INotificationClient *INotificationClientCreate(void)
{
	return object_new(sizeof(INotificationClient));
}

IParseNotification *CreateParseNotification(INTFServer *server, INotificationClient *client)
{
	IParseNotification *p = object_new(sizeof(IParseNotification));

	p->server = server;
	p->client = client;
	return p;
}

/* host side */
void *ParseNotificationPart(IParseNotification *p, int which)
{
	return which == 0 ? (void *)p->server : (void *)p->client;
}

/* ----------------------------------------------------------------------- */
/* the log writer */

typedef struct
{
	releasable obj;
	char *path;
} IFTPLogWriter;

static IFTPLogWriter log_writer = { { &object_vtbl, 1 }, NULL };

IFTPLogWriter *GetFTPLogWriter(void *server)
{
	return &log_writer;
}

/* a line a entry, tab separated, in the order of Core.Log's parameters */
void WriteLogEntry(IFTPLogWriter *w, int level, int session, const uint16_t *user, const uint16_t *client,
	const uint16_t *serverAddr, int serverPort, const uint16_t *host, int clientPort, int severity, int type,
	const uint16_t *cmd, const uint16_t *arg, const uint16_t *file, const uint16_t *service,
	int bytes, int elapsed, unsigned int err, const uint16_t *errText, const uint16_t *message)
{
	FILE *f;

	pthread_mutex_lock(&host_lock);
	f = w->path != NULL ? fopen(w->path, "a") : NULL;
	if (f != NULL)
	{
		fprintf(f, "%d\t%d\t", level, session);
		fput_u16(f, user);
		fputc('\t', f);
		fput_u16(f, client);
		fputc('\t', f);
		fput_u16(f, serverAddr);
		fprintf(f, "\t%d\t", serverPort);
		fput_u16(f, host);
		fprintf(f, "\t%d\t%d\t%d\t", clientPort, severity, type);
		fput_u16(f, cmd);
		fputc('\t', f);
		fput_u16(f, arg);
		fputc('\t', f);
		fput_u16(f, file);
		fputc('\t', f);
		fput_u16(f, service);
		fprintf(f, "\t%d\t%d\t%u\t", bytes, elapsed, err);
		fput_u16(f, errText);
		fputc('\t', f);
		fput_u16(f, message);
		fputc('\n', f);
		fclose(f);
	}
	pthread_mutex_unlock(&host_lock);
}

/* host side */
void SetLogFile(const char *path)
{
	pthread_mutex_lock(&host_lock);
	free(log_writer.path);
	log_writer.path = path != NULL ? strdup(path) : NULL;
	pthread_mutex_unlock(&host_lock);
}

/* ----------------------------------------------------------------------- */
/* the licence: this stand-in never grants one */

int CheckOkayToRun(void *hwnd, int flags)
{
	return 1;
}
