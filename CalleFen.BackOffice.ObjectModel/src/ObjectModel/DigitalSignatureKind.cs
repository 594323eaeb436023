using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Типы электронных подписей (ЭП).
	/// </summary>
	public enum DigitalSignatureKind : int
	{
		/// <summary>
		/// Подпись в формате по умолчанию.
		/// </summary>
		Auto,

		/// <summary>
		/// Подпись в формате хэша (только для сохранения совместимости с версиями 2.3 и 2.2).
		/// </summary>
		HashSignature,

		/// <summary>
		/// Подпись CAdES-BES.
		/// </summary>
		CadesBesSignature,

		/// <summary>
		/// Подпись CAdES-T (может быть совместима с версиями 4.2/4.3).
		/// </summary>
		CadesTSignature,

		/// <summary>
		/// Подпись CAdES-X Long с типом 1.
		/// </summary>
		CadesXLongType1Signature
	}
}
