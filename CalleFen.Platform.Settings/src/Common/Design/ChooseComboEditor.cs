/*
 * Base drop-down editor for Guid properties that point to a card or a dictionary row, configured
 * by a card type id and a section id from a derived class. The drop-down offers two items: Clear
 * stores Guid.Empty, while Select asks the ICardHost from the descriptor context to pick an
 * object. With both ids set, it selects a row from that dictionary section; with only a type id,
 * it searches all cards of that type; with neither, it opens a general card selection. A null or
 * empty selection leaves the value unchanged.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Common.Design
{
	internal abstract class ChooseComboEditor: UITypeEditor
	{
		private ChooseComboEditorListBox listBox;
		private Guid cardTypeId;
		private Guid cardSectionId;


    protected ChooseComboEditor(Guid CardTypeId, Guid CardSectionId) 
		{
			cardTypeId = CardTypeId;
			cardSectionId = CardSectionId;
    }

    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
      if (provider != null)
      {
				var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (service != null)
				{
					// A new list box is built for every edit, so no selection carries over from an
					// earlier drop-down.
					listBox = new ChooseComboEditorListBox(this);
					listBox.StartEdit(service, context, value);
					service.DropDownControl(listBox);

					switch (listBox.Action)
					{
						case ChooseComboEditorListBox.Actions.Clear:
							{
								value = Guid.Empty;
								break;
							}
            	case ChooseComboEditorListBox.Actions.Select:
              {
                if (provider != null)
                {
                  // Both services are taken from the property grid's context, so this branch needs
                  // a non-null context that supplies a UserSession and an ICardHost.
                  var session = (UserSession)context.GetService(typeof(UserSession));
                  var cardHost = (ICardHost)context.GetService(typeof(ICardHost));
                  var displayNameAttr = context.PropertyDescriptor.Attributes[typeof(ResDisplayNameAttribute)] as ResDisplayNameAttribute;

                  var objectId = value == null ? Guid.Empty : (Guid)value;
                  object result = null;
									// The selection dialog's caption is the property's
									// ResDisplayNameAttribute text when present, otherwise the raw
									// property name.
									var displayName = displayNameAttr != null ? displayNameAttr.DisplayName : context.PropertyDescriptor.Name;

									if (cardTypeId != Guid.Empty)
									{
										if (cardSectionId != Guid.Empty)
										{
											// ToString("B") gives the braced, hyphenated form of
											// the section id, and ToUpperInvariant upper-cases its
											// hex letters before the id is passed as the only
											// allowed section.
											result = cardHost.SelectFromCard(session.CardManager.GetDictionaryData(cardTypeId).Id, displayName, new String[] { cardSectionId.ToString("B").ToUpperInvariant() });
										}
										else
										{
											// Builds a query over all cards, limited to the single
											// configured card type, and hands its XML to the
											// selection dialog.
											var searchQuery = session.CreateSearchQuery();
											searchQuery.AllCards = true;
											searchQuery.Scope.CardTypes.Enabled = true;
											searchQuery.Scope.CardTypes.AddNew(cardTypeId);

											result = cardHost.SelectCard(displayName, searchQuery.GetXml());
										}
									}
									else
									{
										result = cardHost.SelectCard(displayName);
									}

                    // A null result returns the current value at once.
                    if (result == null) { return value; }

                    var strResult = result.ToString();
                    if (!String.IsNullOrEmpty(strResult))
                    {
                      // The result text must parse as a Guid; otherwise the Guid constructor
                      // throws FormatException.
                      value = new Guid(strResult);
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
		class ChooseComboEditorListBox: ListBox
		{
			public ChooseComboEditorListBox(ChooseComboEditor editor)
			{
				this.editor = editor;
				BorderStyle = BorderStyle.None;

				Items.Clear();
				Items.Add(Resources.Select);
				Items.Add(Resources.Clear);
			}

			private ChooseComboEditor editor;
			private IWindowsFormsEditorService editorService;

			public enum Actions { None, Clear, Select }

			public Actions Action
			{
				get
				{
					// Index 0 is the first added item (Select), index 1 is Clear, and -1 from
					// StartEdit means nothing was chosen.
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
				editorService.CloseDropDown();
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				// Space picks Select and Delete picks Clear, each closing the drop-down
				// immediately.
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
