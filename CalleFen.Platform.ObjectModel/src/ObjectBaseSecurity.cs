/*
 * Holds one object's security descriptor as a raw byte array and exposes it to managed callers
 * through ISecureObject and to COM through the native interface. GetDefaultValue supplies a
 * property accessor that builds the wrapper on demand. For an object already stored, the
 * descriptor of the requested access-control type is read from the persistent store. For an object
 * in the Added state, a new descriptor is created that inherits from a parent found by
 * GetParentDescriptor. SetAccessControl passes changes through the persistent store and, when the
 * bytes actually change, marks the owning object modified in the state service.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Security.AccessControl;
using NativeSecureObject = CalleFen.Platform.Interop.NativeMethods.ISecureObject;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// COM clients get NativeSecureObject as the default interface, while AutoDual also publishes
	/// the class's own members.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComDefaultInterface(typeof(NativeSecureObject))]
	public sealed class ObjectBaseSecurity : ISecureObject, NativeSecureObject
	{
		/// <summary>
		/// Reported by SecurityClassId and passed to the persistent store when descriptors are
		/// created or updated.
		/// </summary>
		private static readonly Guid securityClass = new Guid("{BFB731F9-75B0-432C-9893-0F61CD20B49F}");

		#region Поля 

		/// <summary>
		/// Current descriptor bytes; stays null when the constructor receives null, and
		/// GetAccessControl returns it unchanged.
		/// </summary>
		private byte[] descBytes;
		private ISecureObject parent; 
		private IPersistentStore persistentStore;
        /// <summary>
        /// The owner whose state is marked modified when SetAccessControl changes the descriptor.
        /// </summary>
        private ObjectBase objectBase;


        #endregion

		/// <summary>
		/// Each call of the returned delegate builds a new wrapper for arg.Object, so no instance
		/// is shared between reads; it yields null when arg.Object is null.
		/// </summary>
		public static ObjectPropertyAccessorDelegate GetDefaultValue(ObjectAccessControlType accessControlType)
		{
			return
				delegate(ObjectPropertyAccessorDelegateArgs arg)
				{
					var res = GetRowDefaultObjectBaseSecurity(arg.Object, accessControlType); 
					return res;
				};
		}

		internal ObjectBaseSecurity(string name, byte[] descBytes, ObjectBase objectBase, IPersistentStore persistentStore) : this(name, descBytes, objectBase, null, persistentStore) { }

		internal ObjectBaseSecurity(string name, byte[] descBytes, ObjectBase objectBase, ISecureObject parent, IPersistentStore persistentStore)
		{
			this.Id     = new Guid(); 
			this.Name   = name;
			// FullName starts equal to Name; both remain settable afterwards.
			this.FullName = name;
			this.parent = parent; 
			this.persistentStore = persistentStore;
            this.objectBase = objectBase;

			// A null descriptor is not replaced with an empty array, so GetAccessControl can
			// return null.
			if (descBytes != null)
			{
				this.descBytes = descBytes;
			}		
		}

        #region ISecureObject Properties

        public string FullName { get; set; }

        public Guid Id { get; private set; }
        public string Name { get; set; }
        public ISecureObject Parent { get { return this.parent; } }
        public Guid SecurityClassId { get { return securityClass; } }
		public bool AcceptSecurityChangesOnly { get; set; }
		#endregion
		#region ISecureObject Methods

		/// <summary>
		/// Access checks are not performed by this type; both overloads throw
		/// NotSupportedException.
		/// </summary>
		public bool AccessCheck(int desiredAccess, out int grantedAccess)
		{
			throw new NotSupportedException();
		}

		public bool AccessCheck(Guid objectType, int desiredAccess, out int grantedAccess)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the whole stored array regardless of which sections are requested.
		/// </summary>
		public byte[] GetAccessControl(AccessControlSections includeSections)
		{
			return this.descBytes; 
		}

		public void SetAccessControl(byte[] descBytes, AccessControlSections includeSections, AccessControlPropagation propagationFlags)
        {
            // The store merges the current bytes with the incoming ones for the given sections, so
            // the result may differ from the bytes passed in.
            var arr = 
				persistentStore.UpdateSecurityDescriptor(
						this.SecurityClassId, 
					    this.descBytes, 
						descBytes,
						includeSections);

            // Only a real change updates the field and dirties the owner; writing back an
            // identical descriptor leaves the object's state as it was.
            if (!ByteArrayEquals(this.descBytes, arr))
            {
                this.descBytes = arr;
                // The cast requires the owner to implement IObjectWithState; an owner with no
                // ObjectState gets the new bytes but no change tracking.
                var objWithState = (IObjectWithState)this.objectBase;
                if (objWithState.ObjectState != null)
                {
                    var objState = objWithState.ObjectState.Context.GetService<IObjectStateService>();
                    // Passing no property moves the owner into the modified set without recording
                    // an original value or raising ObjectModified.
                    objState.TrackModifiedObject(this.objectBase, null, null, null);
                }
            }
		}

        private static bool ByteArrayEquals(byte[] a1, byte[] a2)
        {
            // A null array equals only another null; different lengths compare unequal without scanning.
            if (a1 == null || a2 == null) return a1 == a2;
            if (a1.Length != a2.Length) return false;
            for (int i = 0; i < a1.Length; i++) if (a1[i] != a2[i]) return false;
            return true;
        }

        #endregion

		/// <summary>
		/// Builds the security wrapper for one object; a stored object gets its persisted
		/// descriptor, and a new object gets a freshly created, inherited one.
		/// </summary>
		private static ObjectBaseSecurity GetRowDefaultObjectBaseSecurity(ObjectBase objectBase, ObjectAccessControlType accessControlType)
		{

            var securityDescriptor = (IObjectWithState)objectBase;
            if (securityDescriptor != null)
            {
                var context = securityDescriptor.ObjectState.Context;
                CalleFen.Platform.ObjectModel.Mapping.IObjectMapper objMapper = context.GetObjectMapper(objectBase.GetType());
                ObjectState objState = context.GetService<IObjectStateService>().GetObjectState(objectBase); 
                Guid typeGuid = objMapper.Mapping.ObjectTypeId;
                // Without the Added flag the object exists in the store, so its descriptor is read
                // rather than created.
                if ((objState.Flags & ObjectStateFlags.Added) != ObjectStateFlags.Added)
                {
                    Guid id = context.GetObjectRef(objectBase).Id;
                    // Loads the stored object by type and id, takes the child entry with the same
                    // id and type, and reads its access control for the requested type.
                    byte[] arr = context.PersistentStore.GetObject(typeGuid, id).GetChildObject(id, typeGuid).GetObjectAccessControl(accessControlType);
                    return new ObjectBaseSecurity(objMapper.Mapping.SecurityMap.Name, arr, objectBase, context.PersistentStore);
                }
                else
                {
                    // A new object has no stored descriptor yet, so one is created for this
                    // security class from the inherited parent descriptor.
                    byte[] parentDescriptor = GetParentDescriptor(context, objectBase, typeGuid);
                    var byteArray = context.PersistentStore.CreateSecurityDescriptor(securityClass,
                        parentDescriptor,
                        0);
                    return new ObjectBaseSecurity(objMapper.Mapping.SecurityMap.Name, byteArray, objectBase, context.PersistentStore);
                }
            }
            return null; 
		}

        /// <summary>
        /// Finds the descriptor a new object inherits. A table row uses its parent row; otherwise
        /// the nearest ancestor section with its own descriptor is used; failing both, the card's
        /// descriptor is used.
        /// </summary>
        private static byte[] GetParentDescriptor(ObjectContext context, ObjectBase objectBase, Guid objectTypeId)
        {
            var metadataProvider = context.GetService<IMetadataProvider>();
            var stateService = context.GetService<IObjectStateService>();
            CardSection section = metadataProvider.GetSection(objectTypeId);

            // строка - наследуется от родительской строки, у которой собственные права 
            // или от секции, которой эта строка принадлежит 
            if (section.SectionType == SectionType.Table)
            {
                var parentObjectBase = (ObjectBase)ObjectHelper.GetParent(objectBase, objectBase.GetType());
                if (parentObjectBase != null)
                {
                    // The parent row may itself be new, in which case the recursion continues
                    // upward until a stored descriptor or the card is reached.
                    return GetRowDefaultObjectBaseSecurity(parentObjectBase, ObjectAccessControlType.Row).GetAccessControl(AccessControlSections.All); 
                }
            }

            // Использует родительскую секцию 

            var parentSection = section.GetParent<CardSection>();
            // Sections flagged SimpleSecurity keep no descriptors of their own and are skipped, so
            // inheritance continues upward to the first section with its own descriptor.
            while (parentSection != null && ((parentSection.SectionFlags & SectionFlags.SimpleSecurity) != 0))
            {
                parentSection = parentSection.GetParent<CardSection>(); 
            }
            if (parentSection != null)
            {
                // Walks up the object tree until it reaches the object whose mapping's type id
                // equals the chosen section's id, which is the object that owns the descriptor.
                var parentObjectBase = (ObjectBase)ObjectHelper.GetParent(objectBase, objectBase.GetType());
                var objMapper = context.GetObjectMapper(parentObjectBase.GetType());

                while (objMapper.Mapping.ObjectTypeId != parentSection.Id)
                {
                    parentObjectBase = (ObjectBase)ObjectHelper.GetParent(parentObjectBase, objectBase.GetType());
                    objMapper = context.GetObjectMapper(parentObjectBase.GetType()); 
                }
                return GetRowDefaultObjectBaseSecurity(parentObjectBase, ObjectAccessControlType.Row).GetAccessControl(AccessControlSections.All);
            }
            // если секция не содержит дескриптор, и не использует родительский, то использует Card
            var topParentObjectBase = ObjectHelper.GetTopParentObjectBase(objectBase);
            // Last resort: reads the Card-level access control of the top-level object from the
            // store.
            return context.PersistentStore.GetObject(context.GetObjectRef(topParentObjectBase).Id, false).GetObjectAccessControl(ObjectAccessControlType.Card);
        }

        #region ISecureObject Methods

		string NativeSecureObject.ID
		{
			// Format "B" gives 32 hex digits in 8-4-4-4-12 groups enclosed in braces, the string
			// form COM callers receive.
			get { return Id.ToString("B"); }
		}

		string NativeSecureObject.SecurityClassID
		{
			get { return SecurityClassId.ToString("B"); }
		}

		string NativeSecureObject.Name
		{
			get { return Name; }
		}

		string NativeSecureObject.FullName
		{
			get { return FullName; }
		}

		object NativeSecureObject.Parent
		{
			get { return parent; }
		}

		object NativeSecureObject.GetSecurity(int securityInformation)
		{
			// SecurityManager turns the native security-information bits into the managed section
			// flags.
			AccessControlSections accessControlSections = SecurityManager.GetAccessControlSections(securityInformation);
			return GetAccessControl(accessControlSections);
		}

		void NativeSecureObject.SetSecurity(object securityDescriptor, int securityInformation)
		{
			// A descriptor that is not a byte array is ignored without error.
			var desc = securityDescriptor as byte[];
			if (desc != null)
			{
				AccessControlSections accessControlSections = SecurityManager.GetAccessControlSections(securityInformation);
				// The same integer also supplies the propagation flags, so one native value drives
				// both sections and propagation.
				AccessControlPropagation accessControlPropagation = SecurityManager.GetAccessControlPropagation(securityInformation);
				SetAccessControl(desc, accessControlSections, accessControlPropagation);
			}
		}

		#endregion
	}
}
