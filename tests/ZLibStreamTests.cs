/*
 * Checks ZLibStream in both directions against DeflateStream. Compressed output must be a zlib
 * stream that inflates back to the input, and inflate mode must write the original bytes. Data
 * from a fixed seed is repeatable: mostly patterned, with random stretches.
 */
using System;
using System.IO;
using System.IO.Compression;
using UtilAPI;
using Xunit;

public class ZLibStreamTests
{
	static byte[] Data(int n)
	{
		byte[] data = new byte[n];
		Random r = new Random(1);
		for (int i = 0; i < n; i++)
			data[i] = (byte)(i % 251 < 200 ? i % 13 : r.Next(256));
		return data;
	}

	// another zlib reader: the raw deflate data after the 2-byte zlib header
	static byte[] Inflate(byte[] zlib)
	{
		// 0x78 is the zlib header byte for deflate with a 32 KB window, and the 16-bit header must
		// be a multiple of 31.
		Assert.Equal(0x78, zlib[0]);
		Assert.Equal(0, ((zlib[0] << 8) | zlib[1]) % 31);
		using (DeflateStream d = new DeflateStream(new MemoryStream(zlib, 2, zlib.Length - 2), CompressionMode.Decompress))
		using (MemoryStream m = new MemoryStream())
		{
			d.CopyTo(m);
			return m.ToArray();
		}
	}

	[Fact]
	public void CompressesSeveralWritesIntoOneZlibStream()
	{
		byte[] data = Data(300000);
		MemoryStream io = new MemoryStream();
		ZLibStream z = new ZLibStream(true, io, 9);

		for (int offset = 0; offset < data.Length; offset += 100000)
			z.Write(data, offset, 100000);
		z.Flush();
		// A second Flush with no new data must leave the stream still readable.
		z.Flush();

		Assert.True(io.Length < data.Length / 2);
		Assert.Equal(data, Inflate(io.ToArray()));
	}

	[Fact]
	public void InflateModeWritesThePlainBytesAndCountsThem()
	{
		byte[] data = Data(200000);
		MemoryStream packed = new MemoryStream();
		ZLibStream z = new ZLibStream(true, packed, 1);
		z.Write(data, 0, data.Length);
		z.Close();

		byte[] zlib = packed.ToArray();
		MemoryStream io = new MemoryStream();
		ZLibStream unz = new ZLibStream(false, io, 0);
		// Splitting the input at byte 1000 checks that inflation carries on across writes.
		unz.Write(zlib, 0, 1000);
		unz.Write(zlib, 1000, zlib.Length - 1000);

		Assert.Equal(data, io.ToArray());
		Assert.Equal(data.Length, unz.DecompressedLength);
	}

	[Fact]
	public void DisabledTransformWritesStraightThrough()
	{
		MemoryStream io = new MemoryStream();
		ZLibStream z = new ZLibStream(true, io, 6);
		z.EnableTransform(false);

		z.Write(new byte[] { 1, 2, 3, 4 }, 1, 2);
		z.Flush();

		Assert.Equal(new byte[] { 2, 3 }, io.ToArray());
	}

	[Fact]
	public void ResetStartsANewStreamForTheNextTransfer()
	{
		byte[] first = Data(70000), second = Data(5000);
		MemoryStream io1 = new MemoryStream(), io2 = new MemoryStream();
		ZLibStream z = new ZLibStream(true, io1, 6);
		z.Write(first, 0, first.Length);

		// the first transfer is finished by the reset
		z.Reset(true, 9);
		// The new stream gets its own zlib header, which Inflate checks on io2 as well.
		z.IOStream = io2;
		z.Write(second, 0, second.Length);
		z.Flush();

		Assert.Equal(9, z.CompressionLevel);
		Assert.Equal(first, Inflate(io1.ToArray()));
		Assert.Equal(second, Inflate(io2.ToArray()));
	}
}
