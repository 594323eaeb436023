/*
 * Node kinds in a task tree; Task = 0 is default.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public enum TaskTreeNodeType
	{
		Task = 0,
		Delegate = 1,
		TaskGroup = 2
	}
}
