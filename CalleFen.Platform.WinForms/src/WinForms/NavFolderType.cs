/*
 * Wraps a native folder extension type object behind INavFolderType and passes each property read
 * and write straight through to it. Guid properties are converted to and from the native string
 * form with ConvertHelper, enums travel as Int32, and the icon travels as a byte array. Child
 * collections are wrapped again on every access. Each read of FolderTypes or of an Allowed*
 * property therefore returns a new wrapper over the native result, and every wrapper shares the
 * session given to the constructor.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using CalleFen.Platform.Extensibility;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.WinForms
{
    public sealed class NavFolderType : INavFolderType
    {
        private UserSession session;
        private IFolderExtType nativeObj;

        /// <summary>
        /// Both arguments must be non-null. The cast to IFolderExtType happens here, so an object
        /// of another COM type fails at construction rather than on its first property access.
        /// </summary>
        internal NavFolderType(UserSession session, object nativeObj)
        {
            if (session == null)
                throw Error.ArgumentNull("session");
            if (nativeObj == null)
                throw Error.ArgumentNull("nativeObj");
            this.session = session;
            this.nativeObj = (IFolderExtType)nativeObj;
        }

        public Guid Id
        {
            get { return ConvertHelper.StringToGuid(nativeObj.ID); }
        }

        public string Name
        {
            get { return nativeObj.Name; }
            set { nativeObj.Name = value; }
        }

        public NavFolderTypeFlags Flags
        {
            // This is a plain numeric cast, so native bits that have no named NavFolderTypeFlags
            // member are kept as they are; the setter writes the raw Int32 back.
            get { return (NavFolderTypeFlags)nativeObj.Flags; }
            set { nativeObj.Flags = (Int32)value; }
        }

        public Icon Icon
        {
            // The native Icon value is cast to byte[] before it is decoded; the setter converts
            // the Icon back into bytes.
            get { return ConvertHelper.GetIcon((byte[])nativeObj.Icon); }
            set { nativeObj.Icon = ConvertHelper.GetIconBytes(value); }
        }

        public Guid PropCardId
        {
            get { return ConvertHelper.StringToGuid(nativeObj.PropCardID); }
            set { nativeObj.PropCardID = ConvertHelper.GuidToString(value); }
        }

        public NavFolderTypeStyles DefaultStyle
        {
            get { return (NavFolderTypeStyles)nativeObj.DefaultStyle; }
            set { nativeObj.DefaultStyle = (Int32)value; }
        }

        public Guid DefaultViewId
        {
            get { return ConvertHelper.StringToGuid(nativeObj.DefaultViewID); }
            set { nativeObj.DefaultViewID = ConvertHelper.GuidToString(value); }
        }

        public Guid DefaultTemplateId
        {
            get { return ConvertHelper.StringToGuid(nativeObj.DefaultTemplateID); }
            set { nativeObj.DefaultTemplateID = ConvertHelper.GuidToString(value); }
        }

        public string Url
        {
            get { return nativeObj.Url; }
            set { nativeObj.Url = value; }
        }

        public Int32 ViewCycleCount
        {
            get { return nativeObj.ViewCycleCount; }
            set { nativeObj.ViewCycleCount = value; }
        }

        public Int32 RefreshTimeout
        {
            get { return nativeObj.RefreshTimeout; }
            set { nativeObj.RefreshTimeout = value; }
        }

        public Guid FolderCardLocation
        {
            get { return ConvertHelper.StringToGuid(nativeObj.FolderCardLocation); }
            set { nativeObj.FolderCardLocation = ConvertHelper.GuidToString(value); }
        }

        public INavFolderTypeCollection FolderTypes
        {
            // A new collection wrapper is built on each read, and its constructor throws if the
            // native SubTypes value is null.
            get { return new NavFolderTypeCollection(session, nativeObj.SubTypes); }
        }

        public FolderViewCollection AllowedViews
        {
            get
            {
                // The native collection is passed on as a raw IUnknown pointer.
                // GetIUnknownForObject adds a reference, and the finally block releases exactly
                // that reference whether FromIntPtr returns or throws. Any reference the returned
                // collection keeps must therefore be its own.
                IntPtr pUnk = Marshal.GetIUnknownForObject(nativeObj.AllowedViews);
                try
                {
                    return FolderViewCollectionImpl.FromIntPtr(session, pUnk);
                }
                finally
                {
                    Marshal.Release(pUnk);
                }
            }
        }

        public FolderTemplateCollection AllowedTemplates
        {
            get
            {
                // Uses the same pointer handling as AllowedViews: the reference added here is
                // released in finally.
                IntPtr pUnk = Marshal.GetIUnknownForObject(nativeObj.AllowedTemplates);
                try
                {
                    return FolderTemplateCollectionImpl.FromIntPtr(session, pUnk);
                }
                finally
                {
                    Marshal.Release(pUnk);
                }
            }
        }

        public FolderCardTypeCollection AllowedCardTypes
        {
            get
            {
                // Uses the same pointer handling as AllowedViews: the reference added here is
                // released in finally.
                IntPtr pUnk = Marshal.GetIUnknownForObject(nativeObj.AllowedCardTypes);
                try
                {
                    return FolderCardTypeCollectionImpl.FromIntPtr(session, pUnk);
                }
                finally
                {
                    Marshal.Release(pUnk);
                }
            }
        }

        public FolderSubtypeCollection AllowedFolderTypes
        {
            get
            {
                // Uses the same pointer handling as AllowedViews: the reference added here is
                // released in finally.
                IntPtr pUnk = Marshal.GetIUnknownForObject(nativeObj.AllowedFolderTypes);
                try
                {
                    return FolderSubtypeCollectionImpl.FromIntPtr(session, pUnk);
                }
                finally
                {
                    Marshal.Release(pUnk);
                }
            }
        }
    }
}
