using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;

using CalleFen.BackOffice.Interop;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет атрибут PKCS#9 с идентификатором версии документа.
	/// Данный объект используется библиотекой System.Security.Cryptography.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	public sealed class Pkcs9DocumentVersion : Pkcs9AttributeObject
	{
		/// <summary>
		/// This object identifier tags the document-version attribute. Readers and writers must use
		/// the same value.
		/// </summary>
		const string oid = "1.3.6.1.4.1.311.88.5.2";

		/// <summary>
		/// The flag is false after the empty or byte-array constructors and after CopyFrom, so
		/// VersionId decodes RawData lazily.
		/// </summary>
		bool decoded;
		Guid versionId;

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentVersion.
		/// </summary>
		public Pkcs9DocumentVersion() : base(oid, new byte[0])
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentVersion.
		/// </summary>
		/// <param name="versionId">Идентификатор версии документа.</param>
		public Pkcs9DocumentVersion(Guid versionId) : base(oid, Encode(versionId))
		{
			this.versionId = versionId;
			// The id is supplied directly, so no decoding is needed later.
			this.decoded = true;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9DocumentVersion.
		/// </summary>
		/// <param name="encodedVersion">Закодированный идентификатор версии документа.</param>
		public Pkcs9DocumentVersion(byte[] encodedVersion) : base(oid, encodedVersion)
		{
		}

		/// <summary>
		/// Получает идентификатор версии документа.
		/// </summary>
		public Guid VersionId
		{
			get
			{
				// Decoding happens at most once for each set of loaded raw data.
				if ((!this.decoded) && (this.RawData != null))
				{
					this.Decode();
				}
				return this.versionId;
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
		/// Декодирует идентификатор версии документа.
		/// </summary>
		[SecuritySafeCritical]
		private void Decode()
		{
			// new Guid(byte[]) throws unless the decoded octets are exactly 16 bytes long.
			this.versionId = new Guid(CalleFen.BackOffice.Interop.NativeMethods.DecodeOctetBytes(this.RawData));
			this.decoded = true;
		}

		/// <summary>
		/// Кодирует идентификатор версии документа.
		/// </summary>
		[SecuritySafeCritical]
		private static byte[] Encode(Guid versionId)
		{
			// Guid.ToByteArray order is the order new Guid(byte[]) expects, so encoding and
			// decoding round-trip.
			return CalleFen.BackOffice.Interop.NativeMethods.EncodeOctetBytes(versionId.ToByteArray());
		}
	}
}
