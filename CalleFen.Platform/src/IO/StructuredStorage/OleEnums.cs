/*
 * Flag and element-type values for property storage and structured storage elements.
 */
using System;

namespace CalleFen.Platform.IO.StructuredStorage
{
	[Flags]
	internal enum OlePropertyStorageFlags
	{
		Default       = 0,
		NonSimple     = 1,
		Ansi          = 2,
		Unbuffered    = 4,
		CaseSensitive = 8,
	}

	internal enum OleStorageElementType
	{
		Storage  = 1,
		Stream   = 2,
		Bytes    = 3,
		Property = 4,
	}
}
