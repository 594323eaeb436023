/*
 * Besides None (0), Dynamic (0x1) is the only defined flag.
 */
using System;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	[Flags]
	internal enum CommandGroupFlags
	{
		None = 0,
		Dynamic = 0x00000001
	}
}
