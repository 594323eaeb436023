/*
 * Enumerations for partners: address, contact, company and gender kinds, property types and
 * display, name cases, and settings for the selection window.
 */
using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	public enum PartnersAddresseAddressType: int
	{
		ContactAddress = 0,

		PostAddress = 1,

		LegalAddress = 2
	}

	/// <summary>
	/// Типы свойств карточки
	/// </summary>
	public enum PartnersChPropertyParamType: int
	{
		String = 0,

		Integer = 1,

		Double = 2,

		DateTime = 3,

		Boolean = 4,

		Employee = 5,

		Department = 6,

		Group = 7,

		Role = 8,

		Universal = 9,

		PartnerEmployee = 10,

		PartnerDepartment = 11,

		CardRef = 12,

		CardType = 13,

		CardState = 14,

		GateVariable = 15,

		Enum = 16,

		Date = 17,

		Time = 18,

		Button = 19,

		Numerator = 20,

		Image = 21,

		Folder = 22,

		UniversalType = 23
	}

	/// <summary>
	/// Типы организации
	/// </summary>
	public enum PartnersCompanyType: int
	{
		Organization = 0,

		Department = 1
	}

	/// <summary>
	/// Logical join for the company unique attributes: And is 0, Or is 1.
	/// </summary>
	public enum PartnersCompanyUniqueAttributesOperation: int
	{
		And = 0,

		Or = 1
	}

	/// <summary>
	/// Типы контакта
	/// </summary>
	public enum PartnersContactType: int
	{
		Phone = 0,

		Fax = 1,

		Email = 2,

		URL = 3,

		Other = 4
	}

	public enum PartnersEmployeeGender: int
	{
		None = 0,

		Male = 1,

		Female = 2
	}

	/// <summary>
	/// Grammatical case for names, running from Nominative at 0 to Prepositional at 5.
	/// </summary>
	public enum PartnersNameCaseNameCase: int
	{
		Nominative = 0,

		Genitive = 1,

		Dative = 2,

		Accusative = 3,

		Instrumental = 4,

		Prepositional = 5
	}

	/// <summary>
	/// Типы свойств
	/// </summary>
	public enum PartnersPropertyParamType: int
	{
		/// <summary>
		/// Matches PartnersChPropertyParamType name for name and value for value, from String at 0
		/// to UniversalType at 23.
		/// </summary>
		String = 0,

		Integer = 1,

		Double = 2,

		DateTime = 3,

		Boolean = 4,

		Employee = 5,

		Department = 6,

		Group = 7,

		Role = 8,

		Universal = 9,

		PartnerEmployee = 10,

		PartnerDepartment = 11,

		CardRef = 12,

		CardType = 13,

		CardState = 14,

		GateVariable = 15,

		Enum = 16,

		Date = 17,

		Time = 18,

		Button = 19,

		Numerator = 20,

		Image = 21,

		Folder = 22,

		UniversalType = 23
	}

	public enum PartnersPropertyShowType: int
	{
		PropAndLabel = 0,

		PropertyOnly = 1,

		LabelOnly = 2
	}

	/// <summary>
	/// This enum has no explicit int base, but its underlying type is int by default.
	/// </summary>
	public enum PartnersUserSettingOpenMode
	{
		Departments = 0,

		Employees = 1
	}

	/// <summary>
	/// Search targets are numbered 0 to 7, with Department at 0; in StaffUserSettingSearchFor
	/// Employee is 0, so values from one enum do not carry over to the other by number.
	/// </summary>
	public enum PartnersUserSettingSearchFor: int
	{
		Department = 0,

		DepartmentFullName = 1,

		Employee = 2,

		INN = 3,

		Company = 4,

		CompanyFullName = 5,

		CompanyDepartment = 6,

		CompanyDepartmentFullName = 7
	}
}
