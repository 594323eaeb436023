using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting
{
	/// <summary>
	/// Links a card section to the database table that stores it and records whether that table is
	/// the main or an auxiliary one.
	/// </summary>
	internal sealed class SectionTable
	{
		/// <summary>
		/// Соотвествующая секция метаданных карточки
		/// </summary>
		public CardSection Section { get; set; }
	
		/// <summary>
		/// Соответствующая таблица в базе данных
		/// </summary>
		public DbTable Table { get; set; }

		/// <summary>
		/// Тип заданной таблицы (основная, вспомогательная)
		/// </summary>
		public SectionTableType TableType { get; set; }
	}
}
