/*
 * Describes one node in the folder tree: its name, type, flags, optional reference, default saved
 * view, security, author data and nested child folders. Every value lives in the ObjectBase
 * property store behind a static ObjectProperty registered in the static constructor. The CLR
 * properties are thin GetValue and SetValue wrappers over those entries. Children are held in the
 * Folders collection, and Parent is resolved through ObjectHelper rather than a stored field.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	[Serializable()]
	public sealed class FoldersFolder : ObjectBase
	{
		#region Properties

		public static ObjectProperty NameProperty;
		public static ObjectProperty TypeProperty;
		public static ObjectProperty FlagsProperty;
		public static ObjectProperty ReferenceProperty;
		public static ObjectProperty DefaultViewProperty;
		public static ObjectProperty FoldersProperty;
		public static ObjectProperty SecurityProperty;
		public static ObjectProperty CreatedByProperty;
		public static ObjectProperty CreateDateProperty;
		public static ObjectProperty ExtTypeIDProperty;

		public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
		/// <summary>
		/// FolderType and FolderFlags use properties registered under the names Type and Flags, so
		/// the stored names differ from the CLR property names.
		/// </summary>
		public FolderType FolderType { get { return (FolderType)GetValue(TypeProperty); } set { SetValue(TypeProperty, value); } }

		public FoldersFolderFlags FolderFlags { get { return (FoldersFolderFlags)GetValue(FlagsProperty); } set { SetValue(FlagsProperty, value); } }

		/// <summary>
		/// Reference and ExtTypeID are cast to Guid?, so a null from the store reads back as null
		/// instead of failing the cast.
		/// </summary>
		public Guid? Reference { get { return (Guid?)(GetValue(ReferenceProperty)); } set { SetValue(ReferenceProperty, value); } }
		public SavedViewsView DefaultView { get { return (SavedViewsView)GetValue(DefaultViewProperty); } set { SetValue(DefaultViewProperty, value); } }
		/// <summary>
		/// Folders and Security expose no setter, so these objects can only be read through this
		/// class, not replaced.
		/// </summary>
		public ObjectCollection<FoldersFolder> Folders { get { return (ObjectCollection<FoldersFolder>)GetValue(FoldersProperty); } }
		public ObjectBaseSecurity Security { get { return (ObjectBaseSecurity)GetValue(SecurityProperty); } }
		
		public FoldersFolder Parent
		{ 
			// Parent is not a registered property. It is resolved on each read through
			// ObjectHelper.GetParent.
			get { return ObjectHelper.GetParent<FoldersFolder>(this); } 
		}

		/// <summary>
		/// <p class="changed_added_5_7">The user account by which represents name of the author.</p>
		/// </summary>
		public string CreatedBy { get { return (string)GetValue(CreatedByProperty); } set { SetValue(CreatedByProperty, value); } }

		/// <summary>
		/// <p class="changed_added_5_7">Date When the object has been registered in the system.</p>
		/// </summary>
		public DateTime CreateDate { get { return (DateTime)GetValue(CreateDateProperty); } set { SetValue(CreateDateProperty, value); } }
		public Guid? ExtTypeID { get { return (Guid?)GetValue(ExtTypeIDProperty); } set { SetValue(ExtTypeIDProperty, value); } }

		#endregion

		#region Constructors
		
		[DebuggerHidden]
		static FoldersFolder()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(FoldersFolder));

			TypeProperty = ObjectProperty.Register("Type", typeof(FolderType), typeof(FoldersFolder));

			FlagsProperty = ObjectProperty.Register("Flags", typeof(FoldersFolderFlags), typeof(FoldersFolder));

			ReferenceProperty = ObjectProperty.Register("Reference", typeof(Guid?), typeof(FoldersFolder));
			DefaultViewProperty = ObjectProperty.Register("DefaultView", typeof(SavedViewsView), typeof(FoldersFolder));
			// The child list is registered with FoldersFolder as its element type, which lets
			// folders nest to any depth.
			FoldersProperty = ObjectProperty.Register("Folders", typeof(ObjectCollection<FoldersFolder>), typeof(FoldersFolder));
			// When nothing has been set, Security starts from the folder row's access control
			// supplied by ObjectBaseSecurity.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(FoldersFolder), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.CardType));
			// Security is the only property here registered with explicit options and a default
			// value. The others use the plain three-argument registration.
			CreatedByProperty = ObjectProperty.Register("CreatedBy", typeof(string), typeof(FoldersFolder));
			CreateDateProperty = ObjectProperty.Register("CreateDate", typeof(DateTime), typeof(FoldersFolder));
			ExtTypeIDProperty = ObjectProperty.Register("ExtTypeID", typeof(Guid?), typeof(FoldersFolder));
		}

		public FoldersFolder() { }
		
		internal FoldersFolder(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
