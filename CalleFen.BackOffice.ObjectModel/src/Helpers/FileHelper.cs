/*
 * Downloads a stored file into a temporary file, reads it fully into a byte array and then deletes
 * the temporary file. Any failure gives null instead of an exception.
 */
namespace CalleFen.BackOffice.Helpers
{
    using System;
    using System.IO;

    using CalleFen.Platform.ObjectManager;

    internal class FileHelper
    {
        #region Methods.Public

        public static byte[] GetFileDataAsArray(UserSession session, Guid fileId)
        {
            string tempFileName = String.Empty;
            try
            {
                FileData file = session.FileManager.GetFile(fileId);
                // GetTempFileName creates the file on disk, so the finally block has something to
                // delete even when the download fails.
                tempFileName = Path.GetTempFileName();
                file.Download(tempFileName);
                using (Stream stream = File.OpenRead(tempFileName))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        // The array is returned from inside the using blocks. The streams close
                        // and the finally block runs before the caller gets the data.
                        return ms.ToArray();
                    }
                }
            }
            catch
            { }
            finally
            {
                if (!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName))
                {
                    // Здесь исключение нужно игнорировать, т.к. иначе будет затерто исключение, которое могло произойти в блоке try-catch
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch
                    {
                    }
                }
            }
            // Reached only when the try block threw, because the catch swallows every exception.
            return null;
        }
        #endregion
    }
}
