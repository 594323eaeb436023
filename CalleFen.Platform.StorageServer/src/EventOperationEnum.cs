/*
 * Numeric codes for event operations: session, card, row, file, rights, numerator and shortcut
 * operations and session termination. Every value is set explicitly from 0 to 46 with no gaps, so
 * a new entry takes 47.
 */
using System;

namespace CalleFen.Platform.StorageServer
{
	internal enum EventOperationEnum
	{
		//Not defined
		None					= 0,

		//Session events
		Login					= 1,
		Logout					= 2,

		//Card events
		CreateCard				= 3,
		MarkCardAsDeleted		= 4,
		MarkCardAsRead			= 5,
		DeleteCard				= 6,
		CopyCard				= 7,

		//Structure events
		AddRow					= 8,
		UpdateRow				= 9,
		DeleteRow				= 10,
		MoveRow					= 11,
		CopyRow					= 12,
		RowRightsChanged		= 13,

		//Binary objects events
		CreateFile				= 14,
		OpenFile				= 15,
		WriteFile				= 16,
		CloseFile				= 17,
		DeleteFile				= 18,
		/// <summary>
		/// Marked obsolete, so any use gives a compiler warning with this message, while the value
		/// 19 keeps its slot.
		/// </summary>
		[Obsolete("Do not use this flag!")]
		SectionRightsChanged	= 19,
		CardRightsChanged		= 20,
		FileRightsChanged		= 21,
		ObjectRightsChanged		= 22,
		ReportRightsChanged		= 23,

		/// <summary>
		/// Values from 24 on come after the grouped blocks, so related events such as file copy and
		/// file create are not adjacent.
		/// </summary>
		CopyFile				= 24,
		ReplaceFile				= 25,

		TypeRightsChanged		= 26,
		AddToTopicChain			= 27,

		TakeFileOffLine			= 28,
		BringFileOnLine			= 29,
		ArchiveFile				= 30,
		DearchiveFile			= 31,

		ArchiveCard				= 32,
		DearchiveCard			= 33,

		NumeratorChangeLeftBound = 34,
		NumeratorChangeRightBound = 35,
		NumeratorAllocateNumber = 36,
		NumeratorAllocateNumbers = 37,
		NumeratorReleaseNumber = 38,
		NumeratorReleaseNumbers = 39,

		OpenCard				= 40,
		ExportCard				= 41,

		CreateShortcut			= 42,
		DeleteShortcut			= 43,
		MoveShortcut			= 44,
		CopyShortcut			= 45,

		SessionTerminate		= 46
	}
}
