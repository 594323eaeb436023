namespace CalleFen.Platform.StorageServer.Security
{
	using System;
	using System.Security.AccessControl;

	/// <summary>
	/// Объект-хранилище/источник дескриптора безопасноcти. В отличии от дескриптора, имеет идентификатор объекта/записи и не должен кешироваться нигде на сервере.
	/// </summary>
	internal abstract class SecurityDescriptor
	{
		private readonly Guid descriptorID;
		private readonly RawSecurityDescriptor objectDesc;

		/// <summary>
		/// A null descriptor is rejected; the ID is not checked and can be empty, as in the lookup
		/// key built by SecurityCache.
		/// </summary>
		protected SecurityDescriptor(Guid descriptorID, RawSecurityDescriptor objectDesc)
		{
			if (objectDesc == null)
			{
				throw new ArgumentNullException("objectDesc");
			}
			this.descriptorID = descriptorID;
			this.objectDesc = objectDesc;
		}

		/// <summary>
		/// Идентификатор дескриптора.
		/// </summary>
		public Guid ID
		{
			get
			{
				return this.descriptorID;
			}
		}

		/// <summary>
		/// Само содержимое дескриптора безопасности.
		/// </summary>
		public RawSecurityDescriptor RawSecurityDescriptor
		{
			get { return this.objectDesc; }
		}
	}
}
