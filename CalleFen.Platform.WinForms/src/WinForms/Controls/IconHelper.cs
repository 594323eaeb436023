/*
 * Loads icons from .ico files, from icon resources inside executable modules, and from the shell's
 * default icon for a file extension. Resource loading maps the module as a data file and finds an
 * icon group by position or by ID. It then rebuilds a complete .ico image in memory from the group
 * directory and its separate images, and hands that stream to Icon. For other extensions
 * LoadAssociatedIcon asks the shell for a "file,index" location and feeds it back through
 * LoadIcon.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.WinForms.Controls
{
	public static class IconHelper
	{
		private const int LoadLibraryAsDataFile = 2;

		public static Icon LoadIcon(string fileName)
		{
			return LoadIcon(fileName, 0, 0);
		}

		public static Icon LoadIcon(string fileName, Size size)
		{
			return LoadIcon(fileName, size.Width, size.Height);
		}

		/// <summary>
		/// Width and height of 0 are passed unchanged to Icon; any extension other than .ico is
		/// treated as a module holding icon resources.
		/// </summary>
		public static Icon LoadIcon(string fileName, int width, int height)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			if (Path.GetExtension(fileName).Equals(".ico", StringComparison.OrdinalIgnoreCase))
				return new Icon(fileName, width, height);
			else
				return IconHelper.LoadIconResource(fileName, width, height);
		}

		public static Icon LoadAssociatedIcon(string fileName)
		{
			return LoadAssociatedIcon(fileName, 0, 0);
		}

		public static Icon LoadAssociatedIcon(string fileName, Size size)
		{
			return LoadAssociatedIcon(fileName, size.Width, size.Height);
		}

		public static Icon LoadAssociatedIcon(string fileName, int width, int height)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			// GetDefaultIcon receives the extension itself, such as ".txt", and returns a location
			// string that LoadIcon parses again.
			string extension = Path.GetExtension(fileName);
			if (extension.Equals(".ico", StringComparison.OrdinalIgnoreCase))
				return new Icon(fileName, width, height);
			else if (extension.Equals(".exe", StringComparison.OrdinalIgnoreCase))
				return LoadIconResource(fileName, width, height);
			else
				return LoadIcon(GetDefaultIcon(extension), width, height);
		}

		public static Icon LoadIconResource(string fileName)
		{
			return LoadIconResource(fileName, 0, 0);
		}

		public static Icon LoadIconResource(string fileName, Size size)
		{
			return LoadIconResource(fileName, size.Width, size.Height);
		}

		public static Icon LoadIconResource(string fileName, int width, int height)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			int iconIndex;
			// A location such as "shell32.dll,-3" splits into the file and index -3; without a
			// comma the index is 0, the first group.
			fileName = ParseIconLocation(fileName, out iconIndex);
			fileName = Environment.ExpandEnvironmentVariables(fileName);
			// Bare file names are left to the loader's own search; anything with a directory part
			// is made absolute first.
			if (Path.GetFileName(fileName) != fileName)
				fileName = Path.GetFullPath(fileName);

			IntPtr hModule = NativeMethods.LoadLibraryEx(fileName, IntPtr.Zero, LoadLibraryAsDataFile);
			if (hModule == IntPtr.Zero)
				throw Error.LastWin32Error();

			try
			{
				// Load the group resource
				IntPtr resourceId;
				// A non-negative index counts icon groups in enumeration order; a negative one is
				// the resource ID negated, so -3 means ID 3.
				if (iconIndex >= 0)
					resourceId = ResourceFinder.FindResource(hModule, iconIndex, NativeMethods.RT_GROUP_ICON);
				else
					resourceId = NativeMethods.MakeIntResource(-iconIndex);

				IntPtr pIconDir = LoadResource(hModule, resourceId, NativeMethods.RT_GROUP_ICON);
				IntPtr pIconDirEntry = NativeMethods.IntPtrAdd(pIconDir, NativeMethods.ICONDIR.Size);

				// Get total length
				NativeMethods.ICONDIR iconDir = new NativeMethods.ICONDIR();
				Marshal.PtrToStructure(pIconDir, iconDir);

				NativeMethods.GICONDIRENTRY[] iconDirEntries = new NativeMethods.GICONDIRENTRY[iconDir.idCount];

				// The rebuilt file starts with the header and one directory entry per image, and
				// the image bytes follow, so dwBytesInRes begins as the offset of the first image.
				int dwBytesInMem = NativeMethods.ICONDIR.Size + NativeMethods.ICONDIRENTRY.Size * iconDir.idCount;
				int dwBytesInRes = dwBytesInMem;

				for (int i = 0; i < iconDir.idCount; ++i)
				{
					iconDirEntries[i] = new NativeMethods.GICONDIRENTRY();
					Marshal.PtrToStructure(pIconDirEntry, iconDirEntries[i]);
					dwBytesInMem += iconDirEntries[i].dwBytesInRes;
					pIconDirEntry = NativeMethods.IntPtrAdd(pIconDirEntry, NativeMethods.GICONDIRENTRY.Size);
				}

				MemoryStream iconStream = new MemoryStream(dwBytesInMem);

				using (var iconWriter = new BinaryWriter(iconStream))
				{
					iconWriter.Write(iconDir.idReserved);
					iconWriter.Write(iconDir.idType);
					iconWriter.Write(iconDir.idCount);

					for (int j = 0; j < iconDir.idCount; ++j)
					{
						iconWriter.Write(iconDirEntries[j].bWidth);
						iconWriter.Write(iconDirEntries[j].bHeight);
						iconWriter.Write(iconDirEntries[j].bColorCount);
						iconWriter.Write(iconDirEntries[j].bReserved);
						iconWriter.Write(iconDirEntries[j].wPlanes);
						iconWriter.Write(iconDirEntries[j].wBitCount);
						iconWriter.Write(iconDirEntries[j].dwBytesInRes);
						// This writes the file offset in place of the group entry's resource ID.
						// With two images, the first starts right after the header and both
						// entries, and the second starts after that plus the first image's byte
						// count.
						iconWriter.Write(dwBytesInRes);
						dwBytesInRes += iconDirEntries[j].dwBytesInRes;
					}

					for (int j = 0; j < iconDir.idCount; ++j)
					{
						// Each image is a separate RT_ICON resource named by its group entry's ID,
						// written in directory order so the offsets match.
						IntPtr pIconImage = LoadResource(hModule, NativeMethods.MakeIntResource(iconDirEntries[j].nID), NativeMethods.RT_ICON);
						byte[] iconImage = new byte[iconDirEntries[j].dwBytesInRes];
						Marshal.Copy(pIconImage, iconImage, 0, iconDirEntries[j].dwBytesInRes);

						iconWriter.Write(iconImage);
					}

					iconWriter.Flush();
					iconStream.Position = 0;

					return new Icon(iconStream, width, height);
				}
			}
			finally
			{
				// The icon is built from the in-memory copy before the module is unmapped here.
				NativeMethods.FreeLibrary(hModule);
			}
		}

		private static string ParseIconLocation(string iconPath, out int iconIndex)
		{
			int index = iconPath.IndexOf(',');
			if (index < 0)
			{
				iconIndex = 0;
				return iconPath;
			}
			else
			{
				// Text after the comma must be an integer, else int.Parse throws.
				iconIndex = int.Parse(iconPath.Substring(index + 1), CultureInfo.InvariantCulture);
				return iconPath.Substring(0, index);
			}
		}

		private static IntPtr LoadResource(IntPtr hModule, IntPtr resId, IntPtr resType)
		{
			// Each step reports failure through the last Win32 error; the returned pointer lies in
			// the mapped module and is usable only until FreeLibrary.
			IntPtr pResInfo = NativeMethods.FindResource(hModule, resId, resType);
			if (pResInfo == IntPtr.Zero)
				throw Error.LastWin32Error();

			IntPtr pResData = NativeMethods.LoadResource(hModule, pResInfo);
			if (pResData == IntPtr.Zero)
				throw Error.LastWin32Error();

			IntPtr res = NativeMethods.LockResource(pResData);
			if (res == IntPtr.Zero)
				throw Error.LastWin32Error();

			return res;
		}

		private static string GetDefaultIcon(string fileName)
		{
			Guid clsidQueryAssociations = NativeMethods.CLSID_QueryAssociations;
			Guid queryAssociationsGuid = typeof(NativeMethods.IQueryAssociations).GUID;
			object result;
			Marshal.ThrowExceptionForHR(NativeMethods.AssocCreate(clsidQueryAssociations, ref queryAssociationsGuid, out result));

			NativeMethods.IQueryAssociations queryAssoc = (NativeMethods.IQueryAssociations)result;
			queryAssoc.Init(0, fileName, IntPtr.Zero, IntPtr.Zero);

			int strLength = 0;
			// The first call passes no buffer and only reports the needed length in characters;
			// the second fills a buffer of that size.
			queryAssoc.GetString(0, NativeMethods.ASSOCSTR_DEFAULTICON, IntPtr.Zero, null, ref strLength);
			StringBuilder str = new StringBuilder(strLength);
			queryAssoc.GetString(0, NativeMethods.ASSOCSTR_DEFAULTICON, IntPtr.Zero, str, ref strLength);

			return str.ToString();
		}

		/// <summary>
		/// Turns a zero-based position into a resource ID by counting down through
		/// EnumResourceNames; past the last group, resId stays IntPtr.Zero.
		/// </summary>
		private sealed class ResourceFinder
		{
			private int resIndex;
			private IntPtr resId;

			private ResourceFinder(int resIndex)
			{
				this.resIndex = resIndex;
			}

			public static IntPtr FindResource(IntPtr hModule, int resIndex, IntPtr resType)
			{
				ResourceFinder finder = new ResourceFinder(resIndex);

				NativeMethods.EnumResourceNames(hModule, resType, finder.EnumResNameProc, IntPtr.Zero);

				return finder.resId;
			}

			private bool EnumResNameProc(IntPtr hModule, IntPtr resType, IntPtr resId, IntPtr lParam)
			{
				if (resIndex == 0)
				{
					this.resId = resId;
					// Returning false stops the enumeration at the wanted resource.
					return false;
				}
				resIndex--;
				return true;
			}
		}
	}
}
