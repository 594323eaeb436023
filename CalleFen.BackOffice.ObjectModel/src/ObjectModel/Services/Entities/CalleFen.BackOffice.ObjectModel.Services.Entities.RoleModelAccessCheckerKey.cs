using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Ключ для сопоставления пар вида (карточка, пользователь) - провайдер доступа.
	/// </summary>
	internal sealed class RoleModelAccessCheckerKey : IEquatable<RoleModelAccessCheckerKey>
	{
		#region Private fields

		private readonly Guid cardId;
		private readonly Guid userId;

		#endregion

		#region Constructors

		public RoleModelAccessCheckerKey(Guid cardId, Guid userId)
		{
			this.cardId = cardId;
			this.userId = userId;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Получает карточку.
		/// </summary>
		public Guid CardId { get { return this.cardId; } }

		/// <summary>
		/// Получает пользователя для проверки.
		/// </summary>
		public Guid UserId { get { return this.userId; } }

		#endregion

		#region Overriden methods

		/// <summary>
		/// Распознает, равен ли этот экземпляр указанному.
		/// </summary>
		/// <returns>
		/// Истина, если это равно <paramref name="other"/>; иначе - ложь.
		/// </returns>
		/// <param name="other"> Ключ прав доступа. </param>
		public bool Equals(RoleModelAccessCheckerKey other)
		{
			// Both ids are compared by value, so keys built separately for the same card and user
			// are equal.
			return other != null && this.CardId == other.CardId && this.UserId == other.UserId;
		}

		/// <summary>
		/// Распознает, равен ли этот экземпляр указанному.
		/// </summary>
		/// <returns>
		/// Истина, если это равно <paramref name="other"/>; иначе - ложь.
		/// </returns>
		/// <param name="other"> Ключ прав доступа. </param>
		public override bool Equals(Object other)
		{
			return this.Equals(other as RoleModelAccessCheckerKey);
		}

		/// <summary>
		/// Возвращает хэш текущего экземпляра.
		/// </summary>
		/// <returns>
		/// Хэш этого экземпляра.
		/// </returns>
		public override int GetHashCode()
		{
			// Weighting the user id keeps swapped ids apart: card hash 1 and user hash 2 give 63,
			// and swapped they give 33.
			return this.CardId.GetHashCode() + this.UserId.GetHashCode() * 31;
		}

		#endregion
	}
}
