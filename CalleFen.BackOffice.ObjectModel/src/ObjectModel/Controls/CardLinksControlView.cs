using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Представление контрола карточек связанной группы.
	/// </summary>
	public class CardLinksControlView : BaseControlView
	{
		/// <summary>
		/// The view data comes from the server extension method named below; the parameter names
		/// must match its signature exactly.
		/// </summary>
		private const string ExtensionName = "BackOfficeExtension";
		private const string ExtensionMethod = "GetCardLinksInfo";
		private const string ExtensionMethodInstanceId = "instanceID";
		private const string ExtensionMethodLinkType = "linkType";
		private const string ExtensionMethodViewDepth = "viewDepth";

		/// <summary>
		/// Возвращает или задает настройки представления карточки.
		/// </summary>
		public CardLinksControlViewSettings ViewSettings { get; private set; } = new CardLinksControlViewSettings();

		/// <summary>
		/// Загрузить и применить настройки контрола.
		/// </summary>
		/// <param name="settings">Настройки контрола в формате строки.</param>
		public override void LoadSettings(string settings)
		{
			if (string.IsNullOrEmpty(settings))
			{
				return;
			}

			this.ViewSettings = XmlHelper<CardLinksControlViewSettings>.Deserialize(settings);
		}

		/// <summary>
		/// Сохранить настройки контрола.
		/// </summary>
		/// <returns>Представление контрола в формате строки.</returns>
		public override string SaveSettings()
		{
			return XmlHelper<CardLinksControlViewSettings>.Serialize(this.ViewSettings);
		}

		/// <summary>
		/// Возвращает данные для отображения в контроле.
		/// </summary>
		/// <param name="controlValue">Текущее значение контрола.</param>
		/// <returns>Данные контрола карточки.</returns>
		public override string GetViewData(string controlValue)
		{
			// Requires Session to be set; a missing extension method gives null view data.
			var extensionMethod = this.Session.ExtensionManager.GetExtensionMethod(ExtensionName, ExtensionMethod);

			if (extensionMethod == null)
			{
				return null;
			}

			// Parameters are added to the method object returned by GetExtensionMethod, so
			// repeated calls depend on whether that object is fresh each time.
			extensionMethod.Parameters.AddNew(ExtensionMethodInstanceId, ParameterValueType.Guid, this.ViewSettings.CardId);
			// The link type enum is passed as its integer value.
			extensionMethod.Parameters.AddNew(ExtensionMethodLinkType, ParameterValueType.Int, (int)this.ViewSettings.LinkType);
			extensionMethod.Parameters.AddNew(ExtensionMethodViewDepth, ParameterValueType.Int, this.ViewSettings.ViewDepth);
			// A non-string result becomes null.
			return extensionMethod.Execute() as string;
		}

		/// <summary>
		/// Сериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола.</param>
		/// <returns>Представление значения контрола в формате строки.</returns>
		public override string SerializeData(object data)
		{
			if (data == null)
			{
				return null;
			}

			if (!(data is System.Guid))
			{
				// Non-Guid input is parsed from its string form and throws FormatException if it
				// is not a GUID.
				data = new System.Guid(data.ToString());
			}

			return ((System.Guid)data).GuidToString();
		}

		/// <summary>
		/// Десериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола в формате строки.</param>
		/// <returns>Значение контрола.</returns>
		public override object DeserializeData(string data)
		{
			return data.StringToGuid();
		}

		/// <summary>
		/// Возвращает десериализованные данные представления контрола.
		/// </summary>
		/// <param name="viewData">Данные представления контрола.</param>
		/// <returns>Десериализованные данные.</returns>
		public static CardLinksInfo DeserializeViewData(string viewData)
		{
			if (string.IsNullOrEmpty(viewData))
			{
				return null;
			}
			return XmlHelper<CardLinksInfo>.Deserialize(viewData);
		}
	}

	/// <summary>
	/// Настройки отображения контрола карточек связанной группы.
	/// </summary>
	[System.Serializable]
	public class CardLinksControlViewSettings
	{
		/// <summary>
		/// Возвращает или задает идентификатор карточки, на котором настроен контрол.
		/// </summary>
		public System.Guid CardId { get; set; }

		/// <summary>
		/// Возвращает или задает тип связи.
		/// </summary>
		public LinkType LinkType { get; set; }

		/// <summary>
		/// Возвращает или задает глубину вложенности просмотра связанных карточек.
		/// </summary>
		public int ViewDepth { get; set; }
	}
}
