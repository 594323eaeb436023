/*
 * Wraps a native card subtype object, and most interface members read or write straight through to
 * it. The icon is decoded from the native bytes on first read and cached until a new icon is
 * written. The nested card-type collection is built on first access and shares this instance's
 * session. NavCardTypeCollection builds these wrappers and keeps one per Id.
 */
using System;
using System.Drawing;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Interop;
using System.Collections.Generic;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Represents a single navigation card type.
	/// </summary>
	public sealed partial class NavCardType : INavCardType, INavCardType2
	{
		private UserSession session;
		private NativeMethods.ICardSubType nativeObj;
		private Icon icon;
		private bool iconAccessed;
		private IList<String> showModes;

		private NavCardTypeCollection subTypes;

		Guid INavCardType.Id
		{
			// Parsed from the native string ID on every read.
			get { return ConvertHelper.StringToGuid(nativeObj.ID); }
		}

		string INavCardType.Alias
		{
			get { return nativeObj.Alias; }
			set { nativeObj.Alias = value; }
		}

		string INavCardType.Name
		{
			get { return nativeObj.Name; }
			set { nativeObj.Name = value; }
		}

		NavCardTypeFlags INavCardType.Flags
		{
			get { return (NavCardTypeFlags)nativeObj.Flags; }
			set { nativeObj.Flags = (int)value; }
		}

		Icon INavCardType.Icon
		{
			get
			{
				// A flag rather than a null check, so a null decode result is cached too.
				if (!iconAccessed)
				{
					iconAccessed = true;
					icon = ConvertHelper.GetIcon((byte[])nativeObj.Icon);
				}

				return icon;
			}
			set
			{
				nativeObj.Icon = ConvertHelper.GetIconBytes(value);
				// Clearing the flag makes the next read decode the bytes just written.
				iconAccessed = false;
			}
		}

		IList<String> INavCardType2.ShowModes
		{
			get { return showModes; }
		}

		INavCardTypeCollection INavCardType.CardTypes
		{
			// Built once on first access and reused afterwards.
			get { return subTypes ?? (subTypes = new NavCardTypeCollection(session, nativeObj.SubTypes)); }
		}
	}
}
