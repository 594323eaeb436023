/*
 * Defines a card section row that holds a process reference: a Guid id and a kind typed as
 * KindsCardProcess. Both values live in the ObjectBase property store under properties registered
 * once in the static constructor. The CLR properties only cast and forward to GetValue and
 * SetValue.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;

    [Serializable]
    public class BaseCardProcess : BaseCardSectionRow
    {
        public static ObjectProperty ProcessIdProperty;
        public static ObjectProperty ProcessKindProperty;

        /// <summary>
        /// Runs once per type before first use, so every instance shares these two registrations.
        /// </summary>
        static BaseCardProcess()
        {
            ProcessIdProperty = ObjectProperty.Register("ProcessId", typeof(Guid), typeof(BaseCardProcess));
            ProcessKindProperty = ObjectProperty.Register("ProcessKind", typeof(KindsCardProcess), typeof(BaseCardProcess));
        }
        internal BaseCardProcess()
			: base()
		{
		}

        internal BaseCardProcess(ObjectInitializationData data)
			: base(data)
		{
		}

        public System.Guid ProcessId
        {
            get { return (System.Guid)GetValue(ProcessIdProperty); }
            set { SetValue(ProcessIdProperty, value); }
        }

        public CalleFen.BackOffice.ObjectModel.KindsCardProcess ProcessKind
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardProcess)GetValue(ProcessKindProperty); }
            set { SetValue(ProcessKindProperty, value); }
        }
    }
}
