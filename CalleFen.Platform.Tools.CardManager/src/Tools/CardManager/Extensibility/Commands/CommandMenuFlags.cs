/*
 * Eleven single-bit options from 0x1 to 0x400 that combine by bitwise OR; for example,
 * AlwaysCreate | NoCustomize gives 0x41.
 */
using System;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	[Flags]
	internal enum CommandMenuFlags
	{
		None = 0,
		AlwaysCreate = 0x00000001,
		DefaultDocked = 0x00000002,
		DefaultInvisible = 0x00000004,
		DontCache = 0x00000008,
		DynamicVisibility = 0x00000010,
		IconAndText = 0x00000020,
		NoCustomize = 0x00000040,
		NotInTBList = 0x00000080,
		NoToolbarClose = 0x00000100,
		TextChanges = 0x00000200,
		TextIsAnchorCommand = 0x00000400
	}
}
