using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// The tree of paths that a navigation tool strip walks: its root, the children of a path,
	/// their images, and the text form of a path.
	/// </summary>
	public interface INavigationPathProvider
	{
		NavigationPath RootPath { get; }

		string PathSeparator { get; }

		ICollection<NavigationPath> GetChildren(NavigationPath path);

		Image GetImage(NavigationPath path);

		/// <summary>
		/// The path a text names, or null when it names none.
		/// </summary>
		NavigationPath ParsePath(string path);
	}

	/// <summary>
	/// An editor of an extension's settings, hosted by <see cref="ExtensionPropertiesContainer"/>.
	/// </summary>
	public interface IExtensionPropertiesControl
	{
		void Initialize(string settings);

		string Settings { get; }

		/// <summary>
		/// Returns false when the settings cannot be saved as they stand.
		/// </summary>
		bool Save();

		event EventHandler OnPropertiesChanged;
	}

	/// <summary>
	/// What an <see cref="HtmlBrowser"/> shows.
	/// </summary>
	public enum HtmlBrowserContentType
	{
		CardDataXml,
		CustomHtml,
		CustomUrl,
	}

	/// <summary>
	/// The places a directory entry may be picked from.
	/// </summary>
	[Flags]
	public enum SelectDirectoryEntryScopes
	{
		None = 0,
		TargetComputer = 0x01,
		JoinedDomain = 0x02,
		EnterpriseDomain = 0x04,
		GlobalCatalog = 0x08,
		ExternalDomain = 0x10,
		Workgroup = 0x20,
		All = TargetComputer | JoinedDomain | EnterpriseDomain | GlobalCatalog | ExternalDomain | Workgroup,
	}

	/// <summary>
	/// The kinds of directory entry that may be picked.
	/// </summary>
	[Flags]
	public enum SelectDirectoryEntryTypes
	{
		None = 0,
		Users = 0x001,
		Computers = 0x002,
		Contacts = 0x004,
		BuiltinGroups = 0x008,
		WellKnownPrincipals = 0x010,
		LocalSecurityGroups = 0x020,
		GlobalSecurityGroups = 0x040,
		UniversalSecurityGroups = 0x080,
		LocalDistributionGroups = 0x100,
		GlobalDistributionGroups = 0x200,
		UniversalDistributionGroups = 0x400,
		All = 0x7FF,
	}
}
