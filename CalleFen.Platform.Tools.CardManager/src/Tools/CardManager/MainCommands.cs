using System;
using System.ComponentModel.Design;

namespace CalleFen.Platform.Tools.CardManager
{
	/// <summary>
	/// The IDs of the main command table (CommandTable.xml, symbols guidCardManagerCmdSet).
	/// </summary>
	internal static class MainCommands
	{
		public static readonly Guid CommandSet = new Guid("7C1D2B40-5A8E-4F3B-9C61-2E8D4A0B7F15");

		/// <summary>
		/// The menu bar; its groups hold the top menus.
		/// </summary>
		public static readonly CommandID MainMenu = new CommandID(CommandSet, 0x1000);

		public static readonly CommandID Exit = new CommandID(CommandSet, 0x0100);
	}
}
