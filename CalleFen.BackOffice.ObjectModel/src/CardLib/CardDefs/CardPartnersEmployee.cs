namespace CalleFen.BackOffice.CardLib.CardDefs
{
	
/// <summary>
/// Holds the alias and identifiers for the partner employee card type. The section aliases
/// MainSestion and System are identical to those of the internal employee card, so only the section
/// ID, or the card that owns the section, tells the two apart. As in that card, the nested System
/// class forces the global:: prefix on Guid. MainSestion must keep that exact spelling, because it
/// matches the stored alias.
/// </summary>
public static class CardPartnersEmployee
{
	/// <summary>
	/// Псевдоним карточки сотрудника контрагента
	/// </summary>
	public const string Alias = "CardPartnersEmployee";

	/// <summary>
	/// Уникальный идентификатор описания карточки сотрудника контрагента
	/// </summary>
	public static readonly global::System.Guid ID = new global::System.Guid("772BEC9E-5472-4BFD-8E87-D7F56E2791A0");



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
		public static readonly global::System.Guid ID = new global::System.Guid("469BBDAA-B64A-49F6-84B9-29C23FF4744E");
	}
	/// <summary>
	/// Системные реквизиты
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
		/// Вид
		/// </summary>
		public const string Kind = "Kind";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("5D1A5404-56CB-4B90-A1F0-B7B2F378379F");
	}
}
} // namespace CalleFen.BackOffice.CardLib.CardDefs
