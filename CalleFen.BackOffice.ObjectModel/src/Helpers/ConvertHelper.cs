/*
 * Extension methods that turn a Guid into upper-case braced text and parse text back into a
 * nullable Guid.
 */
namespace CalleFen.BackOffice.Helpers
{
	using System;

	internal static class ConvertHelper
	{
		#region Methods.Public

		public static string GuidToString(this Guid value)
		{
			return value.ToString("B").ToUpperInvariant();
		}

		public static Guid? StringToGuid(this string value)
		{
			Guid result = Guid.Empty;
			if (Guid.TryParse(value, out result))
				return result;

			// A null result means the input was null or not parseable.
			return null;
		}
		#endregion
	}
}
