/*
 * Decides whether the current session's user may use a database or a stored object, and builds,
 * normalizes, stores and rereads the security descriptors those checks run against. Every access
 * check first asks AccessCheckRoles, which settles the answer outright on a read-only base;
 * otherwise it resolves the object's descriptor (the id cached on the SecureObject, then the
 * base's SecurityCache) and hands it, with role-based implicit rights, to the session's
 * SecurityManager. All state comes from SessionRequest.Current. Descriptor writes go through
 * SecurityModifier and are then reread. ACL normalization sorts ACEs into ordered buckets, merges
 * overlapping ones and drops invalid ones.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;

using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Methods
{
	internal static class SecurityMethods
	{
		/// <summary>
		/// Extra section bit that ApplySecurityInformation tests together with Audit; only when it
		/// is set are mandatory label ACEs kept in the copied SACL.
		/// </summary>
		private const AccessControlSections MandatoryLabelSection = (AccessControlSections)0x10;
		/// <summary>
		/// ACE type that CopyAcl compares against to leave mandatory label ACEs out of a copied
		/// ACL.
		/// </summary>
		private const AceType SystemMandatoryLabelAceType = (AceType)0x11;

		/// <summary>
		/// Admins pass regardless of mode. On a read-only base the user must be an archive
		/// operator; otherwise the user must hold the ordinary user role.
		/// </summary>
		public static bool CheckDatabaseAccess( UserInfo user, bool baseReadOnly )
		{
			return user.IsAdmin || ( baseReadOnly ? user.IsArchiveOperator : user.IsUser );
		}

		/// <summary>
		/// Wraps the object check for a card template, with an empty location id and object type.
		/// The allowed mask is discarded.
		/// </summary>
		public static bool AccessCheckCardType( Guid cardTypeId, AccessRights accessMask, bool throwIfDenied )
		{
			return AccessCheckObject( new SecureObject( SecureObjectEnum.CardTemplate, cardTypeId, Guid.Empty ), Guid.Empty, accessMask, out _, throwIfDenied );
		}

		/// <summary>
		/// Same as the card template check but for a card instance. Unlike its siblings, it throws
		/// by default when access is denied.
		/// </summary>
		public static bool AccessCheckCard( Guid instanceId, AccessRights accessMask, bool throwIfDenied = true )
		{
			return AccessCheckObject( new SecureObject( SecureObjectEnum.Card, instanceId, Guid.Empty ), Guid.Empty, accessMask, out _, throwIfDenied );
		}

		/// <summary>
		/// Rows are the only wrapper that fills the location id, passing the section type id.
		/// GetSecurityClass maps rows to the Card class.
		/// </summary>
		public static bool AccessCheckRow( Guid rowId, Guid sectionTypeId, AccessRights accessMask, bool throwIfDenied )
		{
			return AccessCheckObject( new SecureObject( SecureObjectEnum.Row, rowId, sectionTypeId ), Guid.Empty, accessMask, out _, throwIfDenied );
		}

		public static bool AccessCheckFile( Guid fileId, AccessRights accessMask, bool throwIfDenied )
		{
			return AccessCheckObject( new SecureObject( SecureObjectEnum.File, fileId, Guid.Empty ), Guid.Empty, accessMask, out _, throwIfDenied );
		}

		public static bool AccessCheckReport( Guid reportId, AccessRights accessMask, bool throwIfDenied )
		{
			return AccessCheckObject( new SecureObject( SecureObjectEnum.Report, reportId, Guid.Empty ), Guid.Empty, accessMask, out _, throwIfDenied );
		}

        // Access Check

        public static bool AccessCheckObject( SecureObject secureObject, Guid objectType, AccessRights accessMask, out AccessRights allowedMask, bool throwIfDenied )
		{
			// The counter is disposed on every exit, including the AccessDenied throw, so timing
			// covers the whole check.
			using ( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityAccessCheckProcessing ) )
			{
				// A non-null result means the read-only base decided the answer, and no descriptor
				// is read at all.
				bool? result = AccessCheckRoles( accessMask, out allowedMask );
                if( result == null )
                {
					// GetSecurityClass runs before the descriptor is read. It must, because the
					// default descriptor in the else branch is built for that class.
					Guid securityClass = GetSecurityClass( secureObject );
					// Returns null only for an original card that has no descriptor id. Any other
					// object without one makes this call throw InvalidSecurityDescriptor.
					var objectDesc = GetObjectSecurityDescriptor( secureObject );
					if( objectDesc != null )
					{
						result = AccessCheckDescriptor( securityClass, objectDesc.RawSecurityDescriptor, objectType, accessMask,
							new AccessCheckContext( secureObject, objectType ), out allowedMask );
					}
					else
					{
						SessionRequest request = SessionRequest.Current;
						// With no stored descriptor, the check runs against the default descriptor
						// SecurityManager would create for this class with the current user's SID.
						// Whether the user passes therefore depends on what that default grants
						// its creator.
						result = AccessCheckDescriptor( securityClass, request.SecurityManager.CreateDefaultSecurityDescriptor( securityClass, request.Session.UserSid ),
							objectType, accessMask, new AccessCheckContext( secureObject, objectType ), out allowedMask );
					}
				}

				// Both branches above leave result non-null, so reading Value here cannot fail.
				if( !result.Value && throwIfDenied )
					throw ExceptionHelper.CreateException( ErrorCodeEnum.AccessDenied );

				return result.Value;
			}
		}

		/// <summary>
		/// Convenience overload that drops the allowed mask and throws on denial by default.
		/// </summary>
		public static bool AccessCheckObject( SecureObject secureObject, Guid objectType, AccessRights accessMask, bool throwIfDenied = true )
		{
			return AccessCheckObject( secureObject, objectType, accessMask, out _, throwIfDenied );
		}

        // Проверяет доступ к коллекции объектов. Передаются объекты, поскольку таким образом, получаются
        // id дескрипторов и всех связанных с ними объектов без дополнительных запросов к базе данных.
        public static bool AccessCheckObjects( ICollection<SecureObject> secureObjects, AccessRights accessMask, bool throwIfDenied )
		{
			using ( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityAccessCheckProcessing ) )
			{
				// An empty collection is treated as allowed without even consulting roles.
				if( secureObjects.Count == 0 )
					return true;

				AccessRights indepAccessMask;
				// The allowed mask from the role check or the last descriptor check is not
				// returned to the caller; only the combined yes/no is.
				bool? result = AccessCheckRoles( accessMask, out indepAccessMask );
                if( result == null )
                {
					// Соберем все объекты с одинаковыми дескрипторами для проверки прав.
					HashSet<Guid> identifiers = new HashSet<Guid>();
					foreach( var secureObject in secureObjects )
					{
						// As in AccessCheckObject, a null descriptor (an original card) is checked
						// against the default descriptor the current user would get for the class.
						var desc = GetObjectSecurityDescriptor( secureObject );
						if( desc == null )
						{
							SessionRequest request = SessionRequest.Current;
							Guid defaultSecurityClass = GetSecurityClass( secureObject );
							result = AccessCheckDescriptor( defaultSecurityClass, request.SecurityManager.CreateDefaultSecurityDescriptor( defaultSecurityClass, request.Session.UserSid ),
								Guid.Empty, accessMask, new AccessCheckContext( secureObject, Guid.Empty ), out indepAccessMask );
							// One denial stops the loop, and result keeps that false value for the
							// throw or return below.
							if( !result.Value )
								break;
							// Original cards carry no descriptor id to record, so each one is
							// rechecked against the default descriptor.
							continue;
						}
						// Доступ по каждому дескриптору проверяется только один раз:
						// результат для первого объекта распространяется на остальные объекты с тем же дескриптором.
						if( !identifiers.Contains( desc.ID ) )
						{
							Guid securityClass = GetSecurityClass( secureObject );
							result = AccessCheckDescriptor( securityClass, desc.RawSecurityDescriptor,
								Guid.Empty, accessMask, new AccessCheckContext( secureObject, Guid.Empty ), out indepAccessMask );
							if( !result.Value )
								break;

							// The id is added only after a successful check. A failed check has
							// already broken out of the loop.
							identifiers.Add( desc.ID );
						}
					}
				}

				// Count is at least one here, so the loop set result at least once when the role
				// check returned null.
				if( !result.Value && throwIfDenied )
					throw ExceptionHelper.CreateException( ErrorCodeEnum.AccessDenied );

				return result.Value;
			}
		}

		/// <summary>
		/// Checks a caller-supplied raw descriptor directly, bypassing the database lookup. No
		/// object context is passed to SecurityManager, only null.
		/// </summary>
		public static bool AccessCheck( Guid securityClass, RawSecurityDescriptor objectDesc, AccessRights accessMask, bool throwIfDenied = true )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityAccessCheckProcessing ) )
			{
				bool? result = AccessCheckRoles( accessMask, out _ );
				if( result == null )
				{
					// Object type Guid.Empty means the check is not narrowed to an object-specific
					// ACE type.
					result = AccessCheckDescriptor( securityClass, objectDesc, Guid.Empty, accessMask, null, out _ );
				}

				if( !result.Value && throwIfDenied )
					throw ExceptionHelper.CreateException( ErrorCodeEnum.AccessDenied );
				
				return result.Value;
			}
		}

        // Проверка доступа ролей
		static bool? AccessCheckRoles( AccessRights accessMask, out AccessRights allowedMask )
        {
			var request = SessionRequest.Current;
            if( request.Base.BaseReadOnly )
            {
				allowedMask = accessMask;
                return request.Session.User.IsArchiveOperator;
            }
            else
            {
				allowedMask = AccessRights.None;
                return null;
            }
        }

        /// <summary>
        /// Maps the strongest role the user holds to an implicit rights mask for
        /// SecurityManager.AccessCheck. Security admin is tested first, then admin, then power
        /// user; with no role the mask is 0. The admin mask equals the security admin mask without
        /// bit 0x01000000.
        /// </summary>
        private static int GetImplicitAccessRights()
        {
			var request = SessionRequest.Current;
            if( request.Session.User.IsSecurityAdmin )
            {
                return 0x010E0001;
            }
            else if( request.Session.User.IsAdmin )
            {
                return 0x000E0001;
            }
            else if( request.Session.User.IsPowerUser )
            {
                return 0x00000001;
            }
            return 0;
        }

        private static bool AccessCheckDescriptor( Guid securityClass, RawSecurityDescriptor objectDesc, Guid objectType,
            AccessRights accessMask, object accessCheckContext, out AccessRights allowedMask )
		{
			int implicitRights = GetImplicitAccessRights();
			// Clears bit 0x01000000 from the request before any check. For example, a request of
			// 0x01000001 becomes 0x00000001, so that bit is never required and never reported as
			// allowed.
			accessMask &= unchecked( (AccessRights)~0x01000000 );
			try
			{
				// SecurityManager receives the user's security context, the descriptor, the class,
				// the object type and the implicit rights, and returns the granted mask through
				// the out parameter.
				var result = SessionRequest.Current.SecurityManager.AccessCheck( SessionRequest.Current.Session.User.SecurityContext,
					objectDesc, securityClass, objectType, (int)accessMask, accessCheckContext, implicitRights, out var _allowedMask );
				allowedMask = (AccessRights)_allowedMask;
				return result;
			}
			catch
			{
				// If SecurityManager throws for any reason, non-admins are denied with an empty
				// mask. An admin keeps only the requested bits covered by the admin implicit mask.
				bool isAdmin = SessionRequest.Current.Session.User.IsAdmin;
				allowedMask = isAdmin ? accessMask & (AccessRights)implicitRights : AccessRights.None;
				// Access is granted only if every requested bit survived. For an admin requesting
				// 0x00000001: allowed is 0x00000001 & 0x000E0001 = 0x00000001, which equals the
				// request, so true. Requesting 0x00000002 gives an allowed mask of 0 and false.
				return isAdmin && allowedMask == accessMask;
			}
		}

		/// <summary>
		/// Builds a fresh descriptor with no parent. The default descriptor for this class and the
		/// current user's SID acts as the creator descriptor.
		/// </summary>
		public static RawSecurityDescriptor CreateSecurityDescriptor( Guid securityClass )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			try
			{
				var request = SessionRequest.Current;
				var defaultDesc = request.SecurityManager.CreateDefaultSecurityDescriptor( securityClass, request.Session.UserSid );
				return request.SecurityManager.CreateSecurityDescriptor( securityClass, null, defaultDesc,
					CalleFen.Platform.Security.AccessControl.AccessControlPropagation.None );
			}
			catch( Exception e )
			{
				// Any failure is rethrown as InvalidSecurityDescriptor with the original exception
				// kept as the inner exception; the other builders below do the same.
				throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor, e );
			}
		}

		/// <summary>
		/// Same as the parentless overload, but inheritable ACEs from parentDesc are combined with
		/// the user's default descriptor.
		/// </summary>
		public static RawSecurityDescriptor CreateSecurityDescriptor( Guid securityClass, RawSecurityDescriptor parentDesc )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			try
			{
				var request = SessionRequest.Current;
				var defaultDesc = request.SecurityManager.CreateDefaultSecurityDescriptor( securityClass, request.Session.UserSid );
				return request.SecurityManager.CreateSecurityDescriptor( securityClass, parentDesc, defaultDesc,
					CalleFen.Platform.Security.AccessControl.AccessControlPropagation.None );
			}
			catch( Exception e )
			{
				throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor, e );
			}
		}

        /// <summary>
        /// Thin wrapper over SecurityManager.CreateSecurityDescriptor that lets the caller choose
        /// both the creator descriptor and the propagation flags.
        /// </summary>
        public static RawSecurityDescriptor CreateSecurityDescriptor( Guid securityClass,
               RawSecurityDescriptor parentDesc, RawSecurityDescriptor creatorDesc,
               CalleFen.Platform.Security.AccessControl.AccessControlPropagation flags )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			try
			{
				return SessionRequest.Current.SecurityManager.CreateSecurityDescriptor( securityClass,
					parentDesc, creatorDesc, flags );
			}
			catch( Exception e )
			{
				throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor, e );
			}
		}

		/// <summary>
		/// Applies only the sections named in modificationSections from modificationDesc onto
		/// objectDesc. The merge itself is done by SecurityManager.
		/// </summary>
		public static RawSecurityDescriptor UpdateSecurityDescriptor( Guid securityClass,
			RawSecurityDescriptor objectDesc, RawSecurityDescriptor modificationDesc,
			AccessControlSections modificationSections )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			try
			{
				return SessionRequest.Current.SecurityManager.UpdateSecurityDescriptor( securityClass,
					objectDesc, modificationDesc, modificationSections );
			}
			catch( Exception e )
			{
				throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor, e );
			}
		}

		/// <summary>
		/// fromDatabase selects one of two repairs. Stored descriptors only get a missing owner or
		/// group filled in. Incoming descriptors get their DACL and SACL rebuilt by NormalizeAcl,
		/// and their owner and group are left alone.
		/// </summary>
		public static RawSecurityDescriptor NormalizeSecurityDescriptor( byte[] descBytes, bool fromDatabase )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			try
			{
				RawSecurityDescriptor desc = new RawSecurityDescriptor( descBytes, 0 );

				// Корректно ли поставлен владелец и группа объекта.
				if( fromDatabase )
				{
					if( desc.Owner == null )
						desc.Owner = new SecurityIdentifier( WellKnownSidType.BuiltinAdministratorsSid, null );
					if( desc.Group == null )
						desc.Group = new SecurityIdentifier( WellKnownSidType.WorldSid, null );
				}
				else
				{
					// ACEs that NormalizeAcl rejects are silently dropped rather than causing an
					// error.
					if( desc.DiscretionaryAcl != null )
						desc.DiscretionaryAcl = NormalizeAcl( desc.DiscretionaryAcl, true );

					if ( desc.SystemAcl != null )
						desc.SystemAcl = NormalizeAcl( desc.SystemAcl, false );
				}

				return desc;				
			}
			catch
			{
				// Every failure, including a malformed byte array rejected by the
				// RawSecurityDescriptor constructor, becomes InvalidSecurityDescriptor. The cause
				// is not attached here.
				throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor );
			}
		}
        
		/// <summary>
		/// Returns a new descriptor holding only the requested sections. Owner and group stay null,
		/// and each ACL stays null with its control flags cleared, unless its section is asked for.
		/// </summary>
		public static RawSecurityDescriptor ApplySecurityInformation( RawSecurityDescriptor objectDesc,
			AccessControlSections accessControlSections )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				ControlFlags flags = ControlFlags.None;
				SecurityIdentifier owner = null;
				if( ( accessControlSections & AccessControlSections.Owner ) != 0 )
					owner = objectDesc.Owner;

				SecurityIdentifier group = null;
				if( ( accessControlSections & AccessControlSections.Group ) != 0 )
					group = objectDesc.Group;

				RawAcl dacl = null;
				if( ( accessControlSections & AccessControlSections.Access ) != 0 )
				{
					if( objectDesc.DiscretionaryAcl != null )
						dacl = CopyAcl( objectDesc.DiscretionaryAcl, false );

					// Only the DACL-related control flags are carried over, so a protected or
					// defaulted DACL keeps that state in the copy.
					flags |= objectDesc.ControlFlags & (
						ControlFlags.DiscretionaryAclPresent | ControlFlags.DiscretionaryAclDefaulted | ControlFlags.DiscretionaryAclProtected );
				}

				RawAcl sacl = null;
				if( ( accessControlSections & AccessControlSections.Audit ) != 0 )
				{
					if( objectDesc.SystemAcl != null )
						sacl = CopyAcl( objectDesc.SystemAcl, ( accessControlSections & MandatoryLabelSection ) != 0 );

					flags |= objectDesc.ControlFlags & (
						ControlFlags.SystemAclPresent | ControlFlags.SystemAclDefaulted | ControlFlags.SystemAclProtected );
				}

				return new RawSecurityDescriptor( flags, owner, group, sacl, dacl );
			}
		}

        /// <summary>
        /// Holds the ACEs of one SID within one bucket. Each new ACE is merged into the first
        /// existing ACE that MergeAces accepts, or else appended.
        /// </summary>
        private sealed class AcesGroupedBySid
        {
            private readonly List<QualifiedAce> aces = new List<QualifiedAce>();

            public void AddAce( QualifiedAce ace )
            {
                bool found = false;
                for( int i = 0; i < aces.Count; i++ )
                {
                    // The merged result replaces the stored ACE, but it is not compared again with
                    // the remaining entries. Which ACEs combine can therefore depend on arrival
                    // order.
                    GenericAce merged = MergeAces( aces[i], ace );
                    if( merged != null )
                    {
                        aces[i] = (QualifiedAce)merged;
                        found = true;
                        break;
                    }
                }

                if( !found )
                    aces.Add( ace );
            }

            public void CopyTo( RawAcl acl )
            {
                // Sorting by binary form gives a deterministic order for the same set of ACEs,
                // regardless of the order they arrived in.
                aces.Sort( CompareAces );
                foreach( QualifiedAce ace in aces )
                    acl.InsertAce( acl.Count, ace );
            }
        }

        /// <summary>
        /// One ordered bucket of ACEs, subdivided by SID. SortedList uses SecurityIdentifier's own
        /// comparison, so SIDs are written out in that sorted order.
        /// </summary>
        private sealed class AcesGroupedByType
        {
            private readonly SortedList<SecurityIdentifier, AcesGroupedBySid> sidAces = new SortedList<SecurityIdentifier, AcesGroupedBySid>();

            public void AddAce( QualifiedAce ace )
            {
                AcesGroupedBySid grouped;
                if( !sidAces.TryGetValue( ace.SecurityIdentifier, out grouped ) )
                {
                    grouped = new AcesGroupedBySid();
                    sidAces.Add( ace.SecurityIdentifier, grouped );
                }
                grouped.AddAce( ace );
            }

            public void CopyTo( RawAcl acl )
            {
                foreach( AcesGroupedBySid grouped in sidAces.Values )
                    grouped.CopyTo( acl );
            }
        }

        /// <summary>
        /// Sorts ACEs into nine buckets by kind, explicit or inherited, and allow or deny, and then
        /// writes them out in a fixed order. Audit ACEs and a single mandatory label ACE are kept
        /// for SACLs.
        /// </summary>
        private sealed class AceGroups
        {
            readonly AcesGroupedByType explicitDenyAces = new AcesGroupedByType();
            readonly AcesGroupedByType explicitDenyObjectAces = new AcesGroupedByType();
            readonly AcesGroupedByType explicitAllowAces = new AcesGroupedByType();
            readonly AcesGroupedByType explicitAllowObjectAces = new AcesGroupedByType();
            readonly AcesGroupedByType inheritedDenyAces = new AcesGroupedByType();
            readonly AcesGroupedByType inheritedDenyObjectAces = new AcesGroupedByType();
            readonly AcesGroupedByType inheritedAllowAces = new AcesGroupedByType();
            readonly AcesGroupedByType inheritedAllowObjectAces = new AcesGroupedByType();
            readonly AcesGroupedByType auditAces = new AcesGroupedByType();

            /// <summary>
            /// Starts at the source ACL's revision and may be raised to the DS revision when a real
            /// object ACE is kept.
            /// </summary>
            private byte aclRevision;
            private bool isDacl;
            /// <summary>
            /// At most one mandatory label ACE is kept; any later one is rejected.
            /// </summary>
            private GenericAce mandatoryAce = null;

            public AceGroups( byte aclRevision, bool isDacl )
            {
                this.aclRevision = aclRevision;
                this.isDacl = isDacl;
            }

            /// <summary>
            /// Returns false for an ACE that is dropped: one that fails IsValidAce, one whose type
            /// matches no bucket, a second mandatory label, or any label in a DACL.
            /// </summary>
            public bool AddAce( GenericAce ace )
            {
                ObjectAce objectAce = ace as ObjectAce;
                if( objectAce != null )
                {
                    // An object ACE with neither object type nor inherited object type set is
                    // turned into an equivalent common ACE. It then lands in the plain allow or
                    // deny bucket and needs no DS revision.
                    if( objectAce.ObjectAceType == Guid.Empty && objectAce.InheritedObjectAceType == Guid.Empty )
                        ace = new CommonAce( objectAce.AceFlags, objectAce.AceQualifier, objectAce.AccessMask,
                            objectAce.SecurityIdentifier, objectAce.IsCallback, objectAce.GetOpaque() );
                    else if( aclRevision < GenericAcl.AclRevisionDS )
                        aclRevision = GenericAcl.AclRevisionDS;
                }

                QualifiedAce qualifiedAce = ace as QualifiedAce;
                // Validity depends on whether this is a DACL. So allow and deny ACEs never enter a
                // SACL, and audit ACEs never enter a DACL.
                if( qualifiedAce != null && IsValidAce( qualifiedAce, isDacl ) )
                {
                    switch( qualifiedAce.AceType )
                    {
                        case AceType.AccessDenied:
                        case AceType.AccessDeniedCallback:
                            {
                                if( qualifiedAce.IsInherited )
                                    inheritedDenyAces.AddAce( qualifiedAce );
                                else
                                    explicitDenyAces.AddAce( qualifiedAce );
                                return true;
                            }
                        case AceType.AccessDeniedObject:
                        case AceType.AccessDeniedCallbackObject:
                            {
                                if( qualifiedAce.IsInherited )
                                    inheritedDenyObjectAces.AddAce( qualifiedAce );
                                else
                                    explicitDenyObjectAces.AddAce( qualifiedAce );
                                return true;
                            }
                        case AceType.AccessAllowed:
                        case AceType.AccessAllowedCallback:
                            {
                                if( qualifiedAce.IsInherited )
                                    inheritedAllowAces.AddAce( qualifiedAce );
                                else
                                    explicitAllowAces.AddAce( qualifiedAce );
                                return true;
                            }
                        case AceType.AccessAllowedObject:
                        case AceType.AccessAllowedCallbackObject:
                            {
                                if( qualifiedAce.IsInherited )
                                    inheritedAllowObjectAces.AddAce( qualifiedAce );
                                else
                                    explicitAllowObjectAces.AddAce( qualifiedAce );
                                return true;
                            }
                        case AceType.SystemAudit:
                        case AceType.SystemAuditObject:
                        case AceType.SystemAuditCallback:
                        case AceType.SystemAuditCallbackObject:
                            {
                                auditAces.AddAce( qualifiedAce );
                                return true;
                            }
                    }
                }

                CalleFen.Platform.Security.AccessControl.MandatoryAccessLevel level;
                CalleFen.Platform.Security.AccessControl.MandatoryAccessRights rights;
                // Reached only for ACEs that were not placed in a bucket. Only the platform's
                // SecurityManager decides whether such an ACE is a mandatory label.
                if( !isDacl && CalleFen.Platform.Security.AccessControl.SecurityManager.IsMandatoryLabelAce( ace, out level, out rights ) )
                {
                    if( mandatoryAce != null )
                        return false;

                    mandatoryAce = ace;
                    return true;
                }

                return false;
            }

            public RawAcl CreateAcl()
            {
                // 10 is only the initial capacity of the ACL.
                RawAcl acl = new RawAcl( aclRevision, 10 );
                if( isDacl )
                {
                    // Explicit ACEs come before inherited ones, and within each group deny comes
                    // before allow. This gives the usual canonical ACL order.
                    explicitDenyAces.CopyTo( acl );
                    explicitDenyObjectAces.CopyTo( acl );
                    explicitAllowAces.CopyTo( acl );
                    explicitAllowObjectAces.CopyTo( acl );
                    inheritedDenyAces.CopyTo( acl );
                    inheritedDenyObjectAces.CopyTo( acl );
                    inheritedAllowAces.CopyTo( acl );
                    inheritedAllowObjectAces.CopyTo( acl );
                }
                else
                {
                    auditAces.CopyTo( acl );
                    // The label, if any, always goes after all audit ACEs.
                    if( mandatoryAce != null )
                        acl.InsertAce( acl.Count, mandatoryAce );
                }

                return acl;
            }
        }

        private static RawAcl NormalizeAcl( RawAcl acl, bool isDacl )
		{
			AceGroups aceGroups = new AceGroups( acl.Revision, isDacl );
			// The return value of AddAce is ignored, so rejected ACEs simply vanish from the
			// rebuilt ACL.
			foreach( GenericAce ace in acl )
				aceGroups.AddAce( ace );

			return aceGroups.CreateAcl();
		}

		private static RawAcl CopyAcl( RawAcl acl, bool copyLabel )
		{
			// Capacity is sized to the source count, which is an upper bound since label ACEs may
			// be skipped.
			RawAcl result = new RawAcl( acl.Revision, acl.Count );
			foreach( GenericAce ace in acl )
			{
				// The relative order of the ACEs that are kept is preserved.
				if( copyLabel || ace.AceType != SystemMandatoryLabelAceType )
					result.InsertAce( result.Count, ace );
			}

			return result;
		}

        private static bool IsValidAce( QualifiedAce ace, bool isDacl )
        {
            // Проверка корректности Ace.
            if( ace.AccessMask == 0 )
                return false;
            if( ace.PropagationFlags != 0 && ace.InheritanceFlags == 0 )
                return false;
            // Any opaque callback data disqualifies an ACE, so callback ACE types are only kept
            // when they carry none.
            if( ace.OpaqueLength != 0 )
                return false;

            if( isDacl )
            {
                // DACL entries must have no audit flags and must be one of the eight allow or deny
                // types.
                if( ace.AuditFlags != 0 )
                    return false;
                switch( ace.AceType )
                {
                    case AceType.AccessAllowed:
                    case AceType.AccessDenied:
                    case AceType.AccessAllowedObject:
                    case AceType.AccessDeniedObject:
                    case AceType.AccessAllowedCallback:
                    case AceType.AccessDeniedCallback:
                    case AceType.AccessAllowedCallbackObject:
                    case AceType.AccessDeniedCallbackObject:
                        return true;
                }
            }
            else
            {
                // SACL entries must carry audit flags and be one of the four audit types.
                if( ace.AuditFlags == 0 )
                    return false;
                switch( ace.AceType )
                {
                    case AceType.SystemAudit:
                    case AceType.SystemAuditObject:
                    case AceType.SystemAuditCallback:
                    case AceType.SystemAuditCallbackObject:
                        return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Orders ACEs first by size and then byte by byte. Example: a 20-byte ACE sorts before a
		/// 24-byte one without its bytes being read. Two 24-byte ACEs are ordered by their first
		/// differing byte.
		/// </summary>
		private static int CompareAces( QualifiedAce left, QualifiedAce right )
		{
			if( left.BinaryLength < right.BinaryLength )
				return -1;
			if( left.BinaryLength > right.BinaryLength )
				return 1;
			byte[] leftBinary = new byte[left.BinaryLength];
			left.GetBinaryForm( leftBinary, 0 );

			byte[] rightBinary = new byte[right.BinaryLength];
			right.GetBinaryForm( rightBinary, 0 );

			// The length checks above guarantee that both arrays have the same length here.
			for( int i = 0; i < leftBinary.Length; i++ )
			{
				if( leftBinary[i] < rightBinary[i] )
					return -1;
				if( leftBinary[i] > rightBinary[i] )
					return 1;
			}

			return 0;
		}

		/// <summary>
		/// Returns one ACE equivalent to the pair, or null when they cannot be combined. Both must
		/// be explicit, of the same type and with the same inherited object type. The result is
		/// always a copy, so the stored ACEs are not modified in place.
		/// </summary>
		private static QualifiedAce MergeAces( QualifiedAce left, QualifiedAce right )
		{
			if( left.AceType != right.AceType )
				return null;
			if( left.IsInherited || right.IsInherited )
				return null;

			ObjectAce leftObjectAce = left as ObjectAce;
			Guid leftObjType = leftObjectAce != null ? leftObjectAce.ObjectAceType : Guid.Empty;
			Guid leftInhObjType = leftObjectAce != null ? leftObjectAce.InheritedObjectAceType : Guid.Empty;

			ObjectAce rightObjectAce = right as ObjectAce;
			Guid rightObjType = rightObjectAce != null ? rightObjectAce.ObjectAceType : Guid.Empty;
			Guid rightInhObjType = rightObjectAce != null ? rightObjectAce.InheritedObjectAceType : Guid.Empty;
			if( leftInhObjType != rightInhObjType )
				return null;

			if( leftObjType == rightObjType )
			{
				// Same scope and flags: the masks are OR-ed. Example: 0x1 and 0x2 become one ACE
				// with 0x3.
				if( left.AceFlags == right.AceFlags )
				{
					QualifiedAce merged = (QualifiedAce)left.Copy();
					merged.AccessMask |= right.AccessMask;
					return merged;
				}
				else if( left.AccessMask == right.AccessMask
					&& ( left.AceFlags & AceFlags.NoPropagateInherit ) == ( right.AceFlags & AceFlags.NoPropagateInherit ) )
				{
					QualifiedAce merged = (QualifiedAce)left.Copy();
					if( ( right.AceFlags & AceFlags.InheritOnly ) == 0 )
						merged.AceFlags &= ~AceFlags.InheritOnly;
					merged.AceFlags |= ( right.AceFlags &
						( AceFlags.ObjectInherit | AceFlags.ContainerInherit ) );
					return merged;
				}
				else if( ( left.AccessMask & right.AccessMask ) == right.AccessMask
					&& ( left.InheritanceFlags & right.InheritanceFlags ) == right.InheritanceFlags
					&& ( left.PropagationFlags & right.PropagationFlags ) == left.PropagationFlags )
				{
					return (QualifiedAce)left.Copy();
				}
				else if( ( left.AccessMask & right.AccessMask ) == left.AccessMask
					&& ( left.InheritanceFlags & right.InheritanceFlags ) == left.InheritanceFlags
					&& ( left.PropagationFlags & right.PropagationFlags ) == right.PropagationFlags )
				{
					return (QualifiedAce)right.Copy();
				}
			}
			else if( left.AceFlags == right.AceFlags )
			{
				// With differing object types, an ACE with an empty object type applies to every
				// type. When its mask covers the other ACE's mask, it absorbs that ACE.
				if( ( left.AccessMask & right.AccessMask ) == right.AccessMask
					&& leftObjType == Guid.Empty )
					return (QualifiedAce)left.Copy();
				if( ( left.AccessMask & right.AccessMask ) == left.AccessMask
					&& rightObjType == Guid.Empty )
					return (QualifiedAce)right.Copy();
			}

			return null;
		}

        // Независимые методы построения, записи, чтения и проверки дескрипторов безопасности
		public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor GetSecurityDescriptor( Guid descriptorId )
		{
			// The descriptor comes from the base's SecurityCache, keyed by descriptor id.
			return SessionRequest.Current.Base.SecurityCache.GetSecurityDescriptor( descriptorId );
		}

		/// <summary>
		/// Reads the descriptor id for the object from a stored procedure, keyed by object type,
		/// object id and location id.
		/// </summary>
		public static Guid GetObjectSecurityDescriptorId( SecureObject secureObject )
		{
			using(SessionRequest.Current.StartCounter(SessionRequest.Counters.SecurityProcessing))
			using( DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure( "dvsys_sec_get_object_sdid" ) )
			{
				command.SetParameter( "Type", (int)secureObject.ObjectType );
				command.SetParameter( "ObjectID", secureObject.ObjectId );
				command.SetParameter( "LocID", secureObject.LocationId );
				command.SetParameter( "SDID", System.Data.DbType.Guid, System.Data.ParameterDirection.Output );
				// The SQL call has its own counter, nested inside the processing counter, so
				// database time can be told apart from the rest.
				using(SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
					command.ExecuteNonQuery();

				return command.GetGuidParameter( "SDID" );
			}
		}

		/// <summary>
		/// Same lookup as GetObjectSecurityDescriptorId, but for the object's parent.
		/// UpdateObjectSecurityDescriptor treats an empty result as "no parent descriptor".
		/// </summary>
		public static Guid GetParentObjectSecurityDescriptorId( SecureObject secureObject )
		{
			using(SessionRequest.Current.StartCounter(SessionRequest.Counters.SecurityProcessing))
			using( DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure( "dvsys_sec_get_parent_object_sdid" ) )
			{
				command.SetParameter( "Type", (int)secureObject.ObjectType );
				command.SetParameter( "ObjectID", secureObject.ObjectId );
				command.SetParameter( "LocationID", secureObject.LocationId );
				command.SetParameter( "SDID", System.Data.DbType.Guid, System.Data.ParameterDirection.Output );
				using(SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
					command.ExecuteNonQuery();

				return command.GetGuidParameter( "SDID" );
			}
		}

        // Читает дескриптор безопасности объекта. Если до этого id дескриптора
        // у объекта не был получен, инициирует считывание id дескриптора с базы данных.
		public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor GetObjectSecurityDescriptor( SecureObject secureObject )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{

				// Чтение дескриптора безопасности по ID объекта
				if( secureObject.DescriptorId == Guid.Empty )
				{
					// The id is cached on the SecureObject, so later calls with the same instance
					// skip the database.
					secureObject.DescriptorId = GetObjectSecurityDescriptorId( secureObject );
				}

				// Карточки оригиналы не имеют дескриптора безопасности.
				if( secureObject.DescriptorId == Guid.Empty )
				{
					// Only original cards may lack a descriptor. Callers check for this null
					// return and fall back to a default descriptor.
					if( secureObject.ObjectType == SecureObjectEnum.OriginalCard )
						return null;

					throw ExceptionHelper.CreateException( ErrorCodeEnum.InvalidSecurityDescriptor );
				}

				return GetSecurityDescriptor( secureObject.DescriptorId );
			}
		}


        public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor CreateObjectSecurityDescriptor(
            SecureObject secureObject, RawSecurityDescriptor parentDesc )
        {
            // Defaults setDefault to false.
            return CreateObjectSecurityDescriptor( secureObject, parentDesc, false );
        }

        public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor CreateObjectSecurityDescriptor(
            SecureObject secureObject, RawSecurityDescriptor parentDesc, bool setDefault )
        {
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				Guid securityClass = GetSecurityClass( secureObject );
				// The new descriptor combines what is inherited from parentDesc with the current
				// user's default descriptor for the object's class.
				RawSecurityDescriptor securityDesc = CreateSecurityDescriptor( securityClass, parentDesc );

				// Записываем сформированный дескриптор в объект.
				var securityModifier = new CalleFen.Platform.StorageServer.Security.SecurityModifier();
				securityModifier.SetSecurity( secureObject, securityDesc, AccessControlSections.All, CalleFen.Platform.Security.AccessControl.AccessControlPropagation.All, setDefault );

				// The reread reuses secureObject.DescriptorId when it is already set, and
				// otherwise looks it up in the database.
				return GetObjectSecurityDescriptor( secureObject );
			}
		}

        public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor CreateObjectSecurityDescriptor(
            SecureObject secureObject, RawSecurityDescriptor parentDesc, CalleFen.Platform.Security.AccessControl.AccessControlPropagation propagationFlags )
        {
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				Guid securityClass = GetSecurityClass( secureObject );
				// The object's current descriptor serves as the creator descriptor below, so its
				// own entries are combined with what parentDesc passes down.
				var objectDesc = GetObjectSecurityDescriptor( secureObject );

				// Создаем дескриптор
				RawSecurityDescriptor securityDesc = CreateSecurityDescriptor( securityClass, parentDesc, objectDesc.RawSecurityDescriptor, propagationFlags );

                var securityModifier = new CalleFen.Platform.StorageServer.Security.SecurityModifier();
				// propagationFlags only shapes how the descriptor is built; the write itself uses
				// None.
				securityModifier.SetSecurity( secureObject, securityDesc, AccessControlSections.All,
					CalleFen.Platform.Security.AccessControl.AccessControlPropagation.None, false );

				return GetObjectSecurityDescriptor( secureObject );
			}
        }

		public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor SetObjectSecurityDescriptor(
			SecureObject secureObject, RawSecurityDescriptor objectDesc )
		{
			return SetObjectSecurityDescriptor( secureObject, objectDesc, false );
		}

		/// <summary>
		/// Replaces every section of the object's descriptor and propagates with All. setDefault is
		/// passed through to SecurityModifier.
		/// </summary>
		public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor SetObjectSecurityDescriptor(
			SecureObject secureObject, RawSecurityDescriptor objectDesc, bool setDefault )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				var securityModifier = new CalleFen.Platform.StorageServer.Security.SecurityModifier();
				securityModifier.SetSecurity( secureObject, objectDesc, AccessControlSections.All, CalleFen.Platform.Security.AccessControl.AccessControlPropagation.All, setDefault );
				return GetObjectSecurityDescriptor( secureObject );
			}
		}

        /// <summary>
        /// Like the overload above, but the caller chooses the propagation flags and setDefault is
        /// always false.
        /// </summary>
        public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor SetObjectSecurityDescriptor( SecureObject secureObject,
            RawSecurityDescriptor objectDesc, CalleFen.Platform.Security.AccessControl.AccessControlPropagation propagationFlags )
        {
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				var securityModifier = new CalleFen.Platform.StorageServer.Security.SecurityModifier();
				securityModifier.SetSecurity( secureObject, objectDesc, AccessControlSections.All, propagationFlags, false );
				return GetObjectSecurityDescriptor( secureObject );
			}
        }

		/// <summary>
		/// Applies the chosen sections of modificationDesc to the object's descriptor. It
		/// re-inherits from the parent when needed, then writes only those sections with the given
		/// propagation flags.
		/// </summary>
		public static CalleFen.Platform.StorageServer.Security.SecurityDescriptor UpdateObjectSecurityDescriptor(
            SecureObject secureObject, RawSecurityDescriptor modificationDesc,
            AccessControlSections modificationSections, CalleFen.Platform.Security.AccessControl.AccessControlPropagation propagationFlags )
		{
			using( SessionRequest.Current.StartCounter( SessionRequest.Counters.SecurityProcessing ) )
			{
				Guid securityClass = GetSecurityClass( secureObject );

				bool forceChilds = false;
				// Создаем дескриптор, применяем изменения, или создаем новый дескриптор.
				RawSecurityDescriptor securityDesc;
				// Unlike GetObjectSecurityDescriptor, this always asks the database and ignores
				// any id cached on secureObject.
				Guid descId = GetObjectSecurityDescriptorId( secureObject );
				if( descId != Guid.Empty )
				{
					var objectDesc = GetSecurityDescriptor( descId );
					securityDesc = UpdateSecurityDescriptor( securityClass, objectDesc.RawSecurityDescriptor, modificationDesc, modificationSections );

					// Если снята защита DACL или SACL, дескриптор нужно заново унаследовать от родителя.
					if( ( objectDesc.RawSecurityDescriptor.ControlFlags & ControlFlags.DiscretionaryAclProtected ) != 0
						&& ( securityDesc.ControlFlags & ControlFlags.DiscretionaryAclProtected ) == 0 )
					{
						forceChilds = true;
					}
					else if( ( objectDesc.RawSecurityDescriptor.ControlFlags & ControlFlags.SystemAclProtected ) != 0
						 && ( securityDesc.ControlFlags & ControlFlags.SystemAclProtected ) == 0 )
					{
						forceChilds = true;
					}
				}
				else
				{
					// An object with no descriptor yet gets a default one for the current user,
					// and always goes through parent inheritance.
					securityDesc = CreateSecurityDescriptor( securityClass );
					forceChilds = true;
				}

				// Only rows, cards and files are children. Reports and card templates are never
				// re-inherited here, even when forced.
				if( forceChilds && IsChildObject( secureObject ) )
				{
					Guid parentDescId = GetParentObjectSecurityDescriptorId( secureObject );
					if( parentDescId != Guid.Empty )
					{
						var parentDesc = GetSecurityDescriptor( parentDescId );
						// The parent's descriptor is combined with the descriptor built so far,
						// which acts as the creator descriptor, using propagation None.
						securityDesc = SessionRequest.Current.SecurityManager.CreateSecurityDescriptor( securityClass, parentDesc.RawSecurityDescriptor, securityDesc,
							CalleFen.Platform.Security.AccessControl.AccessControlPropagation.None );
					}
				}

				// Записываем сформированный дескриптор в объект.
				var securityModifier = new CalleFen.Platform.StorageServer.Security.SecurityModifier();
				// Only modificationSections are written, using the caller's propagation flags.
				securityModifier.SetSecurity( secureObject, securityDesc, modificationSections, propagationFlags );

				return GetObjectSecurityDescriptor( secureObject );
			}
		}

		/// <summary> Узнает класс безопасности объекта по его типу. </summary>
		/// <param name="secureObject"> Проверяемый объект. </param>
		/// <returns> Класс безопасности, под которым будут проверятся объекты. </returns>
		public static Guid GetSecurityClass( CalleFen.Platform.StorageServer.Security.SecureObject secureObject )
		{
			// Files, reports and the three card-like kinds map to fixed classes. Every other
			// object type uses its LocationId as the security class.
			switch( secureObject.ObjectType )
			{
				case SecureObjectEnum.File:
					return CalleFen.Platform.StorageServer.Security.WellKnownSecurityClass.File;

				case SecureObjectEnum.Report:
					return CalleFen.Platform.StorageServer.Security.WellKnownSecurityClass.Report;

				case SecureObjectEnum.Row:
				case SecureObjectEnum.Card:
				case SecureObjectEnum.CardTemplate:
					return CalleFen.Platform.StorageServer.Security.WellKnownSecurityClass.Card;

				default:
					return secureObject.LocationId;
			}
		}

		/// <summary>
		/// Rows, cards and card templates count as containers; files, reports and other types do
		/// not.
		/// </summary>
		public static bool IsContainer( SecureObject secureObject )
		{
			switch( secureObject.ObjectType )
			{
				case SecureObjectEnum.Row:
				case SecureObjectEnum.Card:
				case SecureObjectEnum.CardTemplate:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Decides which object types may inherit from a parent in UpdateObjectSecurityDescriptor.
		/// Files are children here, but card templates are not.
		/// </summary>
		static bool IsChildObject(SecureObject secureObject)
		{
			switch(secureObject.ObjectType)
			{ 
				case SecureObjectEnum.Row:
				case SecureObjectEnum.Card:
				case SecureObjectEnum.File:
					return true;
			}
			return false;
		}
	}
}
