namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>
	/// Chooses the account picker extension for a pick, for example by asking the user; a service
	/// of the security manager.
	/// </summary>
	public interface IPickerExtensionProvider
	{
		/// <summary>
		/// Returns false when the pick is cancelled; otherwise the extension to use, or null for
		/// the directory picker.
		/// </summary>
		bool Select(out IPickerExtension extension);
	}

	/// <summary>
	/// The control bits of a security descriptor that this assembly reads.
	/// </summary>
	internal static class SecurityDescriptorControlFlags
	{
		public const int SE_SELF_RELATIVE = 0x8000;
	}
}
