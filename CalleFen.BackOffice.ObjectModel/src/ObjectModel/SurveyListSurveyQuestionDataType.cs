/*
 * Data types a survey question can take, numbered 0 to 24; this numbering differs from the
 * property-type enums, since Date is 4 and Boolean 6 here rather than 17 and 4.
 */
using System.ComponentModel;
using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	public enum SurveyListSurveyQuestionDataType: int
	{
		String = 0,

		Integer = 1,

		Double = 2,

		DateTime = 3,

		Date = 4,

		Time = 5,

		Boolean = 6,

		Employee = 7,

		Department = 8,

		Group = 9,

		RoleModelRole = 10,

		State = 11,

		Operation = 12,

		PartnerEmployee = 13,

		PartnerDepartment = 14,

		Category = 15,

		CardRef = 16,

		Numerator = 17,

		Image = 18,

		Folder = 19,

		Enum = 20,

		Employees = 21,

		SetOfValues = 22,

		Variant = 23,

		BaseUniversalItem = 24
	}
}
