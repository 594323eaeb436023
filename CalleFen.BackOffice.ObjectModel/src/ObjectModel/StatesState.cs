/*
 * Models one state of a state machine: a default name, a dynamic flag, a built-in Guid and names
 * for each locale, all stored through registered ObjectProperty keys.
 * StatesCardKindStateSetting.FindBuiltInState searches by BuiltInState, and
 * StatesStateMachineBranch refers to states as its start and end.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System;
using System.Globalization;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesState : ObjectBase
	{
		#region Static

		public static ObjectProperty DefaultNameProperty = ObjectProperty.Register("DefaultName", typeof(string), typeof(StatesState));
		public static ObjectProperty DynamicProperty = ObjectProperty.Register("Dynamic", typeof(bool), typeof(StatesState));
		public static ObjectProperty BuiltInStateProperty = ObjectProperty.Register("BuiltInState", typeof(Guid), typeof(StatesState));
		public static ObjectProperty StateNamesProperty = ObjectProperty.Register("StateNames", typeof(ObjectCollection<StatesStateName>), typeof(StatesState));

		#endregion

		#region Constructors

		internal StatesState()
		{
		}

		internal StatesState(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public string DefaultName
		{
			get { return (string)GetValue(DefaultNameProperty); }
			set { SetValue(DefaultNameProperty, value); }
		}

		public bool Dynamic
		{
			get { return (bool)GetValue(DynamicProperty); }
			set { SetValue(DynamicProperty, value); }
		}

		public Guid BuiltInState
		{
			get { return (Guid)GetValue(BuiltInStateProperty); }
			set { SetValue(BuiltInStateProperty, value); }
		}

		public ObjectCollection<StatesStateName> StateNames
		{
			get { return (ObjectCollection<StatesStateName>)GetValue(StateNamesProperty); }
			set { SetValue(StateNamesProperty, value); }
		}

		public string LocalizedName
		{
			get
			{
				// Takes the first StateNames entry whose LocaleID exactly equals the LCID of the
				// current UI culture. With no match, including when only an entry for a parent
				// culture exists, it returns DefaultName.
				var stateName = StateNames.FirstOrDefault(item => item.LocaleID == CultureInfo.CurrentUICulture.LCID);

				if (stateName == null)
					return DefaultName;

				return stateName.Name;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns the same culture-dependent text, so the displayed state name changes with
		/// CurrentUICulture.
		/// </summary>
		public override string ToString()
		{
			return LocalizedName;
		}

		#endregion
	}
}
