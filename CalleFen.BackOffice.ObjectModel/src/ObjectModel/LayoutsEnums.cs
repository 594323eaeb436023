using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Типы деревьев в диалоге "Настройка предпочтений представлений"
	/// </summary>
	public enum LayoutsDesignTreeType
	{
		/// <summary>
		/// Implicit values 0 to 2.
		/// </summary>
		Kind,

		Role,

		State
	}

	/// <summary>
	/// Видимость атрибутов в представлениях
	/// </summary>
	public enum LayoutsLayoutAttributeVisibility : int
	{
		Visible = 0,

		/// <summary>
		/// Values are stored as int. EmptySpace = 1 sits between Visible and Invisible.
		/// </summary>
		EmptySpace = 1,

		Invisible = 2
	}

	/// <summary>
	/// Типы представлений, панелей инструментов и панелей
	/// </summary>
	public enum LayoutsPropertyItem : int
	{
		Layout = 0,

		Toolbar = 1,

		Ribbon = 2
	}

	/// <summary>
	/// Типы атрибутов
	/// </summary>
	public enum LayoutsPropertyType : int
	{
		String = 0,

		Integer = 1,

		NullableInteger = 2,

		Float = 3,

		Boolean = 4,

		Date = 5,

		Time = 6,

		DateTime = 7,

		Image = 8,

		Reference = 9,

		Command = 10,

		Table = 11,
		/// <summary>
		/// Values from 0 to 30 have no gaps. A new type must take the next free number after
		/// TaskTreeComments.
		/// </summary>
		NoData = 12,

		Numerator = 13,

		DocumentViewer = 14,

		EmployeeReference = 15,
		PartnerReference = 16,
		DepartmentReference = 17,
		PartnerOrganizationReference = 18,
		ApprovalViewer = 19,
		ResolutionViewer = 20,
		CardReferenceViewer = 21,
		CategoryViewer = 22,
		FolderReference = 23,
		UniversalReference = 24,
		SurveyGroup = 25,
		TaskTreeView = 26,
		BaseUniversalReference = 27,
		CardLinksView = 28,
		FilePreview = 29,
		TaskTreeComments = 30
	}
}
