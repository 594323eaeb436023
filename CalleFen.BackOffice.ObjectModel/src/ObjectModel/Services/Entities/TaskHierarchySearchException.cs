using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет собой исключение, которое выбрасывается в случае,
	/// если суррогатный метод поиска родительских карточек возвращает ошибку
	/// </summary>
	public class TaskHierarchySearchException : Exception
	{
		/// <summary>
		/// These are the three standard exception constructors, so callers can supply a message and
		/// an inner cause.
		/// </summary>
		public TaskHierarchySearchException()
		{ }

		public TaskHierarchySearchException(string message)
			: base(message)
		{ }

		public TaskHierarchySearchException(string message, Exception inner)
			: base(message, inner)
		{ }
	}
}
