/*
 * Implements IGroupItem with fixed empty values: empty strings, Guid.Empty identifiers and an
 * error code of zero.
 */
using System;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	internal sealed class LockStateInfo : IGroupItem
	{
		public LockStateInfo() {}

		#region IGroupItem Members

		public string Name
		{
			get { return String.Empty; }
		}

		public Guid ID
		{
			get { return Guid.Empty; }
		}

		public Guid TypeID
		{
			get { return Guid.Empty; }
		}

		public string Data
		{
			get { return String.Empty; }
		}

		public int Error
		{
			get { return 0; }
			// Assignments are discarded, so Error reads back as zero after any set.
			set { }
		}

		#endregion
	}
}
