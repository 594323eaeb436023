/*
 * Wraps one native folder-extension type so managed code can read and edit it through
 * INavFolderType. Every property passes straight through to the native object on each access, with
 * no caching. GUIDs cross the boundary as strings through ConvertHelper, icons as byte arrays, and
 * flag or style enums as plain ints. Child collections come back as new wrappers that share the
 * same UserSession. The four Allowed* getters hand the native collection to a FromIntPtr factory
 * as a raw IUnknown pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using CalleFen.Platform.Extensibility;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	public sealed class NavFolderType : CalleFen.Platform.Extensibility.INavFolderType
	{
		/// <summary>
		/// Both arguments are required. The explicit cast throws InvalidCastException when
		/// nativeObj does not implement IFolderExtType, so a wrong object fails here rather than on
		/// first property access.
		/// </summary>
		internal NavFolderType(CalleFen.Platform.ObjectManager.UserSession session, object nativeObj)
		{
			if (session == null)
			{
				throw Error.ArgumentNull("session");
			}
			if (nativeObj == null)
			{
				throw Error.ArgumentNull("nativeObj");
			}
			this.session = session;
			this.nativeObj = (CalleFen.Platform.Interop.NativeMethods.IFolderExtType)nativeObj;
		}

		public System.Guid Id
		{
			// The Id is read-only here. The native string ID goes through StringToGuid on every
			// read.
			get
			{
				return ConvertHelper.StringToGuid(this.nativeObj.ID);
			}
		}

		public string Name
		{
			get
			{
				return this.nativeObj.Name;
			}
			set
			{
				this.nativeObj.Name = value;
			}
		}

		public CalleFen.Platform.Extensibility.NavFolderTypeFlags Flags
		{
			// The int cast keeps the numeric value unchanged in both directions, so each
			// NavFolderTypeFlags member must carry the same bit value the native side uses.
			get
			{
				return (CalleFen.Platform.Extensibility.NavFolderTypeFlags)this.nativeObj.Flags;
			}
			set
			{
				this.nativeObj.Flags = (int)value;
			}
		}

		public System.Drawing.Icon Icon
		{
			// The native side stores raw icon bytes. Each get builds a new Icon from them, and
			// each set serializes the given Icon back to bytes.
			get
			{
				return ConvertHelper.GetIcon((byte[])this.nativeObj.Icon);
			}
			set
			{
				this.nativeObj.Icon = ConvertHelper.GetIconBytes(value);
			}
		}

		public System.Guid PropCardId
		{
			get
			{
				return ConvertHelper.StringToGuid(this.nativeObj.PropCardID);
			}
			set
			{
				this.nativeObj.PropCardID = ConvertHelper.GuidToString(value);
			}
		}

		public CalleFen.Platform.Extensibility.NavFolderTypeStyles DefaultStyle
		{
			// Like Flags, the style travels as its numeric value, so the enum members must match
			// the native numbering.
			get
			{
				return (CalleFen.Platform.Extensibility.NavFolderTypeStyles)this.nativeObj.DefaultStyle;
			}
			set
			{
				this.nativeObj.DefaultStyle = (int)value;
			}
		}

		public System.Guid DefaultViewId
		{
			get
			{
				return ConvertHelper.StringToGuid(this.nativeObj.DefaultViewID);
			}
			set
			{
				this.nativeObj.DefaultViewID = ConvertHelper.GuidToString(value);
			}
		}

		public System.Guid DefaultTemplateId
		{
			get
			{
				return ConvertHelper.StringToGuid(this.nativeObj.DefaultTemplateID);
			}
			set
			{
				this.nativeObj.DefaultTemplateID = ConvertHelper.GuidToString(value);
			}
		}

		public string Url
		{
			get
			{
				return this.nativeObj.Url;
			}
			set
			{
				this.nativeObj.Url = value;
			}
		}

		public int ViewCycleCount
		{
			get
			{
				return this.nativeObj.ViewCycleCount;
			}
			set
			{
				this.nativeObj.ViewCycleCount = value;
			}
		}

		public int RefreshTimeout
		{
			get
			{
				return this.nativeObj.RefreshTimeout;
			}
			set
			{
				this.nativeObj.RefreshTimeout = value;
			}
		}

		public System.Guid FolderCardLocation
		{
			get
			{
				return ConvertHelper.StringToGuid(this.nativeObj.FolderCardLocation);
			}
			set
			{
				this.nativeObj.FolderCardLocation = ConvertHelper.GuidToString(value);
			}
		}

		public CalleFen.Platform.Extensibility.INavFolderTypeCollection FolderTypes
		{
			// Each read wraps SubTypes in a new collection object. The collection constructor
			// throws if the native SubTypes is null.
			get
			{
				return new NavFolderTypeCollection(this.session, this.nativeObj.SubTypes);
			}
		}

		public CalleFen.Platform.ObjectManager.SystemCards.FolderViewCollection AllowedViews
		{
			// GetIUnknownForObject adds a COM reference, and the finally block drops it whether
			// FromIntPtr returns or throws. The count is therefore back where it started once the
			// getter exits, and anything FromIntPtr keeps must hold a reference of its own.
			get
			{
				System.IntPtr iunknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(this.nativeObj.AllowedViews);
				FolderViewCollection result;
				try
				{
					result = FolderViewCollectionImpl.FromIntPtr(this.session, iunknownForObject);
				}
				finally
				{
					System.Runtime.InteropServices.Marshal.Release(iunknownForObject);
				}
				return result;
			}
		}

		public CalleFen.Platform.ObjectManager.SystemCards.FolderTemplateCollection AllowedTemplates
		{
			// This follows the same add-reference, wrap, then release-in-finally pattern as
			// AllowedViews, applied to the template list.
			get
			{
				System.IntPtr iunknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(this.nativeObj.AllowedTemplates);
				FolderTemplateCollection result;
				try
				{
					result = FolderTemplateCollectionImpl.FromIntPtr(this.session, iunknownForObject);
				}
				finally
				{
					System.Runtime.InteropServices.Marshal.Release(iunknownForObject);
				}
				return result;
			}
		}

		public CalleFen.Platform.ObjectManager.SystemCards.FolderCardTypeCollection AllowedCardTypes
		{
			// This follows the same balanced IUnknown handling as AllowedViews, applied to the
			// allowed card types.
			get
			{
				System.IntPtr iunknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(this.nativeObj.AllowedCardTypes);
				FolderCardTypeCollection result;
				try
				{
					result = FolderCardTypeCollectionImpl.FromIntPtr(this.session, iunknownForObject);
				}
				finally
				{
					System.Runtime.InteropServices.Marshal.Release(iunknownForObject);
				}
				return result;
			}
		}

		public CalleFen.Platform.ObjectManager.SystemCards.FolderSubtypeCollection AllowedFolderTypes
		{
			// This follows the same balanced IUnknown handling as AllowedViews, applied to the
			// allowed folder subtypes.
			get
			{
				System.IntPtr iunknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(this.nativeObj.AllowedFolderTypes);
				FolderSubtypeCollection result;
				try
				{
					result = FolderSubtypeCollectionImpl.FromIntPtr(this.session, iunknownForObject);
				}
				finally
				{
					System.Runtime.InteropServices.Marshal.Release(iunknownForObject);
				}
				return result;
			}
		}

		/// <summary>
		/// The session is passed unchanged to every child wrapper and collection built from this
		/// type.
		/// </summary>
		private CalleFen.Platform.ObjectManager.UserSession session;

		private CalleFen.Platform.Interop.NativeMethods.IFolderExtType nativeObj;
	}
}
