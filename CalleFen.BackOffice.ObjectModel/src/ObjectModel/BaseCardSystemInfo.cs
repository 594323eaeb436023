/*
 * Defines the system info row of a card, which holds its kind and its state. Both properties are
 * registered with the ReadOnly option and a null default. The CLR accessors cast and forward to
 * GetValue and SetValue.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class BaseCardSystemInfo : BaseCardSectionRow
    {
        public static ObjectProperty CardKindProperty;
        public static ObjectProperty StateProperty;

        static BaseCardSystemInfo()
        {
            CardKindProperty = ObjectProperty.Register("CardKind", typeof(KindsCardKind), typeof(BaseCardSystemInfo), ObjectPropertyOptions.ReadOnly, null);
            StateProperty = ObjectProperty.Register("State", typeof(StatesState), typeof(BaseCardSystemInfo), ObjectPropertyOptions.ReadOnly, null);
        }
        internal BaseCardSystemInfo()
			: base()
		{
		}

        internal BaseCardSystemInfo(ObjectInitializationData data)
			: base(data)
		{
		}

        public CalleFen.BackOffice.ObjectModel.KindsCardKind CardKind
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardKind)GetValue(CardKindProperty); }
            set { SetValue(CardKindProperty, value); }
        }

        public CalleFen.BackOffice.ObjectModel.StatesState State
        {
            get { return (CalleFen.BackOffice.ObjectModel.StatesState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Raises a change notification for State by its registered name without touching the
        /// value, so listeners are notified without a call to the State setter.
        /// </summary>
        internal void RaiseStatePropertyChanged()
        {
            OnPropertyChanged(StateProperty.Name);
        }
    }
}
