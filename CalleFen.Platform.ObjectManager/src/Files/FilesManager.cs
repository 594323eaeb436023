using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// A transfer of a file of a card from a file on disk to the server, as the versioned file card
	/// makes one: when it began and how it ended. <see cref="Cancel"/> stops a transfer that is still
	/// running: its file is deleted and the transfer throws <see cref="OperationCanceledException"/>.
	/// </summary>
	public sealed class FileOperation
	{
		internal FileOperation(Guid ownedByCardId, string filePath)
		{
			OwnedByCardId = ownedByCardId;
			FilePath = filePath;
			StartDate = DateTime.Now;
			State = Files.FileOperationState.Active;
		}

		public Guid OwnedByCardId { get; private set; }

		public string FilePath { get; private set; }

		public DateTime StartDate { get; private set; }

		public Files.FileOperationState State { get; private set; }

		/// <summary>Cancels the transfer if it is still running.</summary>
		public void Cancel()
		{
			lock (this)
			{
				if (State == Files.FileOperationState.Active)
					State = Files.FileOperationState.Canceled;
			}
		}

		/// <summary>Ends a running transfer (completed or failed); false when it was cancelled.</summary>
		internal bool End(bool succeeded)
		{
			lock (this)
			{
				if (State != Files.FileOperationState.Active)
					return false;
				State = succeeded ? Files.FileOperationState.Completed : Files.FileOperationState.Failed;
				return true;
			}
		}
	}
}

namespace CalleFen.Platform.Files
{
	public enum FileOperationState
	{
		Active,
		Completed,
		Canceled,
		Failed,
	}

	/// <summary>The file transfers of one card in a session, in the order they began.</summary>
	public sealed class CardFileOperations
	{
		internal CardFileOperations(Guid ownedByCardId)
		{
			OwnedByCardId = ownedByCardId;
			ActiveOperations = new List<FileOperation>();
		}

		public Guid OwnedByCardId { get; private set; }

		public IList<FileOperation> ActiveOperations { get; private set; }
	}

	/// <summary>The file transfers that the cards of a session have made, running or ended.</summary>
	public static class FilesManager
	{
		private static readonly ConditionalWeakTable<UserSession, List<CardFileOperations>> Operations =
			new ConditionalWeakTable<UserSession, List<CardFileOperations>>();

		/// <summary>The transfers of the session's cards, card by card in the order of their first transfer.</summary>
		public static IEnumerable<CardFileOperations> GetActiveFileOperations(UserSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			List<CardFileOperations> cards = Operations.GetOrCreateValue(session);
			lock (cards)
				return cards.ToList();
		}

		/// <summary>Records a transfer of a file of the card that begins now.</summary>
		internal static FileOperation Start(UserSession session, Guid ownedByCardId, string filePath)
		{
			FileOperation operation = new FileOperation(ownedByCardId, filePath);
			List<CardFileOperations> cards = Operations.GetOrCreateValue(session);
			lock (cards)
			{
				CardFileOperations card = cards.FirstOrDefault(c => c.OwnedByCardId == ownedByCardId);
				if (card == null)
					cards.Add(card = new CardFileOperations(ownedByCardId));
				card.ActiveOperations.Add(operation);
			}
			return operation;
		}
	}
}
