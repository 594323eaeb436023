/*
 * Stores and reads the text content of managed files as UTF-16. InitializeFileText writes a
 * string's bytes into a file's write stream, and GetFileData reads them back by downloading the
 * file to a temporary path.
 */
namespace CalleFen.Platform.SystemCards.ObjectModel
{
    using System;
    using System.IO;
    using System.Text;
    using CalleFen.Platform.ObjectManager;

    internal static class FileHelper
    {
        public static string GetFileData(UserSession session, Guid fileId)
        {
            var result = string.Empty;

            try
            {
                var fileData = session.FileManager.GetFile(fileId);
                // The temp path is stored before Download so the finally block can delete the file
                // even when the download throws.
                result = Path.GetTempFileName();

                fileData.Download(result);
                // Returning inside the using still runs the finally block first, so the temp file
                // is removed after reading; any exception instead ends in the null return.
                using (var reader = new StreamReader(result, Encoding.Unicode))
                    return reader.ReadToEnd();
            }
            catch
            {
            }
            finally
            {
                // delete the temporary file object
                if (!string.IsNullOrEmpty(result) && File.Exists(result))
                {
                    try
                    {
                        File.Delete(result);
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }

        public static void InitializeFileText(FileData fileData, string strText)
        {
            using (var stream = fileData.OpenWriteStream())
            {
                // Null or empty text writes zero bytes; GetBytes emits no byte-order mark,
                // matching the Encoding.Unicode reader in GetFileData.
                var buff = string.IsNullOrEmpty(strText) ?
                    new byte[0] : Encoding.Unicode.GetBytes(strText);
                stream.Write(buff, 0, buff.Length);
                stream.Flush();
            }
        }
    }
}
