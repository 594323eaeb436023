/*
 * Fixed identifiers shared by the settings code: GUIDs for a card type, reference sections and
 * libraries, plus field and session-setting names.
 */
using System;

namespace CalleFen.Platform.Settings
{
	static class Constants
	{
		public static readonly Guid CardDocumentCardTypeId = new Guid("B9F7BFD7-7429-455E-A3F1-94FFB569C794");

		public static class RefKinds
		{
			public static readonly Guid CardId = new Guid("8F704E7D-A123-4917-94B4-F3B851F193B2");

			public static class CardTypes
			{
				/// <summary>
				/// The field names are strings while the matching section ids are GUIDs. The Guid
				/// constructor parses each readonly GUID text once, when the class is initialized.
				/// </summary>
				public const string CardTypeId = "CardTypeId";
				public static readonly Guid SectionId = new Guid("66F5522D-79FA-49A5-8105-4785841FB026");

			}

			public static class CardKinds
			{
				public const string Name = "Name";
				public static readonly Guid SectionId = new Guid("C7BA000C-6203-4D7F-8C6B-5CB6F1E6F851");
			}
		}

		public static class CardLibraries
		{
			public static System.Guid SystemCardLibraryId = new System.Guid("26DBF2C0-E72E-4e9e-AB99-816758387AE2");
			public static System.Guid SystemManagedCardLibraryId = new System.Guid("1F848A98-30EA-4e93-BA71-F45BF0AD47E1");
		}

		public static class SessionSettings
		{
			public const string FullTextSearchEnabled = "FullTextSearchEnabled";
			public const string FullTextSearchCards = "FullTextSearchCards";
		}
	}
}
