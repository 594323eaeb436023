/*
 * Lists business process error kinds; None = 0 is the default.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public enum BusinessProcessErrorType
	{
		None = 0,
		OperationNotSet = 1,
		OperationNotAllowed = 2,
		TooMuchInstances = 3,
		TemplateNotExists = 4
	}
}
