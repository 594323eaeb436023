using CalleFen.Platform.Data.Scripting.SqlQuery;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Информация для связывания секций в представлении.
	/// </summary>
	internal sealed class ExpanderInfo
	{
		/// <summary>
		/// Объект связи с источником данных.
		/// </summary>
		public JoinDef JoinDef;

		/// <summary>
		/// Имя таблицы.
		/// </summary>
		public string TableName;

		/// <summary>
		/// Имя переменной для задания уровня иерархии в дереве.
		/// </summary>
		public string LevelVariable;

		/// <summary>
		/// Объекты для описания таблиц.
		/// </summary>
		public QueryObject FromClause;

		/// <summary>
		/// Объекты для описания условия в запросе к источнику данных.
		/// </summary>
		public Expression ConditionGroupExpression;
	}
}
