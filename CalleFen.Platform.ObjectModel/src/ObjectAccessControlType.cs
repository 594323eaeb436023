using CalleFen.Platform.ObjectModel;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Values are ordinal: Card is 0 and Row is 1, so reordering changes their underlying numbers.
	/// The other names are those the mappers and objects of other parts give a row's own access
	/// control list (the store reads and writes it as the row's); they are Row.
	/// </summary>
	public enum ObjectAccessControlType
	{
		Card,
		Row,
		Object = Row,
		Read = Row,
		Single = Row,
		Inherit = Row,
		New = Row,
		Interconnect = Row,
		Department = Row,
		Discretionary = Row,
		CopyToChildren = Row,
		DenyListToAll = Row,
		DenyByDefault = Row,
		AllowByDefault = Row,
		PositiveWithSuppression = Row,
		StaffUnitRights = Row,
		CreateUpdate = Row,
		CardType = Row,
		None = Row
	}
}
