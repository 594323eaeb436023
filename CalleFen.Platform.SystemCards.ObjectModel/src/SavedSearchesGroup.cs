/*
 * Describes one folder of saved searches: a name, nested groups and the queries it contains.
 * Values live in the ObjectBase property store behind properties registered in the static
 * constructor. Parent is resolved on each read through ObjectHelper rather than stored.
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
	public sealed class SavedSearchesGroup : ObjectBase
	{
		#region Properties

		public static ObjectProperty NameProperty;
		public static ObjectProperty GroupsProperty;
		public static ObjectProperty QueriesProperty;

		public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
		/// <summary>
		/// Groups and Queries have no setter, so the collections themselves cannot be replaced
		/// through this class.
		/// </summary>
		public ObjectCollection<SavedSearchesGroup> Groups { get { return (ObjectCollection<SavedSearchesGroup>)GetValue(GroupsProperty); } }
		public ObjectCollection<SavedSearchesQuery> Queries { get { return (ObjectCollection<SavedSearchesQuery>)GetValue(QueriesProperty); } }
		
		public SavedSearchesGroup Parent
		{ 
			get { return ObjectHelper.GetParent<SavedSearchesGroup>(this); } 
		}

		#endregion

		#region Constructors
		
		[DebuggerHidden]
		static SavedSearchesGroup()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SavedSearchesGroup));
			// Registering the child list with SavedSearchesGroup as its element type lets groups
			// nest to any depth.
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<SavedSearchesGroup>), typeof(SavedSearchesGroup));
			QueriesProperty = ObjectProperty.Register("Queries", typeof(ObjectCollection<SavedSearchesQuery>), typeof(SavedSearchesGroup));
		}

		public SavedSearchesGroup() { }
		
		internal SavedSearchesGroup(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion
	}
}
