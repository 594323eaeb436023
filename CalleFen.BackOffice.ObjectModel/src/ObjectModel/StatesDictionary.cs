/*
 * A dictionary card that holds the state settings for every card kind and the shared state machine
 * layouts. Both are collections read and written through registered ObjectProperty keys on top of
 * BaseDictionaryCard.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesDictionary : BaseDictionaryCard
	{
		#region Static

		/// <summary>
		/// Registered with the concrete collection types, so each getter casts straight back to an
		/// ObjectCollection of the element type.
		/// </summary>
		public static ObjectProperty CardKindStateSettingsProperty = ObjectProperty.Register("CardKindStateSettings", typeof(ObjectCollection<StatesCardKindStateSetting>), typeof(StatesDictionary));
		public static ObjectProperty StateMachineLayoutsProperty = ObjectProperty.Register("StateMachineLayouts", typeof(ObjectCollection<StatesStateMachineLayout>), typeof(StatesDictionary));

		#endregion

		#region Constructors

		internal StatesDictionary()
		{
		}

		internal StatesDictionary(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public ObjectCollection<StatesCardKindStateSetting> CardKindStateSettings
		{
			get { return (ObjectCollection<StatesCardKindStateSetting>)GetValue(CardKindStateSettingsProperty); }
			set { SetValue(CardKindStateSettingsProperty, value); }
		}

		public ObjectCollection<StatesStateMachineLayout> StateMachineLayouts
		{
			get { return (ObjectCollection<StatesStateMachineLayout>)GetValue(StateMachineLayoutsProperty); }
			set { SetValue(StateMachineLayoutsProperty, value); }
		}

		#endregion
	}
}
