using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data
{
	/// <summary>
	/// Хранит данные события обработки данных карточки.
	/// </summary>
	public sealed class LogEventData
	{
		/// <summary>
		/// One serializer is shared across all instances, since building an XmlSerializer for a
		/// type is costly.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(EventData));

		private Dictionary<string, LogEventDataEntry> entries = new Dictionary<string, LogEventDataEntry>();

		/// <summary>
		/// Инициализация экземпляра класса.
		/// </summary>
		public LogEventData()
		{
		}

		/// <summary>
		/// Возвращает или устанавливает имя типа события.
		/// </summary>
		/// <value>Имя типа события.</value>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает значение данных события по его имени.
		/// </summary>
		/// <param name="name">Имя запрашиваемых данных.</param>
		/// <returns>Значение данных события.</returns>
		public LogEventDataEntry GetDataEntry(string name)
		{
			LogEventDataEntry entry;
			// Returns null when no entry has this name, unlike a dictionary indexer.
			entries.TryGetValue(name, out entry);
			return entry;
		}

		/// <summary>
		/// Добавляет значение данных события.
		/// </summary>
		/// <param name="entry">Значение данных события.</param>
		public void AddDataEntry(LogEventDataEntry entry)
		{
			if (entry == null)
				throw Error.ArgumentNull("entry");
			if (String.IsNullOrEmpty(entry.Name))
				throw Error.ArgumentNull("name");

			// Entries are keyed by name, so adding a second entry with the same name replaces the
			// first.
			entries[entry.Name] = entry;
		}

		/// <summary>
		/// Загрузка данных экземпляра класса из xml.
		/// </summary>
		/// <param name="reader">Объект для чтения xml.</param>
		public void Load(XmlReader reader)
		{
			if (reader == null)
				throw Error.ArgumentNull("reader");

			EventData schema = (EventData)serializer.Deserialize(reader);
			LoadSchema(schema);
		}

		/// <summary>
		/// Сохранение данных экземпляра класса в xml.
		/// </summary>
		/// <param name="writer">Объект для записи xml.</param>
		public void Save(XmlWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			EventData schema = SaveSchema();
			serializer.Serialize(writer, schema);
		}

		internal void LoadSchema(EventData schema)
		{
			// The name is loaded even when the schema has no data.
			Name = schema.Name;

			if (schema.Data != null)
			{
				// Entries already present are kept; loaded ones with the same name overwrite them.
				foreach (EventDataElement element in schema.Data)
				{
					LogEventDataEntry entry = new LogEventDataEntry { Name = element.Name, Value = element.Value };

					if (element.Type != null)
						entry.Type = element.Type.Name;

					AddDataEntry(entry);
				}
			}
		}

		internal EventData SaveSchema()
		{
			EventData schema = new EventData();

			schema.Name = Name;

			// With no entries, Data stays null, so the saved XML has no data elements, which
			// LoadSchema treats as empty.
			if (entries.Count > 0)
			{
				schema.Data = new EventDataElement[entries.Count];

				int index = 0;

				// Element order follows dictionary enumeration, which is not guaranteed to match
				// insertion order.
				foreach (LogEventDataEntry entry in entries.Values)
					schema.Data[index++] = entry.SaveSchema();
			}

			return schema;
		}
	}
}
