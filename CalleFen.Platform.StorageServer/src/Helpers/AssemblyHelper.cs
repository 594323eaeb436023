namespace CalleFen.Platform.StorageServer.Helpers
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    
    /// <summary>
    /// Предоставляет методы для работы с атрибутами сборок.
    /// </summary>
    internal static class AssemblyHelper
    {
        /// <summary>
        /// Reads the build part of the file version of this assembly once and caches it; -1 marks
        /// "not yet read".
        /// </summary>
        public static int GetBuildVersion()
        {
            if (s_buildVersion == -1)
            {
                // CodeBase is a URI, so its path is unescaped before use, e.g. "%20" becomes a
                // space in the file path.
                var uri = new Uri(typeof(AssemblyHelper).Assembly.CodeBase);
                var version = FileVersionInfo.GetVersionInfo(Uri.UnescapeDataString(uri.AbsolutePath));
                s_buildVersion = version.FileBuildPart;
            }

            return s_buildVersion;
        }

        /// <summary>
        /// Текущая версия сборки сервера
        /// </summary>
        private static int s_buildVersion = -1;

    }
}
