using System;

using CalleFen.BackOffice.Helpers;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Представление выбора из карточки.
	/// </summary>
	public class ChooseBoxView : BaseControlView
	{
		/// <summary>
		/// Возвращает данные для отображения в контроле.
		/// </summary>
		/// <param name="controlValue">Текущее значение контрола.</param>
		/// <returns>Строковое представление выбранного значения.</returns>
		public override string GetViewData(string controlValue)
		{
			// A value that is not a GUID is shown unchanged instead of being resolved.
			var chosenId = controlValue.StringToGuid();

			if (!chosenId.HasValue)
			{
				return controlValue;
			}

			// Subclasses supply the text through GetTextValue; the base class returns null.
			return GetTextValue(chosenId.Value);
		}

		#region Methods

		/// <summary>
		/// Загружает настройки контрола.
		/// </summary>
		/// <param name="settings">Настройки контрола.</param>
		public override void LoadSettings(string settings)
		{
		}

		/// <summary>
		/// Сохраняет настройки контрола.
		/// </summary>
		/// <returns>Настройки контрола.</returns>
		public override string SaveSettings()
		{
			return null;
		}

		/// <summary>
		/// Сериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола.</param>
		/// <returns>Строковое представление.</returns>
		public override string SerializeData(object data)
		{
			if (data == null)
			{
				return null;
			}

			Guid selectedId;

			// Guids and GUID strings are normalised through GuidToString; any other string passes
			// through unchanged, and non-string objects become null.
			if (data is Guid)
			{
				selectedId = (Guid)data;
			}
			else if (!Guid.TryParse(data as string, out selectedId))
			{
				return data as string;
			}

			return selectedId.GuidToString();
		}

		/// <summary>
		/// Десериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола в формате строки.</param>
		/// <returns>Значение контрола.</returns>
		public override object DeserializeData(string data)
		{
			// Mirrors SerializeData: GUID strings come back as Guid, anything else as the original
			// string.
			var chosenId = data.StringToGuid();

			if (chosenId.HasValue)
			{
				return chosenId.Value;
			}
			return data;
		}

		#endregion

		/// <summary>
		/// Возвращает строковое представление выбранного по идентификатору элемента управления.
		/// </summary>
		/// <param name="selectedId">Идентификатор элемента.</param>
		/// <returns>Строковое представление.</returns>
		public virtual string GetTextValue(Guid selectedId)
		{
			return null;
		}
	}
}
