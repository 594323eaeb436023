/*
 * Maps a three-level order (the order, its lines, and the parts of a line) onto card sections and
 * drives it through an object context whose store is a storage server session on ClientDB.
 * StoredMapperFactory ties each entity to a mapper. The order maps its Lines collection to a
 * section, and each line and part is a row whose ParentObjectId names the level above. The tests
 * load OrderA, then change, move or copy objects and check the logged procedure calls, whose names
 * end with a section id in braces and upper case.
 */
using System;
using System.Linq;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using Xunit;

namespace CalleFen.Platform.ObjectModel.Tests
{
	// The orders of the client's test database (ClientDB/Order.xml): lines, and the parts of a line.
	public class StoredOrder : ObjectBase
	{
		public static readonly ObjectProperty LinesProperty = ObjectProperty.Register("Lines", typeof(ObjectCollection<StoredLine>), typeof(StoredOrder));
		public StoredOrder() { }
		public StoredOrder(ObjectInitializationData data) : base(data) { }
		public ObjectCollection<StoredLine> Lines => (ObjectCollection<StoredLine>)GetValue(LinesProperty);
	}

	public class StoredLine : ObjectBase
	{
		public static readonly ObjectProperty CountProperty = ObjectProperty.Register("Count", typeof(int), typeof(StoredLine));
		public static readonly ObjectProperty PartsProperty = ObjectProperty.Register("Parts", typeof(ObjectCollection<StoredPart>), typeof(StoredLine));
		public StoredLine() { }
		public StoredLine(ObjectInitializationData data) : base(data) { }
		public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
		public ObjectCollection<StoredPart> Parts => (ObjectCollection<StoredPart>)GetValue(PartsProperty);
	}

	public class StoredPart : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StoredPart));
		public StoredPart() { }
		public StoredPart(ObjectInitializationData data) : base(data) { }
		public string Name => (string)GetValue(NameProperty);
	}

	public class StoredMapperFactory : ObjectMapperFactory
	{
		/// <summary>
		/// Ids of the card type and its two sections: the mappers use them, and the tests build
		/// procedure names from the section ids.
		/// </summary>
		public static readonly Guid OrderType = new Guid("{D1A0C1E0-0000-4000-8000-000000000001}");
		public static readonly Guid Lines = new Guid("{D1A0C1E0-0000-4000-8000-000000000011}");
		public static readonly Guid Parts = new Guid("{D1A0C1E0-0000-4000-8000-000000000012}");

		public StoredMapperFactory(ObjectContext context) : base(context)
		{
			RegisterObjectMapper(typeof(StoredOrder), typeof(OrderMapper));
			RegisterObjectMapper(typeof(StoredLine), typeof(LineMapper));
			RegisterObjectMapper(typeof(StoredPart), typeof(PartMapper));
		}

		private sealed class OrderMapper : CardMapper<StoredOrder>
		{
			public OrderMapper(ObjectContext context) : base(context) { }
			protected override StoredOrder CreateObject(ObjectInitializationData data) => new StoredOrder(data);
			protected override ObjectMap GetObjectMap()
			{
				// The Lines collection is read from and saved to the rows of the Lines section.
				var map = new ObjectMap { ObjectTypeId = OrderType };
				map.Collection(StoredOrder.LinesProperty, Lines);
				return map;
			}
		}

		private sealed class LineMapper : CardRowMapper<StoredLine>
		{
			public LineMapper(ObjectContext context) : base(context) { }
			protected override StoredLine CreateObject(ObjectInitializationData data) => new StoredLine(data);
			protected override ObjectMap GetObjectMap()
			{
				// ParentObjectId OrderType makes lines rows of the order card, and Count is read
				// from the field of that name.
				var map = new ObjectMap { ObjectTypeId = Lines, ParentObjectId = OrderType };
				map.Field(StoredLine.CountProperty, "Count");
				map.Collection(StoredLine.PartsProperty, Parts);
				return map;
			}
		}

		private sealed class PartMapper : CardRowMapper<StoredPart>
		{
			public PartMapper(ObjectContext context) : base(context) { }
			protected override StoredPart CreateObject(ObjectInitializationData data) => new StoredPart(data);
			protected override ObjectMap GetObjectMap()
			{
				// Parts are rows under a line, so their parent is the Lines section rather than
				// the card type.
				var map = new ObjectMap { ObjectTypeId = Parts, ParentObjectId = Lines };
				map.Field(StoredPart.NameProperty, "Name");
				return map;
			}
		}
	}

	/// <summary>
	/// The object context over the card store (CalleFenStore) of a session of the storage server,
	/// against the SQL Server stand-in, right behind the licence check.
	/// </summary>
	public sealed class ServerStoreTests : IDisposable
	{
		private static readonly Guid OrderA = new Guid("{D1A0C1E0-0000-4000-8000-000000000051}");
		private static readonly Guid Line2 = new Guid("{D1A0C1E0-0000-4000-8000-000000000062}");

		private readonly ServerSession server = new ServerSession();
		private readonly ObjectContext context = StaticObjectContext.Create();

		public ServerStoreTests()
		{
			// The metadata and the store both come from the same session. The mapper factory is
			// registered by type, and its only constructor takes the context.
			context.AddService(CalleFenObjectFactory.CreateMetadataProvider(server.Session));
			context.AddService(CalleFenObjectFactory.CreatePersistentStore(server.Session));
			context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(StoredMapperFactory));
		}

		public void Dispose()
		{
			// The context is disposed first, while the session it was built on is still open.
			context.Dispose();
			server.Dispose();
		}

		[Fact]
		public void ChangedObjectIsSavedInOneBatch()
		{
			StoredOrder order = context.GetObject<StoredOrder>(OrderA);
			// OrderA holds two lines with counts 5 and 7, and the first line holds the parts Head
			// and Thread.
			Assert.Equal(new[] { 5, 7 }, order.Lines.Select(l => l.Count));
			Assert.Equal(new[] { "Head", "Thread" }, order.Lines[0].Parts.Select(p => p.Name));

			order.Lines[1].Count = 9;
			// AcceptChanges sends the changed line as a single set-data call on the Lines section,
			// naming its row and its new count.
			context.AcceptChanges();

			string call = Assert.Single(server.Calls("dvsp_row_set_data_" + StoredMapperFactory.Lines.ToString("B").ToUpperInvariant()));
			Assert.Contains("@RowID=" + Line2, call);
			Assert.Contains("@Count=9", call);
		}

		[Fact]
		public void ChildObjectIsMovedAndCopiedToAnotherParent()
		{
			StoredOrder order = context.GetObject<StoredOrder>(OrderA);
			StoredPart head = order.Lines[0].Parts[0];
			// The id is read before the move so that both the move call and the copy call can be
			// matched to the same row.
			Guid headId = context.GetObjectRef(head).Id;

			context.MoveObject(head, order.Lines[1].Parts);
			// After the move, Head is the first part of the second line, so this copies Head back
			// under the first line; the third argument is null.
			StoredPart copy = context.CopyObject(order.Lines[1].Parts[0], order.Lines[0].Parts, null);

			string parts = StoredMapperFactory.Parts.ToString("B").ToUpperInvariant();
			string move = Assert.Single(server.Calls("dvsp_row_move_" + parts));
			Assert.Contains("@RowID=" + headId + ", @NewParentRowID=" + Line2, move);
			string copied = Assert.Single(server.Calls("dvsp_row_copy_" + parts));
			Assert.Contains("@RowID=" + headId, copied);
			// The copy stays in the same card, OrderA, with the first line as its new parent row.
			Assert.Contains("@NewInstanceID=" + OrderA + ", @NewParentRowID=" + context.GetObjectRef(order.Lines[0]).Id, copied);
			Assert.Equal("Head", copy.Name);
			// The copy is appended after Thread, the part left under the first line.
			Assert.Equal(new[] { "Thread", "Head" }, order.Lines[0].Parts.Select(p => p.Name));
		}
	}
}
