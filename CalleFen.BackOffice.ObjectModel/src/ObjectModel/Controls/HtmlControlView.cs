using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

using CalleFen.BackOffice.Helpers;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Представление отображения данных, представленных в формате HTML.
	/// </summary>
	public class HtmlControlView : BaseControlView
	{
		/// <summary>
		/// Возвращает или задает настройки представления карточки.
		/// </summary>
		public HtmlControlViewSettings ViewSettings { get; private set; } = new HtmlControlViewSettings();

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

			this.ViewSettings = XmlHelper<HtmlControlViewSettings>.Deserialize(settings);
		}

		/// <summary>
		/// Сохранить настройки контрола.
		/// </summary>
		/// <returns>Представление контрола в формате строки.</returns>
		public override string SaveSettings()
		{
			return XmlHelper<HtmlControlViewSettings>.Serialize(this.ViewSettings);
		}

		/// <summary>
		/// Возвращает данные для отображения в контроле.
		/// </summary>
		/// <param name="controlValue">Текущее значение контрола.</param>
		/// <returns>Данные контрола карточки.</returns>
		public override string GetViewData(string controlValue)
		{
			var sourceCardData = this.GetSourceCardData();
			if (sourceCardData == null)
			{
				// A missing card returns a formatted error message rather than null, so the
				// control displays the reason.
				return string.Format(Resources.Error_HtmlBrowser_CardNotFound, this.ViewSettings.ReferenceCardFieldAlias);
			}

			if (string.IsNullOrEmpty(this.ViewSettings.XslTransform))
			{
				return null;
			}

			var cardXml = GetCardXml(sourceCardData);

			if (string.IsNullOrEmpty(cardXml))
			{
				return null;
			}

			// The template is compiled on every call from the settings string.
			var xslTransform = new XslCompiledTransform();
			using (var xslReader = new StringReader(this.ViewSettings.XslTransform))
			{
				using (var xmlReader = XmlReader.Create(xslReader))
				{
					xslTransform.Load(xmlReader);
				}
			}

			using (var sw = new StringWriter())
			{
				using (var xmlWriter = XmlWriter.Create(sw, xslTransform.OutputSettings))
				{
					using (var cardReader = new StringReader(cardXml))
					{
						using (var xmlReader = XmlReader.Create(cardReader))
						{
							xslTransform.Transform(xmlReader, xmlWriter);
							// The result is read inside the writer's using block; if output is
							// still buffered in the writer at that point, the returned string may
							// lack it.
							return sw.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// Сериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола.</param>
		/// <returns>Представление значения контрола в формате строки.</returns>
		public override string SerializeData(object data)
		{
			return null;
		}

		/// <summary>
		/// Десериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола в формате строки.</param>
		/// <returns>Значение контрола.</returns>
		public override object DeserializeData(string data)
		{
			return null;
		}

		/// <summary>
		/// Возвращает <see cref="CardData"/> карточки для просмотра.
		/// </summary>
		private CardData GetSourceCardData()
		{
			if (this.ViewSettings.CardId == System.Guid.Empty)
			{
				return null;
			}
			var cardData = this.GetCardData(this.ViewSettings.CardId);

			// OwnCardDataXml renders the configured card itself and ignores the reference section
			// and field.
			if (cardData == null || this.ViewSettings.OwnCardDataXml)
			{
				return cardData;
			}

			// читаем ссылку на карточку
			var cardType = cardData.Type;

			// Both section and field are checked against the card type first, so a misconfigured
			// alias yields null instead of an exception.
			if (cardType.Sections.Contains(this.ViewSettings.ReferenceCardSectionId)
				&& cardType.Sections[this.ViewSettings.ReferenceCardSectionId].Fields.Contains(this.ViewSettings.ReferenceCardFieldAlias))
			{
				var cardRow = cardData.Sections[this.ViewSettings.ReferenceCardSectionId].FirstRow;

				if (cardRow != null)
				{
					var referenceCardId = cardRow[this.ViewSettings.ReferenceCardFieldAlias];

					// Only string values are followed; any other value type is treated as no
					// reference.
					var htmlCardId = referenceCardId as string;

					if (!string.IsNullOrEmpty(htmlCardId))
					{
						// находим карточку по ссылке
						var linkedCardId = new System.Guid(htmlCardId);

						if (linkedCardId != System.Guid.Empty)
						{
							return this.GetCardData(linkedCardId);
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Exports sections plus file info and file bodies, then decodes the bytes as UTF-16
		/// little-endian.
		/// </summary>
		private static string GetCardXml(CardData cardData)
		{
			var flags = ExportFlags.IncludeFilesInfo
					| ExportFlags.IncludeFilesBody
					| ExportFlags.IncludeSections;

			byte[] cardXml;
			using (var ms = new MemoryStream())
			{
				cardData.SaveXml(ms, flags);
				cardXml = ms.ToArray();
			}

			// The UTF-16 preamble is two bytes (FF FE); when the export starts with it, those
			// bytes are skipped so the string does not begin with U+FEFF and the XML parses.
			var bom = Encoding.Unicode.GetPreamble();

			int offset = bom.Length;
			// Empty output or a buffer shorter than the preamble cannot match, so the whole buffer
			// is decoded as is.
			bool eq = bom.Length > 0 && cardXml.Length > 0;
			for (int i = 0; i < offset && i < cardXml.Length; i++)
			{
				if (cardXml[i] != bom[i])
				{
					eq = false;
					break;
				}
			}

			if (eq)
			{
				return Encoding.Unicode.GetString(cardXml, offset, cardXml.Length - offset);
			}

			return Encoding.Unicode.GetString(cardXml);
		}
	}

	/// <summary>
	/// Настройки представления HTML браузера.
	/// </summary>
	[System.Serializable]
	public class HtmlControlViewSettings
	{
		/// <summary>
		/// Возвращает или задает идентификатор карточки, на котором настроен контрол.
		/// </summary>
		public System.Guid CardId { get; set; }

		/// <summary>
		/// Возвращает или задает алиас поля с ссылкой на карточку.
		/// </summary>
		/// <remarks>Должно указывать на строковое поле для хранения идентификатора карточки или на ссылку на произвольную карточку.</remarks>
		public string ReferenceCardFieldAlias { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор секции, в которой находится поле с ссылкой на карточку.
		/// </summary>
		/// <remarks>Игнорируется при <see cref="OwnCardDataXml"/> равном true.</remarks>
		public System.Guid ReferenceCardSectionId { get; set; }

		/// <summary>
		/// Возвращает или задает xsl-шаблон для трансформации XML.
		/// </summary>
		public string XslTransform { get; set; }

		/// <summary>
		/// Возвращает или задает значение, указывающее, использовать ли XML карточки, на которой настроен контрол.
		/// </summary>
		public bool OwnCardDataXml { get; set; }
	}
}
