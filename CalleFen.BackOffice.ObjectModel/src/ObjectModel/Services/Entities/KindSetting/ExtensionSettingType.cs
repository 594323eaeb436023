namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Тип расширения карточки
	/// </summary>
	public enum ExtensionSettingType
	{
		/// <summary>
		/// Произвольный
		/// </summary>
		Generic = 0,
		/// <summary>
		/// Карточка
		/// </summary>
		Card = 1,
		/// <summary>
		/// Файл
		/// </summary>
		File = 2,
		/// <summary>
		/// Длинный текст
		/// </summary>
		LargeText = 3,
		/// <summary>
		/// Изображение
		/// </summary>
		Image = 4,
	}
}
