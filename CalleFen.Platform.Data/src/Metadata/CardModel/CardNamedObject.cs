using System;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Представляет именованный элемент объектной модели карточки.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public abstract class CardNamedObject : CardObject
	{
		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="CardNamedObject"/>.
		/// </summary>
		protected CardNamedObject()
		{
		}

		/// <summary>
		/// Получает или задает уникальный идентификатор объекта.
		/// </summary>
		public Guid Id
		{
			// Defaults to Guid.Empty until it is loaded or set.
			get;
			set;
		}

		/// <summary>
		/// Получает или задает имя элемента объектной модели карточки.
		/// </summary>
		public String Name
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает локализованное имя элемента объектной модели карточки.
		/// </summary>
		public LocalizedString DisplayName
		{
			// May be null; Report.Clone checks for this before copying it.
			get;
			set;
		}
	}
}
