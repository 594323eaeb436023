namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Способ оформления списка параметров задания
	/// </summary>
	public enum CompletionParameterDisplayType
	{
		/// <summary>
		/// В виде перечня кнопок
		/// </summary>
		Buttons = 0,
		/// <summary>
		/// В виде выпадающего списка
		/// </summary>
		DropDown = 1
	}
}
