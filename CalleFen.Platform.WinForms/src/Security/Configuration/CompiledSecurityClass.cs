/*
 * Marshals a security class description into arrays of SI_OBJECT_TYPE, SI_INHERIT_TYPE and
 * SI_ACCESS structures in COM task memory, and exposes each base pointer and count for native
 * calls. The constructor checks its collections and then builds the three arrays in turn. Each
 * element also owns GUID blocks, and for inherit types and access rights a name string, that are
 * allocated separately. Disposal, whether explicit or through the finalizer, walks each array by
 * its count to free those inner blocks before it frees the array itself. The pointers stay valid
 * only until Dispose runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.Security.Configuration
{
	/// <summary>
	/// Native security class.
	/// Provides marshaling of configuration data.
	/// </summary>
	internal sealed class CompiledSecurityClass : IDisposable
	{
		// comments extracted from http://msdn2.microsoft.com/en-us/library/aa379593.aspx

		private IntPtr pObjectTypes;					// An array of GUIDs that represents the types of objects that this provider supports		
		/// <summary>
		/// Number of SI_OBJECT_TYPE entries at pObjectTypes; FreeObjectTypes reads back exactly
		/// this many slots.
		/// </summary>
		private int objectTypesCount;
		/// <summary>
		/// Array of SI_INHERIT_TYPE entries, each pointing at its own name string and GUID block.
		/// </summary>
		private IntPtr pInheritTypes;
		/// <summary>
		/// Incremented as each entry is written, so FreeInheritTypes visits only slots that were
		/// initialized.
		/// </summary>
		private int inheritTypesCount;
		/// <summary>
		/// Array of SI_ACCESS entries, each pointing at its own name string and GUID block.
		/// </summary>
		private IntPtr pAccessRights;
		/// <summary>
		/// Counts written SI_ACCESS entries, in the same way as inheritTypesCount.
		/// </summary>
		private int accessRightsCount;
		/// <summary>
		/// Index of the default right within the access rights array, stored as given.
		/// </summary>
		private	int defaultAccess;
		private GenericMapping genericMapping;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompiledSecurityClass"/>.
		/// </summary>
		/// <param name="objectTypes">The object types.</param>
		/// <param name="inheritTypes">The inherit types.</param>
		/// <param name="accessRights">The access rights.</param>
		/// <param name="defaultAccess">Index of default access right.</param>
		/// <param name="genericMapping">The generic mapping.</param>
		public CompiledSecurityClass(
			IDictionary<Guid, int> objectTypes,
			ICollection<InheritType> inheritTypes,
			ICollection<AccessRight> accessRights,
			int defaultAccess,
			GenericMapping genericMapping)
		{
			// Null collections are rejected before any native memory is allocated.
			if (objectTypes == null)
				throw Error.ArgumentNull("objectTypes");
			if (inheritTypes == null)
				throw Error.ArgumentNull("inheritTypes");
			if (accessRights == null)
				throw Error.ArgumentNull("accessRights");

			CompileObjectTypes(objectTypes);
			CompileInheritTypes(inheritTypes);
			CompileAccessRights(accessRights);

			this.genericMapping = genericMapping;
			this.defaultAccess = defaultAccess;
		}

		/// <summary>
		/// Releases the native memory if Dispose was never called.
		/// </summary>
		~CompiledSecurityClass()
		{
			Dispose(false);
		}

		public IntPtr ObjectTypes
		{
			get { return pObjectTypes; }
		}

		public int ObjectTypesCount
		{
			get { return objectTypesCount; }
		}

		public IntPtr InheritTypes
		{
			get { return pInheritTypes; }
		}

		public int InheritTypesCount
		{
			get { return inheritTypesCount; }
		}

		public IntPtr AccessRights
		{
			get { return pAccessRights; }
		}

		public int AccessRightsCount
		{
			get { return accessRightsCount; }
		}

		public int DefaultAccessIndex
		{
			get { return defaultAccess; }
		}

		public GenericMapping GenericMapping
		{
			get { return genericMapping; }
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposing flag is not consulted because every block here is unmanaged, so Dispose
		/// and the finalizer release the same memory. Each Free method zeroes its pointer, so a
		/// second call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			FreeObjectTypes();
			FreeInheritTypes();
			FreeAccessRights();
		}

		/// <summary>
		/// Takes the dictionary count as the entry count up front and writes one SI_OBJECT_TYPE per
		/// pair, with Level set from the value truncated to short. For example, two pairs allocate
		/// 2 * sizeof(SI_OBJECT_TYPE) bytes plus two 16-byte GUID blocks.
		/// </summary>
		private void CompileObjectTypes(IDictionary<Guid, int> objectTypes)
		{
			objectTypesCount = objectTypes.Count;
			pObjectTypes = Marshal.AllocCoTaskMem(objectTypesCount * Marshal.SizeOf(typeof(NativeMethods.SI_OBJECT_TYPE)));
			IntPtr pObjectTypeCurrent = pObjectTypes;

			foreach (KeyValuePair<Guid, int> pair in objectTypes)
			{
				NativeMethods.SI_OBJECT_TYPE nativeObjectType = new NativeMethods.SI_OBJECT_TYPE();
				nativeObjectType.pGuid = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
				nativeObjectType.Level = (short)pair.Value;
				// The GUID is copied into its own block and the struct keeps only its address;
				// fDeleteOld is false because the target memory is freshly allocated.
				Marshal.StructureToPtr(pair.Key, nativeObjectType.pGuid, false);

				Marshal.StructureToPtr(nativeObjectType, pObjectTypeCurrent, false);
				// Steps by the marshaled struct size to reach the next array slot.
				pObjectTypeCurrent = NativeMethods.IntPtrAdd(pObjectTypeCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_OBJECT_TYPE)));
			}
		}

		/// <summary>
		/// Sizes the array from the collection count but counts entries only as they are written,
		/// so the free path reads only filled slots.
		/// </summary>
		private void CompileInheritTypes(ICollection<InheritType> inheritTypes)
		{
			inheritTypesCount = 0;
			pInheritTypes = Marshal.AllocCoTaskMem(inheritTypes.Count * Marshal.SizeOf(typeof(NativeMethods.SI_INHERIT_TYPE)));
			IntPtr pInheritTypeCurrent = pInheritTypes;

			foreach (InheritType inheritType in inheritTypes)
			{
				NativeMethods.SI_INHERIT_TYPE nativeInheritType = new NativeMethods.SI_INHERIT_TYPE();
				nativeInheritType.dwFlags = (int)inheritType.Flags;
				// The name is stored as a Unicode string in task memory owned by this object and
				// freed in FreeInheritTypes.
				nativeInheritType.pszName = Marshal.StringToCoTaskMemUni(inheritType.Name.ToString());
				nativeInheritType.pGuid = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
				Marshal.StructureToPtr(inheritType.Id, nativeInheritType.pGuid, false);

				Marshal.StructureToPtr(nativeInheritType, pInheritTypeCurrent, false);
				inheritTypesCount++;
				pInheritTypeCurrent = NativeMethods.IntPtrAdd(pInheritTypeCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_INHERIT_TYPE)));
			}
		}

		/// <summary>
		/// Follows the same layout as CompileInheritTypes, and also copies each right's mask and
		/// flags into its SI_ACCESS slot.
		/// </summary>
		private void CompileAccessRights(ICollection<AccessRight> accessRights)
		{
			accessRightsCount = 0;
			pAccessRights = Marshal.AllocCoTaskMem(accessRights.Count * Marshal.SizeOf(typeof(NativeMethods.SI_ACCESS)));
			IntPtr pAccessRightCurrent = pAccessRights;

			foreach (AccessRight accessRight in accessRights)
			{
				NativeMethods.SI_ACCESS nativeAccessRight = new NativeMethods.SI_ACCESS();
				nativeAccessRight.dwMask = accessRight.Mask;
				nativeAccessRight.dwFlags = (int)accessRight.Flags;
				nativeAccessRight.pszName = Marshal.StringToCoTaskMemUni(accessRight.Name.ToString());
				nativeAccessRight.pGuid = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
				Marshal.StructureToPtr(accessRight.Id, nativeAccessRight.pGuid, false);

				Marshal.StructureToPtr(nativeAccessRight, pAccessRightCurrent, false);
				accessRightsCount++;
				pAccessRightCurrent = NativeMethods.IntPtrAdd(pAccessRightCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_ACCESS)));
			}
		}

		/// <summary>
		/// Reads each entry back to recover its GUID pointer and frees it, then frees the array and
		/// zeroes the field so repeated calls are harmless.
		/// </summary>
		private void FreeObjectTypes()
		{
			if (pObjectTypes != IntPtr.Zero)
			{
				IntPtr pObjectTypeCurrent = pObjectTypes;
				for (int i = 0; i < objectTypesCount; ++i)
				{
					NativeMethods.SI_OBJECT_TYPE nativeObjectType = (NativeMethods.SI_OBJECT_TYPE)Marshal.PtrToStructure(pObjectTypeCurrent, typeof(NativeMethods.SI_OBJECT_TYPE));
					Marshal.FreeCoTaskMem(nativeObjectType.pGuid);
					pObjectTypeCurrent = NativeMethods.IntPtrAdd(pObjectTypeCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_OBJECT_TYPE)));
				}

				Marshal.FreeCoTaskMem(pObjectTypes);
				pObjectTypes = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Frees each entry's name and GUID blocks before the array that holds their addresses; the
		/// array has to stay readable until every inner pointer has been fetched.
		/// </summary>
		private void FreeInheritTypes()
		{
			if (pInheritTypes != IntPtr.Zero)
			{
				IntPtr pInheritTypeCurrent = pInheritTypes;
				for (int i = 0; i < inheritTypesCount; ++i)
				{
					NativeMethods.SI_INHERIT_TYPE nativeInheritType = (NativeMethods.SI_INHERIT_TYPE)Marshal.PtrToStructure(pInheritTypeCurrent, typeof(NativeMethods.SI_INHERIT_TYPE));
					Marshal.FreeCoTaskMem(nativeInheritType.pszName);
					Marshal.FreeCoTaskMem(nativeInheritType.pGuid);

					pInheritTypeCurrent = NativeMethods.IntPtrAdd(pInheritTypeCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_INHERIT_TYPE)));
				}

				Marshal.FreeCoTaskMem(pInheritTypes);
				pInheritTypes = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Uses the same release order as FreeInheritTypes, applied to the SI_ACCESS array.
		/// </summary>
		private void FreeAccessRights()
		{
			if (pAccessRights != IntPtr.Zero)
			{
				IntPtr pAccessRightCurrent = pAccessRights;
				for (int i = 0; i < accessRightsCount; ++i)
				{
					NativeMethods.SI_ACCESS nativeAccessRight = (NativeMethods.SI_ACCESS)Marshal.PtrToStructure(pAccessRightCurrent, typeof(NativeMethods.SI_ACCESS));
					Marshal.FreeCoTaskMem(nativeAccessRight.pszName);
					Marshal.FreeCoTaskMem(nativeAccessRight.pGuid);

					pAccessRightCurrent = NativeMethods.IntPtrAdd(pAccessRightCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_ACCESS)));
				}

				Marshal.FreeCoTaskMem(pAccessRights);
				pAccessRights = IntPtr.Zero;
			}
		}

		#endregion
	}
}
