using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Id of the navigator card, which holds the users' view settings.
	/// </summary>
	public static class NavigatorCard
	{
		public static readonly Guid ID = new Guid("A7F9784B-96A4-4B3E-B820-2E714A2A1463");
	}
}
