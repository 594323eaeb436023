/*
 * Staff is a dictionary card that holds nine collections, one per registered property: units,
 * groups, roles, positions, user settings, ADs mappings and three lists of grid view fields. The
 * static constructor registers each property against Staff, and every accessor and helper reads or
 * writes the collection by passing that property to GetValue or SetValue. The Add and Remove
 * helpers check Contains first, so repeated adds or removes of the same item leave the collection
 * unchanged. UserSettings exposes only one entry and creates it on first read.
 */
using System.Linq;
using System.Collections.Generic;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel
{
	public class Staff : BaseDictionaryCard
	{
		/// <summary>
		/// These keys are assigned once in the static constructor; GetValue and SetValue locate
		/// each collection through them.
		/// </summary>
		public static ObjectProperty UnitsProperty;
		public static ObjectProperty GroupsProperty;
		public static ObjectProperty RolesProperty;
		public static ObjectProperty PositionsProperty;
		public static ObjectProperty UserSettingsProperty;
		public static ObjectProperty ADsMappingProperty;
		public static ObjectProperty AllEmplViewFieldsProperty;
		public static ObjectProperty AllDepViewFieldsProperty;
		public static ObjectProperty AllGrpViewFieldsProperty;
		
		/// <summary>
		/// The runtime runs this before any instance is created or any static member is used, so
		/// each key is set before an accessor reads it.
		/// </summary>
		static Staff()
		{
			UnitsProperty = ObjectProperty.Register("Units", typeof(ObjectCollection<StaffUnit>), typeof(Staff));
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<StaffGroup>), typeof(Staff));
			RolesProperty = ObjectProperty.Register("Roles", typeof(ObjectCollection<StaffRole>), typeof(Staff));
			PositionsProperty = ObjectProperty.Register("Positions", typeof(ObjectCollection<StaffPosition>), typeof(Staff));
			UserSettingsProperty = ObjectProperty.Register("UserSettings", typeof(ObjectCollection<StaffUserSetting>), typeof(Staff));
			ADsMappingProperty = ObjectProperty.Register("ADsMapping", typeof(ObjectCollection<StaffADsMapping>), typeof(Staff));
			AllEmplViewFieldsProperty = ObjectProperty.Register("AllEmplViewFields", typeof(ObjectCollection<StaffAllEmplViewField>), typeof(Staff));
			AllDepViewFieldsProperty = ObjectProperty.Register("AllDepViewFields", typeof(ObjectCollection<StaffAllDepViewField>), typeof(Staff));
			AllGrpViewFieldsProperty = ObjectProperty.Register("AllGrpViewFields", typeof(ObjectCollection<StaffAllGrpViewField>), typeof(Staff));
		}

		internal Staff()
		{
		}
		
		internal Staff(ObjectInitializationData data)
			:base(data)
		{
		}

		/// <summary>
		/// Units, ADsMapping and the three view-field lists can be replaced whole through their
		/// setters. Groups, Roles and Positions are get-only, so they change only through the
		/// helpers below or the returned collection.
		/// </summary>
		public ObjectCollection<StaffUnit> Units
		{
			get { return (ObjectCollection<StaffUnit>)GetValue(UnitsProperty); }
			set { SetValue(UnitsProperty, value); }
		}

		public ObjectCollection<StaffGroup> Groups
		{
			get { return (ObjectCollection<StaffGroup>)GetValue(GroupsProperty); }
		}

		public ObjectCollection<StaffRole> Roles
		{
			get { return (ObjectCollection<StaffRole>)GetValue(RolesProperty); }
		}

		public ObjectCollection<StaffPosition> Positions
		{
			get { return (ObjectCollection<StaffPosition>)GetValue(PositionsProperty); }
		}

		/// <summary>
		/// Reading this property can change the card. If the collection is empty, a default
		/// StaffUserSetting is added first, so First() always finds an entry and does not throw.
		/// For example, an empty collection gains one entry and that entry is returned; with two
		/// entries, only the first is returned.
		/// </summary>
		public StaffUserSetting UserSettings
		{
			get
			{
				if(((ObjectCollection<StaffUserSetting>)GetValue(UserSettingsProperty)).Count == 0)
					((ObjectCollection<StaffUserSetting>)GetValue(UserSettingsProperty)).Add(new StaffUserSetting());
				
				return ((ObjectCollection<StaffUserSetting>)GetValue(UserSettingsProperty)).First();
			}
		}

		public ObjectCollection<StaffADsMapping> ADsMapping
		{
			get { return (ObjectCollection<StaffADsMapping>)GetValue(ADsMappingProperty); }
			set { SetValue(ADsMappingProperty, value); }
		}

		public ObjectCollection<StaffAllEmplViewField> AllEmplViewFields
		{
			get { return (ObjectCollection<StaffAllEmplViewField>)GetValue(AllEmplViewFieldsProperty); }
			set { SetValue(AllEmplViewFieldsProperty, value); }
		}

		public ObjectCollection<StaffAllDepViewField> AllDepViewFields
		{
			get { return (ObjectCollection<StaffAllDepViewField>)GetValue(AllDepViewFieldsProperty); }
			set { SetValue(AllDepViewFieldsProperty, value); }
		}

		public ObjectCollection<StaffAllGrpViewField> AllGrpViewFields
		{
			get { return (ObjectCollection<StaffAllGrpViewField>)GetValue(AllGrpViewFieldsProperty); }
			set { SetValue(AllGrpViewFieldsProperty, value); }
		}

		/// <summary>
		/// If the collection already contains the unit, the method returns without adding it, so
		/// calling it twice with the same unit adds it once.
		/// </summary>
		public void AddUnit(StaffUnit unit)
		{
			var units = (ObjectCollection<StaffUnit>)GetValue(UnitsProperty);

			if(units.Contains(unit))
				return;

			units.Add(unit);
		}

		public void AddPosition(StaffPosition position)
		{
			var positions = (ObjectCollection<StaffPosition>)GetValue(PositionsProperty);

			if (positions.Contains(position))
				return;

			positions.Add(position);
		}

		/// <summary>
		/// If the position is absent, the method returns before Remove is called.
		/// </summary>
		public void RemovePosition(StaffPosition position)
		{
			var positions = (ObjectCollection<StaffPosition>)GetValue(PositionsProperty);

			if (!positions.Contains(position))
				return;

			positions.Remove(position);
		}

		/// <summary>
		/// Uses the same Contains guard as AddUnit, so a group that is already present is not added
		/// again.
		/// </summary>
		public void AddGroup(StaffGroup group)
		{
			var ps = (ObjectCollection<StaffGroup>)GetValue(GroupsProperty);

			if (ps.Contains(group))
				return;

			ps.Add(group);
		}

		/// <summary>
		/// Reports membership with the same Contains test that AddGroup and RemoveGroup use to
		/// decide whether to act.
		/// </summary>
		public bool ExistGroup(StaffGroup group)
		{
			var ps = (ObjectCollection<StaffGroup>)GetValue(GroupsProperty);

			return ps.Contains(group);
		}

		public void RemoveGroup(StaffGroup group)
		{
			var ps = (ObjectCollection<StaffGroup>)GetValue(GroupsProperty);

			if (!ps.Contains(group))
				return;

			ps.Remove(group);
		}

		/// <summary>
		/// If the role is absent, the method does nothing.
		/// </summary>
		public void RemoveRole(StaffRole role)
		{
			var roles = (ObjectCollection<StaffRole>)GetValue(RolesProperty);

			if (!roles.Contains(role))
				return;

			roles.Remove(role);
		}

		public void AddRole(StaffRole role)
		{
			var roles = (ObjectCollection<StaffRole>)GetValue(RolesProperty);

			if (roles.Contains(role))
				return;

			roles.Add(role);
		}

		/// <summary>
		/// Returns true exactly when AddRole would skip this role and RemoveRole would remove it.
		/// </summary>
		public bool ExistRole(StaffRole role)
		{
			var roles = (ObjectCollection<StaffRole>)GetValue(RolesProperty);
			return roles.Contains(role);
		}
	}
}
