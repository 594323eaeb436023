using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CalleFen.BackOffice.ObjectModel;
using Xunit;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	public class XmlInfoTests
	{
		private static readonly Guid Read = new Guid("11111111-0000-0000-0000-000000000001");
		private static readonly Guid Delete = new Guid("11111111-0000-0000-0000-000000000002");
		private static readonly Guid Author = new Guid("22222222-0000-0000-0000-000000000001");

		private static XmlReader Reader(string xml) => XmlReader.Create(new StringReader(xml));

		[Fact]
		public void AccessInfoLoadsChangesAndSavesOperationsAndRoles()
		{
			var info = new AccessInfo();
			info.Load(Reader(
				"<AccessInfo><Operations>" +
				"<Operation ID='" + Read + "' Result='1' /><Operation ID='" + Delete + "' Result='2' />" +
				"</Operations><Roles><Role ID='" + Author + "' /></Roles></AccessInfo>"));

			Assert.Equal(new[] { AccessInfoOperationResult.Allowed, AccessInfoOperationResult.Denied }, info.Operations.Select(o => o.Result).ToArray());
			Assert.Equal(Author, info.Roles.Single().RoleId);

			info.Operations[1].Result = AccessInfoOperationResult.Allowed;
			info.Roles.Clear();
			var text = new StringBuilder();
			using (var writer = XmlWriter.Create(text))
				info.Save(writer);

			var again = new AccessInfo();
			again.Load(Reader(text.ToString()));
			Assert.Equal(new[] { Read, Delete }, again.Operations.Select(o => o.OperationId));
			Assert.All(again.Operations, o => Assert.Equal(AccessInfoOperationResult.Allowed, o.Result));
			Assert.Empty(again.Roles);
		}

		[Fact]
		public void TasksTreeInfoLoadsRootTasksWithSubtreesAndDelegations()
		{
			var root = Guid.NewGuid();
			var child = Guid.NewGuid();
			var tree = new TasksTreeInfo();
			tree.Load(Reader(
				"<TasksTreeInfo>" +
				"<TaskTreeInfo Id='" + root + "' Name='Approve' Priority='2' ExecutionType='1' IsTaskGroup='true' CreationDate='2024-03-01T10:00:00'>" +
				"<TaskTreeInfo Id='" + child + "' ParentTaskId='" + root + "' Name='Sign' State='In work'>" +
				"<Delegate DelegatedPerformer='Ivanov' DelegateReason='2' NeedReturnFromDelegation='true'>" +
				"<DelegatedTo DisplayName='Petrov' /><DelegatedTo DisplayName='Sidorov' /></Delegate>" +
				"</TaskTreeInfo></TaskTreeInfo>" +
				"<TaskTreeInfo Name='Archive' /></TasksTreeInfo>"));

			Assert.Equal(new[] { "Approve", "Archive" }, tree.RootTasksTreeInfos.Select(t => t.Name));
			var first = tree.RootTasksTreeInfos[0];
			Assert.True(first.IsTaskGroup);
			Assert.Equal(TaskPriority.High, first.Priority);
			Assert.Equal(TaskGroupExecutionType.Parallel, first.ExecutionType);
			Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), first.CreationDate);

			var sign = first.Children.Single();
			Assert.Equal(root, sign.ParentTaskId);
			Assert.Equal("In work", sign.State);
			var taskDelegate = sign.Delegates.Single();
			Assert.Equal(TaskDelegateReason.Delegation, taskDelegate.DelegateReason);
			Assert.True(taskDelegate.NeedReturnFromDelegation);
			Assert.Equal(new[] { "Petrov", "Sidorov" }, taskDelegate.DelegatedTo.Select(d => d.DisplayName));
		}
	}
}
