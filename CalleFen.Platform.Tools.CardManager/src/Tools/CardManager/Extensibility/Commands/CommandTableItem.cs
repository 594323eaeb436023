using System;
using System.ComponentModel.Design;
using Schemas = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	/// <summary>
	/// One menu, group or button of the command table. Parent is the group (for a menu or a button)
	/// or the menu (for a group) that holds it, or null for a top menu.
	/// </summary>
	internal abstract class CommandTableItem
	{
		protected CommandTableItem(CommandTable table, string guid, string id, string priority, Schemas.Parent parent, Schemas.Strings strings)
		{
			ID = new CommandID(table.ReadGuid(guid), table.ReadID(id));
			Priority = table.ReadID(priority);
			if (parent != null)
			{
				Parent = new CommandID(table.ReadGuid(parent.guid), table.ReadID(parent.id));
			}

			if (strings != null)
			{
				// A menu text given apart wins over the button text.
				Text = strings.MenuText ?? strings.ButtonText;
				ToolTip = strings.ToolTipText;
			}
		}

		public CommandID ID;
		public CommandID Parent;
		public int Priority;
		public string Text;
		public string ToolTip;
	}

	/// <summary>
	/// A command button; Icon is the image strip's guid with the 1-based image index, or null.
	/// </summary>
	internal sealed class CommandButton : CommandTableItem
	{
		public CommandButton(CommandTable table, Schemas.Button button)
			: base(table, button.guid, button.id, button.priority, button.Parent, button.Strings)
		{
			if (button.Icon != null)
			{
				Icon = new CommandID(table.ReadGuid(button.Icon.guid), table.ReadID(button.Icon.id));
			}
		}

		public CommandID Icon;
	}

	/// <summary>
	/// A menu: a drop-down of the menu bar, a submenu or a shortcut menu.
	/// </summary>
	internal sealed class CommandMenu : CommandTableItem
	{
		public CommandMenu(CommandTable table, Schemas.Menu menu)
			: base(table, menu.guid, menu.id, menu.priority, menu.Parent, menu.Strings)
		{
			Type = string.IsNullOrEmpty(menu.type) ? MenuType.Menu : (MenuType)Enum.Parse(typeof(MenuType), menu.type, false);
		}

		public MenuType Type;
	}

	/// <summary>
	/// A group of items in a menu; the groups of a menu are shown apart from each other.
	/// </summary>
	internal sealed class CommandGroup : CommandTableItem
	{
		public CommandGroup(CommandTable table, Schemas.Group group)
			: base(table, group.guid, group.id, group.priority, group.Parent, null)
		{
		}
	}
}
