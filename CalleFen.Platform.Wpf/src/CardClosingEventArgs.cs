using System;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Предоставляет данные для события <see cref="CardControl.CardClosing"/>.
	/// </summary>
	public class CardClosingEventArgs : EventArgs
	{
		private ActionFlags actionFlags;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CardClosingEventArgs"/>.
		/// </summary>
		public CardClosingEventArgs()
		{
			// Handlers that never assign ActionFlags leave DoDefault in place.
			this.actionFlags = ActionFlags.DoDefault;
		}

		/// <summary>
		/// Возвращает или устанавливает битовую маску значений перечисления <see cref="ActionFlags"/>, которая определяет,
		/// следует ли отменить закрытие карточки или закрыть окно карточки предложив пользователю сохранить документ.
		/// </summary>
		public ActionFlags ActionFlags
		{
			get { return this.actionFlags; }
			// Assignment replaces the whole mask; combine values with | to keep flags already set.
			set { this.actionFlags = value; }
		}
	}
}
