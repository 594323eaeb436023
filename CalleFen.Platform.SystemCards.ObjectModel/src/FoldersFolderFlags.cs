using System;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Флаги, определяющие поведение папок.
	/// </summary>
	[Flags]
	public enum FoldersFolderFlags
	{
		/// <summary>
		/// Значения отсутствуют.
		/// </summary>
		None = 0,

		/// <summary>
		/// Генерация вложенных папок внутри текущей папки.
		/// </summary>
		VirtualWithSubfolders = 1,

		/// <summary>
		/// Отключить автоматическое обновление.
		/// </summary>
		NoAutoRefresh = 2,

		/// <summary>
		/// Не учитывать непрочитанные карточки.
		/// </summary>
		NoUnreadCards = 4,

		/// <summary>
		/// Пользовательское обновление папки.
		/// </summary>
		CustomRefresh = 8,

		/// <summary>
		/// Бездействие при изменении папки.
		/// </summary>
		NoChangeFolderRefresh = 16
	}
}
