/*
 * Writes the SQL that expands a tree section into a table variable named after an alias, for one
 * search condition on a tree. The constructor resolves which Tree section the condition's field
 * points to and whether the expansion runs toward parents (IsParentOf) or toward children.
 * GetScript emits the declaration, one init statement per parameter and a population statement
 * that differs by SQL Server version. GetConditionScript then reads the collected RowIDs back from
 * that table variable.
 */
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.Data.Metadata.CardModel;
using SearchModel = CalleFen.Platform.Data.Metadata.SearchModel;
using System;
using System.Collections.Generic;
using System.Text;

using CalleFen.Platform.Data;
using CalleFen.Platform.Tools;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Data.Metadata;

namespace CalleFen.Platform.StorageServer.Search
{
	internal sealed class TreeExpander
	{
		#region Private fields

		private DatabaseParameters m_base;
		private string m_alias;
		private Guid m_sectionID;
		private bool m_expandParent;
		private List<string> m_parameters;

		#endregion

		#region Constructor

		public TreeExpander(
			DatabaseParameters baseParams,
			string alias,
			SearchModel.Condition condition,
			SearchJoinBuilder joinBuilder,
			List<string> parameters)
		{
			m_base = baseParams;
			m_alias = alias;
			// The list is copied, so later changes to the caller's list don't affect the script.
			m_parameters = new List<string>(parameters);
			// IsParentOf only swaps the two key columns passed to the population statement. Every
			// other operation walks from RowID to ParentTreeRowID.
			m_expandParent = condition.Operation == SearchModel.ConditionOperation.IsParentOf;
			m_sectionID = FetchTreeSectionID(baseParams.CardDefs, condition, joinBuilder);
		}

		#endregion

		#region TreeExpander members

		public string GetScript(bool includeArchived)
		{
			StringBuilder query = new StringBuilder();

			// Below version 9 the script gets an extra level-init statement and the 2K population
			// template; version 9 and above uses the 2K5 template.
			if (m_base.SqlVersion < 9)
				query.AppendFormat(SqlResources.GetStatements("EXPAND_TREE_INIT_LEVEL"), m_alias);

			query.AppendFormat(SqlResources.GetStatements("EXPAND_TREE_DECLARE"), m_alias);

			foreach (string param in m_parameters)
				query.AppendFormat(SqlResources.GetStatements("EXPAND_TREE_INIT"), m_alias, param);

			// The template arguments are: {0} alias, {1} "view" or "table" depending on
			// includeArchived, {2} section id in upper-case braces, and {3}/{4} the column pair,
			// reversed when expanding parents.
			query.AppendFormat(
				SqlResources.GetStatements(m_base.SqlVersion >= 9 ? "EXPAND_TREE_POPULATE_2K5" : "EXPAND_TREE_POPULATE_2K"),
				m_alias,
				includeArchived ? "view" : "table",
				m_sectionID.ToString("B").ToUpper(),
				m_expandParent ? "ParentTreeRowID" : "RowID",
				m_expandParent ? "RowID" : "ParentTreeRowID");
			query.AppendLine();

			return query.ToString();
		}

		public string GetConditionScript()
		{
			return String.Format("SELECT [RowID] FROM @{0}", m_alias);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Resolves which section the tree lives in from the condition field, and requires that
		/// section to be a Tree section.
		/// </summary>
		private Guid FetchTreeSectionID(
			IMetadataProvider cardDefs,
			SearchModel.Condition condition,
			SearchJoinBuilder joinBuilder)
		{
			Guid linkedSectionID = Guid.Empty;
			Guid currentSectionID = joinBuilder.GetSectionID(condition.SectionName);

			CardSection currentSection = cardDefs.GetSection(currentSectionID);
			string fieldName = condition.ConditionField.Name;
			
			// RowID and ParentTreeRowID, compared case-insensitively, point back into the
			// condition's own section.
			if (String.Compare(fieldName, "RowID", true) == 0 || String.Compare(fieldName, "ParentTreeRowID", true) == 0)
				linkedSectionID = currentSectionID;
			else if (String.Compare(fieldName, "ParentRowID", true) == 0)
			{
				// ParentRowID points to the section's parent section.
				CardSection parentSection = currentSection.GetParent<CardSection>();
				linkedSectionID = parentSection.Id;
			}
			else
			{
				// Any other field must be a RefId, and its linked section is used.
				SectionField treeField = currentSection.FindField(fieldName);
				if (treeField == null || treeField.FieldType != FieldType.RefId)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFieldName, Resources.Error_InvalidTreeField);
				
				linkedSectionID = treeField.LinkedSectionId;
			}

			// Whichever branch was taken, the target must exist and be a Tree section.
			CardSection linkedSection = cardDefs.GetSection(linkedSectionID);
			if (linkedSection == null || linkedSection.SectionType != SectionType.Tree)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSection, Resources.Error_InvalidTreeSection);

			return linkedSectionID;
		}

		#endregion
	}
}
