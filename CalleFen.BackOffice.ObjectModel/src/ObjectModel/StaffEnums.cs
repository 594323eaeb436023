using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Типы адресов
	/// </summary>
	public enum StaffAddresseAddressType: int
	{
		/// <summary>
		/// The numbering matches PartnersAddresseAddressType.
		/// </summary>
		ContactAddress = 0,

		PostAddress = 1,

		LegalAddress = 2
	}

	/// <summary>
	/// Типы свойств карточки
	/// </summary>
	public enum StaffChPropertyParamType: int
	{
		/// <summary>
		/// Must stay in step with StaffPropertyParamType and the Partners property types if values
		/// are converted by int.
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

	public enum StaffContainRefType: int
	{
		Employee = 0,

		Department = 1,

		Group = 2,

		Role = 3
	}

	public enum StaffEmployeeGender: int
	{
		None = 0,

		Male = 1,

		Female = 2
	}

	/// <summary>
	/// Статусы недоступности сотрудника
	/// </summary>
	public enum StaffEmployeeInactiveStatus: int
	{
		/// <summary>
		/// Each value here is one less than the same status in StaffEmployeeStatus (Sick 0 here, 1
		/// there). Convert by adding 1, not by a direct cast.
		/// </summary>
		Sick = 0,

		Vacation = 1,

		BusinessTrip = 2,

		Absent = 3
	}

	/// <summary>
	/// Настройки запроса пароля на закрытую часть ЭЦП
	/// </summary>
	public enum StaffEmployeeKeyContainerPasswordOptions: int
	{
		/// <summary>
		/// никогда
		/// </summary>
		Never = 0,

		/// <summary>
		/// всегда
		/// </summary>
		Always = 1,

		/// <summary>
		/// автоматически
		/// </summary>
		Auto = 2
	}

	/// <summary>
	/// Типы маршрутизации
	/// </summary>
	public enum StaffEmployeeRoutingType: int
	{
		/// <summary>
		/// Values are stored as int. Zero means no routing.
		/// </summary>
		NoRouting = 0,

		DescriptionLetter = 1,

		OutlookTask = 2,

		TaskLink = 3,

		OfflineTask = 4,

		OnlineTask = 5,

		OfflineEncrypted = 6
	}

	/// <summary>
	/// Возможные значения статуса сотрудника
	/// </summary>
	public enum StaffEmployeeStatus: int
	{
		/// <summary>
		/// Active is zero and is the default. Discharged and DischargedNoRestoration are separate
		/// values.
		/// </summary>
		Active = 0,

		Sick = 1,

		Vacation = 2,

		BusinessTrip = 3,

		Absent = 4,

		Discharged = 5,

		Transfered = 6,

		DischargedNoRestoration = 7
	}

	/// <summary>
	/// Роли для участников учётной группы
	/// </summary>
	public enum StaffGroupRole: int
	{
		/// <summary>
		/// Values are stored as int. Administrator is zero.
		/// </summary>
		Administrator = 0,

		Participant = 1,

		Reader = 2
	}

	/// <summary>
	/// Ориентировочный падеж
	/// </summary>
	public enum StaffNameCaseNameCase: int
	{
		Nominative = 0,

		Genitive = 1,

		Dative = 2,

		Accusative = 3,

		Instrumental = 4,

		Prepositional = 5
	}

	/// <summary>
	/// Форматы картинок для сотрудника
	/// </summary>
	public enum StaffPictureImageFormat: int
	{
		/// <summary>
		/// Values are stored as int. Jpeg is zero.
		/// </summary>
		Jpeg = 0,

		Tiff = 1,

		Bmp = 2,

		Gif = 3
	}

	/// <summary>
	/// Типы свойств
	/// </summary>
	public enum StaffPropertyParamType: int
	{
		/// <summary>
		/// This list must stay in step with StaffChPropertyParamType if values are converted by
		/// int.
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

	/// <summary>
	/// The numbering matches PartnersPropertyShowType.
	/// </summary>
	public enum StaffPropertyShowType: int
	{
		PropAndLabel = 0,

		PropertyOnly = 1,

		LabelOnly = 2
	}

	/// <summary>
	/// Типы организации
	/// </summary>
	public enum StaffUnitType: int
	{
		Organization = 0,

		Department = 1
	}

	/// <summary>
	/// Режимы открытия окна пользовательских настроек для выбора сотрудников
	/// </summary>
	public enum StaffUserSettingOpenMode
	{
		Departments = 0,

		Employees = 1
	}

	/// <summary>
	/// Условия поиска (настройки окна выбора)
	/// </summary>
	public enum StaffUserSettingSearchFor: int
	{
		//0
		Employee = 0,

		//1
		Department = 1,

		//2
		DepartmentFullName = 2,

		//3
		Inn = 3,

		//4
		Company = 4,

		//5
		CompanyFullName = 5,

		//6
		CompanyDepartment = 6,

		//7
		CompanyDepartmentFullName = 7
	}
}
