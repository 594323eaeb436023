/*
 * Maps task-group cards. GetObjectMap builds a fresh map on every call, holding the card type id
 * and the MainInfo and SelectedPerformers sections as collections, and CreateObject wraps the
 * initialization data in a new TaskGroup.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region TaskGroupMapper class

	/// <summary>
	/// Маппер объекта TaskGroup
	/// </summary>
	internal sealed class TaskGroupMapper : BaseCardMapper<TaskGroup>
	{
		#region Конструкторы

		public TaskGroupMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			var result = new ObjectMap
			{
				ObjectTypeId = CardTaskGroup.ID
			};

			// These section ids are the type ids used by TaskGroupMainInfoMapper and
			// TaskGroupSelectedPerformerMapper.
			result.Collection(TaskGroup.MainInfoProperty,				CardTaskGroup.MainInfo.ID);
			result.Collection(TaskGroup.SelectedPerformersProperty,		CardTaskGroup.SelectedPerformers.ID);
			
			return result;
		}

		protected override TaskGroup CreateObject(ObjectInitializationData data)
		{
			return new TaskGroup(data);
		}

		#endregion
	}

	#endregion
}
