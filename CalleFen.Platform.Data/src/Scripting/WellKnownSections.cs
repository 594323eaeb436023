/*
 * Holds fixed section identifiers for folder and numerator cards as static read-only Guid fields,
 * each parsed from its string literal once when the type is first initialized.
 */
using System;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting
{
	internal static class WellKnownSections
	{
		/// <summary>
		/// Field names join the card and the section, so each card's sections stay grouped
		/// together.
		/// </summary>
		public static readonly Guid FolderCard_Folders = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55");
		public static readonly Guid FolderCard_Shortcuts = new Guid("EB1D77DD-45BD-4A5E-82A7-A0E3B1EB1D74");

		public static readonly Guid NumeratorCard_Zones = new Guid("916CDAB9-1FDA-4D0A-935F-6492C75477A8");
		public static readonly Guid NumeratorCard_Ranges = new Guid("5AA8ECAA-8A21-4A5E-B830-C4F859397298");
		public static readonly Guid NumeratorCard_BusyNumbers = new Guid("D47F2C38-6553-4864-BAFF-0BC4D3A85290");
	}
}
