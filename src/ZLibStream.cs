/*
 * Runs zlib deflate or inflate, chosen by m_bCompress, on an unmanaged z_stream. The output goes
 * to m_pIOStream in pieces the size of m_Buf. _Reset allocates the stream once and reinitializes
 * it for each new stream. Write pushes input until zlib has consumed it, and Flush finishes the
 * deflate output or just ends an inflate. When m_bEnableTransform is false, Write copies the input
 * straight through.
 */
using System;
using Externals = Module1;
using System.IO;
using System.Runtime.InteropServices;

namespace UtilAPI
{
	public partial class ZLibStream
	{
		//-------------------------------------------------------------------------
		// Start a new zlib stream: deflate at m_nLevel, or inflate.
		//-------------------------------------------------------------------------
		unsafe protected void _Reset()
		{
			if (m_pZWriteStream == null)
				m_pZWriteStream = (z_stream_s*)Externals.@new((uint)sizeof(z_stream_s));

			*m_pZWriteStream = new z_stream_s();

			int nRet;
			// zlib's init functions take the version string and the struct size, so it can check
			// that they match the library.
			IntPtr pszVersion = Marshal.StringToHGlobalAnsi(Externals.ZLIB_VERSION);
			try
			{
				if (m_bCompress)
					nRet = Externals.deflateInit_(m_pZWriteStream, m_nLevel, (sbyte*)pszVersion, sizeof(z_stream_s));
				else
					nRet = Externals.inflateInit_(m_pZWriteStream, (sbyte*)pszVersion, sizeof(z_stream_s));
			}
			finally
			{
				Marshal.FreeHGlobal(pszVersion);
			}

			// 0 is Z_OK. Any other code throws and is included in the message.
			if (nRet != 0)
				throw new IOException("zlib cannot start the stream: " + nRet);
		}

		//-------------------------------------------------------------------------
		// Compress (or inflate) the data into IOStream.
		//-------------------------------------------------------------------------
		unsafe public override void Write(byte[] Input, int offset, int count)
		{
			if (!m_bEnableTransform)
			{
				m_pIOStream.Write(Input, offset, count);
				return;
			}

			fixed (byte* pIn = Input, pOut = m_Buf)
			{
				// zlib advances next_in and avail_in on each call, so they are set only once.
				m_pZWriteStream->next_in = pIn + offset;
				m_pZWriteStream->avail_in = (uint)count;

				do
				{
					m_pZWriteStream->next_out = pOut;
					m_pZWriteStream->avail_out = (uint)m_Buf.Length;

					int nRet = m_bCompress ? Externals.deflate(m_pZWriteStream, Externals.Z_NO_FLUSH)
										   : Externals.inflate(m_pZWriteStream, Externals.Z_NO_FLUSH);
					// Z_BUF_ERROR means no progress could be made in this call, which is not
					// fatal. Any other negative code throws.
					if (nRet < 0 && nRet != Externals.Z_BUF_ERROR)
						throw new IOException("zlib error " + nRet);

					// Bytes produced are the buffer length minus the space left. For example, a
					// 16384-byte buffer with 16000 left yields 384.
					int nOut = m_Buf.Length - (int)m_pZWriteStream->avail_out;
					if (nOut > 0)
					{
						m_pIOStream.Write(m_Buf, 0, nOut);
						if (!m_bCompress)
							m_nDecompressedLength += nOut;
					}

					// After the end of an inflate stream, the loop stops even if input remains.
					if (nRet == Externals.Z_STREAM_END)
						break;
				}
				while (m_pZWriteStream->avail_in > 0 || m_pZWriteStream->avail_out == 0);
			}
		}

		//-------------------------------------------------------------------------
		// Finish the stream: the rest of the deflate output goes to IOStream.
		// Once finished, a Flush does nothing until the next Reset.
		//-------------------------------------------------------------------------
		unsafe public override void Flush()
		{
			// A stream that was never reset, or whose state zlib cleared when it was ended, is
			// skipped.
			if (m_pZWriteStream == null || m_pZWriteStream->state == null)
				return;

			if (!m_bCompress)
			{
				Externals.inflateEnd(m_pZWriteStream);
				return;
			}

			if (m_bEnableTransform)
			{
				fixed (byte* pOut = m_Buf)
				{
					// No input is left, so each Z_FINISH pass only drains output until
					// Z_STREAM_END.
					m_pZWriteStream->avail_in = 0;

					int nRet;
					do
					{
						m_pZWriteStream->next_out = pOut;
						m_pZWriteStream->avail_out = (uint)m_Buf.Length;

						nRet = Externals.deflate(m_pZWriteStream, Externals.Z_FINISH);
						if (nRet < 0 && nRet != Externals.Z_BUF_ERROR)
							throw new IOException("zlib error " + nRet);

						m_pIOStream.Write(m_Buf, 0, m_Buf.Length - (int)m_pZWriteStream->avail_out);
					}
					while (nRet != Externals.Z_STREAM_END);
				}
			}

			// The deflate stream is ended even when the transform is disabled.
			Externals.deflateEnd(m_pZWriteStream);
		}
	}
}
