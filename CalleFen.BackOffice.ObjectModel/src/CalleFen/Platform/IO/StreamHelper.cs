/*
 * Copies streams into other streams or into one byte array through a 1024-byte buffer. ReadAll
 * sizes its array from Stream.Length when the stream reports it, and otherwise gathers full chunks
 * until FillBuffer returns a short one.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace CalleFen.Platform.IO
{
	internal static class StreamHelper
	{
		private const int BufferSize = 1024;

		/// <summary>
		/// Reads from current stream and writes content to destination stream.
		/// </summary>
		/// <param name="source">Source stream.</param>
		/// <param name="dest">Destination stream.</param>
		public static void Copy(this Stream source, Stream dest)
		{
			if (source == null)
				throw Error.ArgumentNull("source");
			if (dest == null)
				throw Error.ArgumentNull("dest");

			byte[] buffer = new byte[BufferSize];
			while (true)
			{
                int read = source.Read(buffer, 0, buffer.Length);
                if (read == 0)
                    break;

                // Only the bytes read are written, because the last Read can fill the buffer only
                // partly.
                dest.Write(buffer, 0, read);
			}
		}

		/// <summary>
		/// Returns whole content of the stream as byte array.
		/// </summary>
		public static byte[] ReadAll(this Stream stream)
		{
			if (stream == null)
				throw Error.ArgumentNull("stream");

			int length = -1;
			try
			{
				// Streams that cannot report a length throw here, which leaves -1 and selects the
				// chunked path.
				length = (int)stream.Length;
			}
			catch (NotSupportedException)
			{
			}

			if (length < 0)
			{
				LinkedList<byte[]> chunks = new LinkedList<byte[]>();
				length = 0;
				while(true)
				{
					byte[] buffer = new byte[BufferSize];
					int count = FillBuffer(stream, buffer);
					length += count;
					// A short chunk ends the input: 2500 bytes come back as 1024, 1024 and 452,
					// giving a 2500-byte array, and an empty stream gives an empty array.
					if (count < buffer.Length)
					{
						byte[] all = new byte[length];
						int offset = 0;
						foreach (byte[] chunk in chunks)
						{
							Buffer.BlockCopy(chunk, 0, all, offset, chunk.Length);
							offset += chunk.Length;
						}
						Buffer.BlockCopy(buffer, 0, all, offset, count);
						return all;
					}
					chunks.AddLast(buffer);
				}
			}
			else
			{
				byte[] all = new byte[length];
				FillBuffer(stream, all);
				return all;
			}
		}

		private static int FillBuffer(Stream stream, byte[] buffer)
		{
			int total = 0;
			int offset = 0;
			while (total < buffer.Length)
			{
				// Read may return fewer bytes than asked, so reading repeats until the buffer is
				// full or Read returns 0.
				int count = stream.Read(buffer, offset, buffer.Length - offset);
				if (count == 0)
					break;
				total += count;
				offset += count;
			}
			return total;
		}
	}
}
