using System;
using CalleFen.Platform.ObjectManager.SystemCards;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.Helpers
{
    /// <summary>
    /// Реализация IDisposable объекта, который необходимо использовать для правильной работы при вставке файлов в карточку и удалении файлов из карточки.
    /// </summary>
    public class DocumentAutoUpdater : IDisposable
    {
        /// <summary>
        /// Records the checkin date at creation so Dispose can detect a new version. Use it in a
        /// using block around file insertions and removals.
        /// </summary>
        private DocumentFile file;
        private readonly DateTime prevCheckinDate;

        /// <summary>
        /// Инициализирует новый экземпляр класса DocumentAutoUpdater с указанным файлом.
        /// </summary>
        /// <param name="file">Файл.</param>
        public DocumentAutoUpdater(DocumentFile file)
        {
            if (file == null)
                throw ServiceError.ArgumentNull("file");

            this.file = file;
            if (file.VersionedFileCard != null)
                this.prevCheckinDate = file.VersionedFileCard.CheckinDate;

            // Starts an update only when none is already running. Dispose still commits if an
            // update is running at that point, even one this object did not start.
            if (file.VersionedFileCard != null && !file.VersionedFileCard.InUpdate)
                file.VersionedFileCard.BeginUpdate();
        }

        /// <summary>
        /// Отмечает изменение версионной карточки файла и сохраняет ее изменения.
        /// </summary>
        public void Dispose()
        {
            if (file.VersionedFileCard != null)
            {
                // A changed checkin date means a checkin happened inside the scope.
                if (prevCheckinDate != file.VersionedFileCard.CheckinDate)
                    file.VersionedFileCardChanged = true;

                if (file.VersionedFileCard.InUpdate)
                    file.VersionedFileCard.UpdateNow();
            }
        }
    }
}
