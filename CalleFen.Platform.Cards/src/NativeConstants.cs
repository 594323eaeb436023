namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Win32 constants that the view card passes to user32 (winuser.h).
	/// </summary>
	internal static class NativeConstants
	{
		/// <summary>
		/// The virtual-key code of the Shift key.
		/// </summary>
		public const int VK_SHIFT = 0x10;
	}
}
