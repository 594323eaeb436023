/*
 * Holds per-user settings for staff views as a property-bag object. Each value is registered once
 * as a static ObjectProperty keyed to this type, and each public property reads and writes it
 * through the inherited GetValue and SetValue with that key. No field stores the data directly, so
 * the base class decides storage and defaults. The settings cover search mode and target, open
 * mode, sync flags, three layout strings and two card kinds, each kind paired with a separate
 * flag.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Unlike the other object-model types here, this type has a public parameterless constructor,
	/// so code outside the assembly can create a blank instance. The data constructor stays
	/// internal.
	/// </summary>
	public class StaffUserSetting : ObjectBase
	{
		#region Static

		/// <summary>
		/// Static initializers run once for the type before its first use, so every key exists
		/// before any instance calls GetValue. The typeof argument given in each registration
		/// matches the cast used in the matching accessor below.
		/// </summary>
		public static ObjectProperty ReservedProperty = ObjectProperty.Register("Reserved", typeof(bool), typeof(StaffUserSetting));
		public static ObjectProperty IsSearchModeProperty = ObjectProperty.Register("IsSearchMode", typeof(bool), typeof(StaffUserSetting));
		public static ObjectProperty SearchForProperty = ObjectProperty.Register("SearchFor", typeof(StaffUserSettingSearchFor), typeof(StaffUserSetting));
		public static ObjectProperty OpenModeProperty = ObjectProperty.Register("OpenMode", typeof(StaffUserSettingOpenMode), typeof(StaffUserSetting));
		/// <summary>
		/// Registered as int? rather than int, so unlike the bool and enum properties its getter
		/// can return null.
		/// </summary>
		public static ObjectProperty SyncFlagsProperty = ObjectProperty.Register("SyncFlags", typeof(int?), typeof(StaffUserSetting));
		public static ObjectProperty AllUnitLayoutProperty = ObjectProperty.Register("AllUnitLayout", typeof(string), typeof(StaffUserSetting));
		public static ObjectProperty AllGroupLayoutProperty = ObjectProperty.Register("AllGroupLayout", typeof(string), typeof(StaffUserSetting));
		public static ObjectProperty AllEmployeeLayoutProperty = ObjectProperty.Register("AllEmployeeLayout", typeof(string), typeof(StaffUserSetting));
		public static ObjectProperty UnitKindProperty = ObjectProperty.Register("UnitKind", typeof(KindsCardKind), typeof(StaffUserSetting));
		/// <summary>
		/// UnitKindSpecified is stored separately from UnitKind, and nothing in this class sets one
		/// when the other changes, so callers update both. EmployeeKindSpecified works the same
		/// way.
		/// </summary>
		public static ObjectProperty UnitKindSpecifiedProperty = ObjectProperty.Register("UnitKindSpecified", typeof(bool), typeof(StaffUserSetting));
		public static ObjectProperty EmployeeKindProperty = ObjectProperty.Register("EmployeeKind", typeof(KindsCardKind), typeof(StaffUserSetting));
		public static ObjectProperty EmployeeKindSpecifiedProperty = ObjectProperty.Register("EmployeeKindSpecified", typeof(bool), typeof(StaffUserSetting));
		/// <summary>
		/// This is the only registration here that passes explicit options and a fifth argument,
		/// true. What those mean is decided by ObjectProperty.Register.
		/// </summary>
		public static ObjectProperty AllowEditInSelectionModeProperty = ObjectProperty.Register("AllowEditInSelectionMode", typeof(bool), typeof(StaffUserSetting), default(ObjectPropertyOptions), true);

		#endregion

		#region Constructors

		public StaffUserSetting()
		{
		}

		internal StaffUserSetting(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public bool Reserved
		{
			// The bool cast unboxes the stored object, so it relies on GetValue returning a boxed
			// bool; a null would throw here, as in the other non-nullable getters.
			get { return (bool)GetValue(ReservedProperty); }
			set { SetValue(ReservedProperty, value); }
		}

		public bool IsSearchMode
		{
			get { return (bool)GetValue(IsSearchModeProperty); }
			set { SetValue(IsSearchModeProperty, value); }
		}

		public StaffUserSettingSearchFor SearchFor
		{
			get { return (StaffUserSettingSearchFor)GetValue(SearchForProperty); }
			set { SetValue(SearchForProperty, value); }
		}

		public StaffUserSettingOpenMode OpenMode
		{
			get { return (StaffUserSettingOpenMode)GetValue(OpenModeProperty); }
			set { SetValue(OpenModeProperty, value); }
		}

		public int? SyncFlags
		{
			get { return (int?)GetValue(SyncFlagsProperty); }
			set { SetValue(SyncFlagsProperty, value); }
		}

		public string AllUnitLayout
		{
			get { return (string)GetValue(AllUnitLayoutProperty); }
			set { SetValue(AllUnitLayoutProperty, value); }
		}

		public string AllGroupLayout
		{
			get { return (string)GetValue(AllGroupLayoutProperty); }
			set { SetValue(AllGroupLayoutProperty, value); }
		}

		public string AllEmployeeLayout
		{
			get { return (string)GetValue(AllEmployeeLayoutProperty); }
			set { SetValue(AllEmployeeLayoutProperty, value); }
		}

		public KindsCardKind UnitKind
		{
			get { return (KindsCardKind)GetValue(UnitKindProperty); }
			set { SetValue(UnitKindProperty, value); }
		}

		public bool UnitKindSpecified
		{
			get { return (bool)GetValue(UnitKindSpecifiedProperty); }
			set { SetValue(UnitKindSpecifiedProperty, value); }
		}

		public KindsCardKind EmployeeKind
		{
			get { return (KindsCardKind)GetValue(EmployeeKindProperty); }
			set { SetValue(EmployeeKindProperty, value); }
		}

		public bool EmployeeKindSpecified
		{
			get { return (bool)GetValue(EmployeeKindSpecifiedProperty); }
			set { SetValue(EmployeeKindSpecifiedProperty, value); }
		}

		public bool AllowEditInSelectionMode
		{
			get { return (bool)GetValue(AllowEditInSelectionModeProperty); }
			set { SetValue(AllowEditInSelectionModeProperty, value); }
		}

		#endregion
	}
}
