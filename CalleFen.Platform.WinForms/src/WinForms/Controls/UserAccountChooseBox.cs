/*
 * Choose box whose value is a user account name string. ChooseValue picks accounts either through
 * a picker extension from the card host's extension manager, or through a directory dialog when no
 * picker is obtained. The first chosen name becomes the value. Typed text is used as the search
 * result without any lookup, and the stored value is displayed unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// ChooseBox для выбора пользователя.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(FolderChooseBox), "UserAccountChooseBox.png")]
	[ResDescription("UserAccountChooseBox")]
	[System.ComponentModel.ToolboxItem(true)]
	public class UserAccountChooseBox : ChooseBox<string>
	{
		private System.ComponentModel.IContainer components = null;

		#region Constructors

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public UserAccountChooseBox()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <inheritdoc/>
		public override void ChooseValue()
		{
			try
			{
				string selectedUser = string.Empty;
				// Holding Shift forces the picker selection form even when the profile hides it.
				bool displayAllPickers = (Control.ModifierKeys & Keys.Shift) > 0;
				INavPickerExtension pickerExtension = null;
				ICardHost cardHost = GetCardHost();
				UserSession session = GetSession();
				// The profile's HidePickerSelection flag decides whether the picker form appears,
				// and the form's choice is written back to it.
				UserProfileCard profile = session.CardManager.GetCard(session.ProfileManager.GetProfileId(string.Empty), false) as UserProfileCard;

				if (cardHost != null)
				{
					if (displayAllPickers || !profile.HidePickerSelection)
					{
						using (AccountPickerForm form = new AccountPickerForm(cardHost.ExtensionManager.PickerExtensions, cardHost.ExtensionManager.GetDefaultPicker(), profile.HidePickerSelection))
						{
							if (form.ShowDialog() == DialogResult.OK)
							{
								pickerExtension = form.SelectedPicker;
								profile.HidePickerSelection = form.HidePickerSelection;
							}
							else
							{
								// Cancelling the picker form cancels the whole choice and leaves
								// Value unchanged.
								return;
							}
						}
					}
					else
					{
						pickerExtension = GetCardHost().ExtensionManager.GetDefaultPicker();
					}
				}

				// The picker is null when there is no card host or none was obtained, and then the
				// directory dialog is used instead.
				if (pickerExtension != null)
				{
					SecurityIdentifier[] selectedPrincipalSids = pickerExtension.PickAccounts(NavPickerAccountTypes.User);

					if (selectedPrincipalSids != null && selectedPrincipalSids.Length > 0)
					{
						string[] names;
						string[] logons;
						NavPickerAccountTypes[] types;
						// Only the first looked-up name is used, and any other selected accounts
						// are ignored.
						pickerExtension.LookupSids(selectedPrincipalSids, out names, out logons, out types);
						if (names != null && names.Length > 0)
							selectedUser = names[0];
					}
				}
				else
				{
					using (SelectDirectoryEntryDialog selectPeopleForm = new SelectDirectoryEntryDialog())
					{
						selectPeopleForm.SelectionTypes = SelectDirectoryEntryTypes.Users;
						selectPeopleForm.Site = Site;
						if (selectPeopleForm.ShowDialog() == DialogResult.OK)
						{
							if (selectPeopleForm.SelectedItems.Count > 0)
							{
								selectedUser = new SecurityIdentifier((byte[])selectPeopleForm.SelectedItems[0].Properties["objectsid"].Value, 0).Translate(typeof(NTAccount)).ToString();
							}
						}
					}
				}

				// An empty result, such as nothing picked, leaves Value unchanged.
				if (!string.IsNullOrEmpty(selectedUser))
				{
					Value = selectedUser;
				}
			}
			catch (Exception ex)
			{
				// Failures, such as a SID that cannot be translated, are shown to the user instead
				// of propagating.
				UIServiceHelper.ShowError(Site, ex);
			}
		}

		/// <inheritdoc/>
		protected override ChooseBoxSearchResultCollection Search()
		{
			return new ChooseBoxSearchResultCollection(Text.Trim());
		}

		/// <inheritdoc/>
		protected override string GetTextValue(string selectedId)
		{
			return selectedId;
		}

		#endregion

		#region Dispose
		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
