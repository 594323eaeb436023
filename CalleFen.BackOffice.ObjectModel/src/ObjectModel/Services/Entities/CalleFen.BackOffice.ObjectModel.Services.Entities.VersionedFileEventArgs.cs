using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет данные события VersionedFileChanging.
	/// </summary>
	public class VersionedFileEventArgs : EventArgs
	{
		private String fileName;
		private int level;
		private String number;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VersionedFileEventArgs" />.
		/// </summary>
		/// <param name="fileName">Имя файла.</param>
		/// <param name="level">Уровень.</param>
		/// <param name="number">Номер.</param>
		public VersionedFileEventArgs(String fileName, int level, String number)
		{
			// Values are stored as given, with no checks, and null names or numbers are kept.
			this.fileName = fileName;
			this.level = level;
			this.number = number;
		}

		/// <summary>
		/// Получает имя версии файла, которая обрабатывается.
		/// </summary>
		public String FileName { get { return this.fileName; } }

		/// <summary>
		/// Получает уровень версии файла в дереве версий.
		/// </summary>
		public int Level { get { return this.level; } }

		/// <summary>
		/// Получает Номер версии файла в дереве версий.
		/// </summary>
		public String Number { get { return this.number; } }
	}
}
