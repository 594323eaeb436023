using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CalleFen.Platform.Interop
{
	internal static partial class NativeMethods
	{
		#region Dispatch identifiers

		/// <summary>
		/// The DispIds of the card host's dual interfaces, numbered in the members' slot order; a
		/// later host interface only appends members.
		/// </summary>
		public enum ICardHostDispatchIDs
		{
			FolderCardID = 1,
			SearchCardID,
			ViewCardID,
			ShowCard,
			ShowNewCard,
			ShowCardModal,
			SelectFromCard,
			SelectCard,
			SelectFolder,
			GetShortcutUrl,
			GetCardUrl,
			Refresh,
			CardCount,
			ShowMessage,
			Close,
			ActivateFolder,
			ShowUI,
			ObjectPicker,
			SelectCardEx,
			SelectFolderEx,
			ShowSystemDialog,
			EditSecurity,
			Navigator,
		}

		/// <summary>
		/// The DispIds of ICardLibraryInfo and ICardLibraryInfo2, in their slot order.
		/// </summary>
		public enum ICardLibraryInfoDispatchIDs
		{
			Icon = 1,
			GetCardTypeIcon,
			GetCardTypeDefinition,
			Version,
			BuildVersion,
		}

		#endregion

		#region Native enumerations

		/// <summary>
		/// The activation flags as the native host packs them into one int: the activate mode in the
		/// low byte (1 is edit, the active card), bit 0x2 of that byte is the card mode (the managed
		/// side's ShowSplash), and the managed flags shifted up by eight bits (ModalWindow is 0x100).
		/// </summary>
		[Flags]
		public enum ActivateFlags
		{
			Active = 0x0001,
			CardMode = 0x0002,
			Modal = 0x0100,
		}

		/// <summary>
		/// The host's message icon codes (the managed MessageType has the same values).
		/// </summary>
		public enum MessageType
		{
			Info = 0x4,
		}

		/// <summary>
		/// The host's message button codes (the managed MessageButtons has the same values).
		/// </summary>
		public enum MessageButtons
		{
			Ok = 0x0,
		}

		/// <summary>
		/// The folder types the host's folder picker may offer; by default every type.
		/// </summary>
		public enum AllowedFolderType
		{
			CardFolderTypeDefault = int.MaxValue,
		}

		/// <summary>
		/// How a system dialog ends.
		/// </summary>
		public enum SystemDialogResult
		{
			SD_CANCEL = 0,
			SD_OK = 1,
		}

		#endregion

		#region Card, property page and system dialog interfaces

		[ComImport, Guid("6C418315-4660-4EF7-B9E6-EB6B9B2AB1C3"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICard
		{
			string ID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			void Refresh();
		}

		[ComImport, Guid("B4B98862-74BA-4865-BF11-19098CAFD0AB"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface IPropertyPageUI
		{
			void Init([In] IntPtr pageFrame, [In, MarshalAs(UnmanagedType.Struct)] object activateParams);

			void Close();

			void Apply();

			void Activated();

			void Deactivated();
		}

		[ComImport, Guid("825D09A9-163B-4762-9B04-0C9E659E7165"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface IPropertyPageUI2
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool FilterMessage([In, Out] ref Message lpMsg);

			void Idle();
		}

		[ComImport, Guid("F6065003-D00F-4764-8019-CDF75ED57C53"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface IPropertyPageFrame
		{
			/// <summary>
			/// The native session object, handed on as a raw pointer.
			/// </summary>
			IntPtr Session { get; }

			object Host { [return: MarshalAs(UnmanagedType.Interface)] get; }

			int hWnd { get; }
		}

		[ComImport, Guid("C9D43FC4-7E0D-4ECC-81B0-C2D683068C56"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ISystemDialogUI
		{
			void Init([In] IntPtr frame, [In, MarshalAs(UnmanagedType.Struct)] object parameters);

			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool BeforeClose();

			void Close();
		}

		[ComImport, Guid("57BD249D-8D78-4115-AF1D-2934F6E4D936"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ISystemDialogUI2
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool FilterMessage([In, Out] ref Message lpMsg);

			void Idle();
		}

		[ComImport, Guid("15644914-1C60-4FA3-A34B-D4DCF9A24D1B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ISystemDialogFrame
		{
			/// <summary>
			/// The native session object, handed on as a raw pointer.
			/// </summary>
			IntPtr Session { get; }

			object Host { [return: MarshalAs(UnmanagedType.Interface)] get; }

			string Caption { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

			object Icon { [return: MarshalAs(UnmanagedType.Struct)] get; [param: MarshalAs(UnmanagedType.Struct)] set; }

			void Close([In] SystemDialogResult result);

			int hWnd { get; }

			void GetWindowSize([In, Out] ref int width, [In, Out] ref int height, [In, Out] ref int minWidth, [In, Out] ref int minHeight, [In, Out, MarshalAs(UnmanagedType.VariantBool)] ref bool canResize);

			void SetWindowSize([In] int width, [In] int height, [In] int minWidth, [In] int minHeight, [In, MarshalAs(UnmanagedType.VariantBool)] bool canResize);

			void Commit([In] int status);
		}

		/// <summary>
		/// The OLE service provider that the host's objects expose.
		/// </summary>
		[ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IServiceProvider
		{
			[PreserveSig]
			int QueryService([In] ref Guid guidService, [In] ref Guid riid, out IntPtr ppvObject);
		}

		#endregion
	}
}
