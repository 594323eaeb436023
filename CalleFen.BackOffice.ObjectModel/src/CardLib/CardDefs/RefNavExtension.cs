using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the card that configures required fields on a
	/// business-process card. Its one section, RequiredSection, contains a single RequiredField
	/// column. As elsewhere, the field name is meaningful only together with this section's alias.
	/// </summary>
	public static class RefNavExtension
	{
		/// <summary>
		/// Псевдоним карточки Конфигурации настройки обязательности реквизита в карточке бизнес-процесса
		/// </summary>
		public const string Alias = "RefNavExtension";

		/// <summary>
		/// Уникальный идентификатор описания карточки Конфигурации настройки обязательности реквизита в карточке бизнес-процесса
		/// </summary>
		public static readonly Guid ID = new Guid("CAAA1877-B385-4EBA-B6AE-2C476AB48C71");

		/// <summary>
		/// Секция-реквизит
		/// </summary>
		public static class RequiredSection
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "RequiredSection";

			/// <summary>
			/// Реквизит
			/// </summary>
			public const string RequiredField = "RequiredField";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("E79A784C-FCAA-4ECC-82B9-AA369AD4996E");
		}
	}
}
