/*
 * Exercises the SSH crypto helpers against the .NET framework and against OpenSSL itself. The
 * tests cover the name tables in Utils, CBC encryption in SymmetricTransform, per-packet MACs in
 * HMACTransform, key loading, signing and verifying, and BigNum printing. Keys come from files the
 * openssl command line writes once for the whole class. Verifiers are built from numbers read
 * straight out of libcrypto, so they do not depend on how AsymmetricKey stores its parameters.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UtilAPI;
using Xunit;

// RSA and DSA keys made by the openssl command line, plain and with a password.
public class KeyFiles : OpensslFiles
{
	/// <summary>
	/// The RSA key is 1024 bits, so its signatures are 128 bytes. The DSA parameters use a 160-bit
	/// q, so r and s are 20 bytes each and a signature is 40 bytes.
	/// </summary>
	public KeyFiles()
	{
		Openssl.Run("genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:1024 -out rsa.pem", Dir);
		Openssl.Run("genpkey -genparam -algorithm DSA -pkeyopt dsa_paramgen_bits:1024 -pkeyopt dsa_paramgen_q_bits:160 -out dsaparam.pem", Dir);
		Openssl.Run("genpkey -paramfile dsaparam.pem -out dsa.pem", Dir);
		// The encrypted copies use the password that the protected-key tests pass to KeyLoader.
		Openssl.Run("pkey -in rsa.pem -aes256 -passout pass:secret -out rsa.enc.pem", Dir);
		Openssl.Run("pkey -in dsa.pem -aes256 -passout pass:secret -out dsa.enc.pem", Dir);
	}
}

/// <summary>
/// xunit builds KeyFiles once and shares it with every test in this class, so the keys are
/// generated only once.
/// </summary>
public class CryptoTests : IClassFixture<KeyFiles>
{
	readonly KeyFiles m_Keys;

	public CryptoTests(KeyFiles keys)
	{
		m_Keys = keys;
	}

	// the key's public numbers, read by OpenSSL itself
	[DllImport("libcrypto.so.3")] static extern IntPtr EVP_PKEY_get0_RSA(IntPtr pkey);
	[DllImport("libcrypto.so.3")] static extern IntPtr EVP_PKEY_get0_DSA(IntPtr pkey);
	[DllImport("libcrypto.so.3")] static extern void RSA_get0_key(IntPtr rsa, out IntPtr n, out IntPtr e, out IntPtr d);
	[DllImport("libcrypto.so.3")] static extern void DSA_get0_pqg(IntPtr dsa, out IntPtr p, out IntPtr q, out IntPtr g);
	[DllImport("libcrypto.so.3")] static extern void DSA_get0_key(IntPtr dsa, out IntPtr pub, out IntPtr priv);
	[DllImport("libcrypto.so.3")] static extern IntPtr BN_bin2bn(byte[] s, int len, IntPtr ret);

	static unsafe BigNum Num(IntPtr bn)
	{
		BigNum n = new BigNum();
		n.FromBN((bignum_st*)bn);
		return n;
	}

	/// <summary>
	/// BN_bin2bn reads the bytes as big-endian into the BigNum's own BIGNUM. For example, {1, 0, 1}
	/// becomes 65537.
	/// </summary>
	static unsafe BigNum Num(byte[] bigEndian)
	{
		BigNum n = new BigNum();
		BN_bin2bn(bigEndian, bigEndian.Length, (IntPtr)n.GetBN());
		return n;
	}

	static unsafe SignatureVerifier RSAVerifierFor(AsymmetricKey key)
	{
		// The private exponent d is read but not used. The verifier takes e first, then n.
		RSA_get0_key(EVP_PKEY_get0_RSA((IntPtr)key.GetEVP_PKEY()), out IntPtr n, out IntPtr e, out IntPtr d);
		SignatureVerifier v = new SignatureVerifier(SignatureVerifierType.RSA);
		v.SetRSAParams(Num(e), Num(n));
		return v;
	}

	static unsafe SignatureVerifier DSAVerifierFor(AsymmetricKey key)
	{
		IntPtr dsa = EVP_PKEY_get0_DSA((IntPtr)key.GetEVP_PKEY());
		DSA_get0_pqg(dsa, out IntPtr p, out IntPtr q, out IntPtr g);
		// Only the public y goes into the verifier, and the private x is left unused.
		DSA_get0_key(dsa, out IntPtr y, out IntPtr x);
		SignatureVerifier v = new SignatureVerifier(SignatureVerifierType.DSA);
		v.SetDSAParams(Num(p), Num(q), Num(g), Num(y));
		return v;
	}

	/// <summary>
	/// The result is 20 bytes, the same size that GetHashSize reports for hmac-sha1.
	/// </summary>
	static byte[] Sha1(string s) => SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(s));

	[Fact]
	public void UtilsKnowsTheSshNames()
	{
		Assert.Equal(24, Utils.GetCipherKeyLength("3des-cbc"));
		Assert.Equal(16, Utils.GetCipherKeyLength("aes128-cbc"));
		Assert.Equal(32, Utils.GetCipherKeyLength("aes256-cbc"));
		Assert.Equal(16, Utils.GetCipherKeyLength("blowfish-cbc"));
		Assert.Equal(16, Utils.GetCipherKeyLength("cast128-cbc"));
		Assert.Equal(8, Utils.GetCipherIVLength("3des-cbc"));
		Assert.Equal(16, Utils.GetCipherIVLength("aes256-cbc"));
		Assert.Equal(8, Utils.GetCipherBlockSize("blowfish-cbc"));
		Assert.Equal(16, Utils.GetCipherBlockSize("aes128-cbc"));
		Assert.Equal(20, Utils.GetHashSize("hmac-sha1"));
		Assert.Equal(16, Utils.GetHashSize("hmac-md5"));
		// The -96 variant still uses a 20-byte key, while its MAC is cut to 12 bytes further down.
		Assert.Equal(20, Utils.GetHMACKeyLength("hmac-sha1-96"));
		Assert.Equal(16, Utils.GetHMACKeyLength("hmac-md5"));
	}

	[Fact]
	public unsafe void UtilsAnswersZeroOrNullForAnUnknownName()
	{
		Assert.True(Utils.GetCipherAlgorithm("rc4") == null);
		Assert.True(Utils.GetHashAlgorithm("sha512") == null);
		Assert.Equal(0, Utils.GetCipherKeyLength("rc4"));
		Assert.Equal(0, Utils.GetCipherIVLength("rc4"));
		Assert.Equal(0, Utils.GetCipherBlockSize("rc4"));
		Assert.Equal(0, Utils.GetHMACKeyLength("sha512"));
		// A null name behaves like an unknown one and gives 0.
		Assert.Equal(0, Utils.GetHMACKeyLength(null));
	}

	[Theory]
	[InlineData("aes128-cbc")]
	[InlineData("3des-cbc")]
	public void SymmetricTransformMatchesTheFrameworkAndDecryptsBack(string cipher)
	{
		// The reference uses no padding, so it matches a transform that only ever sees whole
		// blocks. 48 bytes is 3 AES blocks or 6 Triple DES blocks.
		SymmetricAlgorithm reference = cipher == "3des-cbc" ? (SymmetricAlgorithm)TripleDES.Create() : Aes.Create();
		reference.Mode = CipherMode.CBC;
		reference.Padding = PaddingMode.None;
		byte[] key = new byte[Utils.GetCipherKeyLength(cipher)], iv = new byte[Utils.GetCipherIVLength(cipher)];
		// Fixed seeds make the key and IV the same on every run.
		new Random(2).NextBytes(key);
		new Random(3).NextBytes(iv);
		byte[] plain = Encoding.ASCII.GetBytes("SSH-2.0 packets are whole blocks of the cipher.....".Substring(0, 48));

		SymmetricTransform enc = new SymmetricTransform();
		enc.Init(cipher, key, iv, true);
		enc.EnableTransform(true);
		byte[] sealedText = new byte[48];
		// The input is split 32 + 16 across two calls, and the joined output must equal the
		// reference's single pass over all 48 bytes. This shows that the CBC chaining carries over
		// from one call to the next.
		Assert.Equal(32, enc.TransformBlock(plain, 0, 32, sealedText, 0));
		byte[] tail = enc.TransformFinalBlock(plain, 32, 16);
		Array.Copy(tail, 0, sealedText, 32, 16);

		Assert.Equal(reference.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, 48), sealedText);

		SymmetricTransform dec = new SymmetricTransform();
		dec.Init(cipher, key, iv, false);
		dec.EnableTransform(true);
		// A decrypting transform built from the same key and IV must give back the original
		// plaintext.
		Assert.Equal(plain, dec.TransformFinalBlock(sealedText, 0, 48));
	}

	[Fact]
	public void SymmetricTransformCopiesWhileDisabledAndRefusesAnUnknownCipher()
	{
		SymmetricTransform t = new SymmetricTransform();
		t.Init("aes128-cbc", new byte[16], new byte[16], true);
		byte[] output = new byte[4];
		// Init alone leaves the transform disabled, so both calls copy the input through
		// unchanged.
		Assert.Equal(4, t.TransformBlock(new byte[] { 1, 2, 3, 4 }, 0, 4, output, 0));
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, output);
		Assert.Equal(new byte[] { 5, 6 }, t.TransformFinalBlock(new byte[] { 5, 6 }, 0, 2));

		// An unknown cipher name fails at Init with a CryptographicException instead of returning.
		Assert.Throws<CryptographicException>(() => new SymmetricTransform().Init("rc4", new byte[16], new byte[16], true));
	}

	[Theory]
	[InlineData("hmac-sha1")]
	[InlineData("hmac-md5")]
	[InlineData("hmac-sha1-96")]
	public void HMACTransformMacsEachPacketWithTheSameKey(string algo)
	{
		// The 40-byte key is longer than any HMAC key length, so Init has to cut it to
		// GetHMACKeyLength bytes, just as the reference does. For hmac-md5 that is the first 16
		// bytes.
		byte[] key = new byte[40];
		new Random(4).NextBytes(key);
		int keyLength = Utils.GetHMACKeyLength(algo);
		HMAC reference = algo.Contains("md5") ? (HMAC)new HMACMD5(ArrayUtil.Resize(key, keyLength)) : new HMACSHA1(ArrayUtil.Resize(key, keyLength));
		// The MAC size is 12 bytes for -96, and otherwise the full hash: 20 bytes for SHA-1 or 16
		// for MD5.
		int macSize = algo.EndsWith("-96") ? 12 : reference.HashSize / 8;

		HMACTransform mac = new HMACTransform();
		mac.Init(algo, key);
		byte[] first = Encoding.ASCII.GetBytes("\0\0\0\0first packet"), second = Encoding.ASCII.GetBytes("\0\0\0\x01second");
		byte[] passed = new byte[first.Length];
		// TransformBlock only collects the data for the MAC, and passes it through unchanged with
		// its full count.
		Assert.Equal(first.Length, mac.TransformBlock(first, 0, first.Length, passed, 0));
		Assert.Equal(first, passed);

		// The first final call with no input gives the MAC over the bytes passed earlier. The
		// second final call gives the MAC over second alone, which shows the state restarts for
		// each packet with the same key.
		Assert.Equal(ArrayUtil.Resize(reference.ComputeHash(first), macSize), mac.TransformFinalBlock(new byte[0], 0, 0));
		Assert.Equal(ArrayUtil.Resize(reference.ComputeHash(second), macSize), mac.TransformFinalBlock(second, 0, second.Length));
	}

	[Fact]
	public void HMACTransformIsEmptyWhileDisabled()
	{
		HMACTransform mac = new HMACTransform();
		mac.Init("hmac-sha1", new byte[20]);
		mac.EnableTransform(false);

		// While disabled, TransformFinalBlock returns an empty array whatever the input.
		Assert.Empty(mac.TransformFinalBlock(new byte[] { 1, 2, 3 }, 0, 3));
	}

	[Fact]
	public void AsymmetricKeyFromParamsHasItsTypeAndSshName()
	{
		AsymmetricKey empty = new AsymmetricKey();
		Assert.Equal(KeyType.EMPTY_KEY, empty.GetKeyType());
		Assert.Equal("", empty.GetKeyName());

		AsymmetricKey rsa = new AsymmetricKey();
		// Tiny numbers are enough here, because only the key type and the SSH name are checked.
		rsa.SetRSAParams(new RSAParams { E = Num(new byte[] { 1, 0, 1 }), N = Num(new byte[] { 0xC5, 0x13, 0x7F }) });
		Assert.Equal(KeyType.RSA_KEY, rsa.GetKeyType());
		Assert.Equal("ssh-rsa", rsa.GetKeyName());

		AsymmetricKey dsa = new AsymmetricKey();
		dsa.SetDSAParams(new DSAParams { P = Num(new byte[] { 23 }), Q = Num(new byte[] { 11 }), G = Num(new byte[] { 4 }), Y = Num(new byte[] { 9 }) });
		Assert.Equal(KeyType.DSA_KEY, dsa.GetKeyType());
		Assert.Equal("ssh-dss", dsa.GetKeyName());
	}

	[Fact]
	public void KeyLoaderReadsPlainAndProtectedKeys()
	{
		// A null password is enough for the plain files.
		Assert.Equal(KeyType.RSA_KEY, AsymmetricKey.KeyLoader(m_Keys["rsa.pem"], null).GetKeyType());
		Assert.Equal(KeyType.DSA_KEY, AsymmetricKey.KeyLoader(m_Keys["dsa.pem"], null).GetKeyType());
		Assert.Equal("ssh-rsa", AsymmetricKey.KeyLoader(m_Keys["rsa.enc.pem"], "secret").GetKeyName());
		Assert.Equal("ssh-dss", AsymmetricKey.KeyLoader(m_Keys["dsa.enc.pem"], "secret").GetKeyName());
	}

	[Fact]
	public void KeyLoaderFailsOnAWrongPasswordOrAMissingFile()
	{
		// A wrong password and a missing file both give null instead of an exception.
		Assert.Null(AsymmetricKey.KeyLoader(m_Keys["rsa.enc.pem"], "wrong"));
		Assert.Null(AsymmetricKey.KeyLoader(m_Keys["missing.pem"], null));
	}

	[Fact]
	public void RSASignatureVerifiesAndATamperedOneDoesNot()
	{
		AsymmetricKey key = AsymmetricKey.KeyLoader(m_Keys["rsa.pem"], null);
		byte[] hash = Sha1("exchange hash");
		byte[] sig = new Signature().Sign(hash, key);

		// 128 bytes is the size of the 1024-bit modulus.
		Assert.Equal(128, sig.Length);
		SignatureVerifier v = RSAVerifierFor(key);
		Assert.True(v.Verify(hash, sig));
		// After a successful verify, Reason is null. After a failed one, it holds text.
		Assert.Null(v.Reason);

		// Flipping one bit of the signature must make verification fail.
		sig[5] ^= 1;
		Assert.False(v.Verify(hash, sig));
		Assert.False(string.IsNullOrEmpty(v.Reason));
	}

	[Fact]
	public void DSASignatureIsRAndSAndVerifies()
	{
		AsymmetricKey key = AsymmetricKey.KeyLoader(m_Keys["dsa.pem"], null);
		byte[] hash = Sha1("exchange hash");
		byte[] sig = new Signature().Sign(hash, key);

		// The 40 bytes are r and s, 20 bytes each, with no further encoding.
		Assert.Equal(40, sig.Length);
		SignatureVerifier v = DSAVerifierFor(key);
		Assert.True(v.Verify(hash, sig));

		// A signature made over one hash must not verify against another.
		Assert.False(v.Verify(Sha1("another hash"), sig));
		Assert.False(string.IsNullOrEmpty(v.Reason));
	}

	[Fact]
	public void SignReturnsNullForAnEmptyKey()
	{
		// A key with no parameters cannot sign, so Sign returns null.
		Assert.Null(new Signature().Sign(new byte[20], new AsymmetricKey()));
	}

	[Fact]
	public void BigNumPrintsDecimal()
	{
		// The nine big-endian bytes are 2^64 + 1, which is 18446744073709551616 + 1.
		Assert.Equal("18446744073709551617", Num(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 1 }).ToDecimalString());
	}
}
