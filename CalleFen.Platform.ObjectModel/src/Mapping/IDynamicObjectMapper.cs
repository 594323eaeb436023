/*
 * Declares one method that loads a mapper for a given object.
 */
namespace CalleFen.Platform.ObjectModel.Mapping
{
	public interface IDynamicObjectMapper
	{
		void LoadMapperForObject(ObjectBase objectInstance);
	}
}
