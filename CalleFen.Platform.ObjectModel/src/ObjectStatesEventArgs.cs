using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Аргументы к событию.
	/// </summary>
	public class ObjectStatesEventArgs : EventArgs
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="ObjectStatesEventArgs"/>.
		/// </summary>
		/// <param name="objectStates">Параметр события.</param>
		public ObjectStatesEventArgs(ObjectState[] objectStates)
		{
			// The array is stored as given, without copying.
			ObjectStates = objectStates;
		}

		/// <summary>
		/// Состояния объекта.
		/// </summary>
		public ObjectState[] ObjectStates { get; private set; }
	}
}
