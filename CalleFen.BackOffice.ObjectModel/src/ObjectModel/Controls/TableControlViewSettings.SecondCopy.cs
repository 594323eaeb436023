using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Ties a table to the card that shows it and to the layout property responsible for it.
	/// </summary>
	public class TableControlViewSettings
	{
		/// <summary>Идентификатор карточки, показывающей данную таблицу.</summary>
		public Guid CardId { get; set; }

		/// <summary>Идентификатор свойства разметки, отвечающего за данную таблицу.</summary>
		public Guid LayoutPropertyId { get; set; }
	}
}
