/*
 * Declares managed views of COM interfaces so the platform can call native components through
 * runtime-callable wrappers. The interfaces cover card user interfaces, navigator extensions,
 * folder and card sub-type collections, and a few Windows interfaces for data transfer, directory
 * object picking, domain browsing and effective permissions. No logic lives here: each call goes
 * straight through the interop marshaler to the component. For IUnknown-based and dual interfaces
 * the marshaler calls through the vtable, so member order must match the native interface;
 * reordering or inserting members makes calls reach the wrong slot.
 */
namespace CalleFen.Platform.Interop {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;

    internal static partial class NativeMethods {
        /// <summary>
        /// Keyed collection of card sub-types. The object-typed index goes across as a VARIANT, so
        /// any type the component accepts can be passed; results come back as plain objects that
        /// callers cast to the interface they expect.
        /// </summary>
        [ComImport, Guid("10256BDD-C79E-4590-B6DF-B68B3EC7C8D2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface ICardSubTypeCollection : IEnumerable {
            /// <summary>
            /// DispId -4 is the standard new-enum id. The custom marshaler wraps the returned
            /// IEnumVARIANT as an IEnumerator, and the "new" modifier hides IEnumerable's version
            /// so foreach uses this marshaled one.
            /// </summary>
            [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))][DispId(-4)]
            new IEnumerator GetEnumerator();

            /// <summary>
            /// DispId 0 makes this the default member for late-bound callers; the element comes
            /// back as a raw interface pointer wrapped as object.
            /// </summary>
            object this[object index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

            int Count { get; }

            /// <summary>
            /// VariantBool marshals the native VARIANT_BOOL, -1 for true and 0 for false, to a .NET
            /// bool.
            /// </summary>
            [return: MarshalAs(UnmanagedType.VariantBool)]
            bool Contains([In, MarshalAs(UnmanagedType.BStr)] string key);

            /// <summary>
            /// The sub-type id goes as a BSTR and the type and library as interface pointers; the
            /// created element is returned.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object AddNew([In, MarshalAs(UnmanagedType.BStr)] string subTypeID, [In, MarshalAs(UnmanagedType.Interface)] object type, [In, MarshalAs(UnmanagedType.Interface)] object library);

            void Remove([In, MarshalAs(UnmanagedType.Struct)] object index);

            void Clear();
        }

        [ComImport, Guid("D2567AFF-377E-417d-B9EA-8925420F69F2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface ICardUI {
            void Load([In]IntPtr cardFrame);

            void Unload();

            /// <summary>
            /// Takes the same mode, shortcut, folder and parameters as Activate, plus a host
            /// pointer, and returns an int result instead of acting.
            /// </summary>
            int QueryActivate([In]IntPtr cardHost, [In]int activateFlags, [In, MarshalAs(UnmanagedType.BStr)]string modeID, [In, MarshalAs(UnmanagedType.BStr)]string shortcutID, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object activateParams);

            void Activate([In]int activateFlags, [In, MarshalAs(UnmanagedType.BStr)]string modeID, [In, MarshalAs(UnmanagedType.BStr)]string shortcutID, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object activateParams);

            int QueryClose();

            void Close();

            /// <summary>
            /// All six values are passed by reference in both directions, so the caller supplies
            /// starting values and the component may overwrite any of them.
            /// </summary>
            void GetWindowSize([In]int activateFlags, [In, Out]ref int width, [In, Out]ref int height, [In, Out]ref int minWidth, [In, Out]ref int minHeight, [In, Out, MarshalAs(UnmanagedType.VariantBool)]ref bool canResize);
        }

        /// <summary>
        /// Separate interface on the same component: casting an ICardUI wrapper to this type
        /// performs QueryInterface, and the cast throws InvalidCastException if the component does
        /// not implement it.
        /// </summary>
        [ComImport, Guid("D2567AFF-377D-417D-B9EA-8925420F69F2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface ICardUI2 {
            /// <summary>
            /// The message is passed by reference so the component can read and change it; the
            /// VARIANT_BOOL result comes back as bool.
            /// </summary>
            [return: MarshalAs(UnmanagedType.VariantBool)]
            bool FilterMessage([In, Out]ref Message lpMsg);

            void Idle();
        }

        [ComImport, Guid("6F1499AC-72CF-41BD-AA55-FAE215C760D4"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface ICardUIAction {
            void Perform([In]IntPtr cardHost, [In, MarshalAs(UnmanagedType.BStr)]string actionID, [In, MarshalAs(UnmanagedType.BStr)]string modeID);
        }

        /// <summary>
        /// Same call as ICardUIAction.Perform with an extra optional VARIANT, so C# callers may
        /// leave hostParams out.
        /// </summary>
        [ComImport, Guid("DCAB1B91-807D-4572-BEA9-C78356052B23"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface ICardUIAction2 {
            void Perform([In]IntPtr cardHost, [In, MarshalAs(UnmanagedType.BStr)]string actionID, [In, MarshalAs(UnmanagedType.BStr)]string modeID, [In, Optional, MarshalAs(UnmanagedType.Struct)]object hostParams);
        }

        /// <summary>
        /// IUnknown-based redeclaration of the OLE data object. Inside NativeMethods this nested
        /// name hides the ComTypes IDataObject, so IDsObjectPicker.InvokeDialog hands back this
        /// type.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010E-0000-0000-C000-000000000046")]
        public interface IDataObject {
            /// <summary>
            /// Without PreserveSig, a failing HRESULT is thrown as an exception instead of being
            /// returned.
            /// </summary>
            void GetData([In]ref FORMATETC format, out STGMEDIUM medium);

            void GetDataHere([In]ref FORMATETC format, [In, Out]ref STGMEDIUM medium);

            /// <summary>
            /// PreserveSig returns the raw HRESULT, so 0 (S_OK) signals the format is available and
            /// failures come back as values, not exceptions.
            /// </summary>
            [PreserveSig]
            int QueryGetData([In]ref FORMATETC format);

            int GetCanonicalFormatEtc([In]ref FORMATETC formatIn, out FORMATETC formatOut);

            void SetData([In]ref FORMATETC formatIn, [In]ref STGMEDIUM medium, [In]bool release);

            IEnumFORMATETC EnumFormatEtc([In]DATADIR direction);

            /// <summary>
            /// Returns the HRESULT directly; the connection token written on success is the value
            /// later given to DUnadvise.
            /// </summary>
            [PreserveSig]
            int DAdvise([In]ref FORMATETC pFormatetc, [In]ADVF advf, [In]IAdviseSink adviseSink, out int connection);

            void DUnadvise([In]int connection);

            /// <summary>
            /// Also returns the HRESULT, so the caller checks it before using enumAdvise.
            /// </summary>
            [PreserveSig]
            int EnumDAdvise(out IEnumSTATDATA enumAdvise);
        }

        /// <summary>
        /// IUnknown-based only, so late binding is not available; calls go strictly through the
        /// vtable in this member order.
        /// </summary>
        [ComImport, Guid("7CABCF1E-78F5-11D2-960C-00C04FA31A86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDsBrowseDomainTree {
            /// <summary>
            /// The chosen path comes back as a raw native pointer, not a managed string, and has to
            /// be read with the Marshal class.
            /// </summary>
            void BrowseTo([In]HandleRef hwndParent, out IntPtr ppszTargetPath, [In]int dwFlags);

            void FlushCachedDomains();

            /// <summary>
            /// Domain tree data is passed as raw pointers, so neither call marshals the tree's
            /// contents.
            /// </summary>
            void FreeDomains([In]IntPtr ppDomainTree);

            void GetDomains([In]IntPtr ppDomainTree, [In]int dwFlags);

            /// <summary>
            /// Strings are marshaled as null-terminated UTF-16 pointers, not BSTRs.
            /// </summary>
            void SetComputer([In, MarshalAs(UnmanagedType.LPWStr)]string pszComputerName, [In, MarshalAs(UnmanagedType.LPWStr)]string pszUserName, [In, MarshalAs(UnmanagedType.LPWStr)]string pszPassword);
        }

        [ComImport, Guid("0C87E64E-3B7A-11D2-B9E0-00C04FD8DBF7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDsObjectPicker {
            /// <summary>
            /// Configures the picker; InvokeDialog is the call that shows it.
            /// </summary>
            void Initialize([In]DSOP_INIT_INFO pInitInfo);

            /// <summary>
            /// PreserveSig returns the HRESULT, so the caller must check it before using the
            /// selections.
            /// </summary>
            [PreserveSig]
            int InvokeDialog([In]IntPtr hWnd, out IDataObject ppdoSelections);
        }

        [ComImport, Guid("3853DC76-9F35-407c-88A1-D19344365FBC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEffectivePermission {
            /// <summary>
            /// Results come back as two raw pointers, each with an element count, that the caller
            /// reads with the Marshal class.
            /// </summary>
            void GetEffectivePermission([In]IntPtr pObjectType, [In]IntPtr pUserSid, [In, MarshalAs(UnmanagedType.LPWStr)]string pszServerName, [In]IntPtr pSD, out IntPtr ppObjectTypeList, out int pcObjectTypeListLength, out IntPtr ppGrantedAccessList, out int pcGrantedAccessListLength);
        }

        /// <summary>
        /// Folder type description. ID, SubTypes and the Allowed collections are getter-only; the
        /// rest can be set. Collection properties return raw interface pointers as object.
        /// </summary>
        [ComImport, Guid("44E30646-AC98-4E51-B19D-970E8BD9D69E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IFolderExtType {
            string ID { [return: MarshalAs(UnmanagedType.BStr)] get; }

            string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

            int Flags { get; set; }

            object SubTypes { [return: MarshalAs(UnmanagedType.Interface)] get; }

            string PropCardID { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

            int DefaultStyle { get; set; }

            string DefaultViewID { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

            string DefaultTemplateID { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

            string Url { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

            /// <summary>
            /// The icon travels as a VARIANT, so its concrete type depends on what the component
            /// stores.
            /// </summary>
            object Icon { [return: MarshalAs(UnmanagedType.Struct)] get; [param: MarshalAs(UnmanagedType.Struct)] set; }

            int ViewCycleCount { get; set; }

            int RefreshTimeout { get; set; }

            object AllowedViews { [return: MarshalAs(UnmanagedType.Interface)] get; }

            object AllowedTemplates { [return: MarshalAs(UnmanagedType.Interface)] get; }

            object AllowedCardTypes { [return: MarshalAs(UnmanagedType.Interface)] get; }

            object AllowedFolderTypes { [return: MarshalAs(UnmanagedType.Interface)] get; }

            string FolderCardLocation { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        }

        /// <summary>
        /// Same collection shape as ICardSubTypeCollection, including enumeration, default indexer
        /// and VARIANT index for Remove.
        /// </summary>
        [ComImport, Guid("69944FB3-F303-4A8C-ADCA-337B9D2059D5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IFolderExtTypeCollection : IEnumerable {
            [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))][DispId(-4)]
            new IEnumerator GetEnumerator();

            object this[object index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

            int Count { get; }

            [return: MarshalAs(UnmanagedType.VariantBool)]
            bool Contains([In, MarshalAs(UnmanagedType.BStr)] string key);

            /// <summary>
            /// Unlike the card sub-type collection, creation needs only the folder type id.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object AddNew([In, MarshalAs(UnmanagedType.BStr)] string folderTypeID);

            void Remove([In, MarshalAs(UnmanagedType.Struct)] object index);

            void Clear();
        }

        [ComImport, Guid("5BEE8DB7-B32F-4092-9012-534FD1DF9FB8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavCardSubTypesExtension {
            void GetCardSubTypes([In]IntPtr cardTypes);

            /// <summary>
            /// Card ids go in and type ids come out as VARIANTs, which can carry SAFEARRAYs.
            /// </summary>
            void LookupSubTypes([In, MarshalAs(UnmanagedType.Struct)]object arrCardIds, [Out, MarshalAs(UnmanagedType.Struct)]out object arrCardTypeIds);
        }

        /// <summary>
        /// Commands are addressed by integer index, with Count giving how many there are.
        /// </summary>
        [ComImport, Guid("F62D5E84-47F1-4315-8569-64EB322E89A6"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavCommandExtension {
            int Count { get; }

            /// <summary>
            /// The four ref arguments go both ways, so the caller's values are replaced by whatever
            /// the component writes back.
            /// </summary>
            int GetCommandInfo([In]int index, [In, Out, MarshalAs(UnmanagedType.BStr)]ref string cmdName, [In, Out, MarshalAs(UnmanagedType.Struct)]ref object picture, [In, Out, MarshalAs(UnmanagedType.BStr)]ref string cmdDesc, [In, Out, MarshalAs(UnmanagedType.BStr)]ref string subCmdName);

            /// <summary>
            /// Status for one command index against a folder and a selection; the selection ids go
            /// as a VARIANT.
            /// </summary>
            int QueryStatus([In]int index, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIDs);

            void InvokeCommand([In]int index, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIDs);
        }

        [ComImport, Guid("2F7316DF-600E-4855-946F-0F3CB0171017"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavCommandExtension2 {
            /// <summary>
            /// Takes several indices in one VARIANT and returns all statuses in one VARIANT, where
            /// QueryStatus handles one index per call.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Struct)]
            object QueryStatusEx([In, MarshalAs(UnmanagedType.Struct)]object indices, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIDs);
        }

        [ComImport, Guid("D28BFF38-9E26-47D9-83FE-F73EB210F702"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavControlExtension {
            int FolderControl([In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId);
        }

        [ComImport, Guid("EBD68EAC-FAE9-4DAA-91E7-1E8A3D8272FE"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavEventExtension {
            void OnStartup();

            void OnShutdown();
        }

        [ComImport, Guid("673D2D72-E95C-4F47-86A9-BF36E4709F53"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavExtension {
            /// <summary>
            /// SupportedTypes is an int read as a whole; GetName is asked per extension type.
            /// </summary>
            int SupportedTypes { get; }

            [return: MarshalAs(UnmanagedType.BStr)]
            string GetName([In]int extensionType);
        }

        [ComImport, Guid("F6745266-62FE-4B2B-AF45-4EB123F0236A"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavFolderExtTypesExtension {
            void GetTypes([In, MarshalAs(UnmanagedType.Interface)]object types);
        }

        [ComImport, Guid("D28BFF18-9E26-47D9-83FE-F73EB210F702"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavPickerExtension {
            /// <summary>
            /// The picked accounts come back inside a VARIANT.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Struct)]
            object PickAccounts([In]int accountTypes);

            /// <summary>
            /// One input VARIANT of SIDs yields three output VARIANTs: account names, common names
            /// and account types.
            /// </summary>
            void LookupSids([In, MarshalAs(UnmanagedType.Struct)]object accountSids, [MarshalAs(UnmanagedType.Struct)]out object accountNames, [MarshalAs(UnmanagedType.Struct)]out object commonNames, [MarshalAs(UnmanagedType.Struct)]out object accountTypes);

            void LookupAccounts([In, MarshalAs(UnmanagedType.Struct)]object accountNames, [MarshalAs(UnmanagedType.Struct)]out object accountSids, [MarshalAs(UnmanagedType.Struct)]out object commonNames, [MarshalAs(UnmanagedType.Struct)]out object accountTypes);
        }

        [ComImport, Guid("91A18BE2-039C-42ff-88C9-CAE50E9AC947"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavPickerExtension2 {
            /// <summary>
            /// Both formats are passed as ints and the converted names come back in one VARIANT.
            /// </summary>
            void LookupNames([In]int formatOffered, [In]int formatDesired, [In, MarshalAs(UnmanagedType.Struct)]object names, [MarshalAs(UnmanagedType.Struct)]out object result);
        }

        [ComImport, Guid("129EF01D-7B08-4819-B192-20460D9786FE"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavPropPagesExtension {
            int GetCount([In]int pageType);

            /// <summary>
            /// Pages are looked up by page type and index; the name and class id are returned as
            /// BSTR out parameters.
            /// </summary>
            void GetPropPageInfo([In]int pageType, [In]int pageIndex, [Out, MarshalAs(UnmanagedType.BStr)]out string pageName, [Out, MarshalAs(UnmanagedType.BStr)]out string classId);
        }

        [ComImport, Guid("1EEFA974-BE82-49c2-9B39-45631DE21172"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavReportExtension {
            /// <summary>
            /// The grid goes as a VARIANT and the row collection as a raw pointer.
            /// </summary>
            void CreateReport([In, MarshalAs(UnmanagedType.Struct)]object grid, [In]IntPtr infoRowCollection, [In, MarshalAs(UnmanagedType.BStr)]string folderId);
        }

        [ComImport, Guid("00DA7B3E-57A4-4678-827B-22B41F71C25C"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavStandardCommandExtension {
            int Count { get; }

            /// <summary>
            /// Returns only an int for the given index, unlike INavCommandExtension.GetCommandInfo,
            /// which fills ref arguments.
            /// </summary>
            int GetCommandInfo([In]int index);

            int QueryStatus([In]int command, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIds, [In, Optional, MarshalAs(UnmanagedType.Struct)]object commandParams);

            void InvokeCommand([In]int command, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIds, [In, Optional, MarshalAs(UnmanagedType.Struct)]object commandParams);

            [return: MarshalAs(UnmanagedType.Struct)]
            object QueryStatusEx([In, MarshalAs(UnmanagedType.Struct)]object indices, [In]int folderType, [In, MarshalAs(UnmanagedType.BStr)]string folderId, [In, MarshalAs(UnmanagedType.Struct)]object selectionIds, [In, Optional, MarshalAs(UnmanagedType.Struct)]object commandParams);
        }

        [ComImport, Guid("D5635C61-713A-43CA-8062-C347FA1F4BB5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface INavigator {
            /// <summary>
            /// The explicit DispId pins the dispatch id that late-bound callers use for this
            /// property, so it must match the component's own.
            /// </summary>
            [DispId(50333185)]
            string CurrentFolderId { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        }
    }
}
