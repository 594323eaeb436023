/*
 * Models one operation of a state machine: a built-in Guid, an edit-mode flag, a default name, and
 * names and descriptions for each locale. LocalizedName and LocalizedDescription pick the entry
 * for the current UI culture and fall back step by step. ToString returns the localized name.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System;
using System.Globalization;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesOperation : ObjectBase
	{
		#region Static

		public static ObjectProperty EditModeOnlyProperty = ObjectProperty.Register("EditModeOnly", typeof(bool), typeof(StatesOperation));
		public static ObjectProperty DefaultNameProperty = ObjectProperty.Register("DefaultName", typeof(string), typeof(StatesOperation));
		public static ObjectProperty BuiltInOperationProperty = ObjectProperty.Register("BuiltInOperation", typeof(Guid), typeof(StatesOperation));
		public static ObjectProperty OperationNamesProperty = ObjectProperty.Register("OperationNames", typeof(ObjectCollection<StatesOperationName>), typeof(StatesOperation));
		public static ObjectProperty OperationDescriptionsProperty = ObjectProperty.Register("OperationDescriptions", typeof(ObjectCollection<StatesOperationDescription>), typeof(StatesOperation));

		#endregion

		#region Constructors

		internal StatesOperation()
		{
		}

		internal StatesOperation(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public bool EditModeOnly
		{
			get { return (bool)GetValue(EditModeOnlyProperty); }
			set { SetValue(EditModeOnlyProperty, value); }
		}

		public string DefaultName
		{
			get { return (string)GetValue(DefaultNameProperty); }
			set { SetValue(DefaultNameProperty, value); }
		}

		public Guid BuiltInOperation
		{
			get { return (Guid)GetValue(BuiltInOperationProperty); }
			set { SetValue(BuiltInOperationProperty, value); }
		}

		public ObjectCollection<StatesOperationName> OperationNames
		{
			get { return (ObjectCollection<StatesOperationName>)GetValue(OperationNamesProperty); }
			set { SetValue(OperationNamesProperty, value); }
		}

		public ObjectCollection<StatesOperationDescription> OperationDescriptions
		{
			get { return (ObjectCollection<StatesOperationDescription>)GetValue(OperationDescriptionsProperty); }
			set { SetValue(OperationDescriptionsProperty, value); }
		}

		public string LocalizedName
		{
			get
			{
				// Matches on the exact LCID of CultureInfo.CurrentUICulture, with no fallback to a
				// parent culture. Under en-US (1033) an entry with LocaleID 1033 is used, but
				// under en-GB (2057) that entry is skipped and DefaultName is returned. When
				// several entries share a LocaleID, the first one wins.
				var nameObject = OperationNames.FirstOrDefault(item => item.LocaleID == CultureInfo.CurrentUICulture.LCID);

				if (nameObject == null)
					return DefaultName;

				return nameObject.Name;
			}
		}

		public string LocalizedDescription
		{
			get
			{
				// Falls back to LocalizedName, not DefaultName, so a missing description yields
				// the localized name if one exists and only then the default name.
				var description = OperationDescriptions.FirstOrDefault(item => item.LocaleID == CultureInfo.CurrentUICulture.LCID);

				if (description == null)
					return LocalizedName;

				return description.Name;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Formatting this object as text yields the name for the current culture, through the same
		/// fallback.
		/// </summary>
		public override string ToString()
		{
			return LocalizedName;
		}

		#endregion
	}
}
