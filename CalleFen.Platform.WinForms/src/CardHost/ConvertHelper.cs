using System;
using CalleFen.Platform.WinForms;

namespace CalleFen.Platform.CardHost
{
	/// <summary>
	/// Conversions of the values the native host passes in and out.
	/// </summary>
	public static class ConvertHelper
	{
		/// <summary>
		/// A native parameter collection becomes a <see cref="ParameterCollection"/>; any other
		/// value, null included, passes through.
		/// </summary>
		public static object MarshalFromNative(object value)
		{
			return ParameterCollection.MarshalFromNative(value);
		}

		// The host wrappers of this namespace use the identifier forms of the WinForms helpers.
		internal static string GuidToString(Guid value)
		{
			return WinForms.ConvertHelper.GuidToString(value);
		}

		internal static Guid StringToGuid(string value)
		{
			return WinForms.ConvertHelper.StringToGuid(value);
		}

		internal static Guid[] GetGuids(object value)
		{
			return WinForms.ConvertHelper.GetGuids(value);
		}
	}
}
