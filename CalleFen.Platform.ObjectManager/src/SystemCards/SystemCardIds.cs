using System;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// The ids of the system card types and their sections. Where the first commit gives a value
	/// (the folders card in 007, 010 and 011; the navigator, saved views and saved searches cards in
	/// 007 and 012; the numerator card and its zones in 006 and 010; the versioned file card in 006)
	/// it is that value; the ids of part 009's CalleFen.Platform.Cards.Constants are the same. The
	/// others are fixed here, one value each, and the card definitions of a database must use them.
	/// </summary>
	internal static class SystemCardIds
	{
		public static class FoldersCard
		{
			public static readonly Guid ID = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
			/// <summary>The folder tree (Name, Type, Flags, ...).</summary>
			public static readonly Guid Folders = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55");
			/// <summary>The folder that is the root of the tree.</summary>
			public static readonly Guid RootFolder = new Guid("FFFFFFFF-FFFF-0003-FFFF-000000000000");
			/// <summary>Subsections of a folder: its allowed views, templates, card types and folder types.</summary>
			public static readonly Guid AllowedViews = new Guid("5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A31");
			public static readonly Guid AllowedTemplates = new Guid("5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A32");
			public static readonly Guid AllowedCardTypes = new Guid("5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A33");
			public static readonly Guid AllowedFolderTypes = new Guid("5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A34");
			/// <summary>The icons of folders (Name, Data).</summary>
			public static readonly Guid Icons = new Guid("5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A35");
		}

		public static class NavigatorCard
		{
			public static readonly Guid ID = new Guid("A7F9784B-96A4-4B3E-B820-2E714A2A1463");
			/// <summary>The settings of one saved view each; Columns, Groupings and Sortings are its subsections.</summary>
			public static readonly Guid ViewSettings = new Guid("7B2F3D84-1C5E-4F7A-8E21-0D9C6B5A4E11");
			public static readonly Guid Columns = new Guid("7B2F3D84-1C5E-4F7A-8E21-0D9C6B5A4E12");
			public static readonly Guid Groupings = new Guid("7B2F3D84-1C5E-4F7A-8E21-0D9C6B5A4E13");
			public static readonly Guid Sortings = new Guid("7B2F3D84-1C5E-4F7A-8E21-0D9C6B5A4E14");
		}

		public static class SavedViewCard
		{
			public static readonly Guid ID = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");
			public static readonly Guid Groups = new Guid("CBADFD53-9EE9-4CCA-B1FC-1F15C147BCD9");
			public static readonly Guid Views = new Guid("6E74FA7E-B667-4816-BCBF-03B304C6F162");
		}

		public static class SavedSearchCard
		{
			public static readonly Guid ID = new Guid("05E4BE46-6304-42A7-A780-FD07F7541AF0");
			public static readonly Guid Groups = new Guid("5336288A-47C2-446D-A45C-B3A68C74E6BA");
			public static readonly Guid Queries = new Guid("FB2AC41F-1911-4F7C-B631-18CFAEB311BD");
		}

		public static class NumeratorCard
		{
			public static readonly Guid ID = new Guid("959FF5E2-7E47-4F6F-9CF6-E1E477CD01CF");
			/// <summary>The numerator's bounds (FirstNumber, LastNumber), which the server changes.</summary>
			public static readonly Guid Numerator = new Guid("3F1C8A52-7D64-4E0B-A9F3-2B6E5C4D1A01");
			public static readonly Guid Zones = new Guid("916CDAB9-1FDA-4D0A-935F-6492C75477A8");
			public static readonly Guid Ranges = new Guid("5AA8ECAA-8A21-4A5E-B830-C4F859397298");
			/// <summary>The numbers taken in a zone: a subsection of Zones.</summary>
			public static readonly Guid BusyNumbers = new Guid("D47F2C38-6553-4864-BAFF-0BC4D3A85290");
		}

		public static class VersionedFileCard
		{
			public static readonly Guid ID = new Guid("6E39AD2B-E930-4D20-AAFA-C2ECF812C2B3");
			public static readonly Guid MainInfo = new Guid("67F1EE64-DF88-4D44-B9AA-E3EAC73DA1D7");
			/// <summary>The version tree: a version's sub-versions are its child rows.</summary>
			public static readonly Guid Versions = new Guid("039A242C-3ACD-4254-8F4D-ADE7A67DC0EF");
			/// <summary>Comments of the card (under no version) and of a version: a subsection of Versions.</summary>
			public static readonly Guid Comments = new Guid("1E5B7C93-2A4D-4F68-B0C1-9D8E7F6A5B01");
			public static readonly Guid CardComments = new Guid("1E5B7C93-2A4D-4F68-B0C1-9D8E7F6A5B02");
		}

		public static class UserProfileCard
		{
			public static readonly Guid ID = new Guid("C4A2E817-5B3F-4D9C-8A06-7E1F2D3B4C01");
			/// <summary>The profile (Certificate, DefaultFolderID, HidePickerSelection).</summary>
			public static readonly Guid MainInfo = new Guid("C4A2E817-5B3F-4D9C-8A06-7E1F2D3B4C10");
			/// <summary>The user's settings (SettingID, ObjectID, Value, ValueType).</summary>
			public static readonly Guid Settings = new Guid("C4A2E817-5B3F-4D9C-8A06-7E1F2D3B4C11");
		}
	}
}
