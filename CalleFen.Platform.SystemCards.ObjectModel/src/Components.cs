/*
 * A card object that holds the list of component file groups, stored under the registered key
 * "FileGroupsList" and readable only through the FileGroups getter.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	public class Components : ObjectBase
	{
		public static ObjectProperty FileGroupsProperty = ObjectProperty.Register("FileGroupsList", typeof(ObjectCollection<ComponentsFileGroup>), typeof(Components));

		public Components()
		{
		}

		internal Components(ObjectInitializationData data) : base(data)
		{
		}
		
		public ObjectCollection<ComponentsFileGroup> FileGroups
		{
			get { return (ObjectCollection<ComponentsFileGroup>)GetValue(FileGroupsProperty); }
		}
	}
}
