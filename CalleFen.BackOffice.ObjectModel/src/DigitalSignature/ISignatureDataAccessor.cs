using System.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Интерфейс аксессора данных о подписываемых данных.
	/// </summary>
	public interface ISignatureDataAccessor
	{
		/// <summary>
		/// The data to sign is offered both as a stream and as a byte array.
		/// </summary>
		Stream DataStream { get; }

		byte[] DataBytes { get; }
	}
}
