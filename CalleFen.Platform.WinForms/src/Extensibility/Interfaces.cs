using System.Collections.Generic;
using System.Security.Principal;

namespace CalleFen.Platform.Extensibility
{
	/// <summary>
	/// A navigator extension: the kinds of extension it supports and its name for each.
	/// </summary>
	public interface INavExtension
	{
		NavExtensionTypes SupportedTypes { get; }

		string GetName(NavExtensionTypes extensionType);
	}

	/// <summary>
	/// A navigator extension that picks accounts and translates between their SIDs and names.
	/// The output arrays run parallel to the input.
	/// </summary>
	public interface INavPickerExtension
	{
		SecurityIdentifier[] PickAccounts(NavPickerAccountTypes accountTypes);

		void LookupSids(SecurityIdentifier[] accountSids, out string[] accountNames, out string[] commonNames, out NavPickerAccountTypes[] accountTypes);

		void LookupAccounts(string[] accountNames, out SecurityIdentifier[] accountSids, out string[] commonNames, out NavPickerAccountTypes[] accountTypes);

		void LookupNames(NavPickerNameFormat formatOffered, NavPickerNameFormat formatDesired, string[] names, out string[] result);
	}

	/// <summary>
	/// The extensions of one kind that the navigator has loaded.
	/// </summary>
	public interface INavExtensionCollection<T> : IEnumerable<T>
	{
	}

	/// <summary>
	/// The navigator's loaded extensions as the card host offers them.
	/// </summary>
	public interface INavExtensionManager
	{
		INavExtensionCollection<INavPickerExtension> PickerExtensions { get; }

		/// <summary>
		/// The picker the user chose as default, or null for the standard account picker.
		/// </summary>
		INavPickerExtension GetDefaultPicker();
	}
}
