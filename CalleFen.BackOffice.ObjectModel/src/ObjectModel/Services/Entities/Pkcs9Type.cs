using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;

using CalleFen.BackOffice.Interop;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет атрибут PKCS#9 с типом подписи.
	/// Данный объект используется библиотекой System.Security.Cryptography.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	sealed class Pkcs9Type : Pkcs9AttributeObject
	{
		/// <summary>
		/// This object identifier tags the signature-type attribute. Readers and writers must use
		/// the same value.
		/// </summary>
		const string oid = "1.3.6.1.4.1.311.88.5.3";

		/// <summary>
		/// The flag is false after the empty or byte-array constructors and after CopyFrom, so
		/// SignatureTypeId decodes RawData lazily.
		/// </summary>
		bool decoded;
		Guid signatureTypeId;

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Type.
		/// </summary>
		public Pkcs9Type() : base(oid, new byte[0])
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Type.
		/// </summary>
		/// <param name="signatureTypeId">Идентификатор типа подписи.</param>
		public Pkcs9Type(Guid signatureTypeId) : base(oid, Encode(signatureTypeId))
		{
			this.signatureTypeId = signatureTypeId;
			// The id is supplied directly, so no decoding is needed later.
			this.decoded = true;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Type.
		/// </summary>
		/// <param name="encodedsignatureType">Закодированный идентификатор типа подписи.</param>
		public Pkcs9Type(byte[] encodedsignatureType) : base(oid, encodedsignatureType)
		{
		}

		/// <summary>
		/// Получает идентификатор типа подписи.
		/// </summary>
		public Guid SignatureTypeId
		{
			get
			{
				// Decoding happens at most once for each set of loaded raw data.
				if ((!this.decoded) && (this.RawData != null))
				{
					this.Decode();
				}
				return this.signatureTypeId;
			}
		}

		/// <summary>
		/// Копирует AsnEncodedData в перегруженных производных классах.
		/// </summary>
		/// <param name="asnEncodedData">Объект AsnEncodedData.</param>
		public override void CopyFrom(AsnEncodedData asnEncodedData)
		{
			base.CopyFrom(asnEncodedData);
			// Copied raw data makes the cached id stale, so the next read decodes it again.
			this.decoded = false;
		}

		/// <summary>
		/// Декодирует идентификатор типа подписи.
		/// </summary>
		[SecuritySafeCritical]
		private void Decode()
		{
			// new Guid(byte[]) throws unless the decoded octets are exactly 16 bytes long.
			this.signatureTypeId = new Guid(CalleFen.BackOffice.Interop.NativeMethods.DecodeOctetBytes(this.RawData));
			this.decoded = true;
		}

		/// <summary>
		/// Кодирует идентификатор типа подписи.
		/// </summary>
		[SecuritySafeCritical]
		private static byte[] Encode(Guid signatureTypeId)
		{
			// Guid.ToByteArray order is the order new Guid(byte[]) expects, so encoding and
			// decoding round-trip.
			return CalleFen.BackOffice.Interop.NativeMethods.EncodeOctetBytes(signatureTypeId.ToByteArray());
		}
	}
}
