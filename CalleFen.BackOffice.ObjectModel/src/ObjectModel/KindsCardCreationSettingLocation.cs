/*
 * Card creation location choice, with implicit values 0 to 4.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum KindsCardCreationSettingLocation
	{
		None,

		CurrentFolder,

		InitialCardFolder,

		PersonalFolder,

		Custom
	}
}
