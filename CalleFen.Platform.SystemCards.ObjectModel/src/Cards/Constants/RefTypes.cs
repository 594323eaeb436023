using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the dictionary of document types. They are given nowhere else; these fixed values are
	/// used everywhere the same.
	/// </summary>
	public static class RefTypes
	{
		public static readonly Guid ID = new Guid("D6B219A1-ADCE-4F10-AEEA-0DAE6DB99220");

		public static class DocumentTypes
		{
			public static readonly Guid ID = new Guid("871AD6E9-31D2-45E1-8B46-17F9B0C368F3");
		}
	}
}
