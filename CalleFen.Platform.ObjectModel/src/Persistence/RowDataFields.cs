namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// ParentRow and TreeParentRow differ only in word order, ParentRowID versus ParentTreeRowID,
	/// yet they name separate columns.
	/// </summary>
	static public class RowDataFields
	{
		/// <summary>
		/// имя поля идентификатора строки
		/// </summary>
		public const string RowId = "RowID";

		/// <summary>
		/// имя поля идентификатора экземпляра, зарезервировано для глубоких копий
		/// </summary>
		public const string InstanceId = "InstanceID";

		/// <summary>
		/// имя поля timestamp сроки
		/// </summary>
		public const string Timestamp = "SysRowTimestamp";

		/// <summary>
		/// имя поля идентификатора сроки, от которой происходит наследование
		/// </summary>
		public const string ParentRow = "ParentRowID";

		/// <summary>
		/// имя поля идентификатора родительской строки таблицы или дерева
		/// </summary>
		public const string TreeParentRow = "ParentTreeRowID";
	}
}
