using System.CodeDom.Compiler;
using System.IO;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
	internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
	{
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void card_delete_guid(TextWriter writer)
		{
			writer.Write("\r\n-- @InstanceID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n");
			if (CardHasNumeratorRefs(card)) {
				writer.Write("\r\n    -- create temporary table to store referenced numbers\r\n    CREATE TABLE " + GetTempTableName("NumberIDs") + " (\r\n        ID uniqueidentifier\r\n    )\r\n");
			}
			writer.Write("\r\n\r\n");
			foreach (CardSection cardSection in GetAllCardSections(card))
			{
				section = cardSection;
				writer.Write("\r\n");
				foreach (SectionField sectionField in section.Fields)
				{
					field = sectionField;
					writer.Write("\r\n");
					if (DeleteLinkedField(field)) {
						writer.Write("\r\n");
						if (CardHasNumeratorRefs(card)) {
							writer.Write("\r\n    -- store referenced numbers to release it later\r\n    INSERT " + GetTempTableName("NumberIDs") + " (ID)\r\n    SELECT [" + field.Name + "]\r\n    FROM " + GetSectionMainTableName(section) + " WITH(NOLOCK)\r\n    WHERE (InstanceID = @InstanceID)\r\n      AND ([" + field.Name + "] IS NOT NULL)\r\n");
						} else {
							writer.Write("\r\n    -- delete referenced rows\r\n    DELETE tLinked WITH(ROWLOCK)\r\n    FROM " + GetSectionMainTableName(GetFieldLinkedSection(field)) + " tLinked\r\n    JOIN " + GetSectionMainTableName(section) + " tMain WITH(NOLOCK) ON (tLinked.RowID = tMain.[" + field.Name + "])\r\n    WHERE (tMain.InstanceID = @InstanceID)\r\n");
						}
						writer.Write("\r\n");
					}
					writer.Write("\r\n");
				}
				writer.Write("\r\n");
			}
			writer.Write("\r\n\r\n");
			if (CardHasNumeratorRefs(card)) {
				writer.Write("\r\n    -- release referenced numbers\r\n    EXEC " + GetFullName("platform.num_release_number_ids") + "\r\n");
			}
			writer.Write("\r\n\r\n");
			foreach (CardSection cardSection in card.Sections)
			{
				section = cardSection;
				writer.Write("\r\n    -- delete section rows\r\n    DELETE " + GetSectionMainTableName(section) + " WITH(ROWLOCK)\r\n    WHERE (InstanceID = @InstanceID)\r\n");
				if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {
					writer.Write("\r\n    IF @@ROWCOUNT = 0 BEGIN\r\n        -- delete archived rows\r\n        DELETE " + GetSectionArchiveTableName(section) + " WITH(ROWLOCK)\r\n        WHERE InstanceID = @InstanceID\r\n    END\r\n");
				}
				writer.Write("\r\n");
			}
			writer.Write("\r\nEND\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void card_delete_guid_group(TextWriter writer)
		{
			writer.Write("\r\n-- no parameters\r\n--\r\n-- INPUT: DeleteCards (\r\n--     InstanceID    uniqueidentifier NOT NULL\r\n-- )\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n");
			if (CardHasNumeratorRefs(card)) {
				writer.Write("\r\n    -- create temporary table to store referenced numbers\r\n    CREATE TABLE " + GetTempTableName("NumberIDs") + " (\r\n        ID uniqueidentifier\r\n    )\r\n");
			}
			writer.Write("\r\n\r\n");
			foreach (CardSection cardSection in GetAllCardSections(card))
			{
				section = cardSection;
				foreach (SectionField sectionField in section.Fields)
				{
					field = sectionField;
					if (DeleteLinkedField(field)) {
						writer.Write("\r\n");
						if (CardHasNumeratorRefs(card)) {
							writer.Write("\r\n    -- store referenced numbers to release it later\r\n    INSERT " + GetTempTableName("NumberIDs") + " (ID)\r\n    SELECT tMain.[" + field.Name + "]\r\n    FROM " + GetSectionMainTableName(section) + " tMain WITH(NOLOCK)\r\n    JOIN " + GetTempTableName("DeleteCards") + " tCards ON (tMain.InstanceID = tCards.InstanceID)\r\n    WHERE (tMain.[" + field.Name + "] IS NOT NULL)\r\n");
						} else {
							writer.Write("\r\n    -- delete referenced rows\r\n    DELETE tLinked WITH(ROWLOCK)\r\n    FROM " + GetSectionMainTableName(GetFieldLinkedSection(field)) + " tLinked\r\n    JOIN " + GetSectionMainTableName(section) + " tMain WITH(NOLOCK) ON (tLinked.RowID = tMain.[" + field.Name + "])\r\n    JOIN " + GetTempTableName("DeleteCards") + " tCards ON (tMain.InstanceID = tCards.InstanceID)\r\n");
						}
					}
				}
			}
			writer.Write("\r\n\r\n");
			if (CardHasNumeratorRefs(card)) {
				writer.Write("\r\n    -- release referenced numbers\r\n    EXEC " + GetFullName("platform.num_release_number_ids") + "\r\n");
			}
			writer.Write("\r\n\r\n    -- delete section rows\r\n    -- user-dependent rows and rows from child sections will be deleted by foreign key constraints\r\n");
			foreach (CardSection cardSection in card.Sections)
			{
				section = cardSection;
				writer.Write("\r\n    DELETE tData WITH(ROWLOCK)\r\n    FROM " + GetSectionMainTableName(section) + " tData\r\n    JOIN " + GetTempTableName("DeleteCards") + " tCards ON (tData.InstanceID = tCards.InstanceID)\r\n");
				if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {
					writer.Write("\r\n    DELETE tData WITH(ROWLOCK)\r\n    FROM " + GetSectionArchiveTableName(section) + " tData\r\n    JOIN " + GetTempTableName("DeleteCards") + " tCards ON (tData.InstanceID = tCards.InstanceID)\r\n");
				}
			}
			writer.Write("\r\nEND\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void card_fetch_child_objects_guid(TextWriter writer)
		{
			writer.Write("\r\n-- no parameters\r\n--\r\n-- INPUT: ParentCards (\r\n--     InstanceID    uniqueidentifier NOT NULL\r\n--    ,NewInstanceID uniqueidentifier NOT NULL\r\n--    ,TopicID       uniqueidentifier NULL\r\n-- )\r\n--\r\n-- OUTPUT: ChildCards (\r\n--     InstanceID    uniqueidentifier NOT NULL\r\n--    ,NewInstanceID uniqueidentifier DEFAULT NEWID() NOT NULL\r\n--    ,TopicID       uniqueidentifier NULL\r\n-- )\r\n--\r\n-- OUTPUT: CopyFiles (\r\n--     FileID    uniqueidentifier NOT NULL\r\n--    ,NewFileID uniqueidentifier DEFAULT NEWID() NOT NULL\r\n-- )\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n");
			foreach (CardSection cardSection in GetAllCardSections(card))
			{
				section = cardSection;
				writer.Write("\r\n");
				foreach (SectionField sectionField in section.Fields)
				{
					field = sectionField;
					writer.Write("\r\n");
					if (IsFieldCopyBehaviorEquals(field, "CreateNew")) {
						writer.Write("\r\n");
						if (IsFieldTypeEquals(field, "FileId")) {
							writer.Write("\r\n    INSERT " + GetTempTableName("CopyFiles") + " (FileID)\r\n    SELECT tData.[" + field.Name + "]\r\n    FROM " + GetTempTableName("ParentCards") + " tParent\r\n    JOIN " + GetSectionMainTableName(section) + " tData WITH(NOLOCK) ON tData.InstanceID = tParent.InstanceID\r\n    LEFT JOIN " + GetTempTableName("CopyFiles") + " tExisting ON tExisting.FileID = tData.[" + field.Name + "]\r\n    WHERE (tData.[" + field.Name + "] IS NOT NULL)\r\n      AND (tExisting.FileID IS NULL) -- validate that file is not already fetched\r\n");
						}
						writer.Write("\r\n");
						if (IsFieldTypeEquals(field, "RefCardId")) {
							writer.Write("\r\n    INSERT " + GetTempTableName("ChildCards") + " (\r\n        InstanceID\r\n       ,TopicID\r\n    )\r\n    SELECT\r\n        tData.[" + field.Name + "]\r\n       ,tParent.TopicID\r\n    FROM " + GetTempTableName("ParentCards") + " tParent\r\n    JOIN " + GetSectionMainTableName(section) + " tData WITH(NOLOCK) ON tData.InstanceID = tParent.InstanceID\r\n    WHERE (tData.[" + field.Name + "] IS NOT NULL)\r\n");
						}
					}
				}
			}
			writer.Write("\r\nEND\r\n\r\n");
		}
	}
}
