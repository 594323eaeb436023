/*
 * One localized name of a state: a locale ID and its name text. StatesState.LocalizedName picks
 * the first entry whose LocaleID equals the LCID of the current UI culture, and otherwise uses
 * DefaultName.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesStateName : ObjectBase
	{
		#region Static

		public static ObjectProperty LocaleIDProperty = ObjectProperty.Register("LocaleID", typeof(int), typeof(StatesStateName));
		public static ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StatesStateName));

		#endregion

		#region Constructors

		internal StatesStateName()
		{
		}

		internal StatesStateName(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Compared for exact equality with an LCID, so a neutral culture ID or the ID of a
		/// different culture never matches.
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
