/*
 * Process execution modes; Parallel = 0 is the default value.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	public enum ProcessExecutionMode
	{
		Parallel = 0,
		Sequential = 1,
		Scenario = 2
	}
}
