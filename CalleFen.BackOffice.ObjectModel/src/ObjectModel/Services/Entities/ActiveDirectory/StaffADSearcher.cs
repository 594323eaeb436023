/*
 * Locates Active Directory objects for staff units, employees and groups through
 * System.DirectoryServices. A unit is bound by its stored path. When it has none, the code starts
 * from the nearest ancestor that has one and either searches that ancestor for the unit's GUID or
 * builds an OU path from the unit names below it. Employees are searched by sAMAccountName, first
 * in their unit's OU and then across the domain named in their "DOMAIN\name" account; groups are
 * searched across the domain only. Account-based lookups resolve the domain through the
 * ActiveDirectory Domain API and log bad input through the supplied logger, and a lookup that
 * finds nothing returns null.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	using System;
	using System.DirectoryServices;
	using System.Text;

	using CalleFen.BackOffice.Localization;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;

	internal static class StaffADSearcher
	{
		/// <summary>
		/// Checked case-insensitively, and prepended to bare paths or distinguished names before
		/// binding.
		/// </summary>
		internal const string LdapPrefix = "LDAP://";

		/// <summary>
		/// A stored ADsPath is bound directly. Otherwise an ancestor with a path must be reachable,
		/// and the unit is then searched for by ADsID under it or located through a path built from
		/// names. domain is true only when the entry came from the unit's own path and is a
		/// domainDNS object; on the other branches it stays false.
		/// </summary>
		public static DirectoryEntry GetDirectoryEntry(StaffUnit unit, out bool domain)
		{
			DirectoryEntry de = null;
			domain = false;

			if (!string.IsNullOrEmpty(unit.ADsPath))
			{
				de = GetUnitDirectoryEntryFromPath(unit.ADsPath);
				if (de != null)
					domain = IsDomain(de);
			}
			else
			{
				// parentDe is used only by the ID search; the name-based branch does its own
				// ancestor walk.
				var parentDe = GetParentDirectoryEntry(unit);
				if (parentDe != null)
				{
					if (!string.IsNullOrEmpty(unit.ADsID))
					{
						de = GetUnitDirectoryEntryFromID(unit.ADsID, parentDe);
					}
					else
					{
						de = GetDirectoryEntryFromName(unit);
					}
				}
			}

			return de;
		}

		/// <summary>
		/// Unlike GetDirectoryEntry, an ID match must sit directly under parentDe; with no parentDe
		/// nothing is looked up and null is returned.
		/// </summary>
		public static DirectoryEntry GetChildDirectoryEntry(StaffUnit unit, DirectoryEntry parentDe)
		{
			DirectoryEntry de = null;
			if (parentDe != null)
			{
				if (!string.IsNullOrEmpty(unit.ADsID))
				{
					de = GetUnitDirectoryEntryFromIDCheckingParent(unit, parentDe);
				}
				else
				{
					de = GetDirectoryEntryFromName(unit);
				}
			}

			return de;
		}

		public static ADUnit GetUnitDirectoryEntry(StaffUnit unit)
		{
			bool domain;
			var de = GetDirectoryEntry(unit, out domain);
			if (de == null)
				return null;

			return new ADUnit(de);
		}

		public static DirectoryEntry GetUnitDirectoryEntryFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;

			string ldapPath = path;
			if (!ldapPath.ToUpperInvariant().StartsWith(LdapPrefix))
				ldapPath = LdapPrefix + ldapPath;

			if (!DirectoryEntry.Exists(ldapPath))
				return null;

			var de = new DirectoryEntry(ldapPath);
			return de;
		}

		/// <summary>
		/// Pushes the unit and each ancestor that has no path, stopping at the first ancestor that
		/// has one; reaching the root first returns null.
		/// </summary>
		private static DirectoryEntry GetDirectoryEntryFromName(StaffUnit unit)
		{
			var units = new System.Collections.Generic.Stack<StaffUnit>();
			units.Push(unit);

			StaffUnit parentUnit;
			bool foundIdParent = false;
			do
			{
				parentUnit = units.Peek().ParentUnit;
				if (parentUnit != null)
				{
					if (!string.IsNullOrEmpty(parentUnit.ADsPath))
						foundIdParent = true;
					else
						units.Push(parentUnit);
				}

			} while (parentUnit != null && string.IsNullOrEmpty(parentUnit.ADsPath));
			
			if (!foundIdParent)
				return null;

			// Splits the anchor path at its last '/' so the prefix and server part is kept aside
			// and OU components are prepended only to the distinguished name.
			int ind = parentUnit.ADsPath.LastIndexOf('/');

			var newPath = ind > 0 ? parentUnit.ADsPath.Substring(ind + 1) : parentUnit.ADsPath;

			while (units.Count > 0)
			{
				var firstUnit = units.Pop();
				newPath = "OU=" + StaffUnitADSaver.EscapeRdnValue(firstUnit.Name) + "," + newPath;
			}

			if (ind > 0)
				newPath = parentUnit.ADsPath.Substring(0, ind + 1) + newPath;

			return GetUnitDirectoryEntryFromPath(newPath);
		}

		private static DirectoryEntry GetParentDirectoryEntry(StaffUnit unit)
		{
			var parentUnit = unit.ParentUnit;
			while (parentUnit != null && string.IsNullOrEmpty(parentUnit.ADsPath))
				parentUnit = parentUnit.ParentUnit;

			if (parentUnit != null)
				return GetUnitDirectoryEntryFromPath(parentUnit.ADsPath);
			return null;
		}

		/// <summary>
		/// The searcher's default scope is the whole subtree, so the ID could match a deeper OU;
		/// comparing the match's direct parent NativeGuid with parentEntry keeps only immediate
		/// children.
		/// </summary>
		private static DirectoryEntry GetUnitDirectoryEntryFromIDCheckingParent(StaffUnit unit, DirectoryEntry parentEntry)
		{
			var de = GetUnitDirectoryEntryFromID(unit.ADsID, parentEntry);
			if (de == null)
				return null;

			if (!string.Equals(parentEntry.NativeGuid, de.Parent.NativeGuid, StringComparison.OrdinalIgnoreCase))
				return null;

			return de;
		}

		private static DirectoryEntry GetUnitDirectoryEntryFromID(string id, DirectoryEntry parentEntry)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			try
			{
				// Puts a backslash before each pair of characters, e.g. "a1b2c3" becomes
				// "\a1\b2\c3", which is the byte-escape form LDAP filters use to match binary
				// attributes such as objectGuid.
				var hexId = new StringBuilder();

				var idx = 0;
				foreach (var i in id)
				{
					if (idx % 2 == 0)
						hexId.Append('\\');
					hexId.Append(i);
					idx++;
				}

				var ss = new DirectorySearcher(parentEntry, string.Format("(&(objectClass=organizationalUnit)(objectGuid={0}))", hexId.ToString()));
				SearchResult sRes = ss.FindOne();

				if (sRes == null)
					return null;

				var de = sRes.GetDirectoryEntry();
				if (de == null)
					return null;

				return new DirectoryEntry(LdapPrefix + de.Properties[ADConstants.DistinguishedName].Value.ToString());
			}
			catch
			{
				return null;
			}
		}

		public static bool IsOrganizationalUnit(DirectoryEntry de)
		{
			return string.Equals(de.SchemaClassName, "organizationalUnit", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Searches the unit's OU first and then falls back to a domain-wide search; an empty
		/// account returns null without logging.
		/// </summary>
		public static DirectoryEntry GetEmployeeDirectoryEntry(StaffEmployee employee, IMessageLogger logger)
		{
			if (string.IsNullOrEmpty(employee.AccountName))
				return null;

			DirectoryEntry foundDe = null;
			var ou = GetUnitDirectoryEntry(employee.Unit);
			if (ou != null)
				foundDe = FindEmployeeDirectoryEntry(employee.AccountName, ou.DirectoryEntry);
			if (foundDe == null)
				foundDe = FindEmployeeDirectoryEntry(employee.AccountName, logger);

			return foundDe;
		}

		/// <summary>
		/// The account must have the form "DOMAIN\name": the domain part is resolved and the search
		/// runs from the domain root. A missing domain part or an unreachable domain is logged and
		/// returns null.
		/// </summary>
		public static DirectoryEntry FindEmployeeDirectoryEntry(string accountName, IMessageLogger logger)
		{
			if (string.IsNullOrEmpty(accountName))
				return null;

			var domain = GetDomainName(accountName);
			if (string.IsNullOrEmpty(domain)) 
			{
				// Сотрудник с неправильной учетной записью
				logger.LogMessage(string.Format(Resources.StaffDictionary_SyncIncorrectEmployeeAccount, accountName));
				return null;
			}

			var deDomain = FriendlyDomainToLdapDomain(domain);
			if (deDomain == null)
			{
				// Не удалось открыть домен {0}
				logger.LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindDomain, domain));
				return null;
			}

			return FindEmployeeDirectoryEntry(accountName, deDomain);
		}

		/// <summary>
		/// Matches sAMAccountName with the domain part stripped and filter characters escaped, and
		/// returns the first hit.
		/// </summary>
		public static DirectoryEntry FindEmployeeDirectoryEntry(string fullAccountName, DirectoryEntry parentEntry)
		{
			if (string.IsNullOrEmpty(fullAccountName))
				return null;

			var accountName = GetAccountNameWithoutDomain(fullAccountName);
			
			var ss = new DirectorySearcher(parentEntry, string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(accountName)));
			var sRes = ss.FindOne();

			if (sRes == null)
				return null;

			return sRes.GetDirectoryEntry();
		}

		/// <summary>
		/// Any exception from the domain lookup, such as no reachable controller, returns null.
		/// </summary>
		public static DirectoryEntry FriendlyDomainToLdapDomain(string friendlyDomainName)
		{
			if (string.IsNullOrEmpty(friendlyDomainName))
				return null;

			try
			{
				var domain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain(new System.DirectoryServices.ActiveDirectory.DirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain, friendlyDomainName));
				if (domain == null)
					return null;

				return new DirectoryEntry(LdapPrefix + domain.Name);
			}
			catch
			{
				return null;
			}
		}

		public static string GetDomainName(string accountName)
		{
			var domain = string.Empty;
			var ind = accountName.IndexOf("\\");
			if (ind > 0)
				domain = accountName.Substring(0, ind);

			return domain;
		}

		/// <summary>
		/// Climbs Parent links until it reaches an object whose schema class is domainDNS, compared
		/// after upper-casing.
		/// </summary>
		public static DirectoryEntry GetLdapDomain(DirectoryEntry childDirectory)
		{
			var res = childDirectory;
			while (string.CompareOrdinal(res.SchemaClassName.ToUpperInvariant(), "DOMAINDNS") != 0)
				res = res.Parent;
			return res;
		}

		public static string GetAccountNameWithoutDomain(string accountName)
		{
			string res = accountName;

			var ind = accountName.LastIndexOf("\\");
			if (ind >= 0 && accountName.Length > ind + 1)
				res = accountName.Substring(ind + 1);

			return res;
		}

		public static bool IsDomain(DirectoryEntry de)
		{
			return string.Equals(de.SchemaClassName, "domainDNS", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Resolves the domain the same way as the employee search, but matches group objects
		/// across the whole domain.
		/// </summary>
		public static DirectoryEntry GetGroupDirectoryEntry(string accountName, IMessageLogger logger)
		{
			var domain = GetDomainName(accountName);
			if (string.IsNullOrEmpty(domain))
			{
				logger.LogMessage(string.Format(Resources.StaffDictionary_SyncIncorrectGroupAccount, accountName));
				return null;
			}

			var deDomain = FriendlyDomainToLdapDomain(domain);
			if (deDomain == null)
			{
				logger.LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindDomain, domain));
				return null;
			}

			return FindGroupDirectoryEntry(accountName, deDomain);
		}

		private static DirectoryEntry FindGroupDirectoryEntry(string accountName, DirectoryEntry domainEntry)
		{
			var groupAccountName = GetAccountNameWithoutDomain(accountName);

			// Ищем группу по имени
			var ss = new DirectorySearcher(domainEntry, string.Format("(&(objectClass=group)(sAMAccountName={0}))", EscapeLdapFilterValue(groupAccountName)));
			SearchResult sRes = ss.FindOne();
			if (sRes == null)
				return null;

			DirectoryEntry de = sRes.GetDirectoryEntry();
			if (de == null)
				return null;

			// Rebinds the found group by its distinguishedName, as GetUnitDirectoryEntryFromID
			// does.
			return new DirectoryEntry("LDAP://" + de.Properties["distinguishedName"].Value.ToString());
		}

		/// <summary>
		/// Escapes characters that are special in LDAP filters as a backslash plus two hex digits,
		/// e.g. "a*(b)" becomes "a\2a\28b\29"; null or empty input is returned as is.
		/// </summary>
		internal static string EscapeLdapFilterValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			var escaped = new StringBuilder(value.Length);
			foreach (var c in value)
			{
				switch (c)
				{
					case '\\':
						escaped.Append("\\5c");
						break;
					case '*':
						escaped.Append("\\2a");
						break;
					case '(':
						escaped.Append("\\28");
						break;
					case ')':
						escaped.Append("\\29");
						break;
					case '\0':
						escaped.Append("\\00");
						break;
					default:
						escaped.Append(c);
						break;
				}
			}

			return escaped.ToString();
		}
	}
}
