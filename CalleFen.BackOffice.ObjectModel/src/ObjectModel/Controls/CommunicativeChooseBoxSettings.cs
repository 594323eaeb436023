using System;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Настройки контрола выбора с контактной информацией.
	/// </summary>
	public class CommunicativeChooseBoxSettings
	{
		/// <summary>
		/// Возвращает или задает псевдоним контрола для отображения.
		/// </summary>
		public string AccountName { get; set; }

		/// <summary>
		/// Возвращает или задает адрес электронной почты контрола.
		/// </summary>
		public string Email { get; set; }

		/// <summary>
		/// Возвращает или задает значение элемента управления.
		/// </summary>
		public Guid Value { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор экземпляра карточки, на которой расположен контрол.
		/// </summary>
		public Guid CardInstanceId { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор типа карточки для выбора.
		/// </summary>
		public Guid ReferenceCardTypeId { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор секции для выбора.
		/// </summary>
		public Guid ReferenceSectionTypeId { get; set; }
	}
}
