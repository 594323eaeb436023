/*
 * Display names of six roles; each matches one of the six non-None flags of the UserRoles enum by
 * name.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class RoleNames
	{
		public const string Users					= "CalleFen Users";
		public const string PowerUsers				= "CalleFen Power Users";
		public const string Administrators			= "CalleFen Administrators";
		public const string SecurityAdministrators	= "CalleFen Security Administrators";
		public const string ArchiveOperators		= "CalleFen Archive Operators";
		public const string SearchQueryCreators     = "CalleFen Search Query Creators";
	}
}
