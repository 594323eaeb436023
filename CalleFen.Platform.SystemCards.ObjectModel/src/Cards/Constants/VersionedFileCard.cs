using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the versioned file card and its sections. The section ids are given nowhere else; these
	/// fixed values are used everywhere the same.
	/// </summary>
	public static class VersionedFileCard
	{
		public static readonly Guid ID = new Guid("6E39AD2B-E930-4D20-AAFA-C2ECF812C2B3");

		public static class MainInfo
		{
			public static readonly Guid ID = new Guid("67F1EE64-DF88-4D44-B9AA-E3EAC73DA1D7");
		}

		public static class Versions
		{
			public static readonly Guid ID = new Guid("039A242C-3ACD-4254-8F4D-ADE7A67DC0EF");
		}
	}
}
