namespace CalleFen.BackOffice.CardLib.CardDefs
{
	
/// <summary>
/// Holds the alias and identifiers for the partner department card type. The Main section's field
/// is named MainField even though its summary calls it a meta-section; the string is what the
/// stored data is matched against, not the summary text. The nested System class hides the System
/// namespace inside this type, so Guid has to be qualified with global:: here. The section
/// identifiers differ from those of other cards even where the aliases are the same.
/// </summary>
public static class CardPartnersDepartment
{
	/// <summary>
	/// Псевдоним карточки подразделения контрагента
	/// </summary>
	public const string Alias = "CardPartnersDepartment";

	/// <summary>
	/// Уникальный идентификатор описания карточки подразделения контрагента
	/// </summary>
	public static readonly global::System.Guid ID = new global::System.Guid("2749CB69-F6E2-4488-B906-CA2B870B58CF");



	/// <summary>
	/// Основное
	/// </summary>
	public static class Main
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Main";

		/// <summary>
		/// Метасекция
		/// </summary>
		public const string MainField = "MainField";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("02765B4C-B984-408D-B3FB-4E042B12394A");
	}
	/// <summary>
	/// Системная секция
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
		public static readonly global::System.Guid ID = new global::System.Guid("33DF15C9-6C9C-4854-AD97-B352C8663CF4");
	}
}
} // namespace CalleFen.BackOffice.CardLib.CardDefs
