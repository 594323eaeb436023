/*
 * Versioning mode codes 0 to 3: None, Auto, Manual or Select.
 */
using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	public enum DocumentVersioningType
	{
		None = 0,

		Auto = 1,

		Manual = 2,

		Select = 3
	}
}
