/*
 * Each named member is a distinct single bit from 0x1 to 0x800000, so values combine with | into
 * one int and are tested with &; for example, IconAndText | DefaultDisabled is 0x104.
 */
using System;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	[Flags]
	internal enum CommandButtonFlags
	{
		/// <summary>
		/// None is zero, so (flags &amp; None) is always zero; test it with equality.
		/// </summary>
		None = 0,

		AllowParams = 0x00000001,
		CommandWellOnly = 0x00000002,
		DefaultDisabled = 0x00000004,
		DefaultInvisible = 0x00000008,
		DontCache = 0x00000010,
		DynamicItemStart = 0x00000020,
		DynamicVisibility = 0x00000040,
		FixMenuController = 0x00000080,
		IconAndText = 0x00000100,
		NoButtonCustomize = 0x00000200,
		NoCustomize = 0x00000400,
		NoKeyCustomize = 0x00000800,
		NoShowOnMenuController = 0x00001000,
		Pict = 0x00002000,
		PostExec = 0x00004000,
		ProfferedCmd = 0x00008000,
		RouteToDocs = 0x00010000,
		TextCascadeUseBtn = 0x00020000,
		TextMenuUseButton = 0x00040000,
		TextChanges = 0x00080000,
		TextChangesButton = 0x00100000,
		TextContextUseButton = 0x00200000,
		TextMenuCtrlUseMenu = 0x00400000,
		TextOnly = 0x00800000
	}
}
