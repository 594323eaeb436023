using System;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Тип папки.
	/// </summary>
	[Flags]
	public enum FolderType
	{
		/// <summary>
		/// Тип папки. Виртуальная папка.
		/// </summary>
		Virtual = 4,

		/// <summary>
		/// Тип папки. Обычная папка.
		/// </summary>
		Regular = 1,

		/// <summary>
		/// Тип папки. Папка-делегат.
		/// </summary>
		Delegate = 8,

		/// <summary>
		/// Тип папки. Системная папка.
		/// </summary>
		SystemHidden = 16,

		/// <summary>
		/// Тип папки. Корневая папка.
		/// </summary>
		Root = 2,

		/// <summary>
		/// Тип папки. Все типы.
		/// </summary>
		All = 31,

		/// <summary>
		/// Тип папки не задан.
		/// </summary>
		None = 0
	}
}
