/*
 * Root of the saved search tree. It holds one registered collection of SavedSearchesGroup entries,
 * which the Groups getter reads from the property store; groups in turn nest further groups and
 * queries.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Collections.Generic;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	[Serializable()]
	public sealed class SavedSearches : ObjectBase
	{
		#region Properties

		/// <summary>
		/// List of folders
		/// </summary>
		public static ObjectProperty GroupsProperty;

		/// <summary>
		/// List of folders
		/// </summary>
		public ObjectCollection<SavedSearchesGroup> Groups { get { return (ObjectCollection<SavedSearchesGroup>)GetValue(GroupsProperty); } }

		#endregion

		#region Constructors

		[DebuggerHidden]
		static SavedSearches()
		{
			// The collection is registered under the name Groups, the same name SavedSearchesGroup
			// uses for its own child list.
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<SavedSearchesGroup>), typeof(SavedSearches));
		}

		public SavedSearches()
		{
		}

		internal SavedSearches(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
