using System;
using System.Collections;
using System.Collections.Generic;
using CalleFen.BackOffice.Helpers.SettingsCard;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Коллекция параметров управления загрузкой файлов по формату.
    /// </summary>
    public sealed class FileTypeRestrictionsSettingCollection : IEnumerable<FileTypeRestrictionsSetting>
    {
        /// <summary>
        /// Rows are kept as given and only wrapped on enumeration, so a lazy sequence is re-read on
        /// every foreach.
        /// </summary>
        private readonly IEnumerable<RowData> fileTypeLimitSettingsRows;

        internal FileTypeRestrictionsSettingCollection(IEnumerable<RowData> fileTypeLimitSettingsRows)
        {
            // Null rows are rejected here so enumeration never has to guard against a missing
            // source.
            if (fileTypeLimitSettingsRows == null)
                throw new ArgumentNullException("fileTypeLimitSettingsRows");

            this.fileTypeLimitSettingsRows = fileTypeLimitSettingsRows;
        }

        /// <summary>
        /// Возвращает энумератор коллекции параметров управления загрузкой файлов по формату.
        /// </summary>
        /// <returns>Энумератор коллекции параметров управления загрузкой файлов по формату.</returns>
        public IEnumerator<FileTypeRestrictionsSetting> GetEnumerator()
        {
            // Each enumeration builds new setting wrappers over the same rows, so changes made
            // through one pass are visible in the next only through the shared rows.
            return new SettingRowsEnumerator<FileTypeRestrictionsSetting>(
				fileTypeLimitSettingsRows,
				row => new FileTypeRestrictionsSetting(row));
        }

        /// <summary>
        /// The non-generic enumerator forwards to the typed one so both walk the rows the same way.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
