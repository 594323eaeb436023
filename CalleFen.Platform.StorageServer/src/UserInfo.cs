/*
 * Wraps a Windows principal and its security context. The user's role flags are computed once in
 * the constructor from group membership, and the account name is resolved lazily on first access.
 * Dispose releases the security context and clears the field, after which the SecurityContext
 * property returns null.
 */
#region Using directives

using System;
using System.Security.Principal;

using CalleFen.Platform.StorageServer.Security;

using CalleFen.Platform.Security;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;

#endregion

namespace CalleFen.Platform.StorageServer
{
    /// <summary>
    /// Current user.
    /// </summary>
	public sealed class UserInfo : IDisposable
	{
        #region .  Fields  .

		WindowsPrincipal user;
		string userName;
		UserRoles userRoles;
        SecurityContext securityContext;

		#endregion
        #region .  Constructors  .

        internal UserInfo(WindowsPrincipal user, SecurityContext securityContext)
		{
			this.user = user;
            this.securityContext = securityContext;

            // Roles accumulate by OR, and every group also grants User. For example, a member of
            // both the archive operators and the search query creators groups ends with User,
            // ArchiveOperator and SearchQueryCreator.
            userRoles = UserRoles.None;

            if (securityContext.IsInGroup("CalleFen Users"))
				userRoles |= UserRoles.User;

            if (securityContext.IsInGroup("CalleFen Power Users"))
				userRoles |= UserRoles.User | UserRoles.PowerUser;

            if (securityContext.IsInGroup("CalleFen Administrators"))
				userRoles |= UserRoles.User | UserRoles.PowerUser | UserRoles.Administrator | UserRoles.ArchiveOperator | UserRoles.SearchQueryCreator;

            // Security administrators receive UserRoles.All regardless of their other groups.
            if (securityContext.IsInGroup("CalleFen Security Administrators"))
				userRoles |= UserRoles.All;

            if (securityContext.IsInGroup("CalleFen Archive Operators"))
                userRoles |= UserRoles.User | UserRoles.ArchiveOperator;

            if (securityContext.IsInGroup("CalleFen Search Query Creators"))
                userRoles |= UserRoles.User | UserRoles.SearchQueryCreator;
        }

        #endregion
        #region .  Properties  .

        public SecurityContext SecurityContext
        {
            get { return securityContext; }
        }

		public string UserName
		{
			get
			{
				// The name is resolved once and cached in the field, including the fallback value.
				if( userName == null )
				{
				    // The cast assumes the principal's identity is a WindowsIdentity.
				    WindowsIdentity winIdent = (WindowsIdentity)user.Identity;
					try
					{

						using (winIdent.Impersonate())
						{
							// The SID is translated to its account name while the user is
							// impersonated.
							userName = winIdent.User.Translate(typeof(NTAccount)).Value;
						}
					}
					catch
					{
						// If translation or impersonation fails, the identity's own Name is used
						// instead.
						userName = winIdent.Name;
					}
				}
				return userName;
			}
		}

		public UserRoles UserRoles
		{
			get { return userRoles; }
		}

		public bool IsUser
		{
			// Each Is property tests a single flag in the roles computed at construction, so later
			// group changes are not reflected.
			get { return (userRoles & UserRoles.User) != 0; }
		}

		public bool IsPowerUser
		{
			get { return (userRoles & UserRoles.PowerUser) != 0; }
		}

		public bool IsAdmin
		{
			get { return (userRoles & UserRoles.Administrator) != 0; }
		}

		public bool IsSecurityAdmin
		{
			get { return (userRoles & UserRoles.SecurityAdministrator) != 0; }
		}

		public bool IsArchiveOperator
		{
			get { return (userRoles & UserRoles.ArchiveOperator) != 0; }
		}

		public bool IsSearchQueryCreator
		{
			get { return (userRoles & UserRoles.SearchQueryCreator) != 0; }
		} 
		
		#endregion
        #region .  Methods  .

		public void Dispose()
		{
			// The field is cleared after disposal, so calling Dispose again does nothing.
			if (securityContext != null)
			{
				securityContext.Dispose();
				securityContext = null;
			}
		} 

        #endregion
	}
}
