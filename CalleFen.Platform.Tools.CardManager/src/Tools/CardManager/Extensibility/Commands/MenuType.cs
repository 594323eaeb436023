namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	/// <summary>
	/// The kinds of menu a command table declares (its Menu "type" attribute). A menu bar or a
	/// drop-down is Menu, a shortcut menu is Context.
	/// </summary>
	internal enum MenuType
	{
		Menu,
		Context
	}
}
