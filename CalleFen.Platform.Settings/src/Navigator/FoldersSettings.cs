using System;
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Navigator
{
	/// <summary>
	/// The settings of the navigator's folders (group <see cref="NavigatorSettings.Folders.Name"/>).
	/// </summary>
	public sealed class FoldersSettings : PropertyObject
	{
		public FoldersSettings(SettingGroup group) : base(group) { }

		[ExtensionSetting(NavigatorSettings.Folders.RefreshUnreadCountInVirtualFolders)]
		[Browsable(true)]
		[ResCategory("Common")]
		[ResDisplayName("RefreshUnreadCountInVirtualFolders")]
		[ResDescription("RefreshUnreadCountInVirtualFolders")]
		[DefaultValue(false)]
		public bool RefreshUnreadCountInVirtualFolders { get; set; }

		[ExtensionSetting(NavigatorSettings.Folders.VirtualFoldersRefreshUnreadCountTimer)]
		[Browsable(true)]
		[ResCategory("Common")]
		[ResDisplayName("VirtualFoldersRefreshUnreadCountTimer")]
		[ResDescription("VirtualFoldersRefreshUnreadCountTimer")]
		public int VirtualFoldersRefreshUnreadCountTimer { get; set; }

		/// <summary>The folder the navigator opens for the user first; empty for the user's personal folder.</summary>
		[ExtensionSetting(NavigatorSettings.Folders.UserHomeFolder)]
		[Browsable(true)]
		[ResCategory("Common")]
		[ResDisplayName("UserHomeFolder")]
		[ResDescription("UserHomeFolder")]
		public Guid UserHomeFolder { get; set; }
	}
}
