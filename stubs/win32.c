/*
 * Stand-in for the Win32 and Microsoft C runtime calls that the code makes
 * and Linux does not have: critical sections (a 24-byte CRITICAL_SECTION that
 * holds a pointer to a heap recursive mutex), VirtualAlloc / VirtualFree,
 * GetVersion, CoInitializeEx / CoInitializeSecurity and msvcr120's
 * _mbsnbcpy.
 */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
	pthread_mutex_t *mutex;
	char reserved[16];
} CRITICAL_SECTION;

_Static_assert(sizeof(CRITICAL_SECTION) == 24, "CRITICAL_SECTION");

void InitializeCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutexattr_t attr;

	cs->mutex = malloc(sizeof(pthread_mutex_t));
	pthread_mutexattr_init(&attr);
	pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
	pthread_mutex_init(cs->mutex, &attr);
	pthread_mutexattr_destroy(&attr);
}

void DeleteCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutex_destroy(cs->mutex);
	free(cs->mutex);
	cs->mutex = NULL;
}

void EnterCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutex_lock(cs->mutex);
}

void LeaveCriticalSection(CRITICAL_SECTION *cs)
{
	pthread_mutex_unlock(cs->mutex);
}

#define MEM_RELEASE 0x8000

/* committed memory is zeroed */
void *VirtualAlloc(void *address, unsigned int size, unsigned int type, unsigned int protect)
{
	return calloc(1, size);
}

int VirtualFree(void *address, unsigned int size, unsigned int type)
{
	if (type == MEM_RELEASE)
		free(address);
	return 1;
}

/* Windows 6.1: the low byte is the major version */
unsigned int GetVersion(void)
{
	return 0x1DB10106;
}

int CoInitializeEx(void *reserved, unsigned int coinit)
{
	return 0;
}

int CoInitializeSecurity(void *sd, int count, void *services, void *reserved1, unsigned int authn,
	unsigned int imp, void *authlist, unsigned int capabilities, void *reserved3)
{
	return 0;
}

/* copies count bytes at most and pads with zeros, as strncpy */
unsigned char *_mbsnbcpy(unsigned char *dest, const unsigned char *src, unsigned int count)
{
	return (unsigned char *)strncpy((char *)dest, (const char *)src, count);
}
