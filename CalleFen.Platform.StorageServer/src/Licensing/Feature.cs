using System;

namespace CalleFen.Platform.StorageServer.Licensing
{
	/// <summary>
	/// Лицензируемая функция: программа или возможность, число подключений к ней и срок действия.
	/// </summary>
	[Serializable]
	public sealed class Feature
	{
		public Feature(Guid id, int connections, DateTime expiration)
		{
			Id = id;
			Connections = connections;
			Expiration = expiration;
		}

		/// <summary>Идентификатор функции.</summary>
		public Guid Id { get; private set; }

		/// <summary>Допустимое число подключений; -1 -- без ограничения.</summary>
		public int Connections { get; private set; }

		/// <summary>Дата окончания действия.</summary>
		public DateTime Expiration { get; private set; }
	}
}
