using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the settings card and its sections: extensions, their setting groups and the settings
	/// of a group.
	/// </summary>
	public static class SettingsCard
	{
		public static readonly Guid ID = new Guid("80DE828B-86CA-4824-B5E1-E1E2D2CC1CFF");

		public static class Extensions
		{
			public static readonly Guid ID = new Guid("641F6AFF-1187-491A-98D5-A735A6F97204");
		}

		public static class SettingGroups
		{
			public static readonly Guid ID = new Guid("C9185C66-5104-45C2-A0A0-18787E69DC50");
		}

		public static class Settings
		{
			public static readonly Guid ID = new Guid("42BFBCAD-0407-4452-B60D-D1195CE035A1");
		}
	}
}
