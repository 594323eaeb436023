using System;
using System.Runtime.Serialization;
namespace CalleFen.Platform.StorageServer.Extensibility
{
	/// <summary>
	/// Базовый класс для исключений всех надстроек Хранилища
	/// </summary>
	[Serializable]
	public class ExtensionException : StorageServerException
	{
		/// <summary>
		/// Инициализирует экземпляр <see cref="ExtensionException"/>.
		/// </summary>
		public ExtensionException()
		{
			// Every constructor sets the same error code, so all add-on exceptions report 1873
			// unless a subclass overwrites it.
			ErrorCode = 1873;
		}
		/// <summary>
		/// Инициализирует экземпляр <see cref="ExtensionException"/> с указанным сообщением.
		/// </summary>
		/// <param name="message">Сообщение об ошибке</param>
		public ExtensionException(string message) : base(message)
		{
			ErrorCode = 1873;
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExtensionException"/> с указанным
		/// сообщением об ошибке и внутренним исключением.
		/// </summary>
		/// <param name="message">Сообщение об ошибке.</param>
		/// <param name="innerException">Внутренне исключение, которое породило это исключение.</param>
		public ExtensionException(string message, Exception innerException) : base(message, innerException)
		{
			ErrorCode = 1873;
		}
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExtensionException"/> с данными сериализации и контекстом.
		/// </summary>
		protected ExtensionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
