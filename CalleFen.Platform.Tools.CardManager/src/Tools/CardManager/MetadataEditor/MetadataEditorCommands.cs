using System;
using System.ComponentModel.Design;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
	/// <summary>
	/// The IDs of the metadata editor's command table (MetadataEditorCommands.xml, symbols
	/// guidMetadataEditorCmdSet).
	/// </summary>
	internal static class MetadataEditorCommands
	{
		public static readonly Guid CommandSet = new Guid("B3F6E1A4-27C9-4E85-A0D2-6F4C8B19E357");

		public static readonly CommandID OpenLibrary = new CommandID(CommandSet, 0x0100);

		public static readonly CommandID SaveLibrary = new CommandID(CommandSet, 0x0101);

		/// <summary>
		/// Selects in the hierarchy the node of the result-list item chosen.
		/// </summary>
		public static readonly CommandID OpenItem = new CommandID(CommandSet, 0x0102);

		/// <summary>
		/// The shortcut menu of a result-list item.
		/// </summary>
		public static readonly CommandID ResultItemMenu = new CommandID(CommandSet, 0x2000);
	}
}
