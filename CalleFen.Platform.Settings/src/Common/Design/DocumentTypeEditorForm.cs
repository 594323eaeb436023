/*
 * Modal dialog that shows a tree of card types, with their document types or kinds beneath them,
 * and returns the Guid stored in the selected node's Tag. The constructor builds the tree from one
 * root card type, fetched through the active card's session. LoadCardType adds a node for that
 * type and, depending on which reference field the type has, fills its children from the document
 * types dictionary or the card kinds dictionary, recursing through child rows. Every node's key is
 * its id string, which lets the SelectedDocumentType setter find a node by Guid. Both dictionaries
 * are fetched once and cached until the active card closes.
 */
using System;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Settings.Common.Design
{
	internal class DocumentTypeEditorForm: System.Windows.Forms.Form
	{
		#region Objects
		/// <summary>
		/// Section and field names probed by CheckForCardKind (System/Kind) and CheckForDocType
		/// (MainInfo/Type) to decide which dictionary supplies a card type's children.
		/// </summary>
		private const String CARDKIND_FIELDNAME = "Kind";
		private const String CARDKIND_SECTION = "System";
		private const String CARDTYPE_FIELDNAME = "Type";
		private const String CARDTYPE_SECTION = "MainInfo";

		/// <summary>
		/// Card type ids that LoadCardRefTypes maps to fixed Category and DocumentType filter
		/// values. Any other type is filtered by its own CardTypeID instead.
		/// </summary>
		private static readonly Guid CARDINC_TYPE = new Guid("{C1FED883-08DE-420F-8FB4-C16CEFFC1630}");
		private static readonly Guid CARDOUT_TYPE = new Guid("{FA0C389E-1095-4BC1-BEDC-793463742571}");
		private static readonly Guid CARDORD_TYPE = new Guid("{425DD1AC-8DF1-49F0-9A06-FA61381C4FEC}");
		private static readonly Guid CARDARCHIVE_TYPE = new Guid("{A9E3F102-355B-477D-A9F2-99B02579F34E}");
		private static readonly Guid CARDUNI_TYPE = new Guid("{E724C058-B678-42FE-9C73-441705698CDB}");
		private static readonly Guid CARDRESOLUTION_TYPE = new Guid("{0056522E-FC72-48D2-8EBB-A60B838E36C9}");
		private static readonly Guid CARDAPPROVAL_TYPE = new Guid("{A231269C-6126-4C1A-9758-F55FF9571EF8}");

		private CardControl cardControl;
		/// <summary>
		/// Cached dictionary data, loaded on first use with FetchMode.All and cleared by
		/// OnCardClosed so that the next load fetches it again.
		/// </summary>
		private CardData refKinds;
		private CardData refTypes;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeCardTypes;
		private System.Windows.Forms.ImageList imageListTypes;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		#endregion

		public DocumentTypeEditorForm()
		{
			InitializeComponent();
			this.LoadCardTypesTree();
		}

		/// <summary>
		/// The getter yields Guid.Empty when no node is selected or when the selected node's Tag is
		/// not a Guid.
		/// </summary>
		public Guid SelectedDocumentType
		{
			get
			{
				if (treeCardTypes.SelectedNode == null) return Guid.Empty;
				else if (treeCardTypes.SelectedNode.Tag is Guid) return (Guid)treeCardTypes.SelectedNode.Tag;
				else return Guid.Empty;
			}
			set
			{
				// Searches the whole tree for a node whose key matches the id string, built the
				// same way as the keys the loaders assign. An id not in the tree leaves the
				// current selection as it is.
				var idStr = Platform.Interop.ConvertHelper.GuidToString(value);
				var nodes = treeCardTypes.Nodes.Find(idStr, true);
				if (nodes.Length > 0)
				{
					treeCardTypes.SelectedNode = nodes[0];
					treeCardTypes.SelectedNode.EnsureVisible();
				}
			}
		}

		private CardControl CardControl
		{
			get
			{
				// The active card is fetched only once, and its CardClosed event is subscribed so
				// the cached dictionaries are dropped when that card closes.
				if (cardControl == null)
				{
					cardControl = CardControl.GetActiveCard();
					cardControl.CardClosed += OnCardClosed;
				}
				return cardControl;
			}
		}

		/// <summary>
		/// Returns true only when the System section has a reference field named Kind that is
		/// linked to the card kinds section of the kinds dictionary. Any exception during the
		/// lookup counts as false.
		/// </summary>
		private Boolean CheckForCardKind(CardType CardType)
		{
			try
			{
				var cardKindSection = CardType.Sections[CARDKIND_SECTION];
				if (cardKindSection == null) return false;
				if (!cardKindSection.Fields.Contains(CARDKIND_FIELDNAME)) return false;

				var field = cardKindSection.Fields[CARDKIND_FIELDNAME];
				if (field.Type != FieldType.Reference) return false;

				if (field.LinkedCardType == null || field.LinkedSection == null) return false;

				if (field.LinkedCardType.Id == Constants.RefKinds.CardId &&
										 field.LinkedSection.Id == Constants.RefKinds.CardKinds.SectionId) return true;

				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true only when the MainInfo section has a reference field named Type that is
		/// linked to the document types section of the types dictionary. Any exception counts as
		/// false.
		/// </summary>
		private Boolean CheckForDocType(CardType CardType)
		{
			try
			{
				var docTypeSection = CardType.Sections[CARDTYPE_SECTION];
				if (docTypeSection == null) return false;
				if (!docTypeSection.Fields.Contains(CARDTYPE_FIELDNAME)) return false;

				var field = docTypeSection.Fields[CARDTYPE_FIELDNAME];
				if (field.Type != FieldType.Reference) return false;

				if (field.LinkedCardType == null || field.LinkedSection == null) return false;

				if (field.LinkedCardType.Id == Platform.Cards.Constants.RefTypes.ID &&
					field.LinkedSection.Id == Platform.Cards.Constants.RefTypes.DocumentTypes.ID) return true;

				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Setting DialogResult closes the modal form with OK, but only for a node that carries a
		/// non-empty Guid; otherwise the dialog stays open.
		/// </summary>
		private void ConfirmSelection()
		{
			if (this.SelectedDocumentType != Guid.Empty)
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// Filters the card-types section of the kinds dictionary to rows for this type id, then
		/// adds each matching row's child kinds under the node.
		/// </summary>
		private void LoadCardRefKinds(System.Windows.Forms.TreeNode nodeType, Guid TypeId)
		{
			if (refKinds == null)
			{
				var session = this.CardControl.Session;
				refKinds = session.CardManager.GetDictionaryData(Constants.RefKinds.CardId);
				refKinds.FetchMode = FetchMode.All;
			}

			// The "D" format prints the id as hyphenated hex digits without braces, and ToUpper
			// upper-cases the letters before comparing with the stored CardTypeId.
			var filter = "@CardTypeId='" + TypeId.ToString("D").ToUpper() + "'";
			var kindRows = refKinds.Sections[Constants.RefKinds.CardTypes.SectionId].Rows.Filter(filter);
			foreach (RowData relRow in kindRows)
			{
				LoadRefKindsRows(nodeType,
								relRow.ChildSections[Constants.RefKinds.CardKinds.SectionId].Rows);
			}
		}

		private void LoadCardRefTypes(System.Windows.Forms.TreeNode nodeType, Guid TypeId)
		{
			if (refTypes == null)
			{
				var session = this.CardControl.Session;
				refTypes = session.CardManager.GetDictionaryData(Platform.Cards.Constants.RefTypes.ID);
				refTypes.FetchMode = FetchMode.All;
			}

			// -1 means no fixed value. Every listed type sets Category, and the first five listed
			// types also set DocumentType, to 0 through 4 in order.
			Int32 docType = -1, category = -1;

			if (TypeId == CARDINC_TYPE)
			{
				docType = 0;
				category = 0;
			}
			else if (TypeId == CARDOUT_TYPE)
			{
				docType = 1;
				category = 0;
			}
			else if (TypeId == CARDORD_TYPE)
			{
				docType = 2;
				category = 0;
			}
			else if (TypeId == (CARDARCHIVE_TYPE))
			{
				docType = 3;
				category = 0;
			}
			else if (TypeId == CARDUNI_TYPE)
			{
				docType = 4;
				category = 0;
			}
			else if (TypeId == CARDRESOLUTION_TYPE)
			{
				category = 2;
			}
			else if (TypeId == CARDAPPROVAL_TYPE)
			{
				category = 6;
			}

			// Keeps rows whose NotAvailable is 0 or absent. Example: CARDOUT_TYPE gives category 0
			// and docType 1, so " and @Category=0 and @DocumentType=1" is appended.
			// CARDRESOLUTION_TYPE appends only " and @Category=2". An unlisted type requires
			// Category 0 plus a CardTypeID equal to its own id.
			String filter = "(@NotAvailable=0 or not(@NotAvailable))";
			if (category >= 0)
			{
				filter += " and @Category=" + category;
				if (docType >= 0)
				{
					filter += " and @DocumentType=" + docType;
				}
			}
			else
			{
				filter += " and @Category=0 and @CardTypeID='" + TypeId.ToString("D").ToUpper() + "'";
			}

			var typeRows = refTypes.Sections[Platform.Cards.Constants.RefTypes.DocumentTypes.ID].Rows.Filter(filter);
			// The same filter is passed down, so child rows at every depth are filtered by the
			// same rules.
			LoadRefTypesRows(nodeType, typeRows, filter);
		}

		private void LoadCardType(System.Windows.Forms.TreeNodeCollection nodeCollection, CardType cardtype)
		{
			try
			{
				// Reading the icon may throw. The exception is swallowed and the node keeps image
				// index 0, the first image in the form's image list.
				System.Drawing.Icon icon = null;
				try
				{
					icon = cardtype.Icon;
				}
				catch { }
				int imageIndex = 0;
				if (icon != null)
				{
					this.treeCardTypes.ImageList.Images.Add(icon);
					imageIndex = this.treeCardTypes.ImageList.Images.Count - 1;
				}
				// The node key is the id string that the SelectedDocumentType setter searches for;
				// Tag holds the Guid that its getter returns.
				System.Windows.Forms.TreeNode typeNode = nodeCollection.Add(Platform.Interop.ConvertHelper.GuidToString(cardtype.Id),
											 cardtype.Name, imageIndex, imageIndex);
				typeNode.Tag = cardtype.Id;
				// The document type check runs first, so a type with both reference fields gets
				// only document types as children.
				if (CheckForDocType(cardtype))
				{
					LoadCardRefTypes(typeNode, cardtype.Id);
				}
				else if (CheckForCardKind(cardtype))
				{
					LoadCardRefKinds(typeNode, cardtype.Id);
				}
			}
			catch
			{
				// Необходимо обработать исключения во время загрузки некорректных типов карточек
			}
		}

		private void LoadCardTypesTree()
		{
			treeCardTypes.Nodes.Clear();

			var session = this.CardControl.Session;

			// Only the card type stored under Constants.CardDocumentCardTypeId becomes the root.
			// TreeView.Sort then orders nodes by text at every level.
			LoadCardType(treeCardTypes.Nodes, session.CardManager.CardTypes[Constants.CardDocumentCardTypeId]);

			treeCardTypes.Sort();
		}

		private void LoadLibrary(CardLibrary library)
		{
			try
			{
				System.Windows.Forms.TreeNode libraryNode = null;
				int imageIndex = 0;

				foreach (CardType cardType in library.CardTypes)
				{
					if ((cardType.Flags & CardTypeFlags.Document) != CardTypeFlags.Document)
					{
						if (libraryNode == null)
						{
							System.Drawing.Icon icon = null;
							try
							{
								icon = library.Icon;
							}
							catch { }
							if (icon != null)
							{
								this.treeCardTypes.ImageList.Images.Add(icon);
								imageIndex = this.treeCardTypes.ImageList.Images.Count - 1;
							}

							libraryNode = treeCardTypes.Nodes.Add(Platform.Interop.ConvertHelper.GuidToString(library.Id),
											  library.Name, imageIndex, imageIndex);
						}

						LoadCardType(libraryNode.Nodes, cardType);
					}
				}
				if (libraryNode != null)
				{
					libraryNode.Expand();
				}
			}
			catch
			{
				// Необходимо обработать исключения во время загрузки некорректных типов карточек
			}
		}

		private void LoadRefKindsRows(System.Windows.Forms.TreeNode nodeType, RowDataCollection kindRows)
		{
			// Recursively adds kind rows that have a non-empty Name, reusing the parent node's
			// image. A row with an empty Name is skipped along with all its descendants.
			foreach (RowData kind in kindRows)
			{
				var displayString = kind.GetString("Name");
				if (!String.IsNullOrEmpty(displayString))
				{
					System.Windows.Forms.TreeNode typeNode = nodeType.Nodes.Add(Platform.Interop.ConvertHelper.GuidToString(kind.Id),
												 displayString, nodeType.ImageIndex, nodeType.ImageIndex);
					typeNode.Tag = kind.Id;
					LoadRefKindsRows(typeNode, kind.ChildRows);
				}
			}
		}

		private void LoadRefTypesRows(System.Windows.Forms.TreeNode nodeType, RowDataCollection typeRows, String Filter)
		{
			// Works like the kinds loader, but each row may carry its own icon bytes. If the icon
			// decodes to null, the parent's image is reused; if decoding throws, the node keeps
			// index 0. Child rows are filtered with the same filter before recursing.
			foreach (RowData type in typeRows)
			{
				var displayString = type.GetString("Name");
				if (!String.IsNullOrEmpty(displayString))
				{
					int imageIndex = 0;
					try
					{
						var icon = Platform.Interop.ConvertHelper.GetIcon(type.GetBytes("Icon"));
						if (icon != null)
						{
							this.treeCardTypes.ImageList.Images.Add(icon);
							imageIndex = this.treeCardTypes.ImageList.Images.Count - 1;
						}
						else
						{
							imageIndex = nodeType.ImageIndex;
						}
					}
					catch { }

					System.Windows.Forms.TreeNode typeNode = nodeType.Nodes.Add(Platform.Interop.ConvertHelper.GuidToString(type.Id),
												 displayString, imageIndex, imageIndex);
					typeNode.Tag = type.Id;
					LoadRefTypesRows(typeNode, type.ChildRows.Filter(Filter), Filter);
				}
			}
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			ConfirmSelection();
		}

		private void treeCardTypes_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// OK is enabled only while the selected node carries a non-empty Guid.
			cmdOK.Enabled = (this.SelectedDocumentType != Guid.Empty);
		}

		private void treeCardTypes_DoubleClick(object sender, System.EventArgs e)
		{
			ConfirmSelection();
		}

		/// <summary>
		/// Clearing both caches makes the next load fetch the dictionaries again through the card's
		/// session.
		/// </summary>
		private void OnCardClosed(Object sender, EventArgs e)
		{
			this.refTypes = null;
			this.refKinds = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// AcceptButton is cmdOK, so pressing Enter goes through ConfirmSelection, while cmdCancel
		/// closes the dialog with DialogResult.Cancel directly.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentTypeEditorForm));
			this.treeCardTypes = new System.Windows.Forms.TreeView();
			this.imageListTypes = new System.Windows.Forms.ImageList(this.components);
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// treeCardTypes
			// 
			resources.ApplyResources(this.treeCardTypes, "treeCardTypes");
			this.treeCardTypes.HideSelection = false;
			this.treeCardTypes.ImageList = this.imageListTypes;
			this.treeCardTypes.Name = "treeCardTypes";
			this.treeCardTypes.ShowNodeToolTips = true;
			this.treeCardTypes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeCardTypes_AfterSelect);
			this.treeCardTypes.DoubleClick += new System.EventHandler(this.treeCardTypes_DoubleClick);
			// 
			// imageListTypes
			// 
			this.imageListTypes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTypes.ImageStream")));
			this.imageListTypes.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListTypes.Images.SetKeyName(0, "документ.ico");
			// 
			// cmdCancel
			// 
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			// 
			// cmdOK
			// 
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.UseVisualStyleBackColor = true;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// DocumentTypeEditorForm
			// 
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdCancel;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.treeCardTypes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DocumentTypeEditorForm";
			this.ResumeLayout(false);
		}
	}

}
