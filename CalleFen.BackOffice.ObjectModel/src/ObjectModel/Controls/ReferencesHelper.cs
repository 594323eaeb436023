/*
 * Runs a stored report for one reference list and turns each returned row into a dictionary entry
 * from row id to card description.
 */
using System;
using System.Collections.Generic;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	static class ReferencesHelper
	{
		private static readonly Guid GetReferencesReportId = new Guid("C707F807-C844-4197-AC1A-62837891030B");

		/// <summary>
		/// Возвращает список карточек из справочника косвенных элементов
		/// </summary>
		public static Dictionary<Guid, string> GetReferencesDescriptions(ObjectContext objectContext, Guid referenceListId)
		{
			Dictionary<Guid, string> references = new Dictionary<Guid, string>();

			Report report = objectContext.GetService<UserSession>().ReportManager.Reports[GetReferencesReportId];
			report.Parameters["ReferenceListID"].Value = referenceListId;

			foreach (InfoRow row in report.GetData())
			{
				// A row with no RowID is keyed by Guid.Empty, and Dictionary.Add throws on a
				// repeated key, so a second row with the same id ends the call with an exception.
				Guid rowId = row.GetGuid("RowID") ?? Guid.Empty;
				string description = row.GetString("CardDescription");
				references.Add(rowId, description);
			}

			return references;
		}
	}
}
