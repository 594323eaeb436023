// Part 005's object context on the XML store of a card library folder: the folder holds the library definition
// (Library.xml), its card definitions and the store's cards, one per card type (<card type id>.xml). The example
// holds the caller's part, the smallest typed object and mapper: the order card (Sample/Order.xml) with its section
// of lines. It reads the order and its lines, adds 1 to the first line's count, saves the order and prints what a
// new context reads back.
//
//   CalleFen.Examples.ObjectModel.exe <card library folder>
using System;
using System.IO;
using System.Linq;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Examples.ObjectModel
{
	public class Order : ObjectBase
	{
		public static readonly Guid TypeId = new Guid("E1000000-0000-0000-0000-000000000001"), LinesId = new Guid("E2000000-0000-0000-0000-000000000001");
		public static readonly ObjectProperty LinesProperty = ObjectProperty.Register("Lines", typeof(ObjectCollection<OrderLine>), typeof(Order));
		public Order() { }
		public Order(ObjectInitializationData data) : base(data) { }
		public ObjectCollection<OrderLine> Lines => (ObjectCollection<OrderLine>)GetValue(LinesProperty);
		public override string ToString() => string.Join(", ", Lines.Select(l => l.Name + " " + l.Count));
	}

	public class OrderLine : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(OrderLine));
		public static readonly ObjectProperty CountProperty = ObjectProperty.Register("Count", typeof(int), typeof(OrderLine));
		public OrderLine() { }
		public OrderLine(ObjectInitializationData data) : base(data) { }
		public string Name => (string)GetValue(NameProperty);
		public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	}

	public class OrderMapper : CardMapper<Order>
	{
		public OrderMapper(ObjectContext context) : base(context) { }
		protected override Order CreateObject(ObjectInitializationData data) => new Order(data);
		protected override ObjectMap GetObjectMap()
		{
			ObjectMap map = new ObjectMap { ObjectTypeId = Order.TypeId };
			map.Collection(Order.LinesProperty, Order.LinesId);
			return map;
		}
	}

	public class OrderLineMapper : CardRowMapper<OrderLine>
	{
		public OrderLineMapper(ObjectContext context) : base(context) { }
		protected override OrderLine CreateObject(ObjectInitializationData data) => new OrderLine(data);
		protected override ObjectMap GetObjectMap()
		{
			ObjectMap map = new ObjectMap { ObjectTypeId = Order.LinesId, ParentObjectId = Order.TypeId };
			map.Field(OrderLine.NameProperty, "Name");
			map.Field(OrderLine.CountProperty, "Count");
			return map;
		}
	}

	public class OrderMapperFactory : ObjectMapperFactory
	{
		public OrderMapperFactory(ObjectContext context) : base(context)
		{
			RegisterObjectMapper(typeof(Order), typeof(OrderMapper));
			RegisterObjectMapper(typeof(OrderLine), typeof(OrderLineMapper));
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: CalleFen.Examples.ObjectModel.exe <card library folder>");
				return 1;
			}
			using (ObjectContext context = Open(args[0]))
			{
				Order order = context.GetObject<Order>(Order.TypeId);
				Console.WriteLine("Read:       " + order);
				order.Lines[0].Count++;
				context.SaveObject(order);
			}
			using (ObjectContext context = Open(args[0]))
				Console.WriteLine("Read back:  " + context.GetObject<Order>(Order.TypeId));
			return 0;
		}

		private static ObjectContext Open(string folder)
		{
			ObjectContext context = StaticObjectContext.Create();
			context.AddService(XmlObjectFactory.CreateMetadataProvider(Path.GetFullPath(Path.Combine(folder, "Library.xml"))));
			context.AddService(XmlObjectFactory.CreatePersistentStore(folder));
			context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(OrderMapperFactory));
			return context;
		}
	}
}
