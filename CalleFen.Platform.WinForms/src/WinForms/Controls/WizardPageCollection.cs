using System.Collections.ObjectModel;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Represents collection of pages associated with a wizard.
	/// </summary>
	public class WizardPageCollection : Collection<WizardPage>
	{
		/// <summary>
		/// Keeps the owner's Controls collection and page selection in step with this list.
		/// </summary>
		private WizardControl owner;

		internal WizardPageCollection(WizardControl owner)
		{
			if (owner == null)
				throw Error.ArgumentNull("owner");
			this.owner = owner;
		}

		/// <summary>
		/// Inserts new <see cref="WizardPage"/> to the collection. The page will be added to the ControlCollection.
		/// </summary>
		/// <param name="index">Zero-based index of the item to be inserted.</param>
		/// <param name="item">Item to be inserted.</param>
		protected override void InsertItem(int index, WizardPage item)
		{
			base.InsertItem(index, item);
			// Goes through the internal add method, presumably so the owner's own
			// ControlCollection handling doesn't insert into this collection again.
			owner.GetControlsInternal().AddInternal(item);
			owner.UpdatePageSelection();
		}

		/// <summary>
		/// Removes <see cref="WizardPage"/> to the collection. The page will be removed from the ControlCollection.
		/// </summary>
		/// <param name="index">Zero-based index of element to be removed.</param>
		protected override void RemoveItem(int index)
		{
			// The page is read before removal because the index is no longer valid afterwards.
			WizardPage page = this[index];
			base.RemoveItem(index);
			owner.GetControlsInternal().RemoveInternal(page);
			owner.UpdatePageSelection();
		}

		/// <summary>
		/// Removes all <see cref="WizardPage"/> to the collection. The pages will be removed from the ControlCollection.
		/// </summary>
		protected override void ClearItems()
		{
			WizardControl.ControlCollection controls = owner.GetControlsInternal();
			// The controls are detached before the list is cleared, while Items still holds the
			// pages.
			foreach (WizardPage page in Items)
				controls.RemoveInternal(page);
			base.ClearItems();
			owner.UpdatePageSelection();
		}
	}
}
