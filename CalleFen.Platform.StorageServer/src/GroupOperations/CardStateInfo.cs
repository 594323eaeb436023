using System;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	/// <summary>
	/// Состояние карточки в групповой операции (строка dvsys_card_get_state_group). A card that the caller
	/// named is a source card; a card added to the group for it (its child) names it as SourceCardID.
	/// </summary>
	internal sealed class CardStateInfo : IGroupItem
	{
		private readonly Guid m_id;
		private readonly Guid m_sourceCardID;
		private readonly Guid m_sdid;
		private readonly Guid m_typeID;
		private readonly string m_name;
		private readonly CardStateEnum m_state;
		private readonly ArchiveStateEnum m_archiveState;
		private int m_error;
		private string m_data = string.Empty;

		public CardStateInfo(Guid id, Guid sourceCardID, Guid sdid, Guid typeID, string name, CardStateEnum state, ArchiveStateEnum archiveState, int error)
		{
			m_id = id;
			m_sourceCardID = sourceCardID;
			m_sdid = sdid;
			m_typeID = typeID;
			m_name = name;
			m_state = state;
			m_archiveState = archiveState;
			m_error = error;
		}

		public Guid ID
		{
			get { return m_id; }
		}

		public Guid SourceCardID
		{
			get { return m_sourceCardID; }
		}

		/// <summary>
		/// A card with no source card, or whose source card is itself, was named by the caller.
		/// </summary>
		public bool IsSource
		{
			get { return m_sourceCardID == Guid.Empty || m_sourceCardID == m_id; }
		}

		public Guid SDID
		{
			get { return m_sdid; }
		}

		public Guid TypeID
		{
			get { return m_typeID; }
		}

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// The card's path, set when the operation reads it (for the log); empty until then.
		/// </summary>
		public string Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		public int Error
		{
			get { return m_error; }
			set { m_error = value; }
		}

		public CardStateEnum State
		{
			get { return m_state; }
		}

		public ArchiveStateEnum ArchiveState
		{
			get { return m_archiveState; }
		}
	}
}
