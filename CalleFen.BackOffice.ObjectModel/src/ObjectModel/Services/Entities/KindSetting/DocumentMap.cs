/*
 * Holds string key names for document kind settings. They are grouped in nested static classes
 * that follow the layout of those settings: the root keys, then unique attributes, default main
 * and attached files, export transformations, operation signatures, document signature and
 * property mappings. Each nested class has a Name constant for its own key beside the keys of its
 * members. As const strings, the values are copied into every caller that uses them, so a changed
 * value only reaches code built against the new one.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	public static class DocumentMap
	{
		public static class DocumentKindSettings
		{
			public const string Name = "DocumentKindSettings";
			public const string VersioningType = "VersioningType";
			public const string DocumentLoadSource = "DocumentLoadSource";
			/// <summary>
			/// DefaultMainFile and DefaultMainFileName are single keys at this level; the
			/// DefaultMainFiles class below is a separate key with its own File and FileName
			/// entries.
			/// </summary>
			public const string DefaultMainFile = "DefaultMainFile";
			public const string DefaultMainFileName = "DefaultMainFileName";
			public const string DefaultMainFileIsTemplate = "DefaultMainFileIsTemplate";
			public const string PreviewDisabled = "PreviewDisabled";
			public const string RootCategory = "RootCategory";
			public const string MainFilesViewMode = "MainFilesViewMode";
			public const string AdditionalFilesViewMode = "AdditionalFilesViewMode";
			public const string MainFilesSorting = "MainFilesSorting";
			public const string AdditionalFilesSorting = "AdditionalFilesSorting";

			public static class UniqueAttributes
			{
				public const string Name = "UniqueAttributes";
				public const string DocumentUniqueAttributesUnionType = "DocumentUniqueAttributesUnionType";

				/// <summary>
				/// The same four field keys reappear in OperationSignatures.Fields and
				/// DocumentSignature.Fields as separate constants, so changing a value here leaves
				/// those unchanged.
				/// </summary>
				public static class Fields
				{
					public const string Name = "Fields";
					public const string FieldAlias = "FieldAlias";
					public const string SectionPath = "SectionPath";
					public const string SectionName = "SectionName";
					public const string FieldName = "FieldName";
				}
			}

			public static class DefaultMainFiles
			{
				public const string Name = "DefaultMainFiles";
				public const string File = "File";
				public const string FileName = "FileName";
			}

			/// <summary>
			/// Shares the File and FileName values with DefaultMainFiles; only the Name value tells
			/// the two apart.
			/// </summary>
			public static class DefaultAttachedFiles
			{
				public const string Name = "DefaultAttachedFiles";
				public const string File = "File";
				public const string FileName = "FileName";
			}

			public static class Export
			{
				public const string Name = "Export";
				public const string Inherited = "Inherited";

				public static class Transformations
				{
					public const string Name = "Transformations";
					public const string Description = "Description";
					public const string Default = "Default";
					public const string Text = "Text";
					public const string Image = "Image";
					public const string LinkVariable = "LinkVariable";
					public const string OutputFileName = "OutputFileName";
				}
			}

			public static class OperationSignatures
			{
				public const string Name = "OperationSignatures";
				public const string SignatureName = "SignatureName";
				public const string SignDocument = "SignDocument";
				public const string SignAttachments = "SignAttachments";
				public const string SignedOperations = "SignedOperations";

				public static class Fields
				{
					public const string Name = "Fields";
					public const string FieldAlias = "FieldAlias";
					public const string SectionPath = "SectionPath";
					public const string SectionName = "SectionName";
					public const string FieldName = "FieldName";
				}
			}

			public static class DocumentSignature
			{
				public const string Name = "DocumentSignature";
				/// <summary>
				/// Has its own SignAttachments constant with the same value as the one in
				/// OperationSignatures.
				/// </summary>
				public const string SignAttachments = "SignAttachments";
				public const string WarningAboutChangingSignedObjects = "WarningAboutChangingSignedObjects";

				public static class Fields
				{
					public const string Name = "Fields";
					public const string FieldAlias = "FieldAlias";
					public const string SectionPath = "SectionPath";
					public const string SectionName = "SectionName";
					public const string FieldName = "FieldName";
				}

				public static class Labels
				{
					public const string Name = "Labels";
					public const string Label = "Label";
				}				
			}

			/// <summary>
			/// These key names match the property names of IDocumentPropertySetting except
			/// SectionPath, which that interface has no string for; it exposes Sections, a stack of
			/// Guids, instead.
			/// </summary>
			public static class Properties
			{
				public const string Name = "Properties";
				public const string SectionPath = "SectionPath";
				public const string SectionName = "SectionName";
				public const string FieldAlias = "FieldAlias";
				public const string FieldName = "FieldName";
				public const string PropertyName = "PropertyName";
				public const string Collection = "Collection";
				public const string Direction = "Direction";
			}
		}
	}
}
