using System;
using System.Runtime.InteropServices;

// The library id of this assembly's log messages: log item details name it, and the log service finds
// the assembly's resources by it (ILogService.AddMessageAssembly reads this attribute).
[assembly: Guid("DE9C2809-3207-42EF-BC32-B9AB2D1B5608")]

namespace CalleFen.BackOffice.Localization
{
	internal static class LocalizationManager
	{
		private static readonly Guid LibraryId =
			new Guid(((GuidAttribute)Attribute.GetCustomAttribute(typeof(LocalizationManager).Assembly, typeof(GuidAttribute))).Value);

		/// <summary>The id under which the log details of this library are written and described.</summary>
		public static Guid GetLibraryId()
		{
			return LibraryId;
		}
	}
}
