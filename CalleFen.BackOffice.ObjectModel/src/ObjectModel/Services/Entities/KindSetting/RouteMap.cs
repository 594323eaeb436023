/*
 * Keeps string key names for route kind settings, including References and its main and attachment
 * document link type lists.
 */
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Marked obsolete and, lacking an access modifier, internal to its assembly.
	/// </summary>
	[Obsolete("TODO: remove or use")]
	static class RouteMap
	{
		public static class RouteKindSettings
		{
			public const string Name = "RouteKindSettings";
			public const string DefaultTaskCardKind = "DefaultTaskCardKind";
			public const string DefaultMessageCardKind = "DefaultMessageCardKind";
			public static class Reference
			{
				public const string Name = "References";
				/// <summary>
				/// The key value is plural while the constant name is singular.
				/// </summary>
				public const string MainDocumentInvisible = "MainDocumentsInvisible";
				public const string AttachmentInvisible = "AttachmentInvisible";
				public static class DocumentLinkTypes
				{
					public const string MainName = "MainDocumentLinkTypes";
					public const string AttachmentName = "AttachmentDocumentLinkTypes";
					public const string LinkType = "LinkType";
					public const string CopyLink = "CopyLink";
				}
			}
		}
	}
}
