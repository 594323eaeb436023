using System;
using System.Linq;

using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// A user's profile card (<see cref="ProfileManager.GetProfileId"/> gives its id): section
	/// MainInfo holds the user's certificate, default folder and picker choice; section Settings
	/// the user's settings by number and, for a setting kept per object, by object.
	/// </summary>
	public sealed class UserProfileCard : SystemCard
	{
		internal UserProfileCard(CardData cardData)
			: base(cardData)
		{
		}

		private RowData Main
		{
			get { return MainRow(SystemCardIds.UserProfileCard.MainInfo); }
		}

		/// <summary>The user's certificate (its DER bytes); null when there is none.</summary>
		public byte[] Certificate
		{
			get { return Main.GetBytes("Certificate"); }
			set { Main["Certificate"] = value; }
		}

		/// <summary>The folder the navigator opens first.</summary>
		public Guid DefaultFolderId
		{
			get { return RowValues.Guid(Main, "DefaultFolderID"); }
			set { RowValues.SetGuid(Main, "DefaultFolderID", value); }
		}

		/// <summary>Whether an account is picked with the default picker without asking which one.</summary>
		public bool HidePickerSelection
		{
			get { return RowValues.Boolean(Main, "HidePickerSelection"); }
			set { Main.SetBoolean("HidePickerSelection", value); }
		}

		public UserProfileSettings Settings
		{
			get { return new UserProfileSettings(this); }
		}
	}

	/// <summary>
	/// The settings of a user profile: rows of SettingID, ObjectID (empty for a setting of the user
	/// as a whole), the value as text and the field type it is written in (ValueType).
	/// </summary>
	public sealed class UserProfileSettings
	{
		private readonly UserProfileCard card;

		internal UserProfileSettings(UserProfileCard card)
		{
			this.card = card;
		}

		private RowDataCollection Rows
		{
			get { return card.CardData.Sections[SystemCardIds.UserProfileCard.Settings].Rows; }
		}

		public object GetValue(int settingId)
		{
			return GetValue(settingId, null, Guid.Empty);
		}

		public object GetValue(int settingId, object defaultValue)
		{
			return GetValue(settingId, defaultValue, Guid.Empty);
		}

		/// <summary>The value of the setting for the object; <paramref name="defaultValue"/> when it has none.</summary>
		public object GetValue(int settingId, object defaultValue, Guid objectId)
		{
			RowData row = Find(settingId, objectId);
			if (row == null)
				return defaultValue;
			return FieldTypes.Parse(row.GetString("Value"), (FieldType)RowValues.Int32(row, "ValueType")) ?? defaultValue;
		}

		public void SetValue(int settingId, object value)
		{
			SetValue(settingId, value, Guid.Empty);
		}

		/// <summary>Sets the value of the setting for the object, adding the setting when missing (one batch).</summary>
		public void SetValue(int settingId, object value, Guid objectId)
		{
			card.Update(() =>
			{
				RowData row = Find(settingId, objectId);
				if (row == null)
				{
					row = Rows.AddNew();
					row.SetInt32("SettingID", settingId);
					RowValues.SetGuid(row, "ObjectID", objectId);
				}
				FieldType type = FieldTypes.ForValue(value);
				row.SetString("Value", FieldTypes.Format(value, type));
				row.SetInt32("ValueType", (int)type);
			});
		}

		private RowData Find(int settingId, Guid objectId)
		{
			return Rows.FirstOrDefault(r => RowValues.Int32(r, "SettingID") == settingId && RowValues.Guid(r, "ObjectID") == objectId);
		}
	}
}
