using System;
using System.Collections.Generic;

using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.Helpers
{
    /// <summary>
    /// Decides whether file content goes into database tables or streams, using the database
    /// settings read once in the constructor.
    /// </summary>
    internal sealed class FileChecker
    {
        private long m_minStreamSize;
        private bool m_streamAllFiles;
        private Dictionary<string, string> m_streamFileTypes;

        public FileChecker(DatabaseParameters baseParams)
        {
            // MinStreamSize is in megabytes and converted to bytes. For example, 5 gives 5 * 1024
            // * 1024 = 5242880. Zero or a negative value falls back to 1 MB.
            m_minStreamSize = (baseParams.MinStreamSize > 0) ? baseParams.MinStreamSize * 1024 * 1024 : 1024 * 1024;
            m_streamAllFiles = false;
            m_streamFileTypes = new Dictionary<string, string>();

            char[] separator = new char[] { '*', ' ' };
            // The setting is a ';'-separated list of masks. Empty entries, such as those left by a
            // trailing ';', are skipped.
            foreach (string fileType in baseParams.StreamFileTypes.Split(';'))
            {
                // "*.*" sends every file to streams. The loop stops, so any masks after it are
                // ignored.
                if (fileType.Trim() == "*.*")
                {
                    m_streamAllFiles = true;
                    break;
                }

                // Trims '*' and spaces from both ends, so " *.PDF " becomes ".PDF" and then
                // ".pdf".
                string key = fileType.Trim(separator);
                // The dictionary is used only as a set of keys, so the values stay null and
                // duplicate masks simply overwrite each other.
                if (key.Length > 0)
                    m_streamFileTypes[key.ToLower()] = null;
            }
        }

        /// <summary>
        /// Определить, какой способ хранения данных нужно использовать : таблицы БД или потоки.
        /// </summary>
        /// <param name="size">Размер файла.</param>
        /// <param name="extension">Расширение файла.</param>
        /// <returns>True, если для хранения данных нужно использовать потоки, и false в противном случае.</returns>
        public bool UseFileStream(long size, string extension)
        {
            // The extension must not be null, and it must be in the same form as the keys,
            // including the leading dot. The size test is strict, so a file exactly at the
            // threshold stays in tables.
            return m_streamAllFiles || m_streamFileTypes.ContainsKey(extension.ToLower()) || size > m_minStreamSize;
        }
    }
}
