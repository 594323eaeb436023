/*
 * Holds one security descriptor met while processing a group operation, together with an access
 * flag and a list of Guids that starts empty.
 */
namespace CalleFen.Platform.StorageServer.GroupOperations
{
	using System;
	using System.Collections.Generic;
	using System.Security.AccessControl;

	/// <summary>
	/// Дескриптор безопасности, который встречается при обработке групповой операции
	/// </summary>
	internal sealed class DescInfo
	{
		private RawSecurityDescriptor securityDesc;
		private bool m_allowed;
		private List<Guid> m_newCards;

		public DescInfo(RawSecurityDescriptor securityDesc, bool allowed)
		{
			this.securityDesc = securityDesc;
			m_allowed = allowed;
			m_newCards = new List<Guid>();
		}

		public RawSecurityDescriptor RawSecurityDescriptor
		{
			get { return securityDesc; }
		}

		public bool Allowed
		{
			get { return m_allowed; }
		}

		/// <summary>
		/// The same list instance is returned on every call, so callers add to it in place.
		/// </summary>
		public List<Guid> NewCards
		{
			get { return m_newCards; }
		}
	}
}
