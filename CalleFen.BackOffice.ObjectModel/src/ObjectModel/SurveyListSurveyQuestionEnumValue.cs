/*
 * One row of the answer choices for a question, pairing an integer Value with the DisplayValue
 * text shown for it. It is built on BaseCardSectionRow with two registered ObjectProperty keys.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Варианты значений вопроса
	/// </summary>
	public class SurveyListSurveyQuestionEnumValue : BaseCardSectionRow
	{
		#region Static

		public static ObjectProperty ValueProperty = ObjectProperty.Register("Value", typeof(int), typeof(SurveyListSurveyQuestionEnumValue));
		public static ObjectProperty DisplayValueProperty = ObjectProperty.Register("DisplayValue", typeof(string), typeof(SurveyListSurveyQuestionEnumValue));

		#endregion

		#region Constructors

		internal SurveyListSurveyQuestionEnumValue()
		{
		}

		internal SurveyListSurveyQuestionEnumValue(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Value is a plain int with no range check here, and this class does not prevent duplicate
		/// values across rows.
		/// </summary>
		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public string DisplayValue
		{
			get { return (string)GetValue(DisplayValueProperty); }
			set { SetValue(DisplayValueProperty, value); }
		}
		#endregion
	}
}
