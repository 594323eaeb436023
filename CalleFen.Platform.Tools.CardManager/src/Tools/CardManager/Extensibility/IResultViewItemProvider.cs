/*
 * Returns the result view items under a given parent HierarchyNode as an enumerable.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IResultViewItemProvider
	{
		IEnumerable<IResultViewItem> GetResultViewItems(HierarchyNode parentNode);
	}
}
