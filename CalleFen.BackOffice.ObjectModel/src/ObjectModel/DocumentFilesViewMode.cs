/*
 * Declares the file role (main or additional) and the file list layout enums.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	public enum DocumentFileType : int
	{
		Main,
		Additional
	}

	public enum DocumentFilesViewMode : int
	{
		List = 0,
		Column = 1,
		SeveralColumns = 2
	}
}
