/*
 * Exposes the selected result view items as a read-only list and signals when that selection
 * changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IResultViewItemService
	{
		ReadOnlyCollection<IResultViewItem> Selection { get; }

		event EventHandler SelectionChanged;
	}
}
