/*
 * Holds the top-level folder tree as a single registered collection property, which the
 * FoldersList getter reads back from the object's property store. Each element is a FoldersFolder
 * that can nest further folders.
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
	public sealed class Folders : ObjectBase
	{
		#region Properties

		/// <summary>
		/// Folder tree
		/// </summary>
		public static ObjectProperty FoldersProperty;

		/// <summary>
		/// Folder tree
		/// </summary>
		public ObjectCollection<FoldersFolder> FoldersList { get { return (ObjectCollection<FoldersFolder>)GetValue(FoldersProperty); } }

		#endregion

		#region Constructors

		[DebuggerHidden]
		static Folders()
		{
			FoldersProperty = ObjectProperty.Register("FoldersList", typeof(ObjectCollection<FoldersFolder>), typeof(Folders));
		}

		public Folders()
		{
		}

		/// <summary>
		/// Passes initialization data straight to ObjectBase for instances built by the object
		/// infrastructure.
		/// </summary>
		internal Folders(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
