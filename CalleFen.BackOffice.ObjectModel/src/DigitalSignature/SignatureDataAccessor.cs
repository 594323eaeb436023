/*
 * Wraps a stream and, on the first request for bytes, reads it whole and caches the array. Later
 * calls return that same array, while DataStream still exposes the original stream.
 */
using CalleFen.Platform.IO;
using System.IO;

namespace CalleFen.BackOffice.DigitalSignature
{
	class SignatureDataAccessor : ISignatureDataAccessor
	{
		#region Fields
		private readonly Stream _stream;
		private byte[] _bytes;
		#endregion

		#region Constructors
		public SignatureDataAccessor(Stream data)
		{
			_stream = data;
		}
		#endregion

		#region ISignatureDataAccessor Members
		public Stream DataStream
		{
			get
			{
				return _stream;
			}
		}
		public byte[] DataBytes
		{
			get
			{
				if (_bytes == null)
					_bytes = StreamHelper.ReadAll(_stream);
				return _bytes;
			}
		}
		#endregion
	}
}
