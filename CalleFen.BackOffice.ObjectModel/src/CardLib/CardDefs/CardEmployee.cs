namespace CalleFen.BackOffice.CardLib.CardDefs
{
	
/// <summary>
/// Holds the alias and identifiers for the internal employee card type and its two sections.
/// MainSestion is spelled exactly as the alias string stored in the data, so the spelling must not
/// be corrected on one side only; changing it breaks lookups by alias. The nested System class
/// hides the System namespace inside this type, which is why Guid is written with the global::
/// prefix throughout. The same layout is repeated in the partner employee card.
/// </summary>
public static class CardEmployee
{
	/// <summary>
	/// Псевдоним карточки сотрудника внутренней организации
	/// </summary>
	public const string Alias = "CardEmployee";

	/// <summary>
	/// Уникальный идентификатор описания карточки сотрудника внутренней организации
	/// </summary>
	public static readonly global::System.Guid ID = new global::System.Guid("67F37CC6-EC55-4F12-92C0-EC0B0938B530");



	/// <summary>
	/// MainSestion
	/// </summary>
	public static class MainSestion
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "MainSestion";

		/// <summary>
		/// MainField
		/// </summary>
		public const string MainField = "MainField";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("75428D2B-4040-4564-87BA-DDF21050D467");
	}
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
		public static readonly global::System.Guid ID = new global::System.Guid("44C56C39-0D95-4D6A-9CDC-548C098B719F");
	}
}
} // namespace CalleFen.BackOffice.CardLib.CardDefs
