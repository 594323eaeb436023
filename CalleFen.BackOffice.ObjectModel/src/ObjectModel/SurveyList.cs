/*
 * A card that carries a collection of surveys as its one registered property, on top of BaseCard.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

#pragma warning disable 436 // disable warning on mismatching versions

namespace CalleFen.BackOffice.ObjectModel
{
	public class SurveyList : BaseCard
	{
		#region Static

		/// <summary>
		/// Stores the surveys as an ObjectCollection of SurveyListSurvey rows.
		/// </summary>
		public static ObjectProperty SurveysProperty = ObjectProperty.Register("Surveys", typeof(ObjectCollection<SurveyListSurvey>), typeof(SurveyList));

		#endregion

		#region Constructors

		internal SurveyList()
		{
		}

		internal SurveyList(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Both overrides return null unconditionally, so callers reading SystemInfo or Processes
		/// through a BaseCard reference get null for this card.
		/// </summary>
		public override BaseCardSystemInfo SystemInfo
		{
			get { return null; }
		}

		public override ObjectCollection<BaseCardProcess> Processes
		{
			get { return null; }
		}

		public ObjectCollection<SurveyListSurvey> Surveys
		{
			get { return (ObjectCollection<SurveyListSurvey>)GetValue(SurveysProperty); }
			set { SetValue(SurveysProperty, value); }
		}
		#endregion
	}
}
