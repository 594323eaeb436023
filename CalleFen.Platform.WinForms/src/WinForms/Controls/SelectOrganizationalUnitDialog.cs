using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    ///     Implements a common dialog box that allows a user to select an organizational unit in Active Directory.
    /// </summary>
    [ResDescription("SelectOrganizationalUnitDialog")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(SelectOrganizationalUnitDialog), "SelectOrganizationalUnitDialog.png")]
    public sealed class SelectOrganizationalUnitDialog : CommonDialog
    {
        private DirectoryEntry selectedUnit;
        /// <summary>
        /// Paths that failed to bind are remembered so later selections of them keep OK disabled.
        /// The set is never cleared, not even by Reset.
        /// </summary>
        private HashSet<string> notResolvedItems = new HashSet<string>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="SelectOrganizationalUnitDialog"/> class.
        /// </summary>
        public SelectOrganizationalUnitDialog()
        {
        }

        /// <summary>
        ///     Gets the organizational unit selected by the user.
        /// </summary>
        [Browsable(false)]
        public DirectoryEntry SelectedOrganizationalUnit
        {
            get
            {
                return this.selectedUnit;
            }
        }

        /// <summary>
        ///     Gets or sets the object to display in the dialog box.
        /// </summary>
        public string Root
        {
            get;
            set;
        }

        /// <summary>
        ///     Resets all options to their default values.
        /// </summary>
        public override void Reset()
        {
            // Reset leaves Root unchanged.
            this.selectedUnit = null;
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
            var info = new NativeMethods.DSBROWSEINFO();
            // A non-empty Root restricts the tree. Otherwise the entire directory is shown.
            info.dwFlags = NativeMethods.DSBI_RETURN_FORMAT | NativeMethods.DSBI_IGNORETREATASLEAF;
            if (!string.IsNullOrEmpty(this.Root))
            {
                info.pszRoot = Marshal.StringToCoTaskMemUni(this.Root);
            }
            else
            {
                info.dwFlags |= NativeMethods.DSBI_ENTIREDIRECTORY;
                info.pszRoot = IntPtr.Zero;
            }

            info.dwReturnFormat = NativeMethods.ADS_FORMAT_X500;
            info.hWndOwner = hwndOwner;
            // The delegate is created inline and is not stored in a field. The callback is only
            // used during the synchronous DsBrowseForContainer call.
            info.pfnCallback = this.ContainerBrowseCallback;
            // The buffer holds 2048 UTF-16 characters, which is 4096 bytes. Longer paths are
            // limited by this buffer.
            info.cchPath = 2048;
            info.pszPath = Marshal.AllocCoTaskMem(info.cchPath * sizeof(char));
            info.pszCaption = Resources.SelectOrganizationalUnitDialog_Caption;
            info.pszTitle = Resources.SelectOrganizationalUnitDialog_Title;
            try
            {
                if (NativeMethods.DsBrowseForContainer(info) != NativeMethods.IDOK)
                {
                    return false;
                }

                var adsPath = Marshal.PtrToStringUni(info.pszPath);
                this.selectedUnit = new DirectoryEntry(adsPath);
                return true;
            }
            finally
            {
                Marshal.FreeCoTaskMem(info.pszPath);
                // This frees pszRoot only when it was allocated above. The check reads Root again,
                // so Root must not change during the modal call.
                if (!string.IsNullOrEmpty(this.Root))
                {
                    Marshal.FreeCoTaskMem(info.pszRoot);
                }
            }
        }

        private int ContainerBrowseCallback(IntPtr hWnd, int msg, IntPtr lParam, IntPtr lpData)
        {
            var result = 0;
            switch (msg)
            {
                case NativeMethods.BFFM_SELCHANGED:
                    result = this.OnSelChanged(hWnd, msg, lParam, lpData);
                    break;
                case NativeMethods.DSBM_QUERYINSERT:
                    result = this.OnQueryInsert(hWnd, msg, lParam, lpData);
                    break;
            }

            return result;
        }

        private int OnSelChanged(IntPtr hWnd, int msg, IntPtr lParam, IntPtr lpData)
        {
            var path = Marshal.PtrToStringUni(lParam);
            var info = (NativeMethods.DSBROWSEINFO)Marshal.PtrToStructure(lpData, typeof(NativeMethods.DSBROWSEINFO));
            try
            {
                var entry = new DirectoryEntry(path);
                // OK is enabled only for paths that resolved earlier and whose schema class is
                // organizationalUnit. Reading SchemaClassName binds the entry and can throw.
                NativeMethods.SendMessage(new HandleRef(this, hWnd), NativeMethods.BFFM_ENABLEOK, !this.notResolvedItems.Contains(path) && entry.SchemaClassName == "organizationalUnit" ? NativeMethods.IntPtrOne : IntPtr.Zero, IntPtr.Zero);
            }
            catch (DirectoryServicesCOMException)
            {
                NativeMethods.SendMessage(new HandleRef(this, hWnd), NativeMethods.BFFM_ENABLEOK, IntPtr.Zero, IntPtr.Zero);
                // After a bind failure, OK is disabled and the path is cached so later visits skip
                // straight to disabled.
                this.notResolvedItems.Add(path);
            }

            return 0;
        }

        private int OnQueryInsert(IntPtr hWnd, int msg, IntPtr lParam, IntPtr lpData)
        {
            var item = (NativeMethods.DSBITEM)Marshal.PtrToStructure(lParam, typeof(NativeMethods.DSBITEM));
            if ((item.dwState & NativeMethods.DSBS_ROOT) == 0 && item.pszClass != "organizationalUnit" && item.pszClass != "domainDNS")
            {
                // Every item except the root, organizational units and domains is marked hidden by
                // setting both the state bit and its mask. Returning 1 tells the browser the item
                // was modified.
                Marshal.WriteInt32(lParam, (int)Marshal.OffsetOf(typeof(NativeMethods.DSBITEM), "dwMask"), item.dwMask | NativeMethods.DSBF_STATE);
                Marshal.WriteInt32(lParam, (int)Marshal.OffsetOf(typeof(NativeMethods.DSBITEM), "dwState"), item.dwState | NativeMethods.DSBS_HIDDEN);
                Marshal.WriteInt32(lParam, (int)Marshal.OffsetOf(typeof(NativeMethods.DSBITEM), "dwStateMask"), item.dwStateMask | NativeMethods.DSBS_HIDDEN);
                return 1;
            }

            return 0;
        }
    }
}
