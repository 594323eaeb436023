using System;
using System.Linq;

namespace CalleFen.Platform.ObjectManager
{
	public sealed partial class SectionData
	{
		/// <summary>
		/// The rows of this subsection under one row of its parent section: of a tree, those at its
		/// root (rows added through the list go there), or with <paramref name="allLevels"/> those at
		/// every level, as <see cref="GetAllRows()"/> gives them for the whole section.
		/// </summary>
		public RowDataCollection GetAllRows(Guid parentRowId, bool allLevels)
		{
			if (allLevels)
				return new RowDataCollection(this, () => RowsOf(parentRowId), null);
			return new RowDataCollection(this, () => RowsOf(parentRowId).Where(r => r.ParentTreeRowId == Guid.Empty),
				id => CreateRow(Guid.Empty, parentRowId, id));
		}
	}
}
