/*
 * A table control that keeps a card id and a layout property id as XML settings. It builds its
 * view data by reading the card's properties for that layout into a TableControlContent, which it
 * serializes as XML. Each property becomes one row, and TableControlViewPopulateFields fills the
 * row's values using GetCardSection and GetCardData. The selected value is a single Guid stored as
 * a string. GetCardSection asks the metadata provider first and, when that returns null, searches
 * the section trees of every card.
 */
using System;
using System.Collections.Generic;
using CalleFen.BackOffice.Helpers;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Интерфейсный элемент.
	/// </summary>
	public class TableControlView : BaseControlView
	{
		/// <summary>
		/// Параметры элемента.
		/// </summary>
		public TableControlViewSettings ViewSettings { get; private set; } = new TableControlViewSettings();

		/// <summary>
		/// Загружает настройки элемента.
		/// </summary>
		/// <param name="settings">XML-документ настроек элемента.</param>
		public override void LoadSettings(string settings)
		{
			if (string.IsNullOrEmpty(settings))
			{
				// Empty settings keep the defaults, whose empty CardId makes GetViewData return
				// null.
				return;
			}
	
			ViewSettings = XmlHelper<TableControlViewSettings>.Deserialize(settings);
		}

		/// <summary>
		/// Конвертирует настройки элемента в строку, чтобы на их основе загрузить элемент
		/// </summary>
		/// <returns>XML-документ настроек элемента.</returns>
		public override string SaveSettings()
		{
			return XmlHelper<TableControlViewSettings>.Serialize(ViewSettings);
		}
		
		/// <summary>
		/// Возвращает содержимое интерфейсного элемента.
		/// </summary>
		/// <param name="controlValue">Данные элемента.</param>
		public override string GetViewData(string controlValue)
		{
			if (ViewSettings.CardId == Guid.Empty)
			{
				return null;
			}

			TableControlContent content = new TableControlContent();
			BaseCard card = ObjectContext.GetObject<BaseCard>(ViewSettings.CardId);
			LayoutsProperty layoutProperty = ObjectContext.GetObject<LayoutsProperty>(ViewSettings.LayoutPropertyId);
			BaseCardProperty[] baseCardProperties = card.GetProperties(layoutProperty);
			// With no properties, the content has no rows but is still serialized.
			if (baseCardProperties != null)
			{
				TableControlViewPopulateFields fields = new TableControlViewPopulateFields(this.ObjectContext, GetCardData, GetCardSection);
				foreach (BaseCardProperty baseCardProperty in baseCardProperties)
				{
					// Each row takes the property's id and is filled against the layout property's
					// section id.
					fields.PopulateFields(content.AddRow(baseCardProperty.Id), baseCardProperty, layoutProperty.SectionId);
				}
			}

			return XmlHelper<TableControlContent>.Serialize(content);
		}

		/// <summary>
		/// Сериализует выбранные для элемента значения.
		/// </summary>
		/// <param name="data">выбранные значения элемента.</param>
		public override string SerializeData(object data)
		{
			if (data == null)
			{
				return null;
			}
			if (!(data is Guid guid))
			{
				// Any other value is converted with ToString and parsed by the Guid constructor,
				// which throws FormatException for text that is not a Guid.
				guid = new Guid(data.ToString());
			}
			return ConvertHelper.GuidToString(guid);
		}

		/// <summary>
		/// Десериализует сохраненные для элемента значения.
		/// </summary>
		/// <param name="data">сохраненные для элемента значения.</param>
		public override object DeserializeData(string data)
		{
			return ConvertHelper.StringToGuid(data);
		}

		/// <summary>
		/// Десериализует содержимое элемента.
		/// </summary>
		/// <param name="viewData">содержимое элемента.</param>
		public static TableControlContent DeserializeViewData(string viewData)
		{
			if (string.IsNullOrEmpty(viewData))
			{
				return null;
			}
			return XmlHelper<TableControlContent>.Deserialize(viewData);
		}

		public CardSection GetCardSection(Guid sectionId)
		{
			IMetadataProvider provider = this.ObjectContext.GetService<IMetadataProvider>();
			return provider.GetSection(sectionId) ?? GetSection(provider, sectionId);
		}

		private static CardSection GetSection(IMetadataProvider provider, Guid sectionId)
		{
			// The list doubles as the found flag: the loop stops at the first card whose section
			// tree contains the id and returns the first match in depth-first order.
			List<CardSection> sections = new List<CardSection>();
			foreach (Card card in provider.Cards)
			{
				GetSection(card.Sections, sectionId, sections);
				if (sections.Count > 0)
				{
					return sections[0];
				}
			}
			return null;
		}

		private static void GetSection(IEnumerable<CardSection> sections, Guid sectionId, List<CardSection> result)
		{
			foreach (CardSection section in sections)
			{
				if (section.Id == sectionId)
				{
					result.Add(section);
					return;
				}
				// Subsections are searched only while nothing has been found, so the walk stops
				// descending after the first match.
				if (result.Count == 0)
				{
					GetSection(section.Sections, sectionId, result);
				}
			}
		}
	}
}
