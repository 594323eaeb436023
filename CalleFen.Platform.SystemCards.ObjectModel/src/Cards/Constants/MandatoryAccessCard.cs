using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the mandatory access card and its sections. They are given nowhere else; these fixed
	/// values are used everywhere the same.
	/// </summary>
	public static class MandatoryAccessCard
	{
		public static readonly Guid ID = new Guid("0F5F97E8-E784-4E46-B33F-1E6AB72BAD71");

		/// <summary>The mandatory access levels.</summary>
		public static class AccessLevels
		{
			public static readonly Guid ID = new Guid("373EBC3C-3DDD-4362-B443-AA18529DD2E5");
		}

		/// <summary>The level of each employee account.</summary>
		public static class EmployeesAccess
		{
			public static readonly Guid ID = new Guid("62BDBA42-1914-4460-9951-0B2C5C083551");
		}
	}
}
