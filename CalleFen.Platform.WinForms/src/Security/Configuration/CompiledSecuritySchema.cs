/*
 * Builds and caches one CompiledSecurityClass per object-type GUID from the class hierarchy held
 * by a SecurityManager. On a cache miss it walks from the root ancestor down to the requested
 * class and merges inherit types and access rights, so that a subclass entry with the same
 * identity replaces the inherited one. It then derives object-type levels, the default access
 * index and the generic mapping before marshaling. Disposing the schema releases every cached
 * class.
 */
using System;
using System.Collections.Generic;

using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.Security.Configuration
{
	internal sealed class CompiledSecuritySchema : IDisposable
	{
		/// <summary>
		/// Cache keyed by object type; the schema owns these entries and disposes them.
		/// </summary>
		private Dictionary<Guid, CompiledSecurityClass> compiledClasses = new Dictionary<Guid, CompiledSecurityClass>();

		private SecurityManager securityManager;

		public CompiledSecuritySchema(SecurityManager securityManager)
		{
			if (securityManager == null)
				throw Error.ArgumentNull("securityManager");

			this.securityManager = securityManager;
		}

		public CompiledSecurityClass GetSecurityClass(Guid objectType)
		{
			CompiledSecurityClass compiledClass;
			// Each GUID is compiled once and later calls return the same instance, so a caller
			// that disposed it would leave an emptied instance in the cache.
			if (!compiledClasses.TryGetValue(objectType, out compiledClass))
			{
				compiledClass = CompileSecurityClass(objectType);
				compiledClasses.Add(objectType, compiledClass);
			}

			return compiledClass;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Cached classes are released only on explicit disposal; each class has its own finalizer
		/// for the other path.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing && compiledClasses != null)
			{
				foreach (CompiledSecurityClass compiledSchema in compiledClasses.Values)
					compiledSchema.Dispose();

				compiledClasses = null;
			}
		}

		/// <summary>
		/// The object-type list always begins with the empty GUID at level 0, and access rights
		/// that carry other GUIDs append their entries after it.
		/// </summary>
		private CompiledSecurityClass CompileSecurityClass(Guid objectType)
		{
			List<InheritType> inheritTypes = new List<InheritType>();
			List<AccessRight> accessRights = new List<AccessRight>();

			PopulateSecurityClassInfo(objectType, inheritTypes, accessRights);

			// Remains 0, the first right, unless some right carries AccessDefault.
			int defaultAccess = 0;
			GenericMapping genericMapping = new GenericMapping();

			Dictionary<Guid, int> objectTypes = new Dictionary<Guid, int>();
			objectTypes.Add(Guid.Empty, 0);
			CompileAccessRights(accessRights, objectTypes, ref genericMapping, ref defaultAccess);

			return new CompiledSecurityClass(
					objectTypes,
					inheritTypes,
					accessRights,
					defaultAccess,
					genericMapping);
		}

		private void CompileAccessRights(
				IList<AccessRight> accessRights,
				IDictionary<Guid, int> objectTypes,
				ref GenericMapping genericMapping,
				ref int defaultAccess)
		{
			foreach (AccessRight accessRight in accessRights)
			{
				// Each distinct non-empty GUID is added once, at the level its flags select: 1 for
				// AccessContainer, 2 for InheritOnly, otherwise 0. AccessContainer takes
				// precedence when both flags are set.
				if (accessRight.Id != Guid.Empty && !objectTypes.ContainsKey(accessRight.Id))
				{
					if ((accessRight.Flags & AccessRightFlags.AccessContainer) == AccessRightFlags.AccessContainer)
						objectTypes.Add(accessRight.Id, 1);
					else if ((accessRight.Flags & AccessRightFlags.InheritOnly) == AccessRightFlags.InheritOnly)
						objectTypes.Add(accessRight.Id, 2);
					else
						objectTypes.Add(accessRight.Id, 0);
				}

				// When several rights are marked default, later matches overwrite the index, which
				// comes from IndexOf.
				if ((accessRight.Flags & AccessRightFlags.AccessDefault) == AccessRightFlags.AccessDefault)
					defaultAccess = accessRights.IndexOf(accessRight);

				// Each generic right ORs together the masks of all rights mapped to it. For
				// example, masks 0x1 and 0x4 both mapped to GenericRead give GenericRead 0x5.
				if ((accessRight.Mappings & AccessRightMappings.GenericRead) == AccessRightMappings.GenericRead)
					genericMapping.GenericRead |= accessRight.Mask;
				if ((accessRight.Mappings & AccessRightMappings.GenericWrite) == AccessRightMappings.GenericWrite)
					genericMapping.GenericWrite |= accessRight.Mask;
				if ((accessRight.Mappings & AccessRightMappings.GenericExecute) == AccessRightMappings.GenericExecute)
					genericMapping.GenericExecute |= accessRight.Mask;
				if ((accessRight.Mappings & AccessRightMappings.GenericAll) == AccessRightMappings.GenericAll)
					genericMapping.GenericAll |= accessRight.Mask;
			}
		}

		/// <summary>
		/// Recursing on ParentId before adding this class's entries places ancestors first, so this
		/// class can override them. Recursion ends when the manager returns null for an id.
		/// </summary>
		private void PopulateSecurityClassInfo(Guid objectType, IList<InheritType> inheritTypes, IList<AccessRight> accessRights)
		{
			SecurityClass securityClass = securityManager.GetSecurityClass(objectType);
			if (securityClass != null)
			{
				PopulateSecurityClassInfo(securityClass.ParentId, inheritTypes, accessRights);

				foreach (InheritType inheritType in securityClass.InheritTypes)
				{
					// remove existing inherit type
					foreach (InheritType it in inheritTypes)
					{
						// Inherit types match on Id and Flags. The old entry is removed even when
						// the new one is Hidden, which lets a subclass hide an inherited entry.
						if (it.Id == inheritType.Id && it.Flags == inheritType.Flags)
						{
							// Breaking immediately after Remove is required because a List cannot
							// be modified while it is being enumerated.
							inheritTypes.Remove(it);
							break;
						}
					}

					if (!inheritType.Hidden)
						inheritTypes.Add(inheritType);
				}

				foreach (AccessRight accessRight in securityClass.AccessRights)
				{
					// remove existing access right
					foreach (AccessRight ar in accessRights)
					{
						// Access rights match on Id and Mask; removing and then re-adding moves a
						// replaced right to the end of the list.
						if (ar.Id == accessRight.Id && ar.Mask == accessRight.Mask)
						{
							accessRights.Remove(ar);
							break;
						}
					}

					if (!accessRight.Hidden)
						accessRights.Add(accessRight);
				}
			}
		}

		#endregion
	}
}
