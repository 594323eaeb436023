/*
 * Compresses byte arrays and strings into a self-contained frame and restores them. The frame
 * holds a 4-byte little-endian original length, two header bytes, the raw Deflate data, and a
 * 4-byte big-endian Adler-32 of the original bytes. Decompress checks the header bytes, requires
 * the inflated size to equal the stored length and compares the checksum, throwing
 * InvalidDataException on any mismatch. The string overloads add UTF-16 encoding and Base64. The
 * overloads taking useCompression skip compression below a size threshold and report through an
 * out flag whether the caller must decompress later.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CalleFen.Platform.StorageServer.Helpers
{
	internal static class CompressHelper
	{
		/// <summary>
		/// These pass the checks in Decompress: 88 has low nibble 8, and 133 has bit 0x20 clear.
		/// </summary>
		private const byte CompressionMethod = 88;
		private const byte CompressionFlags = 133;

		public static byte[] Compress(byte[] data)
		{
			using (MemoryStream outputStream = new MemoryStream())
			{
				int dataLength = data.Length;
				outputStream.WriteByte((byte)dataLength);
				outputStream.WriteByte((byte)(dataLength >> 8));
				outputStream.WriteByte((byte)(dataLength >> 16));
				outputStream.WriteByte((byte)(dataLength >> 24));
				outputStream.WriteByte(CompressionMethod);
				outputStream.WriteByte(CompressionFlags);

				// leaveOpen is true so that disposing the deflate stream flushes its last block
				// while outputStream stays open for the checksum bytes.
				using (DeflateStream compressionStream = new DeflateStream(outputStream, CompressionMode.Compress, true))
				{
				    compressionStream.Write(data, 0, data.Length);
				}

				// The checksum covers the uncompressed input and starts from 1, as Adler-32 does.
				uint adler32 = Adler32(1, data, 0, data.Length);
				outputStream.WriteByte((byte)(adler32 >> 24));
				outputStream.WriteByte((byte)(adler32 >> 16));
				outputStream.WriteByte((byte)(adler32 >> 8));
				outputStream.WriteByte((byte)adler32);

				return outputStream.ToArray();
			}
		}

		public static byte[] Decompress(byte[] data)
		{
			// Ten bytes is the smallest possible frame: 4 length bytes, 2 header bytes and the
			// 4-byte checksum.
			if (data.Length < 10)
			{
				throw new InvalidDataException();
			}

			int pos = 0;

			int initialDataLength = data[pos++];
			initialDataLength |= data[pos++] << 8;
			initialDataLength |= data[pos++] << 16;
			initialDataLength |= data[pos++] << 24;

			byte compressionMethod = data[pos++];
			byte compressionFlags = data[pos++];

			if ((compressionMethod & 0x0F) != 0x08 || (compressionFlags & 0x20) != 0)
			{
				throw new InvalidDataException();
			}

			byte[] decompressedData = new byte[initialDataLength];

			// Stream.Read() is not guaranteed to read all bytes
			using (MemoryStream compressedStream = new MemoryStream(data, pos, data.Length - 4 - pos))
			{
				using (DeflateStream decompressionStream = new DeflateStream(compressedStream, CompressionMode.Decompress, true))
				{
					int decompressedDataLength = 0;
					int bytesRead;
					// Reading stops once the stored length is reached, so inflated bytes beyond it
					// are never read. A stream that ends early leaves the count short and throws
					// below.
					while (decompressedDataLength < initialDataLength &&
						(bytesRead = decompressionStream.Read(decompressedData, decompressedDataLength, initialDataLength - decompressedDataLength)) > 0)
					{
						decompressedDataLength += bytesRead;
					}
					if (decompressedDataLength != initialDataLength)
					{
						throw new InvalidDataException();
					}
				}
			}

			// The checksum is read big-endian, the same way Compress wrote it.
			pos = data.Length - 4;

			uint loAdler32 = (uint)data[pos++] << 24;
			loAdler32 |= (uint)data[pos++] << 16;
			loAdler32 |= (uint)data[pos++] << 8;
			loAdler32 |= data[pos++];

			uint hiAdler32 = Adler32(1, decompressedData, 0, initialDataLength);

	        if (hiAdler32 != loAdler32)
	        {
	            throw new InvalidDataException();
	        }

			return decompressedData;
		}

		public static byte[] Compress(byte[] data, int minSize, bool useCompression, out bool usingCompression)
		{
			// minSize is in units of 1024. Example: minSize 4 compresses only arrays longer than
			// 4096 bytes. Otherwise the same array comes back unchanged.
			usingCompression = useCompression && (data.Length > minSize * 1024);
			if (usingCompression == false)
				return data;

			return CompressHelper.Compress(data);
		}

		/// <summary>
		/// The uncompressed data carries no marker, so useCompression must be the usingCompression
		/// flag that Compress reported.
		/// </summary>
		public static byte[] Decompress(byte[] data, bool useCompression)
		{
			if (useCompression == false)
				return data;

			return CompressHelper.Decompress(data);
		}

		public static string Compress(string data)
		{
			byte[] dataBytes = Encoding.Unicode.GetBytes(data);

			byte[] compressed = Compress(dataBytes);

			return Convert.ToBase64String(compressed);
		}

		public static string Decompress(string data)
		{
			byte[] compressedBytes = Convert.FromBase64String(data);

			byte[] decompressed = Decompress(compressedBytes);

			return Encoding.Unicode.GetString(decompressed);
		}

		public static string Compress(string data, int minSize, bool useCompression, out bool usingCompression)
		{
			// Here the threshold counts characters, not encoded bytes.
			usingCompression = useCompression && (data.Length > minSize * 1024);
			if (usingCompression == false)
				return data;

			return CompressHelper.Compress(data);
		}

		public static string Decompress(string data, bool useCompression)
		{
			if (useCompression == false)
				return data;

			return CompressHelper.Decompress(data);
		}

		#region Workaround for DeflateStream bug (http://support.microsoft.com/kb/958183)

		/// <summary>
		/// sum2 is the running byte sum and sum1 is the sum of those sums. A start value of 1 gives
		/// sum2 = 1 and sum1 = 0. Both are reduced modulo 65521 only after each chunk of up to 3800
		/// bytes. Example: bytes {1, 2} give sum2 = 4 and sum1 = 2 + 4 = 6, so the result is
		/// 0x00060004.
		/// </summary>
		private static uint Adler32(uint adler32, byte[] buffer, int offset, int count)
		{
			const int NMAX = 3800; // (13 + 13*63 + 11 + 55*126) - largest we can sum without overflow

			uint sum2 = adler32 & 0xFFFF;
			uint sum1 = adler32 >> 16;

			while (count > 0)
			{
				int n = NMAX;
				if (n > count)
					n = count;
				count -= n;

				while ((--n) >= 0)
				{
					sum2 += (uint)(buffer[offset++] & 0xFF);
					sum1 += sum2;
				}

				sum2 %= 65521;
				sum1 %= 65521;
			}
			return (sum1 << 16) | sum2;
		}

		#endregion 
	}
}
