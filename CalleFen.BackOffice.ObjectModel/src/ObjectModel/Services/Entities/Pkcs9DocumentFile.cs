using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;

using CalleFen.BackOffice.Interop;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет атрибут PKCS#9 с идентификатором файла документа.
	/// Данный объект используется библиотекой System.Security.Cryptography.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	public sealed class Pkcs9DocumentFile : Pkcs9AttributeObject
	{
		/// <summary>
		/// This object identifier tags the attribute in signed data. The same value must be used
		/// when writing and reading.
		/// </summary>
		const string oid = "1.3.6.1.4.1.311.88.5.4";

		/// <summary>
		/// The flag is false after the empty or byte-array constructors and after CopyFrom, so
		/// FileId decodes RawData lazily on its first read.
		/// </summary>
		bool decoded;
		Guid fileId;

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentFile.
		/// </summary>
		public Pkcs9DocumentFile() : base(oid, new byte[0])
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentFile.
		/// </summary>
		/// <param name="fileId">Идентификатор файла документа.</param>
		public Pkcs9DocumentFile(Guid fileId) : base(oid, Encode(fileId))
		{
			this.fileId = fileId;
			// The id is supplied directly, so no decoding is needed later.
			this.decoded = true;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentFile.
		/// </summary>
		/// <param name="encodedFile">Закодированный идентификатор файла документа.</param>
		public Pkcs9DocumentFile(byte[] encodedFile) : base(oid, encodedFile)
		{
		}

		/// <summary>
		/// Получает идентификатор файла документа.
		/// </summary>
		public Guid FileId
		{
			get
			{
				// Decoding happens at most once for each set of loaded raw data.
				if ((!this.decoded) && (this.RawData != null))
				{
					this.Decode();
				}
				return this.fileId;
			}
		}

		/// <summary>
		/// Копирует AsnEncodedData в перегруженных производных классах.
		/// </summary>
		/// <param name="asnEncodedData">Объект AsnEncodedData.</param>
		public override void CopyFrom(AsnEncodedData asnEncodedData)
		{
			base.CopyFrom(asnEncodedData);
			// New raw data invalidates the cached id, so the next read decodes it again.
			this.decoded = false;
		}

		/// <summary>
		/// Декодирует идентификатор файла документа.
		/// </summary>
		[SecuritySafeCritical]
		private void Decode()
		{
			// new Guid(byte[]) needs exactly 16 bytes, so decoded octets of any other length
			// throw.
			this.fileId = new Guid(CalleFen.BackOffice.Interop.NativeMethods.DecodeOctetBytes(this.RawData));
			this.decoded = true;
		}

		/// <summary>
		/// Кодирует идентификатор файла документа.
		/// </summary>
		[SecuritySafeCritical]
		private static byte[] Encode(Guid fileId)
		{
			// ToByteArray gives 16 bytes in Guid's own byte order, which is the order new
			// Guid(byte[]) expects on decode.
			return CalleFen.BackOffice.Interop.NativeMethods.EncodeOctetBytes(fileId.ToByteArray());
		}
	}
}
