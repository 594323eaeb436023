using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using CalleFen.BackOffice.Helpers;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Базовый класс для представлений элементов управления системой BackOffice.
	/// </summary>
	public abstract class BaseControlView: IControlView
	{
		public UserSession Session { get; set; }

		public ObjectContext ObjectContext { get; set; }

		/// <summary>
		/// Десериализует представление в зависимости от типа указанного объекта.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="settings">Парсируемые данные.</param>
		/// <returns>Десериализованное представление в виде объекта.</returns>
		protected T Deserialize<T>(string settings) where T : class, new()
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			T res;

			// Null or empty settings produce a default instance instead of throwing, so callers
			// always get a non-null result.
			if (!string.IsNullOrEmpty(settings))
			{
				using (XmlReader xmlReader = XmlReader.Create(new StringReader(settings)))
				{
					res = (T)xmlSerializer.Deserialize(xmlReader);
				}
			}
			else
			{
				return new T();
			}
			return res;
		}

		/// <summary>
		/// Сериализует представление общего типа.
		/// </summary>
		/// <typeparam name="T">Тип объекта для сериализации.</typeparam>
		/// <param name="settings">Объект для сериализации.</param>
		/// <returns>Сериализованный объект в виде строки.</returns>
		protected static string Serialize<T>(T settings)
		{
			// Null is rejected up front because XmlSerializer cannot write a root element for it.
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// The writer must be disposed before reading the builder, or the last buffered output
			// is missing.
			using (XmlWriter writer = XmlWriter.Create(stringBuilder))
			{
				xmlSerializer.Serialize(writer, settings);
			}
			return stringBuilder.ToString();
		}

		#region IControlView members

		public abstract void LoadSettings(string settings);

		public abstract string SaveSettings();

		public abstract string GetViewData(string controlValue);

		/// <summary>
		/// Сериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола.</param>
		/// <returns>Представление контрола в формате строки.</returns>
		public abstract string SerializeData(object data);

		/// <summary>
		/// Десериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола в формате строки.</param>
		/// <returns>Значение контрола.</returns>
		public abstract object DeserializeData(string data);

		#endregion

		#region Data access methods

		/// <summary>
		/// Возвращает <see cref="CardData"/> с указанным идентификатором.
		/// </summary>
		/// <param name="cardId">Идентификатор карточки.</param>
		/// <returns><see cref="CardData"/>.</returns>
		public virtual CardData GetCardData(Guid cardId)
		{
			CardData cardData = null;

			IObjectManagerService service = null;

			// The object manager service is preferred; any failure to obtain it is swallowed and
			// the session is used instead.
			if (this.ObjectContext != null)
			{
				try
				{
					service = ServiceUtil.QueryService<IObjectManagerService>(this.ObjectContext);
				}
				catch { }
			}

			// Every lookup failure is swallowed, so a missing or inaccessible card yields null
			// rather than an exception.
			try
			{
				if (service != null)
				{
					cardData = service.GetCardData(cardId, false);
				}
				else if (this.Session != null)
				{
					cardData = this.Session.CardManager.GetCardData(cardId, false);
				}
			}
			catch { }

			return cardData;
		}

		/// <summary>
		/// Возвращает строковое представление того, что могло бы отобразиться в поле.
		/// </summary>
		/// <typeparam name="T">Тип данных.</typeparam>
		/// <param name="rawData">Данные для отображения.</param>
		/// <returns>Строковое представление.</returns>
		public virtual string GetDisplayString<T>(T rawData)
		{
			// Without a context or the info helper service, the local fallback formatter is used.
			if (this.ObjectContext == null)
			{
				return getRowDisplayString(rawData);
			}

			var objInfo = this.ObjectContext.GetService<IObjectInfoHelperService>();
			if (objInfo == null)
			{
				return getRowDisplayString(rawData);
			}

			return objInfo.GetDisplayString(new object[] { rawData });
		}

		/// <summary>
		/// Возвращает строковое представление объекта, переданного в параметре <paramref name="rawData"/>.
		/// </summary>
		/// <remarks>
		/// Используется в случаях, когда сервис <see cref="IObjectInfoHelperService"/> не доступен.
		/// </remarks>
		private string getRowDisplayString<T>(T rawData)
		{
			var rowData = rawData as RowData;

			if (rowData != null)
			{
				// возвращаем DisplayString, если его значение не пустое,
				// иначе возвращаем идентификатор строки
				if (!string.IsNullOrEmpty(rowData.DisplayString))
				{
					return rowData.DisplayString;
				}

				// A row with no display string is shown by its ID.
				return rowData.Id.GuidToString();
			}

			// представление карточки: Тип карточки - Дата создания
			var cardData = rawData as CardData;

			if (cardData != null)
			{
				// возвращаем описание карточки,
				// иначе Тип карточки - Дата создания
				if (!string.IsNullOrEmpty(cardData.Description))
				{
					return cardData.Description;
				}

				// Cards without a description are shown as "type name - creation date" in the
				// short "g" format; this path requires Session to be set.
				return string.Format(
					"{0} - {1}",
					this.Session.CardManager.CardTypes[cardData.Type.Id].Name,
					cardData.CreateDate.ToString("g"));
			}

			// представление InfoRow
			var infoRow = rawData as InfoRow;

			if (infoRow != null)
			{
				return infoRow.GetString("DisplayString");
			}

			// Any other type yields an empty string.
			return string.Empty;
		}

		#endregion
	}
}
