/*
 * Declares COM interfaces for card type libraries. ICardSubType describes one card type,
 * ICardInitialize hands a session and card data over as raw pointers, and ICardLibraryInfo and
 * ICardLibraryInfo2 report a library's icon, per-type icons, definitions and version numbers. All
 * of them are ComImport dual interfaces, so declaration order fixes each member's vtable slot.
 */
using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Interop
{
	internal static partial class NativeMethods
	{
		#region ICardSubType

		/// <summary>
		/// There are no DispId attributes here, so the order of properties and accessors is all
		/// that places members. Each get and set takes its own slot, getter first.
		/// </summary>
		[ComImport, Guid("404D60D0-42D6-4661-A78E-21B56DC04CF1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardSubType
		{
			// Type's ID
			string ID
			{
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
			}

			// Type's alias
			string Alias
			{
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
				[param: MarshalAs(UnmanagedType.BStr)]
				set;
			}

			// Type's name
			string Name
			{
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
				[param: MarshalAs(UnmanagedType.BStr)]
				set;
			}

			// Type's icon
			object Icon
			{
				// Icon travels as a VARIANT in both directions.
				[return: MarshalAs(UnmanagedType.Struct)]
				get;
				[param: MarshalAs(UnmanagedType.Struct)]
				set;
			}

			// Flags
			int Flags
			{
				get;
				set;
			}

			// SubTypes list
			object SubTypes
			{
				// SubTypes comes back as an interface pointer typed only as object, so callers
				// must cast it.
				[return: MarshalAs(UnmanagedType.Interface)]
				get;
			}

			// Get icon handle
			int GetIconHandle([In]int size, [In]int colorDepth);
		}

		#endregion // ICardSubType

		#region ICardInitialize

		/// <summary>
		/// Both Init arguments are IntPtr, so the runtime passes them without marshalling or
		/// reference counting.
		/// </summary>
		[ComImport, Guid("090A8D6F-E4A5-4C79-9952-67077DC4E6B8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardInitialize
		{
			// Init method
			void Init([In] IntPtr session, [In] IntPtr cardData);
		}

		#endregion // ICardInitialize

		#region ICardLibraryInfo

		[ComImport, Guid("126CCE04-EB57-45AE-A810-FF4602D582FD"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardLibraryInfo
		{
			[DispId((int)ICardLibraryInfoDispatchIDs.Icon)]
			object Icon { [return: MarshalAs(UnmanagedType.Struct)] get; }

			[DispId((int)ICardLibraryInfoDispatchIDs.GetCardTypeIcon)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object GetCardTypeIcon([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);

			[DispId((int)ICardLibraryInfoDispatchIDs.GetCardTypeDefinition)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetCardTypeDefinition([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);

			[DispId((int)ICardLibraryInfoDispatchIDs.Version)]
			int Version { get; }
		}

		/// <summary>
		/// ICardLibraryInfo2 redeclares ICardLibraryInfo's four members in the same order with the
		/// same DispIds, then adds BuildVersion last.
		/// </summary>
		[ComImport, Guid("57AFE35A-4143-4C3B-BE58-C4A85568F634"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardLibraryInfo2
		{
			[DispId((int)ICardLibraryInfoDispatchIDs.Icon)]
			object Icon { [return: MarshalAs(UnmanagedType.Struct)] get; }

			[DispId((int)ICardLibraryInfoDispatchIDs.GetCardTypeIcon)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object GetCardTypeIcon([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);

			[DispId((int)ICardLibraryInfoDispatchIDs.GetCardTypeDefinition)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetCardTypeDefinition([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);

			[DispId((int)ICardLibraryInfoDispatchIDs.Version)]
			int Version { get; }

			[DispId((int)ICardLibraryInfoDispatchIDs.BuildVersion)]
			int BuildVersion { get; }
		}

		#endregion // ICardLibraryInfo
	}
}
