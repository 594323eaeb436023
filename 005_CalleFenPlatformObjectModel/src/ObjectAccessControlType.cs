using CalleFen.Platform.ObjectModel;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Values are ordinal: Card is 0 and Row is 1, so reordering changes their underlying numbers.
	/// </summary>
	public enum ObjectAccessControlType
	{
		Card,
		Row
	}
}
