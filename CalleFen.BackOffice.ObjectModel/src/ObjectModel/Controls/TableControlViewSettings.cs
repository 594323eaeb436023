using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Документ - источник данных элемента. На его основе идет получение интересующих строк.
	/// </summary>
	public class TableControlViewSettings
	{
		/// <summary>
		/// Карточка документа источника строк. На его основе идет получение интересующих строк.
		/// </summary>
		public Guid CardId { get; set; }

		/// <summary>
		/// Ид свойства карточки источника данных, на котором был определен элемент.
		/// </summary>
		public Guid LayoutPropertyId { get; set; }
	}
}
