using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Представляет результаты поиска
	/// </summary>
	internal sealed class SearchImpl
	{
		#region FIELDS
		private List<SearchCommand> m_cmds;
		#endregion
		#region CONSTRUCTORS
		/// <summary>
		/// Создает новый экземпляр объекта.
		/// </summary>
		/// <param name="cmds">Список команд.</param>
		public SearchImpl(IList<SearchCommand> cmds)
		{
			// Инициализируем переменные
			m_cmds = new List<SearchCommand>(cmds);
		}
		#endregion
		#region PROPERTIES
		/// <summary>
		/// Получает коллекцию комманд.
		/// </summary>
		/// <value>
		/// Результат.
		/// </value>
		public ReadOnlyCollection<SearchCommand> Commands
		{
			get { return m_cmds.AsReadOnly(); }
		}
		#endregion
	}
}
