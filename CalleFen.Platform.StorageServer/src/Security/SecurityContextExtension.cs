/*
 * Acts as a composite ISecurityContextExtension that forwards calls to every application extension
 * implementing the same interface, and adds a mandatory access level and audit logging on top. The
 * static constructor resolves the two named Windows groups to SIDs once. If that resolution fails,
 * the SID stays null and the matching implicit level is never granted. InitializeSecurityContext
 * runs the extensions first and then sets the user's mandatory label. IsAceApplicable stops at the
 * first extension that accepts the ACE. RegisterAuditEvent writes a security log entry for access
 * checks that carry an AccessCheckContext.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Text;


using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;

using CalleFen.Platform.StorageServer.Extensibility;
using CalleFen.Platform.StorageServer.Helpers;

using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.Data;

namespace CalleFen.Platform.StorageServer.Security
{
	internal sealed class SecurityContextExtension : ISecurityContextExtension
	{
		#region .  Constants  .

		private static readonly SecurityIdentifier securityAdminSid;
		private static readonly SecurityIdentifier adminSid;

		#endregion
		#region .  Fields  .

		private readonly DatabaseParameters baseParams;
		#endregion
		#region .  Constructors  .

		/// <summary>
		/// NTAccount.Translate throws when the group cannot be mapped, for example when it does not
		/// exist. The empty catches leave the SID field null in that case, and
		/// ApplyImplicitMandatoryAccessLevel checks for null.
		/// </summary>
		static SecurityContextExtension()
		{
			try
			{
				NTAccount securityAdminsGroup = new NTAccount("CalleFen Security Administrators");
				securityAdminSid = (SecurityIdentifier)securityAdminsGroup.Translate(typeof(SecurityIdentifier));
			}
			catch
			{
			}

			try
			{
				NTAccount adminsGroup = new NTAccount("CalleFen Administrators");
				adminSid = (SecurityIdentifier)adminsGroup.Translate(typeof(SecurityIdentifier));
			}
			catch
			{
			}
		}

		public SecurityContextExtension(DatabaseParameters baseParams)
		{
			if (baseParams == null)
				throw new ArgumentNullException("baseParams");

			this.baseParams = baseParams;
		} 

		#endregion
		#region .  Methods  .

		public void InitializeSecurityContext(SecurityContext securityContext)
		{
			IApplication app = baseParams.Application;
			// Each extension is obtained per call and disposed right after use. A failure in one
			// extension is traced, and the loop moves on to the next.
			foreach (string extKey in app.Extensions.AllKeys)
			{
				try
				{
					using (StorageServerExtension extension = ApplicationHelper.GetExtension(app, extKey))
					{
						ISecurityContextExtension contextExtension = extension as ISecurityContextExtension;
						if (contextExtension != null)
							contextExtension.InitializeSecurityContext(securityContext);
					}
				}
				catch (Exception ex)
				{	// Не смогли проинициализировать расширение
                    StorageServerTrace.Runtime.TraceEvent(TraceEventType.Error, 0,
						Resources.Error_InitializeSecurityContextExtension, extKey, ex.Message);
				}
			}

			// Охранный ярлык
			MandatoryAccessLevel userLevel;
			// A label already on the context is parsed into a level; with no label the user starts
			// at None.
			if (securityContext.MandatoryLabel != null)
			{
				SecurityManager.ParseMandatoryLabelSid(securityContext.MandatoryLabel, out userLevel);
			}
			else
				userLevel = MandatoryAccessLevel.None;

			// Group membership can override the parsed level. For example, a member of the
			// security administrators group ends with FullAccess whatever the label said.
			userLevel = ApplyImplicitMandatoryAccessLevel(securityContext, userLevel);
			securityContext.AddMandatoryLabel(userLevel);
		}

		public bool IsAceApplicable(SecurityContext securityContext, object accessCheckContext, GenericAce ace)
		{
			bool isApplicable = false;

			IApplication app = baseParams.Application;
			// The loop breaks at the first extension that returns true, so later extensions are
			// not asked. Exceptions are traced with the same resource message used during
			// initialization.
			foreach (string extKey in app.Extensions.AllKeys)
			{
				try
				{
					using (StorageServerExtension extension = ApplicationHelper.GetExtension(app, extKey))
					{
						ISecurityContextExtension contextExtension = extension as ISecurityContextExtension;
						if (contextExtension != null && contextExtension.IsAceApplicable(securityContext, accessCheckContext, ace))
						{
							isApplicable = true;
							break;
						}
					}
				}
				catch (Exception ex)
				{	// Не смогли проинициализировать расширение
                    StorageServerTrace.Runtime.TraceEvent(TraceEventType.Error, 0,
						Resources.Error_InitializeSecurityContextExtension, extKey, ex.Message);
				}
			}

			return isApplicable;
		}

		public void RegisterAuditEvent(SecurityContext securityContext, object accessCheckContext, int desiredAccessMask,
			bool accessCheckResult)
		{
			// Only access checks whose context is an AccessCheckContext are audited; any other
			// context type is ignored.
			AccessCheckContext acctxt = accessCheckContext as AccessCheckContext;
			if (acctxt != null)
			{
				LogEventData data = new LogEventData();
				data.AddDataEntry(new LogEventDataEntry
				{
					Name = "SecurityClassID",
					Value = SecurityMethods.GetSecurityClass(acctxt.SecureObject).ToString()
				});

				// The event data, which holds the secure object's security class ID, is serialized
				// to an XML string and passed with the log record.
				StringBuilder builder = new StringBuilder();
				using (XmlWriter xmlWriter = XmlWriter.Create(builder))
					data.Save(xmlWriter);

				// The audit flag is Success or Failure according to the access check result.
				LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.AccessCheck.Id,
					(int)acctxt.SecureObject.ObjectType, acctxt.SecureObject.ObjectId, acctxt.SecureObject.LocationId,
					acctxt.ObjectType, accessCheckResult ? AuditFlags.Success : AuditFlags.Failure, desiredAccessMask,
					builder.ToString());
			}
		}

		#endregion
		#region .  Auxiliary Private Methods  .

		private static MandatoryAccessLevel ApplyImplicitMandatoryAccessLevel(SecurityContext securityContext, MandatoryAccessLevel userLevel)
		{
            // The security administrators group is checked first, so a member of both groups gets
            // FullAccess rather than AdminAccess.
            if ((securityAdminSid != null) && securityContext.IsInGroup(securityAdminSid))
				return MandatoryAccessLevel.FullAccess;

            if ((adminSid != null) && securityContext.IsInGroup(adminSid))
				return MandatoryAccessLevel.AdminAccess;

			return userLevel;
		}

		#endregion
	}
}
