/*
 * Shows the Windows directory object picker and turns the user's choices into DirectoryEntry
 * objects. RunDialog builds one scope record per recognised flag in SelectionScopes, each carrying
 * filter flags derived from SelectionTypes. It copies those records into a CoTaskMem block, passes
 * it to the picker's Initialize, and frees the block before the dialog is shown. The picker COM
 * object is created on the first run, kept for later runs and released in Dispose. When the dialog
 * returns data, the selection list is read from global memory and one DirectoryEntry is built per
 * selected path, exposed read-only through SelectedItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.DirectoryServices;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalleFen.Platform.Interop;
using CalleFen.Platform.WinForms.Design;
namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    ///     Implements a common dialog box that allows a user to select directory entries
    ///     in Windows directory services such as Active Directory.
    /// </summary>
    [ResDescription("SelectDirectoryEntryDialog")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(SelectDirectoryEntryDialog), "SelectDirectoryEntryDialog.png")]
    public sealed class SelectDirectoryEntryDialog : CommonDialog
    {
        /// <summary>
        /// Set by the first InitializePicker call and reused afterwards; InvokePicker dereferences
        /// it, so InitializePicker must run first.
        /// </summary>
        private NativeMethods.IDsObjectPicker objectPicker;
        /// <summary>
        /// Replaced only after a run that returns data. A cancelled run returns before the Clear,
        /// so the previous selection survives.
        /// </summary>
        private List<DirectoryEntry> selectedItems = new List<DirectoryEntry>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="SelectDirectoryEntryDialog"/> class.
        /// </summary>
        public SelectDirectoryEntryDialog()
        {
            // Matches the DefaultValue attributes and what Reset restores.
            this.SelectionScopes = SelectDirectoryEntryScopes.All;
            this.SelectionTypes = SelectDirectoryEntryTypes.All;
        }

        /// <summary>
        ///     Gets or sets the computer with which to begin the search.
        /// </summary>
        [ResDescription("SelectDirectoryEntryDialog_TargetComputer")]
        [ResCategory("Behavior")]
        [DefaultValue(null)]
        public string TargetComputer
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the user can select more than one directory entry.
        /// </summary>
        [ResDescription("SelectDirectoryEntryDialog_Multiselect")]
        [ResCategory("Behavior")]
        [DefaultValue(false)]
        public bool Multiselect
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the scopes from which the user can select directory entries.
        /// </summary>
        [ResDescription("SelectDirectoryEntryDialog_SelectionScopes")]
        [ResCategory("Behavior")]
        [TypeConverter(typeof(EnumFlagsConverter))]
        [DefaultValue(SelectDirectoryEntryScopes.All)]
        public SelectDirectoryEntryScopes SelectionScopes
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the types of directory entries the user can select.
        /// </summary>
        [ResDescription("SelectDirectoryEntryDialog_SelectionTypes")]
        [ResCategory("Behavior")]
        [TypeConverter(typeof(EnumFlagsConverter))]
        [DefaultValue(SelectDirectoryEntryTypes.All)]
        public SelectDirectoryEntryTypes SelectionTypes
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets the items selected by the user.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<DirectoryEntry> SelectedItems
        {
            get
            {
                // AsReadOnly wraps the live list, so a collection obtained earlier reflects later
                // runs and Reset.
                return this.selectedItems.AsReadOnly();
            }
        }

        /// <summary>
        ///     Resets all options to their default values.
        /// </summary>
        public override void Reset()
        {
            // Clears the list but does not dispose the entries or release the cached picker.
            this.selectedItems.Clear();
            this.TargetComputer = null;
            this.Multiselect = false;
            this.SelectionScopes = SelectDirectoryEntryScopes.All;
            this.SelectionTypes = SelectDirectoryEntryTypes.All;
        }

        /// <summary>
        ///     Specifies a common dialog box.
        /// </summary>
        /// <param name="hwndOwner">A handle to the window that owns the dialog box.</param>
        /// <returns>
        ///     <see langword="true"/> if the dialog box was successfully run. Because there is no reasonable default value returned
        ///     by this method, you should access relevant properties of this class instance to determine the user's selection.
        /// </returns>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // Scopes are built fresh on each run, so property changes between runs take effect. If
            // no recognised scope flag is set, the array is empty and a zero count is passed.
            var scopeInfos = this.CreateScopes();
            // The buffer holds the records back to back. For example, three scopes need 3 ×
            // DSOP_SCOPE_INIT_INFO.Size bytes.
            var infoPtr = Marshal.AllocCoTaskMem(scopeInfos.Length * NativeMethods.DSOP_SCOPE_INIT_INFO.Size);
            try
            {
                var currentInfoPtr = infoPtr;
                for (var i = 0; i < scopeInfos.Length; i++)
                {
                    // fDeleteOld is false because the block is freshly allocated, with no earlier
                    // structure to destroy.
                    Marshal.StructureToPtr(scopeInfos[i], currentInfoPtr, false);
                    currentInfoPtr = NativeMethods.IntPtrAdd(currentInfoPtr, NativeMethods.DSOP_SCOPE_INIT_INFO.Size);
                }

                var initInfo = new NativeMethods.DSOP_INIT_INFO();
                initInfo.pwzTargetComputer = this.TargetComputer;
                initInfo.aDsScopeInfos = infoPtr;
                initInfo.cDsScopeInfos = scopeInfos.Length;
                // Without Multiselect, flOptions stays 0.
                if (this.Multiselect)
                {
                    initInfo.flOptions = NativeMethods.DSOP_FLAG_MULTISELECT;
                }

                this.InitializePicker(initInfo);
            }
            finally
            {
                // Runs as soon as Initialize returns or throws, before the dialog is invoked, so
                // the scope array only has to live through Initialize.
                Marshal.FreeCoTaskMem(infoPtr);
            }

            var dataObject = this.InvokePicker(hwndOwner);
            // A cancelled picker yields a success code with no data object. That passes
            // ThrowExceptionForHR, so it is reported here as false.
            if (dataObject == null)
            {
                return false;
            }

            try
            {
                // If GetSelectedItems throws after this Clear, the list is left empty rather than
                // holding the old selection.
                this.selectedItems.Clear();
                this.selectedItems.AddRange(GetSelectedItems(dataObject));
                return true;
            }
            finally
            {
                // The data object is released whether reading the selection succeeded or threw.
                Marshal.ReleaseComObject(dataObject);
            }
        }

        /// <summary>
        ///     Releases the unmanaged resources used by the <see cref="CommonDialog"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the picker; the finalizer path leaves it alone.
            if (disposing && this.objectPicker != null)
            {
                Marshal.ReleaseComObject(this.objectPicker);
                this.objectPicker = null;
            }

            base.Dispose(disposing);
        }

        internal void InitializePicker(NativeMethods.DSOP_INIT_INFO initInfo)
        {
            // Creation happens once, but Initialize is called on every run, so each run
            // reconfigures the same picker.
            if (this.objectPicker == null)
            {
                var clsid = NativeMethods.CLSID_DsObjectPicker;
                var iid = typeof(NativeMethods.IDsObjectPicker).GUID;
                object obj;
                // Any failing HRESULT from CoCreateInstance becomes a managed exception before the
                // cast.
                Marshal.ThrowExceptionForHR(NativeMethods.CoCreateInstance(ref clsid, IntPtr.Zero, NativeMethods.CLSCTX_INPROC_SERVER | NativeMethods.CLSCTX_INPROC_HANDLER, ref iid, out obj));
                this.objectPicker = (NativeMethods.IDsObjectPicker)obj;
            }

            this.objectPicker.Initialize(initInfo);
        }

        internal NativeMethods.IDataObject InvokePicker(IntPtr hwndOwner)
        {
            NativeMethods.IDataObject dataObject;
            // Only failure codes throw; a success code with a null data object passes through to
            // RunDialog.
            Marshal.ThrowExceptionForHR(this.objectPicker.InvokeDialog(hwndOwner, out dataObject));
            return dataObject;
        }

        private static DirectoryEntry[] GetSelectedItems(NativeMethods.IDataObject dataObject)
        {
            var formatEtc = new FORMATETC();
            // Registered clipboard format ids fit in 16 bits, so the cast keeps the id's bits even
            // if the short reads as negative.
            formatEtc.cfFormat = (short)NativeMethods.CFSTR_DSOP_DS_SELECTION_LIST.Id;
            formatEtc.dwAspect = DVASPECT.DVASPECT_CONTENT;
            // An lindex of -1 requests all of the content rather than one piece of it.
            formatEtc.lindex = -1;
            formatEtc.tymed = TYMED.TYMED_HGLOBAL;
            NativeMethods.STGMEDIUM stgMedium;
            dataObject.GetData(ref formatEtc, out stgMedium);

            var ptr = IntPtr.Zero;
            try
            {
                // Locking turns the HGLOBAL handle into a readable pointer; a zero result is
                // turned into an exception carrying the last Win32 error.
                ptr = NativeMethods.GlobalLock(stgMedium.pData);
                if (ptr == IntPtr.Zero)
                {
                    throw Error.LastWin32Error(Resources.Error_SelectDirectoryEntryDialog_UnableToRetrieveObject);
                }

                var count = Marshal.ReadInt32(ptr);
                // Selection records begin 8 bytes in, after the 4-byte count read above and a
                // second 4-byte field in the list header.
                var selectionPtr = NativeMethods.IntPtrAdd(ptr, 8);
                // A count of zero gives an empty array and an empty selection.
                var items = new DirectoryEntry[count];
                for (var i = 0; i < count; i++)
                {
                    var selection = (NativeMethods.DS_SELECTION)Marshal.PtrToStructure(selectionPtr, typeof(NativeMethods.DS_SELECTION));
                    // Only the ADs path of each selection is used; the DirectoryEntry is built
                    // from that path alone.
                    items[i] = new DirectoryEntry(selection.pwzADsPath);
                    // Steps by the marshalled size of one DS_SELECTION so each iteration reads the
                    // next record.
                    selectionPtr = NativeMethods.IntPtrAdd(selectionPtr, Marshal.SizeOf(typeof(NativeMethods.DS_SELECTION)));
                }

                return items;
            }
            finally
            {
                // Unlock only if the lock succeeded. ReleaseStgMedium runs in every case and frees
                // the medium GetData returned.
                if (ptr != IntPtr.Zero)
                {
                    NativeMethods.GlobalUnlock(ptr);
                }

                NativeMethods.ReleaseStgMedium(ref stgMedium);
            }
        }

        private NativeMethods.DSOP_SCOPE_INIT_INFO[] CreateScopes()
        {
            // Every scope shares this scope value; only the joined-domain scope adds bit 0x1.
            var defaultAttributes = 0x000003C0;
            // Uplevel and downlevel filters are computed once and shared by every scope record.
            var upLevel = GetFilterFlags(this.SelectionTypes, true);
            var downLevel = GetFilterFlags(this.SelectionTypes, false);
            var scopeInitInfos = new List<NativeMethods.DSOP_SCOPE_INIT_INFO>();
            // Records follow the order of these checks. For example, JoinedDomain | Workgroup
            // yields two records: joined domain first, then workgroup.
            if ((this.SelectionScopes & SelectDirectoryEntryScopes.TargetComputer) != 0)
            {
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_TARGET_COMPUTER, defaultAttributes, upLevel, downLevel));
            }

            if ((this.SelectionScopes & SelectDirectoryEntryScopes.JoinedDomain) != 0)
            {
                // One record covers both the uplevel and downlevel joined-domain types.
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN | NativeMethods.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN, defaultAttributes | 0x00000001, upLevel, downLevel));
            }

            if ((this.SelectionScopes & SelectDirectoryEntryScopes.EnterpriseDomain) != 0)
            {
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN, defaultAttributes, upLevel, downLevel));
            }

            if ((this.SelectionScopes & SelectDirectoryEntryScopes.GlobalCatalog) != 0)
            {
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_GLOBAL_CATALOG, defaultAttributes, upLevel, downLevel));
            }

            if ((this.SelectionScopes & SelectDirectoryEntryScopes.ExternalDomain) != 0)
            {
                // As with the joined domain, both external domain types share one record.
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN | NativeMethods.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN, defaultAttributes, upLevel, downLevel));
            }

            if ((this.SelectionScopes & SelectDirectoryEntryScopes.Workgroup) != 0)
            {
                scopeInitInfos.Add(CreateScope(NativeMethods.DSOP_SCOPE_TYPE_WORKGROUP, defaultAttributes, upLevel, downLevel));
            }

            return scopeInitInfos.ToArray();
        }

        private static NativeMethods.DSOP_SCOPE_INIT_INFO CreateScope(int flType, int flScope, int flUplevel, int flDownlevel)
        {
            // Only these four fields are set; the uplevel filter goes into flUplevelBothModes, and
            // every other field keeps its default.
            return new NativeMethods.DSOP_SCOPE_INIT_INFO
            {
                flType = flType,
                flScope = flScope,
                flUplevelBothModes = flUplevel,
                flDownlevel = flDownlevel
            };
        }

        /// <summary>
        /// Maps type flags to picker filter bits, with a separate table for each level. For
        /// example, Users | Computers gives DSOP_FILTER_USERS | DSOP_FILTER_COMPUTERS for uplevel.
        /// For downlevel it gives the downlevel users and computers bits plus the
        /// exclude-builtin-groups bit, since BuiltinGroups is unset.
        /// </summary>
        private static int GetFilterFlags(SelectDirectoryEntryTypes selectionTypes, bool upLevel)
        {
            var attributes = 0x00000000;
            if (upLevel)
            {
                if ((selectionTypes & SelectDirectoryEntryTypes.Users) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_USERS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.BuiltinGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_BUILTIN_GROUPS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.WellKnownPrincipals) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_WELL_KNOWN_PRINCIPALS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.LocalSecurityGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.GlobalSecurityGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_GLOBAL_GROUPS_SE;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.UniversalSecurityGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_UNIVERSAL_GROUPS_SE;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.LocalDistributionGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.GlobalDistributionGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_GLOBAL_GROUPS_DL;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.UniversalDistributionGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_UNIVERSAL_GROUPS_DL;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.Contacts) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_CONTACTS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.Computers) != 0)
                {
                    attributes |= NativeMethods.DSOP_FILTER_COMPUTERS;
                }

                return attributes;
            }
            else
            {
                // The downlevel table has no bits for distribution groups, universal groups or
                // contacts, so those types add nothing here.
                if ((selectionTypes & SelectDirectoryEntryTypes.Users) != 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_USERS;
                }

                // The test is inverted: downlevel builtin groups are controlled by an exclusion
                // bit that is added when BuiltinGroups is not requested.
                if ((selectionTypes & SelectDirectoryEntryTypes.BuiltinGroups) == 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.WellKnownPrincipals) != 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.LocalSecurityGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.GlobalSecurityGroups) != 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS;
                }

                if ((selectionTypes & SelectDirectoryEntryTypes.Computers) != 0)
                {
                    attributes |= NativeMethods.DSOP_DOWNLEVEL_FILTER_COMPUTERS;
                }

                return attributes;
            }
        }
    }
}
