using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Содержит информацию, необходимую для обработки события добавления сообщения в журнал приложения.
	/// </summary>
	public class LogMessageEventArgs : EventArgs
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LogMessageEventArgs"/>.
		/// </summary>
		/// <param name="logMessage">Сообщение, добавленное в журнал приложения.</param>
		public LogMessageEventArgs(LogMessage logMessage)
		{
			// The message is stored as given, including null, so handlers should not assume it is
			// set.
			this.Message = logMessage;
		}

		/// <summary>
		/// Получает сообщение, добавленное в журнал приложения.
		/// </summary>
		public LogMessage Message { get; private set; }
    }
}
