using CalleFen.BackOffice.Helpers;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Attached-files control. The document id comes from the settings, not from the control value.
    /// </summary>
    public class FilesControlView : BaseControlView
    {
        /// <summary>
        /// Настройки представления
        /// </summary>
        public FileControlViewSettings ViewSettings { get; private set; } = new FileControlViewSettings();

        /// <summary>
        /// Загрузить настройки
        /// </summary>
        /// <param name="settings">Настройки в формате xml</param>
        public override void LoadSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return;
            }
            ViewSettings = XmlHelper<FileControlViewSettings>.Deserialize(settings);
        }

        public override string SaveSettings()
        {
            return XmlHelper<FileControlViewSettings>.Serialize(ViewSettings);
        }

        /// <summary>
        /// Возвращает данные для представления. По идентификатору списка ссылок находим список ссылок, из него получаем список ссылок в зачинении
        /// Если одна ссылка в зачинении является карточкой, ищем в ней файлы и формируем полную модель
        /// Файлы, которые не могут быть отображены (по любой причине) мы просто пропускаем, так как для представления их не нужно отображать
        /// </summary>
        /// <param name="controlValue">Значение элемента управления</param>
        public override string GetViewData(string controlValue)
        {
            // With no document configured, there is no view data.
            if (ViewSettings.CardId == System.Guid.Empty)
            {
                return null;
            }
            var document = ObjectContext.GetObject<Document>(ViewSettings.CardId);

            var fileControlItemCreator = new FileControlItemCreator(ObjectContext);
            var fileControlContent = new FileControlContent();
            foreach (DocumentFile file in document.Files)
            {
                // Files without a versioned card or current version are skipped, since the item
                // creator reads CurrentVersion.
                if (file.VersionedFileCard?.CurrentVersion != null)
                {
                    var fileListItem = fileControlItemCreator.CreateFileControlItem(file);
                    if (fileListItem.FileType == DocumentFileType.Additional)
                    {
                        fileControlContent.AdditionalFiles.Add(fileListItem);
                    }
                    else
                    {
                        fileControlContent.MainFiles.Add(fileListItem);
                    }
                }
            }

            return SerializeData(fileControlContent);
        }

        /// <summary>
        /// Returns null for anything other than FileControlContent, including null.
        /// </summary>
        public override string SerializeData(object data)
        {
            if (!(data is FileControlContent))
            {
                return null;
            }
            return XmlHelper<FileControlContent>.Serialize((FileControlContent)data);
        }

        public override object DeserializeData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            return XmlHelper<FileControlContent>.Deserialize(data);
        }
    }
}
