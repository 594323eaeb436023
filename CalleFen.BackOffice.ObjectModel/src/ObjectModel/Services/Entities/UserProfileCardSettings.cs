/*
 * Integer ids for colour-scheme profile settings, plus the default card colour scheme name.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public static class UserProfileCardSettings
	{
		public const int ColorSchemeGrid = 2073;
		public const int ColorSchemeNavigator = 2074;
		public const int ColorSchemeCards = 2075;
		public const string DefaultColorSchemeCards = "Seven Classic";
	}
}
