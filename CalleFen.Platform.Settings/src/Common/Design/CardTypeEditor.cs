/*
 * Drop-down editor for a Guid card type property. After the drop-down closes, EditValue reads
 * which list item was chosen. The first item opens DocumentTypeEditorForm as a modal dialog,
 * pre-selected with the current Guid, and takes its selection on OK. The second item stores
 * Guid.Empty. Closing the drop-down without a choice returns the value unchanged. The list box is
 * created once per editor instance and reset by StartEdit before each drop-down.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CalleFen.Platform.Settings.Common.Design
{
	internal sealed class CardTypeEditor: UITypeEditor
	{
		private CardTypeEditorListBox listBox;

		public CardTypeEditor()
		{
		}

		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
		{
			if (provider != null)
			{
				var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (service != null)
                {
                    // The list box is reused across edits. StartEdit clears its previous
                    // selection, so a stale choice from an earlier edit cannot be read as Action.
                    if (listBox == null)
                    {
                        listBox = new CardTypeEditorListBox(this);
                    }
                    listBox.StartEdit(service, context, value);
                    // DropDownControl blocks until the list box calls CloseDropDown or the
                    // drop-down is dismissed, so Action is read only after the user has finished.
                    service.DropDownControl(listBox);

                    switch (listBox.Action)
                    {
                        case CardTypeEditorListBox.Actions.Clear:
                            {
                                value = Guid.Empty;
                                break;
                            }
                        case CardTypeEditorListBox.Actions.Select:
                            {
                                if ((provider != null))
                                {
                                    // A null value is treated as Guid.Empty; a non-Guid value
                                    // throws InvalidCastException.
                                    var docTypeId = value == null ? Guid.Empty : (Guid)value;
                                    using (var form = new DocumentTypeEditorForm())
                                    {
                                        form.SelectedDocumentType = docTypeId;
                                        // If the dialog ends with anything but OK, the original
                                        // value is kept.
                                        if (form.ShowDialog() == DialogResult.OK)
                                        {
                                            value = form.SelectedDocumentType;
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            return value; 
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		private           
		class CardTypeEditorListBox: ListBox
		{
			public CardTypeEditorListBox(CardTypeEditor editor)
			{
				this.editor = editor;
				BorderStyle = BorderStyle.None;

				Items.Clear();
				Items.Add(Resources.Select);
				Items.Add(Resources.Clear);
			}

			private CardTypeEditor editor;
			private IWindowsFormsEditorService editorService;

			public enum Actions {None, Clear, Select}
			public Actions Action
			{
				get
				{
					// Maps list position to action: index 0 (the first item added) is Select, 1 is
					// Clear, and -1 (set by StartEdit or left when nothing is picked) is None.
					switch (SelectedIndex)
					{
						case 0:
						{
							return Actions.Select;
						}
						case 1:
						{
							return Actions.Clear;
						}
						default:
						{
							return Actions.None;
						}
					}
				}
			}

			public void StartEdit(IWindowsFormsEditorService editorService, ITypeDescriptorContext context, Object value)
			{
				this.editorService = editorService;
				this.SelectedIndex = -1;
			}

			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				// Any click closes the drop-down, which lets EditValue continue with whatever item
				// the click selected.
				editorService.CloseDropDown();
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				// Space and Delete act as keyboard shortcuts: each selects the matching item and
				// closes the drop-down in one step.
				switch (e.KeyCode)
				{
					case Keys.Space:
					{
						SelectedIndex = 0;
						editorService.CloseDropDown();
						break;
					}
					case Keys.Delete:
					{
						SelectedIndex = 1;
						editorService.CloseDropDown();
						break;
					}
				}	
			}
		}
	}
}
