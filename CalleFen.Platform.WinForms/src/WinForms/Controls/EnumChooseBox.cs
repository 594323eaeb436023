/*
 * Drop-down list that offers the named values of an enumeration field and exposes the chosen entry
 * as an integer. Setting the card type, section type or field alias refills the list from that
 * field's metadata, found through the session of the active card control or of the control's site.
 * The archive-state system field gets a fixed list built from resources instead. Value reads and
 * writes the selection by the entry's integer, with -1 meaning no selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Элемент ввода информации с выбором из перечисления
	/// </summary>
	public class EnumChooseBox : ComboBox
	{
		public EnumChooseBox() : base()
		{
			InitializeComponent();
			// DropDownList blocks free text, so the selection is always one of the filled entries
			// or nothing.
			DropDownStyle = ComboBoxStyle.DropDownList;
			DisplayMember = "Name";
		}

		public Guid CardTypeId
		{
			get { return cardTypeId; }
			set
			{
				// The list is refilled only on a real change. FillEnumValues does nothing until
				// all three keys are set and a session is found, except for the archive-state
				// alias.
				if (cardTypeId != value)
				{
					cardTypeId = value;
					FillEnumValues();
				}
			}
		}

		public Guid SectionTypeId
		{
			get { return sectionTypeId; }
			set
			{
				if (sectionTypeId != value)
				{
					sectionTypeId = value;
					FillEnumValues();
				}
			}
		}

		public string FieldAlias
		{
			get { return fieldAlias; }
			set
			{
				if (fieldAlias != value)
				{
					fieldAlias = value;
					FillEnumValues();
				}
			}
		}

		public int Value
		{
			get
			{
				return SelectedItem != null ? ((FieldNameValuePair)SelectedItem).Value : -1;
			}
			set
			{
				// Lets a value be assigned before the list was ever filled, for example when the
				// keys were set while no session could be reached.
				if (Items.Count == 0)
				{
					FillEnumValues();
				}
				if (value == -1)
				{
					SelectedValue = null;
					SelectedItem = null;
					return;
				}

				// Linear search by integer, and the first matching entry wins. A value that
				// matches no entry throws and leaves the previous selection as it was.
				foreach (FieldNameValuePair item in Items)
				{
					if (item.Value == value)
					{
						SelectedItem = item;
						return;
					}
				}
				throw new ArgumentOutOfRangeException();
			}
		}

		protected Field GetFieldInfo()
		{
			// Returns null unless both GUIDs are non-empty, the alias is non-empty and a session
			// is found. The section is looked up among all sections of the card type.
			return (cardTypeId != Guid.Empty
				&& sectionTypeId != Guid.Empty
				&& !string.IsNullOrEmpty(fieldAlias)
				&& GetSession() != null)
				? GetSession().CardManager.CardTypes[cardTypeId].AllSections[sectionTypeId].Fields[fieldAlias]
				: null;
		}

		protected virtual ICardHost GetCardHost()
		{
			ICardHost ch = null;
			CardControl cc = CardControl.GetActiveCard();
			if (cc != null)
			{
				ch = cc.CardHost;
			}
			if (ch == null && Site != null)
			{
				ch = (ICardHost)Site.GetService(typeof(ICardHost));
			}
			return ch;
		}

		protected virtual UserSession GetSession()
		{
			UserSession session = null;
			CardControl cc = CardControl.GetActiveCard();
			if (cc != null)
			{
				session = cc.Session;
			}
			if (session == null && Site != null)
			{
				session = (UserSession)Site.GetService(typeof(UserSession));
			}
			return session;
		}

		private void FillEnumValues()
		{
			// Archive state always gets four fixed entries, 0 to 3, whatever the GUID keys are.
			if (!string.IsNullOrEmpty(FieldAlias) && FieldAlias.Equals(Constants.SystemField_ArchiveState))
			{
				Items.Clear();
				Items.Add(new FieldNameValuePair(Resources.EnumChooseBox_ArchiveState_Dearchived, 0));
				Items.Add(new FieldNameValuePair(Resources.EnumChooseBox_ArchvieState_Archived, 1));
				Items.Add(new FieldNameValuePair(Resources.EnumChooseBox_ArchiveState_PrepareToArchive, 2));
				Items.Add(new FieldNameValuePair(Resources.EnumChooseBox_ArchiveState_PrepareToDearchive, 3));
				return;
			}

			Field field = GetFieldInfo();

			// If the field cannot be resolved, the current items are kept rather than cleared.
			if (field != null)
			{
				Items.Clear();
				foreach (EnumValue value in field.EnumValues)
				{
					Items.Add(new FieldNameValuePair(value.Name, value.Value));
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private struct FieldNameValuePair
		{
			public string Name { get; set; }
			public int Value { get; set; }

			public FieldNameValuePair(string name, int value)
			{
				Name = name;
				Value = value;
			}
		}

		private Guid cardTypeId;
		private Guid sectionTypeId;
		private string fieldAlias;

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

	}
}
