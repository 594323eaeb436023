using System;

using CalleFen.BackOffice.Helpers;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Представление выбора из карточки.
	/// </summary>
	public class CardChooseBoxView : ChooseBoxView
	{
		/// <summary>
		/// Возвращает строковое представление выбранного по идентификатору элемента управления.
		/// </summary>
		/// <param name="selectedId">Идентификатор элемента.</param>
		/// <returns>Строковое представление.</returns>
		public override string GetTextValue(Guid selectedId)
		{
			string textValue = string.Empty;

			// An empty ID means nothing is chosen and returns an empty string; a non-empty ID
			// whose card cannot be read shows the "value not available" resource.
			if (selectedId != Guid.Empty)
			{
				var cardData = this.GetCardData(selectedId);
				textValue = (cardData != null) ? this.GetDisplayString(cardData) : Resources.ChooseBox_ValueNotAvailable;
			}
			return textValue;
		}
	}
}
