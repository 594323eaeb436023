/*
 * Maps a task card of type CardTask and exposes six of its sections as collections: MainInfo,
 * CurrentPerformers, Delegates, ActualDelegates, Comments and Presets. Like TaskMainInfoMapper, it
 * holds no static map, and GetObjectMap builds a new one on every call.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskMapper : BaseCardMapper<Task>
	{
		public TaskMapper(ObjectContext context)
			: base(context)
		{
		}
		
		protected override ObjectMap GetObjectMap()
		{
			ObjectMap objectMap = new ObjectMap
			{
				ObjectTypeId = CardDefs.CardTask.ID,
			};
			
			objectMap.Collection(Task.MainInfoProperty, CardDefs.CardTask.MainInfo.ID);
			objectMap.Collection(Task.CurrentPerformersProperty, CardDefs.CardTask.CurrentPerformers.ID);
			objectMap.Collection(Task.DelegatesProperty, CardDefs.CardTask.Delegates.ID);
			// ActualDelegates has its own section id, apart from the Delegates section above.
			objectMap.Collection(Task.ActualDelegatesProperty, CardDefs.CardTask.ActualDelegates.ID);
			objectMap.Collection(Task.CommentsProperty, CardDefs.CardTask.Comments.ID);
			objectMap.Collection(Task.PresetsProperty, CardDefs.CardTask.Presets.ID);
			
			return objectMap;
		}
		
		protected override Task CreateObject(ObjectInitializationData data)
		{
			return new Task(data);
		}
	}
}
