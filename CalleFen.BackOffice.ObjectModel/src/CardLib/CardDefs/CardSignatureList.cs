using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the signature list card and its two sections. The
	/// Signatures and SignatureParts sections both contain a SignatureType field, so the section
	/// alias has to be given together with the field name to select the right column. In
	/// SignatureParts the summaries carry a Checked suffix that the constants themselves do not
	/// have; the data is matched against the constant strings, not against the summaries. The
	/// summary for SignatureParts says versions, while its alias says parts.
	/// </summary>
	public static class CardSignatureList
	{
		/// <summary>
		/// Псевдоним карточки "Список подписей"
		/// </summary>
		public const string Alias = "CardSignatureList";

		/// <summary>
		/// Уникальный идентификатор описания карточки "Список подписей"
		/// </summary>
		public static readonly Guid ID = new Guid("CA25A38B-C65E-4A97-94EE-8E5067A6BECA");

		/// <summary>
		/// Подписи
		/// </summary>
		public static class Signatures
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Signatures";

			/// <summary>
			/// Подписант
			/// </summary>
			public const string Signer = "Signer";

			/// <summary>
			/// Действие
			/// </summary>
			public const string Operation = "Operation";

			/// <summary>
			/// Состояние
			/// </summary>
			public const string State = "State";

			/// <summary>
			/// Дата подписи
			/// </summary>
			public const string TimeStamp = "TimeStamp";

			/// <summary>
			/// Тип
			/// </summary>
			public const string SignatureType = "SignatureType";

			/// <summary>
			/// Сертификат
			/// </summary>
			public const string Certificate = "Certificate";

			/// <summary>
			/// Представление
			/// </summary>
			public const string Label = "Label";

			/// <summary>
			/// Эта подпись сформирована от имени
			/// </summary>
			public const string SignedFrom = "SignedFrom";

			/// <summary>
			/// Подтверждение делегирования
			/// </summary>
			public const string SignedFromConfirmation = "SignedFromConfirmation";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("4A1AC881-DCBD-42C2-9C7A-E1DE7723400A");
		}

		/// <summary>
		/// Версии
		/// </summary>
		public static class SignatureParts
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "SignatureParts";

			/// <summary>
			/// DescriptionChecked
			/// </summary>
			public const string Description = "Description";

			/// <summary>
			/// TypeIdChecked
			/// </summary>
			public const string TypeId = "TypeId";

			/// <summary>
			/// ObjectIdChecked
			/// </summary>
			public const string ObjectId = "ObjectId";

			/// <summary>
			/// CryptoIdChecked
			/// </summary>
			public const string CryptoId = "CryptoId";

			/// <summary>
			/// FileIdChecked
			/// </summary>
			public const string FileId = "FileId";

			/// <summary>
			/// FileVersionChecked
			/// </summary>
			public const string FileVersion = "FileVersion";

			/// <summary>
			/// ExpireDateChecked
			/// </summary>
			public const string ExpireDate = "ExpireDate";

			/// <summary>
			/// StatusChecked
			/// </summary>
			public const string Status = "Status";

			/// <summary>
			/// SignatureTypeChecked
			/// </summary>
			public const string SignatureType = "SignatureType";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("40D0D579-2A99-4E9D-B87A-6EB84B382B6F");
		}
	}
}
