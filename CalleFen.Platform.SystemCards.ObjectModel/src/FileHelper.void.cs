/*
 * Reads and writes whole text files held by the session's file manager. Both directions use
 * Encoding.Unicode (UTF-16), so text written by InitializeFileText reads back unchanged through
 * GetFileData.
 */
using System;
using System.IO;
using System.Text;
using CalleFen.Platform.ObjectManager;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
	internal static class FileHelper
	{
		/// <summary>
		/// Downloads the file to a new temporary path and reads all of it. Any exception during
		/// fetch, download or read is swallowed and null is returned, and the temporary file is
		/// deleted in the finally block either way.
		/// </summary>
		public static string GetFileData(UserSession session, Guid fileId)
		{
			string tempFileName = String.Empty;
			try
			{
				FileData fileData = session.FileManager.GetFile(fileId);
				tempFileName = Path.GetTempFileName();
				fileData.Download(tempFileName);
				using (StreamReader streamReader = new StreamReader(tempFileName, Encoding.Unicode))
					return streamReader.ReadToEnd();
			}
			catch
			{
			}
			finally
			{
				if (!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName))
				{
					try
					{
						File.Delete(tempFileName);
					}
					catch
					{
						// Файл временный. Если, по какой-то причине, его не удалить, то не страшно
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Null or empty text writes zero bytes.
		/// </summary>
		public static void InitializeFileText(FileData fileData, string strText)
		{
			using (Stream fileStream = fileData.OpenWriteStream())
			{
				byte[] fileBytes = String.IsNullOrEmpty(strText) ? new byte[0] : Encoding.Unicode.GetBytes(strText);
				fileStream.Write(fileBytes, 0, fileBytes.Length);
				fileStream.Flush();
			}
		}
	}
}
