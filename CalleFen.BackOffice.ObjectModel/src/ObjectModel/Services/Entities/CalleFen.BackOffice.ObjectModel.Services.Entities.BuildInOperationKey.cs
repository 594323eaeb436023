using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Ключ для сопоставления пар вида (карточка, состояние) - стандартное действие.
	/// </summary>
	internal sealed class BuildInOperationKey : IEquatable<BuildInOperationKey>
	{
		#region Private fields

		private readonly KindsCardKind cardKind;
		private readonly StatesState cardState;
		private readonly BuiltInOperation builtInOperation;

		#endregion

		#region Overridden methods

		/// <summary>
		/// The fields are readonly, so the hash stays stable while the key sits in a dictionary.
		/// </summary>
		public BuildInOperationKey(KindsCardKind cardKind, StatesState cardState, BuiltInOperation builtInOperation)
		{
			this.cardKind = cardKind;
			this.cardState = cardState;
			this.builtInOperation = builtInOperation;
		}

		#endregion

		#region Properties

		public KindsCardKind CardKind { get { return this.cardKind; } }

		public StatesState CardState { get { return this.cardState; } }

		public BuiltInOperation BuiltInOperation { get { return this.builtInOperation; } }

		#endregion

		#region Overriden methods

		/// <summary>
		/// Распознает, равен ли этот экземпляр указанному.
		/// </summary>
		/// <returns>
		/// Истина, если это равно <paramref name="other"/>; иначе - ложь.
		/// </returns>
		/// <param name="other"> Ключ прав доступа. </param>
		public bool Equals(BuildInOperationKey other)
		{
			// Kind and state match only when they are the same instances, while the operation
			// matches by Id, so two separately loaded operations with one Id are equal.
			return other != null && ReferenceEquals(this.CardKind, other.CardKind) && ReferenceEquals(this.cardState, other.CardState) && this.builtInOperation.Id.Equals(other.BuiltInOperation.Id);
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
			return this.Equals(other as BuildInOperationKey);
		}

		/// <summary>
		/// Возвращает хэш текущего экземпляра.
		/// </summary>
		/// <returns>
		/// Хэш этого экземпляра.
		/// </returns>
		public override int GetHashCode()
		{
			// Nothing here checks for null, so a key built with a null kind or state throws when
			// hashed.
			return this.CardKind.GetHashCode() + this.CardState.GetHashCode() + this.builtInOperation.Id.GetHashCode() * 31;
		}

		#endregion
	}
}
