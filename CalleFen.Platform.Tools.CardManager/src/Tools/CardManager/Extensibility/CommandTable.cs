using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;
using Schemas = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	/// <summary>
	/// The menus, groups, buttons and image strips of the command tables read so far. Each table's
	/// symbols are kept, so a later table may name the menus and strips of an earlier one.
	/// </summary>
	internal sealed class CommandTable
	{
		private readonly Dictionary<string, Guid> guidSymbols = new Dictionary<string, Guid>();
		private readonly Dictionary<string, int> idSymbols = new Dictionary<string, int>();
		private readonly List<CommandTableItem> items = new List<CommandTableItem>();
		private readonly List<CommandBitmap> bitmaps = new List<CommandBitmap>();

		public void Read(Schemas.CommandTable table)
		{
			if (table == null)
				throw Error.ArgumentNull("table");

			// Symbols first, since every item below is resolved through them.
			if (table.Symbols != null)
			{
				foreach (Schemas.GuidSymbol guidSymbol in table.Symbols)
				{
					guidSymbols[guidSymbol.name] = new Guid(guidSymbol.value);
					if (guidSymbol.IDSymbol != null)
					{
						foreach (Schemas.IDSymbol idSymbol in guidSymbol.IDSymbol)
						{
							idSymbols[idSymbol.name] = ReadID(idSymbol.value);
						}
					}
				}
			}

			Schemas.CommandTableCommands commands = table.Commands;
			if (commands == null)
				return;

			if (commands.Menus != null && commands.Menus.Menu != null)
				items.AddRange(commands.Menus.Menu.Select(menu => (CommandTableItem)new CommandMenu(this, menu)));
			if (commands.Groups != null && commands.Groups.Group != null)
				items.AddRange(commands.Groups.Group.Select(group => (CommandTableItem)new CommandGroup(this, group)));
			if (commands.Buttons != null && commands.Buttons.Button != null)
				items.AddRange(commands.Buttons.Button.Select(button => (CommandTableItem)new CommandButton(this, button)));
			if (commands.Bitmaps != null && commands.Bitmaps.Bitmap != null)
				bitmaps.AddRange(commands.Bitmaps.Bitmap.Select(bitmap => new CommandBitmap(this, bitmap)));
		}

		/// <summary>
		/// A guid symbol's name, or a guid written out.
		/// </summary>
		public Guid ReadGuid(string value)
		{
			Guid result;
			if (value != null && guidSymbols.TryGetValue(value, out result))
				return result;

			return new Guid(value);
		}

		/// <summary>
		/// An ID symbol's name, a hexadecimal number with "0x", or a decimal number. A missing value
		/// reads as 0.
		/// </summary>
		public int ReadID(string value)
		{
			if (string.IsNullOrEmpty(value))
				return 0;

			int result;
			if (idSymbols.TryGetValue(value, out result))
				return result;

			value = value.Trim();
			if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return int.Parse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

			return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The strip that holds a button's image, or null for a button without one.
		/// </summary>
		public CommandBitmap GetCommandBitmap(CommandID icon)
		{
			if (icon == null)
				return null;

			return bitmaps.FirstOrDefault(bitmap => bitmap.ID == icon.Guid);
		}

		public IEnumerable<CommandBitmap> GetCommandBitmaps()
		{
			return bitmaps;
		}

		/// <summary>
		/// The items of a menu: the groups whose parent is menuID in priority order, and in each
		/// group its buttons and submenus in priority order. Submenus of another type than menuType
		/// are left out, so a shortcut menu never shows in a drop-down.
		/// </summary>
		public List<CommandTableItem> GetChildCommandItems(CommandID menuID, MenuType menuType)
		{
			List<CommandTableItem> result = new List<CommandTableItem>();

			foreach (CommandTableItem group in items.Where(item => item is CommandGroup && menuID.Equals(item.Parent)).OrderBy(item => item.Priority))
			{
				result.AddRange(items
					.Where(item => !(item is CommandGroup) && group.ID.Equals(item.Parent))
					.Where(item => !(item is CommandMenu) || ((CommandMenu)item).Type == menuType)
					.OrderBy(item => item.Priority));
			}

			return result;
		}
	}
}
