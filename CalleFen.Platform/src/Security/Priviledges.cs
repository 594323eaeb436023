/*
 * Holds privilege names exactly as Windows spells them, for APIs that take a privilege by name,
 * such as a token privilege lookup. The class has no state or methods, only string constants.
 */
namespace CalleFen.Platform.Security
{
	/// <summary>
	/// Names of the standard windows privileges. 
	/// </summary>
	public static class Priviledges
	{
		public const string CreateTokenPrivilege = "SeCreateTokenPrivilege";
		public const string AssignPrimaryTokenPrivilege = "SeAssignPrimaryTokenPrivilege";
		public const string LockMemoryPrivilege = "SeLockMemoryPrivilege";
		public const string IncreaseQuotaPrivilege = "SeIncreaseQuotaPrivilege";
		public const string UnsolicitedInputPrivilege = "SeUnsolicitedInputPrivilege";
		public const string MachineAccountPrivilege = "SeMachineAccountPrivilege";
		public const string TcbPrivilege = "SeTcbPrivilege";
		/// <summary>
		/// This privilege is needed to read or change a descriptor's system ACL, that is, its audit
		/// section.
		/// </summary>
		public const string SecurityPrivilege = "SeSecurityPrivilege";
		/// <summary>
		/// A holder may take ownership of an object even when its DACL grants no access.
		/// </summary>
		public const string TakeOwnershipPrivilege = "SeTakeOwnershipPrivilege";
		public const string LoadDriverPrivilege = "SeLoadDriverPrivilege";
		public const string SystemProfilePrivilege = "SeSystemProfilePrivilege";
		/// <summary>
		/// The string keeps the lowercase "t" that Windows uses for this privilege, even though the
		/// member name capitalizes it.
		/// </summary>
		public const string SystemTimePrivilege = "SeSystemtimePrivilege";
		public const string ProfileSingleProcessPrivilege = "SeProfileSingleProcessPrivilege";
		public const string IncreaseBasePriorityPrivilege = "SeIncreaseBasePriorityPrivilege";
		public const string CreatePagefilePrivilege = "SeCreatePagefilePrivilege";
		public const string CreatePermanentPrivilege = "SeCreatePermanentPrivilege";
		public const string BackupPrivilege = "SeBackupPrivilege";
		/// <summary>
		/// Besides writing data, this privilege lets the holder set an object's owner to any SID
		/// rather than only its own.
		/// </summary>
		public const string RestorePrivilege = "SeRestorePrivilege";
		public const string ShutdownPrivilege = "SeShutdownPrivilege";
		public const string DebugPrivilege = "SeDebugPrivilege";
		public const string AuditPrivilege = "SeAuditPrivilege";
		public const string SystemEnvironmentPrivilege = "SeSystemEnvironmentPrivilege";
		/// <summary>
		/// Windows grants this privilege to most accounts and enables it by default; it also allows
		/// traversing folders without access checks.
		/// </summary>
		public const string ChangeNotifyPrivilege = "SeChangeNotifyPrivilege";
		public const string RemoteShutdownPrivilege = "SeRemoteShutdownPrivilege";
		public const string UndockPrivilege = "SeUndockPrivilege";
		public const string SyncAgentPrivilege = "SeSyncAgentPrivilege";
		public const string EnableDelegationPrivilege = "SeEnableDelegationPrivilege";
		public const string ManageVolumePrivilege = "SeManageVolumePrivilege";
		public const string ImpersonatePrivilege = "SeImpersonatePrivilege";
		public const string CreateGlobalPrivilege = "SeCreateGlobalPrivilege";
        public const string TrustedCredManAccessPrivilege = "SeTrustedCredManAccessPrivilege";
        /// <summary>
        /// This privilege lets a holder set a mandatory label above its own integrity level.
        /// </summary>
        public const string RelabelPrivilege = "SeRelabelPrivilege";
        public const string IncreaseWorkingSetPrivilege = "SeIncreaseWorkingSetPrivilege";
        public const string TimeZonePrivilege = "SeTimeZonePrivilege";
        public const string CreateSymbolicLinkPrivilege = "SeCreateSymbolicLinkPrivilege";
    }
}
