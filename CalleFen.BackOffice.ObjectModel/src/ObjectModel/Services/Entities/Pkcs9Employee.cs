using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;

using CalleFen.BackOffice.Interop;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет атрибут PKCS#9 с идентификатором сотрудника.
	/// Данный объект используется библиотекой System.Security.Cryptography.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	public sealed class Pkcs9Employee : Pkcs9AttributeObject
	{
		/// <summary>
		/// This object identifier tags the employee attribute. Readers and writers must use the
		/// same value.
		/// </summary>
		const string oid = "1.3.6.1.4.1.311.88.5.1";

		/// <summary>
		/// The flag is false after the empty or byte-array constructors and after CopyFrom, so
		/// EmployeeId decodes RawData lazily.
		/// </summary>
		bool decoded;
		Guid employeeId;

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Employee.
		/// </summary>
		public Pkcs9Employee() : base(oid, new byte[0])
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Employee.
		/// </summary>
		/// <param name="employeeId">Идентификатор сотрудника.</param>
		public Pkcs9Employee(Guid employeeId) : base(oid, Encode(employeeId))
		{
			this.employeeId = employeeId;
			// The id is supplied directly, so no decoding is needed later.
			this.decoded = true;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса Pkcs9Employee.
		/// </summary>
		/// <param name="encodedEmployee">Закодированный идентификатор сотрудника.</param>
		public Pkcs9Employee(byte[] encodedEmployee) : base(oid, encodedEmployee)
		{
		}

		/// <summary>
		/// Получает идентификатор сотрудника.
		/// </summary>
		public Guid EmployeeId
		{
			get
			{
				// Decoding happens at most once for each set of loaded raw data.
				if ((!this.decoded) && (this.RawData != null))
				{
					this.Decode();
				}
				return this.employeeId;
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
		/// Декодирует идентификатор сотрудника.
		/// </summary>
		[SecuritySafeCritical]
		private void Decode()
		{
			// new Guid(byte[]) throws unless the decoded octets are exactly 16 bytes long.
			this.employeeId = new Guid(CalleFen.BackOffice.Interop.NativeMethods.DecodeOctetBytes(this.RawData));
			this.decoded = true;
		}

		/// <summary>
		/// Кодирует идентификатор сотрудника.
		/// </summary>
		[SecuritySafeCritical]
		private static byte[] Encode(Guid employeeId)
		{
			// Guid.ToByteArray order is the order new Guid(byte[]) expects, so encoding and
			// decoding round-trip.
			return CalleFen.BackOffice.Interop.NativeMethods.EncodeOctetBytes(employeeId.ToByteArray());
		}
	}
}
