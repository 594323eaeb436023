using System;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Курсор, открытый на сервере: идентификатор, первая страница данных и размеры.
	/// </summary>
	[Serializable]
	public sealed class CursorInfo
	{
		/// <summary>Идентификатор курсора; Guid.Empty, когда все данные уместились в первую страницу.</summary>
		public Guid ID;

		/// <summary>Первая страница данных.</summary>
		public string FirstPage;

		/// <summary>Число страниц.</summary>
		public uint PageCount;

		/// <summary>Число строк.</summary>
		public uint RowCount;

		/// <summary>Признак того, что страницы сжаты.</summary>
		public bool UsingCompression;
	}

	/// <summary>
	/// Курсор представления с размером и номером текущей страницы.
	/// </summary>
	[Serializable]
	public sealed class CursorInfoEx
	{
		public Guid ID;

		public string FirstPage;

		public uint PageCount;

		public uint RowCount;

		public bool UsingCompression;

		/// <summary>Номер текущей страницы.</summary>
		public uint CurrentPage;

		/// <summary>Размер страницы в строках.</summary>
		public uint PageSize;

		/// <summary>Тип курсора.</summary>
		public CursorTypeEnum CursorType;
	}

	/// <summary>
	/// Раздел экземпляра карточки: карточка, раздел и родительская строка.
	/// </summary>
	[Serializable]
	public sealed class ObjectInfo
	{
		public Guid InstanceID;

		public Guid SectionTypeID;

		public Guid ParentID;
	}
}
