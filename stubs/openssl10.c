/*
 * Stand-in for the parts of OpenSSL 1.0 (libeay32) that the code calls and
 * OpenSSL 3.0 no longer has.  The real work is done by Debian's OpenSSL 3.0.
 *
 * - The 1.0 BIO layer over the BIO_METHOD tables that Module1.CreateBioMethod
 *   builds: BIO_new / BIO_free / BIO_write / BIO_read / BIO_ctrl /
 *   BIO_ctrl_pending, and i2d_X509_bio into such a BIO.
 * - SSL_set_bio: hands OpenSSL 3 one bridge BIO per side whose read and write
 *   call the 1.0 BIO; freeing the SSL frees them and their 1.0 BIOs.
 * - The context calls that went away when the contexts became opaque in 1.1:
 *   HMAC_CTX_init, EVP_MD_CTX_init, EVP_CIPHER_CTX_init, working on the
 *   caller's memory as 1.0 did.
 */
#define OPENSSL_SUPPRESS_DEPRECATED
#include <stddef.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <openssl/bio.h>
#include <openssl/ssl.h>
#include <openssl/x509.h>
#include <openssl/evp.h>
#include <openssl/hmac.h>

/* libeay32 was 32-bit: its long is an int here */
typedef struct bio10 BIO10;

typedef struct
{
	long type;
	void *name;                         /* Module1 keeps the BioStream here */
	int (*bwrite)(BIO10 *, const char *, int);
	int (*bread)(BIO10 *, char *, int);
	int (*bputs)(BIO10 *, const char *);
	int (*bgets)(BIO10 *, char *, int);
	int (*ctrl)(BIO10 *, int, int, void *);
	int (*create)(BIO10 *);
	int (*destroy)(BIO10 *);
	int (*callback_ctrl)(BIO10 *, int, int, void *);
} BIO_METHOD10;

/* the offsets Module1 reads: init 16, flags 20, shutdown 24, ptr 32 */
struct bio10
{
	BIO_METHOD10 *method;
	void *callback;
	int init;
	int flags;
	int shutdown;
	int num;
	void *ptr;
};

_Static_assert(offsetof(struct bio10, flags) == 20, "bio_st.flags");
_Static_assert(offsetof(struct bio10, ptr) == 32, "bio_st.ptr");

#define BIO10_FLAGS_READ  1
#define BIO10_FLAGS_WRITE 2

BIO10 *BIO10_new(BIO_METHOD10 *method)
{
	BIO10 *b = calloc(1, sizeof(*b));

	if (b == NULL)
		return NULL;
	b->method = method;
	b->shutdown = 1;
	if (method->create != NULL && !method->create(b))
	{
		free(b);
		return NULL;
	}
	return b;
}

int BIO10_free(BIO10 *b)
{
	if (b == NULL)
		return 0;
	if (b->method->destroy != NULL)
		b->method->destroy(b);
	free(b);
	return 1;
}

int BIO10_write(BIO10 *b, const void *data, int len)
{
	if (b == NULL || !b->init || b->method->bwrite == NULL)
		return -2;
	b->flags &= ~(BIO10_FLAGS_READ | BIO10_FLAGS_WRITE);
	return b->method->bwrite(b, data, len);
}

int BIO10_read(BIO10 *b, void *data, int len)
{
	if (b == NULL || !b->init || b->method->bread == NULL)
		return -2;
	b->flags &= ~(BIO10_FLAGS_READ | BIO10_FLAGS_WRITE);
	return b->method->bread(b, data, len);
}

int BIO10_ctrl(BIO10 *b, int cmd, int larg, void *parg)
{
	if (b == NULL || b->method->ctrl == NULL)
		return -2;
	return b->method->ctrl(b, cmd, larg, parg);
}

unsigned int BIO10_ctrl_pending(BIO10 *b)
{
	int n = BIO10_ctrl(b, BIO_CTRL_PENDING, 0, NULL);

	return n < 0 ? 0 : (unsigned int)n;
}

int i2d_X509_BIO10(BIO10 *b, X509 *x)
{
	unsigned char *der = NULL;
	int len = i2d_X509(x, &der);
	int ok;

	if (len < 0)
		return 0;
	ok = BIO10_write(b, der, len) == len;
	OPENSSL_free(der);
	return ok;
}

/* the bridge: an OpenSSL 3 BIO over a 1.0 one */
static BIO_METHOD *bridge_method;
static pthread_once_t bridge_once = PTHREAD_ONCE_INIT;

static int bridge_write(BIO *b, const char *data, int len)
{
	BIO10 *b10 = BIO_get_data(b);
	int n = BIO10_write(b10, data, len);

	BIO_clear_retry_flags(b);
	if (n < 0 && (b10->flags & BIO10_FLAGS_WRITE))
		BIO_set_retry_write(b);
	return n;
}

static int bridge_read(BIO *b, char *data, int len)
{
	BIO10 *b10 = BIO_get_data(b);
	int n = BIO10_read(b10, data, len);

	BIO_clear_retry_flags(b);
	if (n < 0 && (b10->flags & BIO10_FLAGS_READ))
		BIO_set_retry_read(b);
	return n;
}

static long bridge_ctrl(BIO *b, int cmd, long larg, void *parg)
{
	switch (cmd)
	{
	case BIO_CTRL_FLUSH:
		return 1;
	case BIO_CTRL_PENDING:
		return BIO10_ctrl_pending(BIO_get_data(b));
	}
	return 0;
}

static int bridge_destroy(BIO *b)
{
	BIO10_free(BIO_get_data(b));
	BIO_set_data(b, NULL);
	return 1;
}

static void bridge_method_new(void)
{
	bridge_method = BIO_meth_new(BIO_get_new_index() | BIO_TYPE_SOURCE_SINK, "BioStream bridge");
	BIO_meth_set_write(bridge_method, bridge_write);
	BIO_meth_set_read(bridge_method, bridge_read);
	BIO_meth_set_ctrl(bridge_method, bridge_ctrl);
	BIO_meth_set_destroy(bridge_method, bridge_destroy);
}

static BIO *bridge_new(BIO10 *b10)
{
	BIO *b;

	pthread_once(&bridge_once, bridge_method_new);
	b = BIO_new(bridge_method);
	if (b != NULL)
	{
		BIO_set_data(b, b10);
		BIO_set_init(b, 1);
	}
	return b;
}

void SSL10_set_bio(SSL *s, BIO10 *rbio, BIO10 *wbio)
{
	SSL_set_bio(s, bridge_new(rbio), bridge_new(wbio));
}

/* the contexts, on the caller's memory (3.0's sizes) */
struct hmac_ctx10
{
	const EVP_MD *md;
	EVP_MD_CTX *md_ctx;
	EVP_MD_CTX *i_ctx;
	EVP_MD_CTX *o_ctx;
};

/* 1.1 made these macros */
#undef EVP_MD_CTX_init
#undef EVP_CIPHER_CTX_init

#define EVP_MD_CTX_SIZE 72
#define EVP_CIPHER_CTX_SIZE 184

void HMAC_CTX_init(HMAC_CTX *ctx)
{
	memset(ctx, 0, sizeof(struct hmac_ctx10));
	HMAC_CTX_reset(ctx);
}

void EVP_MD_CTX_init(EVP_MD_CTX *ctx)
{
	memset(ctx, 0, EVP_MD_CTX_SIZE);
}

void EVP_CIPHER_CTX_init(EVP_CIPHER_CTX *ctx)
{
	memset(ctx, 0, EVP_CIPHER_CTX_SIZE);
}
