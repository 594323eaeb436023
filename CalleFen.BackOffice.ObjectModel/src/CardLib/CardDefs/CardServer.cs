namespace CalleFen.BackOffice.CardLib.CardDefs
{
	
/// <summary>
/// Holds the alias and identifiers for the server disk card type, which has only a System section
/// with State and Kind fields. The nested System class hides the System namespace within this type,
/// which is why Guid is written with the global:: prefix. The section's ID differs from the System
/// sections of every other card.
/// </summary>
public static class CardServer
{
	/// <summary>
	/// Псевдоним карточки диска сервера
	/// </summary>
	public const string Alias = "CardServer";

	/// <summary>
	/// Уникальный идентификатор описания карточки диска сервера
	/// </summary>
	public static readonly global::System.Guid ID = new global::System.Guid("08CF590B-16B6-492F-9D64-6207F70019A9");



	/// <summary>
	/// Служебные реквизиты
	/// </summary>
	public static class System
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "System";

		/// <summary>
		/// Состояние
		/// </summary>
		public const string State = "State";

		/// <summary>
		/// Вид карточки
		/// </summary>
		public const string Kind = "Kind";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("6E541102-282B-4E2E-9BEB-DBF2594BED81");
	}
}
} // namespace CalleFen.BackOffice.CardLib.CardDefs
