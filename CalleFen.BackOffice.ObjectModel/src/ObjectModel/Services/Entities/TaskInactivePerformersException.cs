using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Исключение неактивных исполнителей на этапе (существующих, но уже не актуальных).
	/// </summary>
	public class TaskInactivePerformersException : Exception
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public TaskInactivePerformersException()
		{
		}

		/// <summary>
		/// Конструктор с передачей сообщения об ошибке при создании объекта исключения.
		/// </summary>
		/// <param name="message">Сообщения об ошибке.</param>
		public TaskInactivePerformersException(string message) : base(message)
		{
		}

		/// <summary>
		/// Конструктор с передачей сообщения об ошибке при создании объекта исключения,
		/// а также вложенного исключения.
		/// </summary>
		/// <param name="message">Сообщения об ошибке.</param>
		/// <param name="inner">Вложенное исключение.</param>
		public TaskInactivePerformersException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
