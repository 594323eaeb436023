/*
 * Maps the MainInfo section of task-group cards to TaskGroupMainInfo objects, binding twelve value
 * columns and six reference columns. The map is not built by a static constructor. Instead,
 * GetObjectMap builds it on first call and keeps it in a thread-static field, so each thread that
 * uses the mapper builds and keeps its own copy.
 */
using System;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region TaskGroupMainInfoMapper class

	/// <summary>
	/// Маппер объекта TaskGroupMainInfo
	/// </summary>
	internal sealed class TaskGroupMainInfoMapper : BaseCardSectionRowMapper<TaskGroupMainInfo>
	{
		#region Поля

		#region Карта объекта

		/// <summary>
		/// ThreadStatic gives every thread its own slot, starting at null. There is no initializer,
		/// because a static initializer would run only once, on the first thread.
		/// </summary>
		[ThreadStatic]
		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		public TaskGroupMainInfoMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			// The slot is null on each thread's first call, so the map is built at most once per
			// thread. No lock is used, because no other thread sees this slot.
			if (map == null)
			{
				map = CreateObjectMap();
			}

			return map;
		}

		protected override TaskGroupMainInfo CreateObject(ObjectInitializationData data)
		{
			return new TaskGroupMainInfo(data);
		}

		#region Инициализация

		private static ObjectMap CreateObjectMap()
		{
			var result = new ObjectMap
			{
				ObjectTypeId = CardTaskGroup.MainInfo.ID
			};

			result.Field(TaskGroupMainInfo.NameProperty,					"Name");
			result.Field(TaskGroupMainInfo.ContentProperty,					"Content");
			result.Field(TaskGroupMainInfo.ExecutionTypeProperty,			"ExecutionType");
			result.Field(TaskGroupMainInfo.StartDateProperty,				"StartDate");
			result.Field(TaskGroupMainInfo.EndDateProperty,					"EndDate");
			result.Field(TaskGroupMainInfo.DurationProperty,				"Duration");
			result.Field(TaskGroupMainInfo.LaboriousnessProperty,			"Laboriousness");
			result.Field(TaskGroupMainInfo.UrgencyProperty,					"Urgency");
			result.Field(TaskGroupMainInfo.OnControlProperty,				"OnControl");
			result.Field(TaskGroupMainInfo.RequiresAcceptanceProperty,		"RequiresAcceptance");
			result.Field(TaskGroupMainInfo.ControlDateProperty,				"ControlDate");
			result.Field(TaskGroupMainInfo.PerformanceProcessProperty,		"PerformanceProcess");

			// The twelve Field entries above are value columns; these six entries link to other
			// objects.
			result.Reference(TaskGroupMainInfo.WorkGroupProperty,			"WorkGroup");
			result.Reference(TaskGroupMainInfo.AuthorProperty,				"Author");
			result.Reference(TaskGroupMainInfo.ControllerProperty,			"Controller");
			result.Reference(TaskGroupMainInfo.ResponsiblePerformerProperty,"ResponsiblePerformer");
			result.Reference(TaskGroupMainInfo.ReferenceListProperty,		"ReferenceList");
			result.Reference(TaskGroupMainInfo.TaskListProperty,			"TaskList");

			return result;
		}

		#endregion

		#endregion
	}

	#endregion
}
