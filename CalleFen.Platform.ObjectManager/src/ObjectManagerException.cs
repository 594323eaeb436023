using System;
using System.Runtime.Serialization;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// An error of the client itself (the server's errors reach callers as the
	/// <see cref="CalleFen.Platform.StorageServer.StorageServerException"/> it throws).
	/// </summary>
	[Serializable]
	public class ObjectManagerException : Exception
	{
		/// <summary>A row asked for the row it is under, whose section is no subsection.</summary>
		public const int NoParentRow = 768;
		/// <summary>A field that the row's section does not have.</summary>
		public const int InvalidField = 769;
		/// <summary>A section that the card does not have.</summary>
		public const int InvalidSection = 770;
		/// <summary>A row that the section does not hold.</summary>
		public const int InvalidRow = 771;
		/// <summary>A struct section that holds its row already.</summary>
		public const int SectionRowExists = 806;
		/// <summary>A call that needs an open session (or a connection) without one.</summary>
		public const int NotConnected = 810;

		public ObjectManagerException(int errorCode, string message)
			: base(message)
		{
			ErrorCode = errorCode;
		}

		protected ObjectManagerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			ErrorCode = info.GetInt32("ErrorCode");
		}

		public int ErrorCode { get; private set; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ErrorCode", ErrorCode);
		}

		public override string ToString()
		{
			return String.Format("{0} (0x{1:X})", base.ToString(), ErrorCode);
		}
	}
}
