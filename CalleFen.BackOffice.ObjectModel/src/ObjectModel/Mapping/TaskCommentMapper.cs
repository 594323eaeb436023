/*
 * Maps each row of a task's Comments section to a TaskComment with its creation date, content and
 * author. Task.CommentsProperty points at the same section id, and the static constructor builds
 * the shared map once.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskCommentMapper : BaseCardSectionRowMapper<TaskComment>
	{
		private static ObjectMap map;

		static TaskCommentMapper()
		{
			InitializeObjectMap();
		}

		public TaskCommentMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskComment CreateObject(ObjectInitializationData data)
		{
			return new TaskComment(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.Comments.ID;

			map.Field(TaskComment.CreationDateProperty, "CreationDate");
			map.Field(TaskComment.ContentProperty, "Content");

			// Author is bound as a reference, unlike the two plain fields above.
			map.Reference(TaskComment.AuthorProperty, "Author");
		}
	}
}
