/*
 * Caches three lookups built from card metadata: card type to library, section to card type, and
 * field to card type. Construction fills them from an XML file in the temp folder whose name
 * carries a timestamp taken from a report. When that file is missing or unreadable, or a reload is
 * forced, it reads a full metadata report instead and saves those rows to the file. Callers can
 * add or remove single section and field entries afterwards, and a reset reloads everything.
 * Errors while reading or writing the file are swallowed, so the cache still works without the
 * disk copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using CalleFen.Platform.ObjectManager;
using System.Linq;

namespace CalleFen.Platform.ObjectModel.Persistence.ObjectManager
{
	/// <summary>
	/// One flattened metadata row as stored in the cache file. Only LibraryId is non-nullable; the
	/// other ids may be null.
	/// </summary>
	public class CalleFenMetadataElement
	{
        public Guid LibraryId { get; set; }
        public Guid? CardTypeId { get; set; }
        public Guid? SectionTypeId { get; set; }
        public Guid? FieldId { get; set; }
	}
	internal class CalleFenMetadataInfo
	{
		/// <summary>
		/// Shared by all instances and created on first use by the Serializer property.
		/// </summary>
		static XmlSerializer xmlSerialier;
		#region Кэшированные данные по метаданным
		/// <summary>
		/// Keys are card type ids and values are library ids.
		/// </summary>
		readonly Dictionary<Guid, Guid> librariesByCardTypes = new Dictionary<Guid, Guid>();
		/// <summary>
		/// Keys are field ids and values are card type ids.
		/// </summary>
		readonly Dictionary<Guid, Guid> cardTypesByFields = new Dictionary<Guid, Guid>();
		/// <summary>
		/// Keys are section ids and values are card type ids.
		/// </summary>
		readonly Dictionary<Guid, Guid> cardTypesBySections = new Dictionary<Guid, Guid>();
		#endregion
		#region Структуры InfoReport-а по запросам данных метаинформации
		static class GetCardTypeInfoReportInfo
		{
			public static readonly Guid Id = new Guid("DA56E366-085E-4EB7-AA43-39C3AACCCAC0");
			/// <summary>
			/// Column names read from each row of the card type report.
			/// </summary>
			public const string FieldId = "FieldID";
			public const string LibraryId = "LibraryID";
			public const string CardTypeId = "CardTypeID";
			public const string SectionTypeId = "SectionTypeID";
		}
		static class GetFieldsTimestampReportInfo
		{
			public static readonly Guid Id = new Guid("408E2128-4974-4222-81FD-0F088253B71F");
		}
		#endregion
		#region Конструктор
		/// <summary>
		/// Конструктор. Инициализирует кэш
		/// </summary>
		public CalleFenMetadataInfo(UserSession session)
		{
			// Uses the disk copy when one is available and falls back to the report otherwise.
			this.ReadMetadataInfo(session);
		}
		#endregion
		#region Публичные методы получения соответствий
		public Guid? FindCardLibraryIdByCardTypeId(Guid cardTypeId)
		{
			Guid result;
			if (this.librariesByCardTypes.TryGetValue(cardTypeId, out result))
				return result;
			return null;
		}
		public Guid? FindCardTypeIdBySectionId(Guid sectionId)
		{
			Guid result;
			if (this.cardTypesBySections.TryGetValue(sectionId, out result))
				return result;
			return null;
		}
		public Guid? FindCardTypeIdByFieldId(Guid fieldId)
		{
			Guid result;
			if (this.cardTypesByFields.TryGetValue(fieldId, out result))
				return result;
			return null;
		}
		#endregion
		#region Публичные методы обновления соответствий
		/// <summary>
		/// Replaces any existing entry, so after repeated calls for one section the last card type
		/// is kept.
		/// </summary>
		public void AddCardTypeIdBySectionId(Guid sectionId, Guid cardTypeId)
		{
			Guid value;
			if (this.cardTypesBySections.TryGetValue(sectionId, out value))
				this.cardTypesBySections.Remove(sectionId);
			this.cardTypesBySections.Add(sectionId, cardTypeId);
		}
		public void AddCardTypeIdByFieldId(Guid fieldId, Guid cardTypeId)
		{
			Guid value;
			if (this.cardTypesByFields.TryGetValue(fieldId, out value))
				this.cardTypesByFields.Remove(fieldId);
			this.cardTypesByFields.Add(fieldId, cardTypeId);
		}
		/// <summary>
		/// Removing an id that is not present does nothing.
		/// </summary>
		public void RemoveCardTypeIdBySectionId(Guid sectionId)
		{
			this.cardTypesBySections.Remove(sectionId);
		}
		public void RemoveCardTypeIdByFieldId(Guid fieldId)
		{
			this.cardTypesByFields.Remove(fieldId);
		}
		/// <summary>
		/// Полностью перечитать метаинформацию в кэши
		/// </summary>
		/// <param name="session">Текущая сессия</param>
		public void ResetMetadataCache(UserSession session)
		{
			// forceRead ignores the file contents and rewrites the file with freshly read report
			// rows.
			this.ReadMetadataInfo(session, true);
		}
		#endregion
		#region Чтение
		/// <summary>
		/// Метод проверки, что в кэше содержатся все библиотеки карточек
		/// </summary>
		/// <param name="session">Сессия CalleFen</param>
		public bool CheckAllLibrariesInCache(UserSession session)
		{
			// Example: library A has card types and library B has none. The result is true when
			// A's id appears as a value in the map, and B always counts as covered. With no
			// libraries at all the result is true.
			return session.CardManager.CardLibraries.All(library => this.librariesByCardTypes.ContainsValue(library.Id) || library.CardTypes.Count == 0);
		}
		/// <summary>
		/// Перечитать полностью данные метаинформации
		/// </summary>
		/// <param name="forceRead">Параметр установленный в true говорит о том, что данные нужно обновить</param>
		void ReadMetadataInfo(UserSession session, bool forceRead = false)
		{
			// All maps are cleared first, so entries added through the Add methods are lost on a
			// reset.
			this.cardTypesByFields.Clear();
            this.cardTypesBySections.Clear();
            this.librariesByCardTypes.Clear();
            // Получаем данные о метаинформации из временного файла
            long timestamp = 0;
            // The disk load also sets timestamp, even when forceRead discards the list it returns,
            // and the save below uses that timestamp to name the file.
            List<CalleFenMetadataElement> list = LoadMetaDataInfoFromDisk(session, ref timestamp);
            if (list == null || forceRead)
            {
                list = new List<CalleFenMetadataElement>();
                // Метаинформации в файле не найдено. Необходимо произвести полное чтение данных
                InfoReport report = session.ReportManager.Reports[GetCardTypeInfoReportInfo.Id];
                InfoRowCollection rows = report.GetData();
                // Докапываем данные из полученных значений
                if (rows.Count > 0)
                {
                    foreach (InfoRow row in rows)
                    {
                        // A missing library id is stored as Guid.Empty.
                        Guid libraryId = row.GetGuid(GetCardTypeInfoReportInfo.LibraryId).GetValueOrDefault();
                        Guid? cardTypeId = row.GetGuid(GetCardTypeInfoReportInfo.CardTypeId);
                        Guid? sectionTypeId = row.GetGuid(GetCardTypeInfoReportInfo.SectionTypeId);
                        Guid? fieldId = row.GetGuid(GetCardTypeInfoReportInfo.FieldId);
                        list.Add(new CalleFenMetadataElement() { LibraryId = libraryId, CardTypeId =cardTypeId, SectionTypeId = sectionTypeId, FieldId = fieldId });
                    }
                }
                SaveMetadataInfoToDisk(session, list, timestamp);
            }
            foreach (CalleFenMetadataElement element in list)
            {
                Guid libraryId = element.LibraryId;
                Guid? cardTypeId = element.CardTypeId;
                Guid? sectionTypeId = element.SectionTypeId;
                Guid? fieldId = element.FieldId;
                // Rows without a card type add nothing, a field is mapped only when its row also
                // has a section, and the first row for any key wins. Example: rows (L1, C1, S1,
                // F1) and (L2, C1, S2, null) give C1→L1, S1→C1, S2→C1 and F1→C1.
                if (cardTypeId.HasValue && cardTypeId.Value != Guid.Empty)
                {
                    if (!this.librariesByCardTypes.ContainsKey(cardTypeId.Value))
                        this.librariesByCardTypes.Add(cardTypeId.Value, libraryId);
                    if (sectionTypeId.HasValue && sectionTypeId.Value != Guid.Empty)
                    {
                        if (!this.cardTypesBySections.ContainsKey(sectionTypeId.Value))
                            this.cardTypesBySections.Add(sectionTypeId.Value, cardTypeId.Value);
                        if (fieldId.HasValue && fieldId.Value != Guid.Empty && !this.cardTypesByFields.ContainsKey(fieldId.Value))
                            this.cardTypesByFields.Add(fieldId.Value, cardTypeId.Value);
                    }
                }
            }
        }
        #endregion
        #region Запись и чтение из файла
        void SaveMetadataInfoToDisk(UserSession session, List<CalleFenMetadataElement> list, long timestamp)
        {
			// Any write failure is ignored, and the next load then falls back to the report.
			try
			{
				using (var fs = File.OpenWrite(this.GetMetadataInfoFilePath(session, timestamp)))
				using (var writer = XmlWriter.Create(fs))
					Save(writer, list);
			}
			catch
			{
				
			}
		}
        List<CalleFenMetadataElement> LoadMetaDataInfoFromDisk(UserSession session, ref long timestamp)
        {
            try
            {
				// По умолчанию значение равно 0
				timestamp = 0;
				// Without the timestamp report no file is read, and the null result leads to a
				// full read.
				if (session.ReportManager.Reports.Contains(GetFieldsTimestampReportInfo.Id))
				{
					InfoReport report = session.ReportManager.Reports[GetFieldsTimestampReportInfo.Id];
					InfoRowCollection rows = report.GetData();

					// Докапываем данные из полученных значений
					if (rows.Count > 0)
					{
						// The first column of the first row is parsed with invariant digits. With
						// no rows the timestamp stays 0.
						timestamp = long.Parse((string)rows[0][0], NumberFormatInfo.InvariantInfo);
					}
					string tempFile = this.GetMetadataInfoFilePath(session, timestamp);
					// The file name contains the timestamp, so a file written under another
					// timestamp is not read.
					if (File.Exists(tempFile))
					{
						using (var fs = File.OpenRead(tempFile))
						using (var reader = XmlReader.Create(fs))
							return Load(reader);
					}
				}
			} catch { }

			return null;
		}
		string GetMetadataInfoFilePath(UserSession session, long timestamp)
		{
			// Example: with BaseName "Main" and timestamp 42 the path is
			// <temp>\DVCache\Main\MetadataInfo_42.xml.
			return Path.Combine(Path.GetTempPath(), string.Format("DVCache\\{0}\\MetadataInfo_{1}.xml" , (string)session.Properties["BaseName"].Value , timestamp.ToString(NumberFormatInfo.InvariantInfo)));
        }
		public static List<CalleFenMetadataElement> Load(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			return (List<CalleFenMetadataElement>)Serializer.Deserialize(reader);
		}
		public static void Save(XmlWriter writer, List<CalleFenMetadataElement> list)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			if (list == null)
				throw new ArgumentNullException("list");

			Serializer.Serialize(writer, list);
		}
		/// <summary>
		/// Created on first use and then reused by Load and Save.
		/// </summary>
		static XmlSerializer Serializer
		{
			get
			{
				if (xmlSerialier == null)
					xmlSerialier = new XmlSerializer(typeof(List<CalleFenMetadataElement>));
				return xmlSerialier;
			}
		}
        #endregion
    }
}
