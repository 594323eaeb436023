/*
 * Three kinds of grid view field collection; UnitDepartment = 0 is default.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public enum GridViewFieldCollectionType
	{
		UnitDepartment = 0,
		UnitEmployee = 1,
		GroupElement = 2
	}
}
