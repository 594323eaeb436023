using System;
using System.ComponentModel;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    ///     Implements a common dialog box that allows a user to display and select a <see cref="Domain"/> object.
    /// </summary>
    [ResDescription("SelectDomainDialog")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(SelectDomainDialog), "SelectDomainDialog.png")]
    public sealed class SelectDomainDialog : CommonDialog
    {
        private Domain selectedDomain;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SelectDomainDialog"/> class.
        /// </summary>
        public SelectDomainDialog()
        {
        }

        /// <summary>
        ///     Gets or sets the computer with which to begin the search.
        /// </summary>
        [DefaultValue(null)]
        [ResDescription("SelectDomainDialog_TargetComputer")]
        [ResCategory("Behavior")]
        public string TargetComputer
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets the domain selected by the user.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Domain SelectedDomain
        {
            get
            {
                return this.selectedDomain;
            }
        }

        /// <summary>
        ///     Resets all options to their default values.
        /// </summary>
        public override void Reset()
        {
            this.TargetComputer = null;
            this.selectedDomain = null;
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
            // The browser and the returned path are declared outside the try so the finally block
            // can always release them.
            NativeMethods.IDsBrowseDomainTree browser = null;
            var pDomainPath = IntPtr.Zero;
            try
            {
                var clsid = NativeMethods.CLSID_DsDomainTreeBrowser;
                var iid = typeof(NativeMethods.IDsBrowseDomainTree).GUID;
                object obj;
                Marshal.ThrowExceptionForHR(NativeMethods.CoCreateInstance(ref clsid, IntPtr.Zero, NativeMethods.CLSCTX_INPROC_SERVER | NativeMethods.CLSCTX_INPROC_HANDLER, ref iid, out obj));
                browser = (NativeMethods.IDsBrowseDomainTree)obj;
                // When TargetComputer is null, no specific computer is passed to the browser.
                browser.SetComputer(this.TargetComputer, null, null);
                // The flags widen the tree to mixed-mode, external and trust-linked domains.
                browser.BrowseTo(new HandleRef(this, hwndOwner), out pDomainPath, NativeMethods.DBDTF_RETURNMIXEDDOMAINS | NativeMethods.DBDTF_RETURNEXTERNAL | NativeMethods.DBDTF_RETURNINOUTBOUND);
                // A zero path pointer is treated as a cancel.
                if (pDomainPath == IntPtr.Zero)
                {
                    return false;
                }

                var path = Marshal.PtrToStringUni(pDomainPath);
                try
                {
                    var context = new DirectoryContext(DirectoryContextType.Domain, path);
                    // Domain.GetDomain contacts the directory, so a domain the user can browse to
                    // may still fail to resolve here.
                    this.selectedDomain = Domain.GetDomain(context);
                    return true;
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                    // A domain that cannot be found is reported through the site's UI service and
                    // counts as not selected. Other exceptions propagate.
                    UIServiceHelper.ShowError(this.Site, Resources.Error_ADObjectNotFound);
                }

                return false;
            }
            finally
            {
                if (browser != null)
                {
                    Marshal.ReleaseComObject(browser);
                }

                if (pDomainPath != IntPtr.Zero)
                {
                    // The path returned by the browser is owned by the caller and must be freed
                    // with the COM allocator.
                    Marshal.FreeCoTaskMem(pDomainPath);
                }
            }
        }
    }
}
