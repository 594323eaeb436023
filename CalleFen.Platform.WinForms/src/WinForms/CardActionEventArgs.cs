using System;

namespace CalleFen.Platform.WinForms
{
	/// <summary>
	/// Параметры события выполнения действий в карточке <see cref="CardControl.ActionExecute"/>.
	/// </summary>
	public class CardActionEventArgs : EventArgs
	{
		/// <summary>
		/// Both identifiers are fixed at construction and exposed read-only.
		/// </summary>
		private Guid actionId;
		private Guid modeId;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CardActionEventArgs"/>.
		/// </summary>
		/// <param name="actionId">Идентификатор действия.</param>
		/// <param name="modeId">Идентификатор режима.</param>
		public CardActionEventArgs(Guid actionId, Guid modeId)
		{
			// No validation is done, so Guid.Empty is accepted for either identifier.
			this.actionId = actionId;
			this.modeId = modeId;
		}

		/// <summary>
		/// <para>Возвращает идентификатор действия.</para>
		/// <para>Return action identifier.</para>
		/// </summary>
		public Guid ActionId
		{
			get { return actionId; }
		}

		/// <summary>
		/// <para>Возвращает идентификатор режима.</para>
		/// <para>Returns mode identifier.</para>
		/// </summary>
		public Guid ModeId
		{
			get { return modeId; }
		}
	}
}
