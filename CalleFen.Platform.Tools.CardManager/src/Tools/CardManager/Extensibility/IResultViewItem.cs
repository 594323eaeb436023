/*
 * Gives an item's caption plus command IDs for its context menu and default command.
 */
using System.ComponentModel.Design;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IResultViewItem
	{
		string Caption { get; }
        CommandID ContextMenuID { get; }
        CommandID DefaultCommandID { get; }
	}
}
