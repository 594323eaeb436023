/*
 * Declares ICardHost6, a managed view of a dual COM interface for driving a card host: opening
 * cards, picking cards or folders, building URLs, showing messages and dialogs, and refreshing or
 * closing the host. Because the interface is ComImport and dual, managed calls go through vtable
 * slots in the order the members are declared here. The DispId values, all taken from
 * ICardHostDispatchIDs, serve late-bound IDispatch callers. The MarshalAs attributes fix the wire
 * types: strings as BSTR, bools as VARIANT_BOOL and object parameters as VARIANTs.
 */
using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Interop
{
	internal static partial class NativeMethods
	{
		#region ICardHost6

		/// <summary>
		/// A cast of a host object to this interface succeeds only if the object answers
		/// QueryInterface for this Guid. Members must not be reordered, inserted or removed, since
		/// each one's position is its vtable slot.
		/// </summary>
		[ComImport, Guid("14D615EC-7426-48E4-9571-35CF51C2C51B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost6
		{
			[DispId((int)ICardHostDispatchIDs.FolderCardID)]
			string FolderCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			[DispId((int)ICardHostDispatchIDs.SearchCardID)]
			string SearchCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			[DispId((int)ICardHostDispatchIDs.ViewCardID)]
			string ViewCardID { [return: MarshalAs(UnmanagedType.BStr)] get; }

			/// <summary>
			/// Omitted arguments come from DefaultParameterValue: ShowCard(id) sends modeID "" and
			/// activateFlags (int)ActivateFlags.Active, with activateParams and hostParams going as
			/// VARIANTs.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowCard)]
			void ShowCard([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, DefaultParameterValue((int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams, [In, MarshalAs(UnmanagedType.Struct), Optional] object hostParams);

			/// <summary>
			/// Unlike ShowCard, the default flags combine Modal and Active, so ShowNewCard(id)
			/// opens modally unless the caller passes its own activateFlags; folderId defaults to
			/// "".
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowNewCard)]
			void ShowNewCard([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string folderId, [In, DefaultParameterValue((int)ActivateFlags.Modal | (int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams, [In, MarshalAs(UnmanagedType.Struct), Optional] object hostParams);

			/// <summary>
			/// Unlike ShowCard, this takes no hostParams, and the host's VARIANT_BOOL result
			/// arrives as a C# bool.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowCardModal)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal([In, MarshalAs(UnmanagedType.BStr)] string objectID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string modeID, [In, DefaultParameterValue((int)ActivateFlags.Active), Optional] int activateFlags, [In, MarshalAs(UnmanagedType.Struct), Optional] object activateParams);

			/// <summary>
			/// activateParams is passed by reference in both directions, so the caller must supply
			/// a variable and can read back whatever VARIANT the host writes into it.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.SelectFromCard)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string caption, [In, Out, MarshalAs(UnmanagedType.Struct), Optional] ref object activateParams);

			/// <summary>
			/// The C# defaults also compile to optional parameters, so SelectCard("Pick") sends
			/// filter "" and multiSelect false.
			/// </summary>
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

			[DispId((int)ICardHostDispatchIDs.Refresh)]
			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full = false);

			[DispId((int)ICardHostDispatchIDs.CardCount)]
			int CardCount { get; }

			/// <summary>
			/// details defaults to "", messageType to Info and buttons to Ok, and hWnd travels as a
			/// VARIANT; the host's int result is returned unchanged.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ShowMessage)]
			int ShowMessage([In, MarshalAs(UnmanagedType.BStr)] string caption, [In, MarshalAs(UnmanagedType.BStr)] string text, [In, DefaultParameterValue(""), Optional, MarshalAs(UnmanagedType.BStr)] string details, [In, DefaultParameterValue((int)MessageType.Info), Optional] int messageType, [In, DefaultParameterValue((int)MessageButtons.Ok), Optional] int buttons, [In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			[DispId((int)ICardHostDispatchIDs.Close)]
			void Close([Optional, MarshalAs(UnmanagedType.Struct), In] object reserved);

			[DispId((int)ICardHostDispatchIDs.ActivateFolder)]
			void ActivateFolder([In, MarshalAs(UnmanagedType.BStr)] string folderId, [In, MarshalAs(UnmanagedType.VariantBool)] bool showSubfolders = true);

			[DispId((int)ICardHostDispatchIDs.ShowUI)]
			void ShowUI([In, MarshalAs(UnmanagedType.VariantBool)] bool show = true);

			/// <summary>
			/// The object is returned as a bare IUnknown wrapper and must be cast to a concrete
			/// interface before use.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.ObjectPicker)]
			object ObjectPicker { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

			[DispId((int)ICardHostDispatchIDs.SelectCardEx)]
			[return: MarshalAs(UnmanagedType.Struct)]
			object SelectCardEx([In, MarshalAs(UnmanagedType.BStr)] string caption, [MarshalAs(UnmanagedType.Struct), In, Optional] object selectParams);

			[DispId((int)ICardHostDispatchIDs.SelectFolderEx)]
			[return: MarshalAs(UnmanagedType.BStr)]
			string SelectFolderEx([In, MarshalAs(UnmanagedType.BStr)] string caption, [MarshalAs(UnmanagedType.Struct), In, Optional] object selectParams);

			[DispId((int)ICardHostDispatchIDs.ShowSystemDialog)]
			int ShowSystemDialog([In] int dialogType, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string dialogClsid, [In, MarshalAs(UnmanagedType.BStr), DefaultParameterValue(""), Optional] string dialogLicense, [In, MarshalAs(UnmanagedType.Struct), Optional] object dialogParams);

			/// <summary>
			/// secureObject is an IntPtr, so the runtime neither marshals nor reference-counts it,
			/// and whatever it points at must stay alive until the call returns.
			/// </summary>
			[DispId((int)ICardHostDispatchIDs.EditSecurity)]
			void EditSecurity([In]IntPtr secureObject, [In]int hWnd, [In]int editSecurityFlags);
		}

		#endregion // ICardHost6
	}
}
