/*
 * One localized name of an operation: a locale ID and the name text, stored through two registered
 * ObjectProperty keys. StatesOperation.LocalizedName compares LocaleID with the LCID of the
 * current UI culture to choose among these entries.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesOperationName : ObjectBase
	{
		#region Static

		public static ObjectProperty LocaleIDProperty = ObjectProperty.Register("LocaleID", typeof(int), typeof(StatesOperationName));
		public static ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StatesOperationName));

		#endregion

		#region Constructors

		internal StatesOperationName()
		{
		}

		internal StatesOperationName(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Holds an LCID such as 1033, which is compared for exact equality.
		/// </summary>
		public int LocaleID
		{
			get { return (int)GetValue(LocaleIDProperty); }
			set { SetValue(LocaleIDProperty, value); }
		}

		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		#endregion
	}
}
