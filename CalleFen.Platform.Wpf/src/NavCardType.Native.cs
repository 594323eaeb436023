using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// The wrapper's construction over a native card sub-type, as NavCardTypeCollection makes it.
	/// </summary>
	public sealed partial class NavCardType
	{
		internal NavCardType(UserSession session, object nativeObj)
		{
			if (session == null)
				throw Error.ArgumentNull("session");

			if (nativeObj == null)
				throw Error.ArgumentNull("nativeObj");

			this.session = session;
			// The direct cast throws InvalidCastException when the object is not a native card
			// sub-type.
			this.nativeObj = (NativeMethods.ICardSubType)nativeObj;
			this.showModes = new List<String>();
		}
	}
}
