/*
 * Holds LDAP schema class names and attribute names that the directory wrappers and the sync code
 * use as keys for DirectoryEntry property lookups.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	internal sealed class ADConstants
	{
		public static string User = "user";
		public static string OrganizationUnit = "organizationalUnit";
		public static string Group = "group";
		/// <summary>
		/// Multi-valued group attribute holding member distinguished names; ADGroup binds each one
		/// to build its member lists.
		/// </summary>
		public static string Member = "member";

		public static string DistinguishedName = "distinguishedName";
		public static string Name = "name";

		public static string Mail = "mail";
		public static string Phone = "telephoneNumber";
		public static string Fax = "facsimileTelephoneNumber";

		public static string Description = "description";

		public static string PostalAddress = "postalAddress";
	}
}
