/*
 * Declares ICardHost7, a second dual COM interface for the card host with its own IID. It repeats
 * every ICardHost6 member in the same order, with identical signatures, defaults and DispIds, and
 * then appends a Navigator property. COM interop does not carry vtable slots over from another
 * managed interface, so the full list has to be redeclared for each slot to sit where the native
 * interface expects it. Editing the member list in only one of the two files would make the shared
 * slots disagree. Code holding an ICardHost7 can make every call ICardHost6 offers, plus
 * Navigator.
 */
using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Interop
{
	internal static partial class NativeMethods
	{
		#region ICardHost7

		/// <summary>
		/// The cast succeeds only when the host object answers QueryInterface for this Guid. That
		/// makes the cast a test for whether the host offers Navigator.
		/// </summary>
		[ComImport, Guid("9EF156FC-9341-4FA4-831D-1B6EA65A7F8B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost7
		{
			/// <summary>
			/// The vtable begins with the IUnknown and IDispatch methods, which the runtime
			/// supplies. Slot order starts here, and each read-only BSTR property takes one getter
			/// slot.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.FolderCardID)]
			string FolderCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			[DispId((int)ICardHostDispatchIDs.SearchCardID)]
			string SearchCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			[DispId((int)ICardHostDispatchIDs.ViewCardID)]
			string ViewCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			[DispId((int)ICardHostDispatchIDs.ShowCard)]
			void ShowCard([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, DefaultParameterValue((int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams, [In, MarshalAs(UnmanagedType.Struct), Optional] object hostParams);

			[DispId((int)ICardHostDispatchIDs.ShowNewCard)]
			void ShowNewCard([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string folderId, [In, DefaultParameterValue((int)ActivateFlags.Modal | (int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams, [In, MarshalAs(UnmanagedType.Struct), Optional] object hostParams);

			/// <summary>
			/// The returned VARIANT_BOOL arrives as a C# bool; unlike ShowCard, there is no
			/// hostParams argument.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowCardModal)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, DefaultParameterValue((int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams);

			/// <summary>
			/// activateParams is In and Out by reference, so a literal cannot be passed, and the
			/// host may replace the VARIANT the caller sees afterwards.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.SelectFromCard)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string caption, [In, Out, MarshalAs(UnmanagedType.Struct), Optional] ref object activateParams);

			[DispId((int)ICardHostDispatchIDs.SelectCard)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object SelectCard([In, MarshalAs(UnmanagedType.BStr)] string caption, [In, MarshalAs(UnmanagedType.BStr)] string filter = "", [In, MarshalAs(UnmanagedType.VariantBool)] bool multiSelect = false);

			[DispId((int)ICardHostDispatchIDs.SelectFolder)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string SelectFolder([In, MarshalAs(UnmanagedType.BStr)] string caption, [In] int allowedTypes = (int)AllowedFolderType.CardFolderTypeDefault, [In, MarshalAs(UnmanagedType.BStr)] string currentFolderID = "");

			[DispId((int)ICardHostDispatchIDs.GetShortcutUrl)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetShortcutUrl([In, MarshalAs(UnmanagedType.BStr)] string folderId, [In, MarshalAs(UnmanagedType.BStr)] string viewID, [In, MarshalAs(UnmanagedType.BStr)] string shortcutID);

			[DispId((int)ICardHostDispatchIDs.GetCardUrl)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetCardUrl([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);

			/// <summary>
			/// Refresh() sends full as VARIANT_BOOL false (0), while Refresh(true) sends -1.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.Refresh)]
			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full = false);

			/// <summary>
			/// There is no MarshalAs here, so the 32-bit COM long maps straight to int.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.CardCount)]
			int CardCount { get; }

			[DispId((int)ICardHostDispatchIDs.ShowMessage)]
			int ShowMessage([In, MarshalAs(UnmanagedType.BStr)] string caption, [In, MarshalAs(UnmanagedType.BStr)] string text, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string details, [In, DefaultParameterValue((int)MessageType.Info), Optional] int messageType, [In, DefaultParameterValue((int)MessageButtons.Ok), Optional] int buttons, [In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			[DispId((int)ICardHostDispatchIDs.Close)]
			void Close([Optional, MarshalAs(UnmanagedType.Struct), In] object reserved);

			/// <summary>
			/// showSubfolders defaults to true, so ActivateFolder(id) sends VARIANT_BOOL -1.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ActivateFolder)]
			void ActivateFolder([In, MarshalAs(UnmanagedType.BStr)] string folderId, [In, MarshalAs(UnmanagedType.VariantBool)] bool showSubfolders = true);

			[DispId((int)ICardHostDispatchIDs.ShowUI)]
			void ShowUI([In, MarshalAs(UnmanagedType.VariantBool)] bool show = true);

			[DispId((int)ICardHostDispatchIDs.ObjectPicker)]
			object ObjectPicker { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

			/// <summary>
			/// SelectCardEx and SelectFolderEx take all their options in a single selectParams
			/// VARIANT rather than separate arguments. SelectCardEx returns a VARIANT, and
			/// SelectFolderEx returns a BSTR.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.SelectCardEx)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object SelectCardEx([In, MarshalAs(UnmanagedType.BStr)] string caption, [MarshalAs(UnmanagedType.Struct), In, Optional] object selectParams);

			[DispId((int)ICardHostDispatchIDs.SelectFolderEx)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string SelectFolderEx([In, MarshalAs(UnmanagedType.BStr)] string caption, [MarshalAs(UnmanagedType.Struct), In, Optional] object selectParams);

			/// <summary>
			/// dialogClsid and dialogLicense default to "", and dialogParams travels as a VARIANT;
			/// the int result is passed back unchanged.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowSystemDialog)]
			int ShowSystemDialog([In] int dialogType, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string dialogClsid, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string dialogLicense, [In, MarshalAs(UnmanagedType.Struct), Optional] object dialogParams);

			/// <summary>
			/// secureObject crosses as a raw pointer, and hWnd here is a plain int rather than the
			/// VARIANT that ShowMessage uses.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.EditSecurity)]
			void EditSecurity([In]IntPtr secureObject, [In]int hWnd, [In]int editSecurityFlags);

			/// <summary>
			/// Navigator is the only member not in ICardHost6 and must stay last, so that every
			/// earlier slot keeps its ICardHost6 position. Like ObjectPicker, it comes back as a
			/// bare IUnknown wrapper.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.Navigator)]
			object Navigator { [return: MarshalAs(UnmanagedType.IUnknown)] get; }
		}

		#endregion // ICardHost7
	}
}
