using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the staff dictionary and the sections the settings pages name (the same values as the
	/// back office's CardDefs.RefStaff).
	/// </summary>
	public static class RefStaff
	{
		public static readonly Guid ID = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");

		/// <summary>Departments.</summary>
		public static class Units
		{
			public static readonly Guid ID = new Guid("7473F07F-11ED-4762-9F1E-7FF10808DDD1");
		}

		/// <summary>Groups.</summary>
		public static class AlternateHierarchy
		{
			public static readonly Guid ID = new Guid("5B607FFC-7EA2-47B1-90D4-BB72A0FE7280");
		}
	}
}
