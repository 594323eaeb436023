/*
 * Declares managed views of COM interfaces, plus two class identifiers, so .NET code can call
 * native objects through them and native code can call .NET objects that implement them; there are
 * no method bodies, only signatures and marshaling rules. The interfaces cover card UI and its
 * frame, a card host in four growing versions, collections that are enumerable through
 * IEnumVARIANT, dialog and property page UI with their frames, and a set of extension interfaces.
 * A COM pointer reaches managed code typed as object and is turned into one of these interfaces by
 * a cast, which runs QueryInterface with the type's Guid. Because every interface is dual and not
 * marked PreserveSig, the order of members fixes the vtable layout, and a failing HRESULT becomes
 * a managed exception.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;

namespace CalleFen.Platform.WinForms
{
	/// <summary>
	/// Holds only nested declarations and readonly fields, so it has no state to set up and no
	/// instance to create.
	/// </summary>
	internal static class DvInterop
	{
		/// <summary>
		/// Class identifier of a COM class; the Guid is built once during type initialization, and
		/// being readonly rather than const it can't be used as an attribute argument.
		/// </summary>
		public static readonly Guid CLSID_NavigatorControl = new Guid("50A88059-2430-4162-BE21-0D21F8883C08");
		/// <summary>
		/// A second class identifier, kept beside the first so both are read from the same place.
		/// </summary>
		public static readonly Guid CLSID_ParameterCollection = new Guid("B528127C-82F9-4324-B9F1-93634871F3BB");

		/// <summary>
		/// Members keep declaration order because a dual interface's vtable starts after the seven
		/// IUnknown and IDispatch slots: Load is slot 7, Unload slot 8, QueryActivate slot 9 and so
		/// on, and moving any member shifts every slot after it.
		/// </summary>
		[ComImport,
        Guid("D2567AFF-377E-417d-B9EA-8925420F69F2"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardUI
		{
			/// <summary>
			/// The frame arrives typed as object, so the implementer must cast it to a frame
			/// interface declared here; the cast runs QueryInterface and throws
			/// InvalidCastException if the object lacks that IID.
			/// </summary>
			void Load([In, MarshalAs(UnmanagedType.Interface)] object cardFrame);
			void Unload();
			/// <summary>
			/// The int result is the COM [out, retval] value and not the HRESULT; a failing HRESULT
			/// is thrown as an exception before any value comes back.
			/// </summary>
			int QueryActivate([In, MarshalAs(UnmanagedType.Interface)] object cardHost,  
							  [In] int activateFlags,
							  [In, MarshalAs(UnmanagedType.BStr)] string modeID,
							  [In, MarshalAs(UnmanagedType.BStr)] string shortcutID,
							  [In, MarshalAs(UnmanagedType.BStr)] string folderId,
							  [In, MarshalAs(UnmanagedType.Struct)] object activateParams);
               /// <summary>
               /// Takes the same flags and identifiers as QueryActivate but no host argument;
               /// activateParams travels as a VARIANT, so any automation-compatible value or null
               /// may be passed.
               /// </summary>
               void Activate([In] int activateFlags,
							  [In, MarshalAs(UnmanagedType.BStr)] string modeID,
							  [In, MarshalAs(UnmanagedType.BStr)] string shortcutID,
							  [In, MarshalAs(UnmanagedType.BStr)] string folderId,
							  [In, MarshalAs(UnmanagedType.Struct)] object activateParams);
			/// <summary>
			/// Returns the retval int, not the HRESULT, so the caller reads its meaning from this
			/// value.
			/// </summary>
			int  QueryClose();
			void Close();
			/// <summary>
			/// Each size argument is ref, so the caller must initialise it before the call, and the
			/// callee may leave it as it is or overwrite it; canResize marshals as VARIANT_BOOL,
			/// true as -1 and false as 0.
			/// </summary>
			void GetWindowSize( [In] int activateFlags,
								[ In, Out] ref int width,
								[ In, Out] ref int height,
								[ In, Out] ref int minWidth,
								[ In, Out] ref int minHeight,
								[ In, Out, MarshalAs(UnmanagedType.VariantBool)] ref bool canResize);
		}

		/// <summary>
		/// Has its own IID, separate from ICardUI, so an object offers it only if a cast to
		/// ICardUI2 succeeds; it doesn't extend ICardUI's vtable.
		/// </summary>
		[ComImport,
		Guid("D2567AFF-377D-417D-B9EA-8925420F69F2"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardUI2
		{
			/// <summary>
			/// The message is passed by reference, so changes the callee makes to its fields are
			/// visible to the caller after the call; the bool result crosses as a 16-bit
			/// VARIANT_BOOL.
			/// </summary>
			[return:MarshalAs(UnmanagedType.VariantBool)]
			bool FilterMessage( [In,Out]ref Message lpMsg);
			/// <summary>
			/// Has no arguments or result; any failing HRESULT it returns surfaces as an exception
			/// in the caller.
			/// </summary>
			void Idle();
		}

        
		/// <summary>
		/// Declares only a read-only ID and a Refresh with no arguments, unlike the host's Refresh,
		/// which takes a flag.
		/// </summary>
		[ComImport,
		Guid("6C418315-4660-4EF7-B9E6-EB6B9B2AB1C3"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICard
		{
			/// <summary>
			/// Getter only; the BSTR returned by COM is copied into a managed string and the native
			/// BSTR is freed by the marshaler.
			/// </summary>
			string ID	{ [return : MarshalAs(UnmanagedType.BStr)]get; }
			void Refresh();
		}

		/// <summary>
		/// Every member here is also repeated at the start of ICardFrame2 in the same order.
		/// </summary>
		[ComImport,
		Guid("C27B3693-F913-4c25-9B8A-3BBD19B3C35D" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardFrame
		{
			string ID   { [return : MarshalAs(UnmanagedType.BStr)]get; }
			/// <summary>
			/// Returned as an interface pointer typed object; callers cast it to the host interface
			/// version they need, and the cast fails if that IID isn't supported.
			/// </summary>
			object Host { [return : MarshalAs(UnmanagedType.Interface)]get; }

			/// <summary>
			/// Get and set each take a vtable slot in the order written, getter first; counting
			/// from slot 7, ID is 7, Host is 8, the Caption getter is 9 and its setter is 10.
			/// </summary>
			string Caption { [return : MarshalAs(UnmanagedType.BStr)]get; [param : MarshalAs(UnmanagedType.BStr)]set; }

			/// <summary>
			/// Both values cross as VARIANTs; resultParams carries [Optional], which marks it
			/// optional in the COM signature.
			/// </summary>
			void FinishSelection([In, MarshalAs(UnmanagedType.Struct )] object selectedValue, [In, Optional, MarshalAs(UnmanagedType.Struct )] object resultParams);
			void Close();

            /// <summary>
            /// Takes a mode identifier as a BSTR and optional result parameters as a VARIANT.
            /// </summary>
            void CloseAndCreateNew([In, MarshalAs(UnmanagedType.BStr) ] string modeID, [In, Optional, MarshalAs(UnmanagedType.Struct) ] object resultParams);
            
			void Refresh();
			/// <summary>
			/// The int returned is the retval; messageType and buttons are passed through as plain
			/// integers with no managed enum to restrict them.
			/// </summary>
			int  ShowMessage([In, MarshalAs(UnmanagedType.BStr)] string caption, 
							 [In, MarshalAs(UnmanagedType.BStr)] string text,
							 [In, MarshalAs(UnmanagedType.BStr)] string details,
							 [In] int messageType,
							 [In] int buttons);

			/// <summary>
			/// The window handle is returned as a 32-bit int and not as IntPtr.
			/// </summary>
			int hWnd { get; }
		}

		/// <summary>
		/// The first nine members repeat ICardFrame in the same order, since a ComImport
		/// interface's vtable holds only the members it declares itself; Show and Commit come after
		/// them. The order of the attributes doesn't matter.
		/// </summary>
		[ComImport,
		InterfaceType(ComInterfaceType.InterfaceIsDual),
		Guid("A8207AD8-140F-4031-B764-9F362C333ABF" )]
		public interface ICardFrame2
		{
			string ID   { [return : MarshalAs(UnmanagedType.BStr)]get; }
			object Host { [return : MarshalAs(UnmanagedType.Interface)]get; }

			string Caption { [return : MarshalAs(UnmanagedType.BStr)]get; [param : MarshalAs(UnmanagedType.BStr)]set; }

			void FinishSelection([In, MarshalAs(UnmanagedType.Struct )] object selectedValue, [In, Optional, MarshalAs(UnmanagedType.Struct )] object resultParams);
			void Close();

            void CloseAndCreateNew([In, MarshalAs(UnmanagedType.BStr) ] string modeID, [In, Optional, MarshalAs(UnmanagedType.Struct) ] object resultParams);
            
			void Refresh();
			int  ShowMessage([In, MarshalAs(UnmanagedType.BStr)] string caption, 
							 [In, MarshalAs(UnmanagedType.BStr)] string text,
							 [In, MarshalAs(UnmanagedType.BStr)] string details,
							 [In] int messageType,
							 [In] int buttons);

			int hWnd { get; }
			/// <summary>
			/// The flag marshals as VARIANT_BOOL, so passing true sends -1 and false sends 0.
			/// </summary>
			void Show( [In,MarshalAs(UnmanagedType.VariantBool)]bool show );
			/// <summary>
			/// The status is passed through as a plain int.
			/// </summary>
			void Commit([In] int status);
		}

		/// <summary>
		/// The later host interfaces ICardHost2, ICardHost3 and ICardHost4 each start with these
		/// fifteen members in this order, so editing a signature here means editing the same slot
		/// in all three.
		/// </summary>
		[ComImport,
		Guid("61946DB1-4000-4591-972B-739C2AE850A3"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost
		{
			/// <summary>
			/// Three read-only identifiers, each copied from a BSTR into a managed string.
			/// </summary>
			string FolderCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string SearchCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string ViewCardID	{[return : MarshalAs(UnmanagedType.BStr)]get;}
	
			/// <summary>
			/// Both trailing VARIANT arguments are marked optional; the flags are an int that
			/// passes unchecked.
			/// </summary>
			void ShowCard(		[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
							    [In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)]object hostParams);

			/// <summary>
			/// Differs from ShowCard by a folderId argument placed third, ahead of the flags, so
			/// positional calls must not mix up the two signatures.
			/// </summary>
			void ShowNewCard(   [In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams,  
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object hostParams);

			/// <summary>
			/// Returns VARIANT_BOOL, turned into a managed bool: -1 becomes true and 0 becomes
			/// false.
			/// </summary>
			[return : MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal(	[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams);
			
			/// <summary>
			/// activateParams is ref and In/Out, so the caller must pass a variable, and the callee
			/// may replace its value before returning.
			/// </summary>
			[return : MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard(	[In, MarshalAs(UnmanagedType.BStr)] string cardID, 
									[In, MarshalAs(UnmanagedType.BStr)] string caption, 
									[In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object activateParams);
	
			/// <summary>
			/// The result is a VARIANT, so its runtime type depends on what the host returns, for
			/// example with multiSelect true or false; callers must check the type before casting.
			/// </summary>
			[return : MarshalAs(UnmanagedType.Struct)]
            object SelectCard([In, MarshalAs(UnmanagedType.BStr)] string caption, 
								[In, MarshalAs(UnmanagedType.BStr)] string filter, 	
								[In, MarshalAs(UnmanagedType.VariantBool)] bool multiSelect);

			/// <summary>
			/// Returns the chosen folder identifier as a BSTR; allowedTypes passes through as a
			/// plain int.
			/// </summary>
			[return : MarshalAs(UnmanagedType.BStr)]
			string SelectFolder([In, MarshalAs(UnmanagedType.BStr)] string caption,
								[In] int allowedTypes, 
								[In, MarshalAs(UnmanagedType.BStr)] string currentFolderID);

			/// <summary>
			/// Builds a string from three identifiers on the COM side; nothing on the managed side
			/// checks the arguments.
			/// </summary>
			[return : MarshalAs(UnmanagedType.BStr)]
			string GetShortcutUrl([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.BStr)] string viewID, 
								[In, MarshalAs(UnmanagedType.BStr)] string shortcutID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetCardUrl([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);

			/// <summary>
			/// Unlike ICard.Refresh, this takes a VARIANT_BOOL flag.
			/// </summary>
			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full);

			/// <summary>
			/// Read-only count returned as the retval int.
			/// </summary>
			int CardCount {get;}

			/// <summary>
			/// Unlike the frame version, this takes a sixth, optional VARIANT named hWnd, so the
			/// two ShowMessage methods aren't interchangeable.
			/// </summary>
			int ShowMessage( [In, MarshalAs(UnmanagedType.BStr)] string caption, 
							[In, MarshalAs(UnmanagedType.BStr)] string text,
							[In, MarshalAs(UnmanagedType.BStr)] string details,
							[In] int messageType,
							[In] int buttons,
							[In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			/// <summary>
			/// Even the optional reserved argument takes up a place in the COM signature, so it
			/// stays declared.
			/// </summary>
			void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object reserved);
		}

		/// <summary>
		/// The fifteen ICardHost members in the same order, followed by ActivateFolder and ShowUI;
		/// has its own IID, so it is reached by a separate cast.
		/// </summary>
		[ComImport,
		Guid("61946DD1-4000-4591-972B-739C2AE850A3"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost2
		{
			string FolderCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string SearchCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string ViewCardID	{[return : MarshalAs(UnmanagedType.BStr)]get;}
	
			void ShowCard(		[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
							    [In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)]object hostParams);

			void ShowNewCard(   [In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams,  
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object hostParams);

			[return : MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal(	[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams);
			
			[return : MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard(	[In, MarshalAs(UnmanagedType.BStr)] string cardID, 
									[In, MarshalAs(UnmanagedType.BStr)] string caption, 
									[In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object activateParams);
	
			[return : MarshalAs(UnmanagedType.Struct)]
            object SelectCard([In, MarshalAs(UnmanagedType.BStr)] string caption, 
								[In, MarshalAs(UnmanagedType.BStr)] string filter, 	
								[In, MarshalAs(UnmanagedType.VariantBool)] bool multiSelect);

			[return : MarshalAs(UnmanagedType.BStr)]
			string SelectFolder([In, MarshalAs(UnmanagedType.BStr)] string caption,
								[In] int allowedTypes, 
								[In, MarshalAs(UnmanagedType.BStr)] string currentFolderID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetShortcutUrl([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.BStr)] string viewID, 
								[In, MarshalAs(UnmanagedType.BStr)] string shortcutID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetCardUrl([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);

			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full);

			int CardCount {get;}

			int ShowMessage( [In, MarshalAs(UnmanagedType.BStr)] string caption, 
							[In, MarshalAs(UnmanagedType.BStr)] string text,
							[In, MarshalAs(UnmanagedType.BStr)] string details,
							[In] int messageType,
							[In] int buttons,
							[In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			/// <summary>
			/// Last member shared with ICardHost; the members of the region that follows take the
			/// next vtable slots.
			/// </summary>
			void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object reserved);

			#region ICardHost extension

			// активация папки в главном или дочернем окне (в зависимости от параметра showSubfolders)
			void ActivateFolder([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.VariantBool)] bool showSubfolders);

			// отображение части интерфейса Navigator-а - {папки|карточки|его целиком}
			void ShowUI([In, MarshalAs(UnmanagedType.VariantBool)] bool show);
			
			#endregion
		}

		/// <summary>
		/// Repeats all of ICardHost2 in the same order and then adds ObjectPicker as the final
		/// slot.
		/// </summary>
		[ComImport,
		Guid("962C180E-1AC5-4F9D-8ACD-85A760CD2F2E"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost3 
		{
			string FolderCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string SearchCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string ViewCardID	{[return : MarshalAs(UnmanagedType.BStr)]get;}
	
			void ShowCard(		[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
							    [In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)]object hostParams);

			void ShowNewCard(   [In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams,  
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object hostParams);

			[return : MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal(	[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams);
			
			[return : MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard(	[In, MarshalAs(UnmanagedType.BStr)] string cardID, 
									[In, MarshalAs(UnmanagedType.BStr)] string caption, 
									[In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object activateParams);
	
			[return : MarshalAs(UnmanagedType.Struct)]
            object SelectCard([In, MarshalAs(UnmanagedType.BStr)] string caption, 
								[In, MarshalAs(UnmanagedType.BStr)] string filter, 	
								[In, MarshalAs(UnmanagedType.VariantBool)] bool multiSelect);

			[return : MarshalAs(UnmanagedType.BStr)]
			string SelectFolder([In, MarshalAs(UnmanagedType.BStr)] string caption,
								[In] int allowedTypes, 
								[In, MarshalAs(UnmanagedType.BStr)] string currentFolderID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetShortcutUrl([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.BStr)] string viewID, 
								[In, MarshalAs(UnmanagedType.BStr)] string shortcutID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetCardUrl([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);

			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full);

			int CardCount {get;}

			int ShowMessage( [In, MarshalAs(UnmanagedType.BStr)] string caption, 
							[In, MarshalAs(UnmanagedType.BStr)] string text,
							[In, MarshalAs(UnmanagedType.BStr)] string details,
							[In] int messageType,
							[In] int buttons,
							[In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object reserved);

			#region ICardHost extension

			// активация папки в главном или дочернем окне (в зависимости от параметра showSubfolders)
			void ActivateFolder([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.VariantBool)] bool showSubfolders);

			// отображение части интерфейса Navigator-а - {папки|карточки|его целиком}
			void ShowUI([In, MarshalAs(UnmanagedType.VariantBool)] bool show);
			
			#endregion

			#region ICardHost2 extension

			/// <summary>
			/// Returned as a bare IUnknown pointer typed object, so it has to be cast to a specific
			/// interface before use.
			/// </summary>
			object ObjectPicker {[return:MarshalAs(UnmanagedType.IUnknown)]get;}
			
			#endregion
		}

		/// <summary>
		/// Repeats all of ICardHost3, ObjectPicker included, and then adds SelectCardEx and
		/// SelectFolderEx, making it the largest of the four host versions.
		/// </summary>
		[ComImport,
		Guid("582939D0-AD93-4100-95ED-4A13DDC76EBE"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardHost4
		{
			string FolderCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string SearchCardID {[return : MarshalAs(UnmanagedType.BStr)]get;}
			string ViewCardID	{[return : MarshalAs(UnmanagedType.BStr)]get;}
	
			void ShowCard(		[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
							    [In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)]object hostParams);

			void ShowNewCard(   [In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams,  
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object hostParams);

			[return : MarshalAs(UnmanagedType.VariantBool)]
			bool ShowCardModal(	[In, MarshalAs(UnmanagedType.BStr)] string objectID, 
								[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
								[In] int activateFlags, 
							    [In, Optional, MarshalAs(UnmanagedType.Struct)] object activateParams);
			
			[return : MarshalAs(UnmanagedType.Struct)]
			object SelectFromCard(	[In, MarshalAs(UnmanagedType.BStr)] string cardID, 
									[In, MarshalAs(UnmanagedType.BStr)] string caption, 
									[In, Out, Optional, MarshalAs(UnmanagedType.Struct)] ref object activateParams);
	
			[return : MarshalAs(UnmanagedType.Struct)]
            object SelectCard([In, MarshalAs(UnmanagedType.BStr)] string caption, 
								[In, MarshalAs(UnmanagedType.BStr)] string filter, 	
								[In, MarshalAs(UnmanagedType.VariantBool)] bool multiSelect);

			[return : MarshalAs(UnmanagedType.BStr)]
			string SelectFolder([In, MarshalAs(UnmanagedType.BStr)] string caption,
								[In] int allowedTypes, 
								[In, MarshalAs(UnmanagedType.BStr)] string currentFolderID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetShortcutUrl([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.BStr)] string viewID, 
								[In, MarshalAs(UnmanagedType.BStr)] string shortcutID);

			[return : MarshalAs(UnmanagedType.BStr)]
			string GetCardUrl([In, MarshalAs(UnmanagedType.BStr)] string cardID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);

			void Refresh([In, MarshalAs(UnmanagedType.VariantBool)] bool full);

			int CardCount {get;}

			int ShowMessage( [In, MarshalAs(UnmanagedType.BStr)] string caption, 
							[In, MarshalAs(UnmanagedType.BStr)] string text,
							[In, MarshalAs(UnmanagedType.BStr)] string details,
							[In] int messageType,
							[In] int buttons,
							[In, Optional, MarshalAs(UnmanagedType.Struct)] object hWnd);

			void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object reserved);

			#region ICardHost extension

			// активация папки в главном или дочернем окне (в зависимости от параметра showSubfolders)
			void ActivateFolder([In, MarshalAs(UnmanagedType.BStr)] string folderId, 
								[In, MarshalAs(UnmanagedType.VariantBool)] bool showSubfolders);

			// отображение части интерфейса Navigator-а - {папки|карточки|его целиком}
			void ShowUI([In, MarshalAs(UnmanagedType.VariantBool)] bool show);
			
			#endregion

			#region ICardHost2 extension

			/// <summary>
			/// Same IUnknown-typed getter as in ICardHost3, at the same position in the vtable.
			/// </summary>
			object ObjectPicker {[return:MarshalAs(UnmanagedType.IUnknown)]get;}
			
			#endregion

			#region ICardHost3 Extension

			/// <summary>
			/// Extended selection: the caption plus one optional VARIANT of parameters replaces the
			/// separate filter and multi-select arguments of SelectCard; the result is a VARIANT.
			/// </summary>
			[return:MarshalAs(UnmanagedType.Struct)]object SelectCardEx([In, MarshalAs(UnmanagedType.BStr)] string caption,
											[In, Optional, MarshalAs(UnmanagedType.Struct)]object selectParams);
            
			/// <summary>
			/// Takes the same form as SelectCardEx but returns a BSTR identifier.
			/// </summary>
			[return:MarshalAs(UnmanagedType.BStr)]string SelectFolderEx( [In, MarshalAs(UnmanagedType.BStr)] string caption,
											[In, Optional, MarshalAs(UnmanagedType.Struct)] object selectParams);

			#endregion
		}

		/// <summary>
		/// Declares one method that receives two raw pointers and no typed objects.
		/// </summary>
		[ComImport,
		Guid("090A8D6F-E4A5-4C79-9952-67077DC4E6B8"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardInitialize
		{
			/// <summary>
			/// Both arguments are IntPtr, so the runtime neither marshals nor reference-counts what
			/// they point to; the pointed-to data stays under the caller's management.
			/// </summary>
			void Init([In] IntPtr session, [In] IntPtr cardData);
		}

		/// <summary>
		/// Gives a library's icons, type definitions and version through read-only members.
		/// </summary>
		[ComImport,
		Guid("126CCE04-EB57-45AE-A810-FF4602D582FD"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardLibraryInfo
		{
			/// <summary>
			/// The icon crosses as a VARIANT, so its managed type depends on what the COM side puts
			/// in it.
			/// </summary>
			object Icon {[return : MarshalAs(UnmanagedType.Struct)]get;}

			/// <summary>
			/// Takes a card type identifier and returns a VARIANT, matching the Icon property's
			/// marshaling.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Struct)]
			object GetCardTypeIcon([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);
	
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetCardTypeDefinition([In, MarshalAs(UnmanagedType.BStr)] string cardTypeID);

			/// <summary>
			/// Read-only int retval.
			/// </summary>
			int Version {get;}
		}

		/// <summary>
		/// ID is read-only while Alias, Name, Icon and Flags can be written; each writable property
		/// takes two vtable slots, getter first.
		/// </summary>
		[ComImport,
		Guid("404D60D0-42D6-4661-A78E-21B56DC04CF1"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardSubType
		{
			string ID		{[return : MarshalAs(UnmanagedType.BStr)]get;}
			string Alias	{[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
			string Name	{[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
	
			object Icon {[return : MarshalAs(UnmanagedType.Struct)]get; [param: MarshalAs(UnmanagedType.Struct)]set;}
	
			/// <summary>
			/// A plain int with no enum, so any combination of bits passes through unchecked.
			/// </summary>
			int Flags {get; set;}
	
			/// <summary>
			/// A nested collection returned as an interface pointer typed object; casting it to
			/// ICardSubTypeCollection runs QueryInterface and fails if that IID isn't offered.
			/// </summary>
			object SubTypes {[return : MarshalAs(UnmanagedType.Interface)]get;}

			/// <summary>
			/// Both arguments and the result are plain ints; the result is a handle returned as an
			/// int.
			/// </summary>
			int GetIconHandle(int size, int colorDepth);
		}

		/// <summary>
		/// Inherits IEnumerable only so managed code can enumerate it; the redeclared GetEnumerator
		/// is the member that actually takes the COM slot.
		/// </summary>
		[ComImport,
		Guid("10256BDD-C79E-4590-B6DF-B68B3EC7C8D2"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardSubTypeCollection : IEnumerable
		{
			/// <summary>
			/// DispId -4 is DISPID_NEWENUM; the custom marshaler wraps the IEnumVARIANT returned by
			/// COM as a managed IEnumerator, and new hides IEnumerable.GetEnumerator, so a foreach
			/// over this interface calls this member.
			/// </summary>
			[DispId(-4)][return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
			new System.Collections.IEnumerator GetEnumerator();

			/// <summary>
			/// DispId 0 is DISPID_VALUE, the default member, so late-bound callers can index the
			/// collection directly; the index is a VARIANT and the item comes back as an interface
			/// pointer.
			/// </summary>
			[DispId(0)]object this[object index]{[return:MarshalAs(UnmanagedType.Interface)]get;}
			
			/// <summary>
			/// Read-only int retval.
			/// </summary>
			int Count {get;}

			[return: MarshalAs(UnmanagedType.VariantBool)]
			bool Contains([In, MarshalAs(UnmanagedType.BStr)] string key);

			/// <summary>
			/// Takes an identifier as a BSTR and two interface pointers typed object, and returns
			/// the new item as an interface pointer.
			/// </summary>
			[return:MarshalAs(UnmanagedType.Interface)]
			object AddNew([In, MarshalAs(UnmanagedType.BStr)] string subTypeID,
							[In, MarshalAs(UnmanagedType.Interface)] object type, 
							[In, MarshalAs(UnmanagedType.Interface)] object library);
			/// <summary>
			/// The index is a VARIANT, so the type of value passed decides how the COM side looks
			/// up the item.
			/// </summary>
			void Remove([In, MarshalAs(UnmanagedType.Struct)]object index);
	
			void Clear();
		}

		/// <summary>
		/// Most properties can be written; ID, SubTypes and the four Allowed collections are
		/// read-only.
		/// </summary>
		[ComImport,
		Guid("44E30646-AC98-4E51-B19D-970E8BD9D69E" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface IFolderExtType
		{
			string ID		{[return : MarshalAs(UnmanagedType.BStr)]get;}
			string Name	{[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}

			int Flags {get; set;}

			object SubTypes {[return : MarshalAs(UnmanagedType.Interface)]get;}
			string PropCardID {[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;} // card type or its alias
			int DefaultStyle {get; set;}
			string DefaultViewID {[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
			string DefaultTemplateID {[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
			string Url {[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
			object Icon {[return : MarshalAs(UnmanagedType.Struct)]get; [param: MarshalAs(UnmanagedType.Struct)]set;}
			/// <summary>
			/// Two plain int settings, each with a getter and a setter.
			/// </summary>
			int ViewCycleCount {get;set;}
			int RefreshTimeout {get;set;}
			/// <summary>
			/// The four Allowed properties each return an interface pointer typed object that has
			/// to be cast before use.
			/// </summary>
			object AllowedViews {[return : MarshalAs(UnmanagedType.Interface)]get;}
			object AllowedTemplates {[return : MarshalAs(UnmanagedType.Interface)]get;}
			object AllowedCardTypes {[return : MarshalAs(UnmanagedType.Interface)]get;}
			object AllowedFolderTypes {[return : MarshalAs(UnmanagedType.Interface)]get;}
			string FolderCardLocation {[return : MarshalAs(UnmanagedType.BStr)]get; [param: MarshalAs(UnmanagedType.BStr)]set;}
		}

		/// <summary>
		/// Built the same way as ICardSubTypeCollection, but AddNew takes only an identifier.
		/// </summary>
		[ComImport,
		Guid("69944FB3-F303-4A8C-ADCA-337B9D2059D5"),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface IFolderExtTypeCollection : IEnumerable
		{
			/// <summary>
			/// DISPID_NEWENUM enumerator, converted from IEnumVARIANT by the same custom marshaler,
			/// so foreach works on this collection.
			/// </summary>
			[DispId(-4)][return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
			new System.Collections.IEnumerator GetEnumerator();

			/// <summary>
			/// Default member with DispId 0 and a VARIANT index; getter only, so items can't be
			/// replaced through the indexer.
			/// </summary>
			[DispId(0)]object this[object index]{[return:MarshalAs(UnmanagedType.Interface)]get;}
			int Count {get;}
			[return : MarshalAs(UnmanagedType.VariantBool)]bool Contains([In,MarshalAs(UnmanagedType.BStr)]string key);
			/// <summary>
			/// Creates an entry from a folder type identifier and returns it as an interface
			/// pointer.
			/// </summary>
			[return : MarshalAs(UnmanagedType.Interface)]object AddNew([In, MarshalAs(UnmanagedType.BStr)]string folderTypeID);
			void Remove([In, MarshalAs(UnmanagedType.Struct)]object index);
			void Clear();
		}

		/// <summary>
		/// A frame for system dialogs that, unlike the card frames, offers both GetWindowSize and
		/// SetWindowSize.
		/// </summary>
		[ComImport,
		Guid("15644914-1C60-4FA3-A34B-D4DCF9A24D1B" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ISystemDialogFrame
		{
			object Session{ [return : MarshalAs(UnmanagedType.Interface)]get; }
			object Host { [return : MarshalAs(UnmanagedType.Interface)]get; }

			string Caption { [return : MarshalAs(UnmanagedType.BStr)]get; [param : MarshalAs(UnmanagedType.BStr)]set; }
			object Icon { [return : MarshalAs(UnmanagedType.Struct)]get; [param : MarshalAs(UnmanagedType.Struct)]set; }
	
			void FinishSelection([In, MarshalAs(UnmanagedType.Struct )] object selectedValue, [In, Optional, MarshalAs(UnmanagedType.Struct )] object resultParams);
	
			void Close();
	
			int hWnd { get; }
			/// <summary>
			/// All size arguments are ref here and must hold values before the call, since the
			/// callee can read them as well as overwrite them.
			/// </summary>
			void GetWindowSize( [In] int activateFlags,
								[ In, Out] ref int width,
								[ In, Out] ref int height,
								[ In, Out] ref int minWidth,
								[ In, Out] ref int minHeight,
								[ In, Out, MarshalAs(UnmanagedType.VariantBool)] ref bool canResize);
	
			/// <summary>
			/// The same six values as GetWindowSize, but passed by value, so nothing is returned
			/// through them.
			/// </summary>
			void SetWindowSize( [In] int activateFlags,
								[ In] int width,
								[ In] int height,
								[ In] int minWidth,
								[ In] int minHeight,
								[ In, MarshalAs(UnmanagedType.VariantBool)] bool canResize);
			/// <summary>
			/// Status is a plain int, as in ICardFrame2.Commit.
			/// </summary>
			void Commit([In] int status);
		}

		/// <summary>
		/// Init gets the frame and the parameters typed as object, and the implementer casts them
		/// to the interfaces it needs.
		/// </summary>
		[ComImport,
		InterfaceType(ComInterfaceType.InterfaceIsDual),
		Guid("C9D43FC4-7E0D-4ECC-81B0-C2D683068C56" )]
		public interface ISystemDialogUI
		{
			/// <summary>
			/// Parameter names are capitalised here but not elsewhere; COM ignores names, so only
			/// position and marshaling matter.
			/// </summary>
			void Init([In, MarshalAs(UnmanagedType.Interface )] object Frame, [In, MarshalAs(UnmanagedType.Interface )] object Params); 
			/// <summary>
			/// VARIANT_BOOL result: -1 becomes true and 0 becomes false on the managed side.
			/// </summary>
			[return : MarshalAs(UnmanagedType.VariantBool)]bool BeforeClose();
			void Close();
		}

		/// <summary>
		/// Has the same two members as ICardUI2 and IPropertyPageUI2 but a different IID, so a cast
		/// to one says nothing about the others.
		/// </summary>
		[ComImport,
		Guid("57BD249D-8D78-4115-AF1D-2934F6E4D936" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ISystemDialogUI2
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			bool FilterMessage( [In,Out]ref Message lpMsg);
			void Idle();
		}

		/// <summary>
		/// Receives the host typed as object plus action and mode identifiers as BSTRs.
		/// </summary>
		[ComImport,
		Guid("6F1499AC-72CF-41BD-AA55-FAE215C760D4" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardUIAction
		{
			void Perform([In, MarshalAs(UnmanagedType.Interface)] object cardHost, [In, MarshalAs(UnmanagedType.BStr)] string actionID, [In, MarshalAs(UnmanagedType.BStr)] string modeID);
		}



		/// <summary>
		/// Repeats ICardUIAction.Perform and adds an optional VARIANT of host parameters; as a
		/// separate interface it needs its own cast.
		/// </summary>
		[ComImport,
		Guid("DCAB1B91-807D-4572-BEA9-C78356052B23" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardUIAction2
		{
			void Perform(
				[In, MarshalAs(UnmanagedType.Interface)] object cardHost, 
				[In, MarshalAs(UnmanagedType.BStr)] string actionID, 
				[In, MarshalAs(UnmanagedType.BStr)] string modeID, 
				[In, Optional, MarshalAs(UnmanagedType.Struct)] object hostParams);
		}

		/// <summary>
		/// A read-only int and a name lookup keyed by an int.
		/// </summary>
		[ComImport,
		Guid("673D2D72-E95C-4F47-86A9-BF36E4709F53" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavExtension
		{
			/// <summary>
			/// Returned as a plain int with no enum to restrict the value.
			/// </summary>
			int SupportedTypes { get; }
			/// <summary>
			/// The extension type is passed as an int and the name comes back as a BSTR.
			/// </summary>
			[return : MarshalAs(UnmanagedType.BStr)]string GetName([In] int extensionType);
		}

		[ComImport,
		Guid("D28BFF38-9E26-47D9-83FE-F73EB210F702" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavControlExtension
		{
			/// <summary>
			/// Returns the retval int for a folder type and identifier.
			/// </summary>
			int FolderControl( [In] int folderType, [In, MarshalAs(UnmanagedType.BStr)] string folderId );
		}
	
		/// <summary>
		/// Commands are addressed by an int index; Count gives how many there are.
		/// </summary>
		[ComImport,
		Guid("F62D5E84-47F1-4315-8569-64EB322E89A6" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavCommandExtension
		{
			int Count{ get; }

			/// <summary>
			/// Four ref arguments, so callers pass initialised variables and read back whatever the
			/// callee writes; picture is a VARIANT, the rest are BSTRs. The int return is the
			/// retval.
			/// </summary>
			int GetCommandInfo(
				[In ] int	index, 
				[In, Out, MarshalAs(UnmanagedType.BStr)] ref string cmdName, 
				[In, Out, MarshalAs(UnmanagedType.Struct)] ref object picture,
				[In, Out, MarshalAs(UnmanagedType.BStr)] ref string cmdDesc, 
				[In, Out, MarshalAs(UnmanagedType.BStr)] ref string subCmdName);

			/// <summary>
			/// selectionIDs is a VARIANT, so any automation value, an array included, can be
			/// passed; the status comes back as the retval int.
			/// </summary>
			int QueryStatus(
				[In] int index,
				[In] int	folderType, 
				[In, MarshalAs(UnmanagedType.BStr)] string	folderId, 
				[In, MarshalAs(UnmanagedType.Struct)] object selectionIDs);

			/// <summary>
			/// Same arguments as QueryStatus but with no result; failures surface only as
			/// exceptions.
			/// </summary>
			void InvokeCommand(
				[In]  int index,
				[In]  int folderType, 
				[In, MarshalAs(UnmanagedType.BStr)] string folderId, 
				[In, MarshalAs(UnmanagedType.Struct)] object selectionIDs);
		}


		/// <summary>
		/// LookupSids and LookupAccounts take one VARIANT in and give three VARIANTs out.
		/// </summary>
		[ComImport,
		Guid("D28BFF18-9E26-47D9-83FE-F73EB210F702" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavPickerExtension
		{
			/// <summary>
			/// The result is a VARIANT whose runtime type must be checked before casting.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Struct)]
			object PickAccounts([In] int accountTypes);

			/// <summary>
			/// All three results are out parameters, so the callee must set them and the caller
			/// needn't initialise them.
			/// </summary>
			void LookupSids(
				[In, MarshalAs(UnmanagedType.Struct)] object accountSids, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object accountNames, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object commonNames, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object accountTypes);

			/// <summary>
			/// Built like LookupSids, with the roles of names and SIDs swapped.
			/// </summary>
			void LookupAccounts(
				[In, MarshalAs(UnmanagedType.Struct)] object accountNames,
				[Out, MarshalAs(UnmanagedType.Struct)]out object accountSids, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object commonNames, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object accountTypes);
		}

		[ComImport,
		Guid("91A18BE2-039C-42ff-88C9-CAE50E9AC947" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavPickerExtension2
		{
			/// <summary>
			/// Two int formats select the conversion; the result comes back as an out VARIANT.
			/// </summary>
			void LookupNames(
				[In] int formatOffered,
				[In] int formatDesired,
				[In, MarshalAs(UnmanagedType.Struct)] object names, 
				[Out, MarshalAs(UnmanagedType.Struct)]out object result);
		}


		/// <summary>
		/// Two argument-free notifications with no result.
		/// </summary>
		[ComImport,
		Guid("EBD68EAC-FAE9-4DAA-91E7-1E8A3D8272FE" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavEventExtension
		{
			void OnStartup();
			void OnShutdown();
		}

		/// <summary>
		/// One factory-style method taking a raw session pointer.
		/// </summary>
		[ComImport,
		Guid("54E65349-DF18-453D-B7E1-4926A7A11E91" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavigatorHost
		{
			/// <summary>
			/// The session is an IntPtr that is neither marshaled nor reference-counted; the new
			/// object comes back as an interface pointer typed object.
			/// </summary>
			[return : MarshalAs(UnmanagedType.Interface)]object CreateHost([In] IntPtr session );
			
		}


		/// <summary>
		/// A VARIANT-valued collection: unlike the two other collections here, its indexer can be
		/// written, and it adds Clone and Names.
		/// </summary>
		[ComImport,
		InterfaceType(ComInterfaceType.InterfaceIsDual),
		Guid("CDEBF92E-288E-44C6-9D2D-751601773BB5" )]
		public interface IParameterCollection : IEnumerable
		{
			/// <summary>
			/// DISPID_NEWENUM with the IEnumVARIANT custom marshaler; new makes foreach bind to
			/// this member.
			/// </summary>
			[DispId(-4)][return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]new 
				System.Collections.IEnumerator GetEnumerator();
 			/// <summary>
 			/// DispId 0 with get and set, both values marshaled as VARIANT, so late-bound callers
 			/// can read and assign entries by index.
 			/// </summary>
 			[DispId(0)]object this[object Index] { [return:MarshalAs(UnmanagedType.Struct)]get;[param:MarshalAs(UnmanagedType.Struct)]set;  }
			int Count { get; }
			[return : MarshalAs(UnmanagedType.VariantBool)]bool Contains([In,MarshalAs(UnmanagedType.BStr)]string Key);
			void Remove([In, MarshalAs(UnmanagedType.Struct)]object Index);
			void Clear();

			/// <summary>
			/// Returns another object as an interface pointer; whether it shares state with this
			/// one is decided on the COM side.
			/// </summary>
			[return:MarshalAs(UnmanagedType.Interface )]
			object Clone();

			/// <summary>
			/// Returns an interface pointer typed object, to be cast before use.
			/// </summary>
			[return:MarshalAs(UnmanagedType.Interface )]
			object Names();
		}

		[ComImport,
		Guid("F6745266-62FE-4B2B-AF45-4EB123F0236A" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavFolderExtTypesExtension
		{
			/// <summary>
			/// Receives a collection as an interface pointer that the implementer fills or reads;
			/// IFolderExtTypeCollection is declared here with AddNew for that kind of use.
			/// </summary>
			void GetTypes([In, MarshalAs(UnmanagedType.Interface)] object types );
		}

		[ComImport,
		Guid("5BEE8DB7-B32F-4092-9012-534FD1DF9FB8" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavCardSubTypesExtension
		{
			/// <summary>
			/// Takes a collection as an interface pointer typed object, which the implementer has
			/// to cast.
			/// </summary>
			void GetCardSubTypes([In, MarshalAs(UnmanagedType.Interface)] object cardTypes );
			/// <summary>
			/// The input is a VARIANT and the result an out VARIANT; neither has a fixed element
			/// type on the managed side.
			/// </summary>
			void LookupSubTypes([In, MarshalAs(UnmanagedType.Struct)] object arrCardIds, [MarshalAs(UnmanagedType.Struct)] out object arrCardTypeIds );
		}

		[ComImport,
		Guid("129EF01D-7B08-4819-B192-20460D9786FE" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface INavPropPagesExtension
		{
			/// <summary>
			/// Returns the retval int for a given page type.
			/// </summary>
			int GetCount([In] int pageType );
			/// <summary>
			/// Both strings are out BSTRs, so the callee must set them; index the pages with values
			/// below the count GetCount gives for the same page type.
			/// </summary>
			void GetPropPageInfo([In] int pageType, [In] int pageIndex, [Out, MarshalAs(UnmanagedType.BStr)] out string pageName, [Out, MarshalAs(UnmanagedType.BStr)] out string classId );
		}


		/// <summary>
		/// Init takes the frame and parameters typed as object; the other four members take no
		/// arguments.
		/// </summary>
		[ComImport,
		Guid ("b4b98862-74ba-4865-bf11-19098cafd0ab"),
		InterfaceType(ComInterfaceType.InterfaceIsDual )]
		public interface IPropertyPageUI
		{
			/// <summary>
			/// Same shape as ISystemDialogUI.Init, but a different interface and IID.
			/// </summary>
			void Init([In, MarshalAs(UnmanagedType.Interface )] object Frame, [In, MarshalAs(UnmanagedType.Interface )] object Params); 
			void Close();
			void Apply();
			void Activated();
			void Deactivated();
		}

		/// <summary>
		/// Same two members as ICardUI2 under a third IID.
		/// </summary>
		[ComImport,
		Guid ("825d09a9-163b-4762-9b04-0c9e659e7165"),
		InterfaceType(ComInterfaceType.InterfaceIsDual )]
		public interface IPropertyPageUI2
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			bool FilterMessage([In,Out]ref Message lpMsg);

			void Idle();
		}

		/// <summary>
		/// Read-only session, host and window handle; there are no setters.
		/// </summary>
		[ComImport,
		Guid ("F6065003-D00F-4764-8019-CDF75ED57C53"),
		InterfaceType(ComInterfaceType.InterfaceIsDual )]
		public interface IPropertyPageFrame
		{
			object Session	{ [return : MarshalAs(UnmanagedType.Interface )]get; }
			object Host		{ [return : MarshalAs(UnmanagedType.Interface )]get; }

			/// <summary>
			/// The handle comes back as a 32-bit int, as in the card frames.
			/// </summary>
			int hWnd { get; }
		}

		[ComImport,
		Guid ("1EEFA974-BE82-49c2-9B39-45631DE21172" ),
		InterfaceType(ComInterfaceType.InterfaceIsDual )]
		public interface INavReportExtension
		{
			/// <summary>
			/// Mixes marshaling kinds: the grid crosses as a VARIANT, the row collection as a raw
			/// IntPtr that the runtime neither marshals nor tracks, and the folder identifier as a
			/// BSTR.
			/// </summary>
			void CreateReport([In, MarshalAs(UnmanagedType.Struct)] object grid, [In] IntPtr infoRowCollection, [In, MarshalAs(UnmanagedType.BStr)] string folderId);
		}
	}

}
