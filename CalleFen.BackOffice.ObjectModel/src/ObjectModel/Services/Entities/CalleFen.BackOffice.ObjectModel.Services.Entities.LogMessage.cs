using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет сообщение, добавляемое в журнал приложения.
	/// </summary>
	public class LogMessage
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LogMessage"/>.
		/// </summary>
		/// <param name="id">Идентификатор сообщения.</param>
		/// <param name="resourceId">Идентификатор ресурса.</param>
		/// <param name="accountName">Имя пользователя.</param>
		/// <param name="date">Дата появления сообщения.</param>
		/// <param name="eventData">Данные события.</param>
		public LogMessage(Guid id, Guid resourceId, string accountName, DateTime date, string eventData)
			: this(id, resourceId, accountName, date, eventData, null)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LogMessage"/>.
		/// </summary>
		/// <param name="id">Идентификатор сообщения.</param>
		/// <param name="resourceId">Идентификатор ресурса.</param>
		/// <param name="accountName">Имя пользователя.</param>
		/// <param name="date">Дата появления сообщения.</param>
		/// <param name="eventData">Данные события.</param>
		/// <param name="operation">Операция, к которой относится сообщение.</param>
		public LogMessage(Guid id, Guid resourceId, string accountName, DateTime date, string eventData, StatesOperation operation)
		{
			// No argument is validated and null strings are kept as given. ItemId is not set here
			// and stays 0 until code in this assembly assigns it.
			this.Id = id;
			this.ResourceId = resourceId;
			this.EmployeeName = accountName;
			this.Date = date;
			this.EventData = eventData;
			// Operation stays null when the five-argument constructor is used, so code reaching
			// the card through it must check for null first.
			this.Operation = operation;
		}
		/// <summary>
		/// Получает идентификатор сообщения.
		/// </summary>
		public Guid Id { get; private set; }

		/// <summary>
		/// Получает идентификатор записи в системе хранения.
		/// </summary>
		public Int64 ItemId { get; internal set; }

		/// <summary>
		/// Получает идентификатор ресурса, который сообщает о событии.
		/// </summary>
		public Guid ResourceId { get; private set; }

		/// <summary>
		/// Получает имя пользователя, сообщившего о событии.
		/// </summary>
		public string EmployeeName { get; private set; }

		/// <summary>
		/// Получает дату появления сообщения.
		/// </summary>
		public DateTime Date { get; private set; }

		/// <summary>
		/// Получает информацию о событии.
		/// </summary>
		public string EventData { get; private set; }

		/// <summary>
		/// Получает операцию, к которой относится сообщение. 
		/// Поле необходимо использовать, если необходимо обратиться к карточке, к которой было применено изменение. Операция может быть Null.
		/// </summary>
		public StatesOperation Operation { get; private set; }
	}
}
