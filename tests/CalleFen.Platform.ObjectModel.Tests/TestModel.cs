/*
 * Builds a card library of two table-section cards, an order with lines and a units dictionary,
 * and writes it with sample card data to XML files. It then opens an object context over those
 * files. The entity classes expose registered properties, the four mappers tie each entity to a
 * card or section id from Meta, and TestMapperFactory pairs entity types with mappers. Meta.Write
 * must run on a folder before Meta.Open on that folder, because Open reads Library.xml and the
 * data files that Write produces.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Platform.ObjectModel.Tests
{
	// An order card with a section of lines, and a dictionary of units, mapped the way the
	// product maps its cards: entities with registered properties, mappers and a mapper factory.
	public class Order : ObjectBase
	{
		public static readonly ObjectProperty LinesProperty = ObjectProperty.Register("Lines", typeof(ObjectCollection<OrderLine>), typeof(Order));
		public Order() { }
		public Order(ObjectInitializationData data) : base(data) { }
		public ObjectCollection<OrderLine> Lines => (ObjectCollection<OrderLine>)GetValue(LinesProperty);
	}

	public class OrderLine : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(OrderLine));
		public static readonly ObjectProperty CountProperty = ObjectProperty.Register("Count", typeof(int), typeof(OrderLine));
		public OrderLine() { }
		public OrderLine(ObjectInitializationData data) : base(data) { }
		public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
		public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
	}

	public class Units : ObjectBase
	{
		public static readonly ObjectProperty ItemsProperty = ObjectProperty.Register("Items", typeof(ObjectCollection<Unit>), typeof(Units));
		public Units() { }
		public Units(ObjectInitializationData data) : base(data) { }
		public ObjectCollection<Unit> Items => (ObjectCollection<Unit>)GetValue(ItemsProperty);
	}

	public class Unit : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(Unit));
		/// <summary>
		/// Label is registered with VirtualProperty and, unlike Name and Factor, has no CLR
		/// accessor on Unit.
		/// </summary>
		public static readonly ObjectProperty LabelProperty = ObjectProperty.Register("Label", typeof(string), typeof(Unit), ObjectPropertyOptions.VirtualProperty);
		public static readonly ObjectProperty FactorProperty = ObjectProperty.Register("Factor", typeof(decimal), typeof(Unit));
		public Unit() { }
		public Unit(ObjectInitializationData data) : base(data) { }
		public string Name => (string)GetValue(NameProperty);
		public decimal Factor { get => (decimal)GetValue(FactorProperty); set => SetValue(FactorProperty, value); }
	}

	public class OrderMapper : CardMapper<Order>
	{
		public OrderMapper(ObjectContext context) : base(context) { }
		protected override Order CreateObject(ObjectInitializationData data) => new Order(data);
		protected override ObjectMap GetObjectMap()
		{
			// The card type id; the Lines collection is filled from the rows of LinesSection.
			var map = new ObjectMap { ObjectTypeId = Meta.OrderType };
			map.Collection(Order.LinesProperty, Meta.LinesSection);
			return map;
		}
	}

	public class OrderLineMapper : CardRowMapper<OrderLine>
	{
		public OrderLineMapper(ObjectContext context) : base(context) { }
		protected override OrderLine CreateObject(ObjectInitializationData data) => new OrderLine(data);
		protected override ObjectMap GetObjectMap()
		{
			// These are rows of LinesSection under the order card. The field names match the
			// section's fields and the attributes of the LinesRow elements that Write emits.
			var map = new ObjectMap { ObjectTypeId = Meta.LinesSection, ParentObjectId = Meta.OrderType };
			map.Field(OrderLine.NameProperty, "Name");
			map.Field(OrderLine.CountProperty, "Count");
			return map;
		}
	}

	/// <summary>
	/// The dictionary card and its rows use the dictionary mapper bases instead of the card ones,
	/// with the same map layout.
	/// </summary>
	public class UnitsMapper : DictionaryMapper<Units>
	{
		public UnitsMapper(ObjectContext context) : base(context) { }
		protected override Units CreateObject(ObjectInitializationData data) => new Units(data);
		protected override ObjectMap GetObjectMap()
		{
			var map = new ObjectMap { ObjectTypeId = Meta.UnitsType };
			map.Collection(Units.ItemsProperty, Meta.ItemsSection);
			return map;
		}
	}

	public class UnitMapper : DictionaryRowMapper<Unit>
	{
		public UnitMapper(ObjectContext context) : base(context) { }
		protected override Unit CreateObject(ObjectInitializationData data) => new Unit(data);
		protected override ObjectMap GetObjectMap()
		{
			var map = new ObjectMap { ObjectTypeId = Meta.ItemsSection, ParentObjectId = Meta.UnitsType };
			map.Field(Unit.NameProperty, "Name");
			// The kg row has a Label attribute, while the m row has none.
			map.Field(Unit.LabelProperty, "Label");
			map.Field(Unit.FactorProperty, "Factor");
			return map;
		}
	}

	public class TestMapperFactory : ObjectMapperFactory
	{
		public TestMapperFactory(ObjectContext context) : base(context)
		{
			// Each entity type gets one mapper: Order and OrderLine use card mappers, and Units
			// and Unit use dictionary mappers.
			RegisterObjectMapper(typeof(Order), typeof(OrderMapper));
			RegisterObjectMapper(typeof(OrderLine), typeof(OrderLineMapper));
			RegisterObjectMapper(typeof(Units), typeof(UnitsMapper));
			RegisterObjectMapper(typeof(Unit), typeof(UnitMapper));
		}
	}

	/// <summary>
	/// Writes the card library and the stored cards into a folder and opens an object context on
	/// them, as the program does with the XML object factory.
	/// </summary>
	public static class Meta
	{
		/// <summary>
		/// The ids are drawn once, when the class is first used. Write and the mappers read the
		/// same values, so the files and the maps agree, but the ids differ from run to run.
		/// </summary>
		public static readonly Guid OrderType = Guid.NewGuid(), LinesSection = Guid.NewGuid(), NameField = Guid.NewGuid(), CountField = Guid.NewGuid();
		public static readonly Guid UnitsType = Guid.NewGuid(), ItemsSection = Guid.NewGuid(), UnitName = Guid.NewGuid();
		public static readonly Guid Line1 = Guid.NewGuid(), Line2 = Guid.NewGuid(), UnitKg = Guid.NewGuid(), UnitM = Guid.NewGuid();

		public static void Write(string dir)
		{
			var library = new CardLibrary { Id = Guid.NewGuid(), Name = "Test", DisplayName = Text("Test") };
			library.Cards.Add(Card(OrderType, "Order", Section(LinesSection, "Lines", "Order lines",
				Field(NameField, "Name", FieldType.String, "Name"), Field(CountField, "Count", FieldType.Int, "Quantity"))));
			// The Label and Factor field ids are drawn inline and not kept.
			library.Cards.Add(Card(UnitsType, "Units", Section(ItemsSection, "Items", "Units",
				Field(UnitName, "Name", FieldType.String, "Name"), Field(Guid.NewGuid(), "Label", FieldType.String, "Label"), Field(Guid.NewGuid(), "Factor", FieldType.Decimal, "Factor"))));

			// Library.xml holds the whole library, and each card is also saved alone under its
			// name, as Order.xml and Units.xml.
			using (var writer = XmlWriter.Create(Path.Combine(dir, "Library.xml")))
				library.Save(writer);
			foreach (Card card in library.Cards)
				using (var writer = XmlWriter.Create(Path.Combine(dir, card.Name + ".xml")))
					card.Save(writer);

			// Card data files are named by the card type id, so they do not collide with the card
			// files named by card name. Each row carries its id as RowID and its field values as
			// attributes.
			File.WriteAllText(Path.Combine(dir, OrderType + ".xml"),
				$"<?xml version=\"1.0\" encoding=\"utf-8\"?><CardData><Order CardTypeID=\"{OrderType}\"><Lines>" +
				$"<LinesRow RowID=\"{Line1}\" Name=\"Bolt\" Count=\"5\" /><LinesRow RowID=\"{Line2}\" Name=\"Nut\" Count=\"7\" />" +
				"</Lines></Order></CardData>");
			File.WriteAllText(Path.Combine(dir, UnitsType + ".xml"),
				$"<?xml version=\"1.0\" encoding=\"utf-8\"?><CardData><Units CardTypeID=\"{UnitsType}\"><Items>" +
				$"<ItemsRow RowID=\"{UnitKg}\" Name=\"kg\" Label=\"Kilogram\" Factor=\"1000\" /><ItemsRow RowID=\"{UnitM}\" Name=\"m\" Factor=\"1\" />" +
				"</Items></Units></CardData>");
		}

		public static ObjectContext Open(string dir)
		{
			// Metadata comes from Library.xml, and the persistent store reads the data files in
			// the same folder.
			var context = StaticObjectContext.Create();
			context.AddService(XmlObjectFactory.CreateMetadataProvider(Path.Combine(dir, "Library.xml")));
			context.AddService(XmlObjectFactory.CreatePersistentStore(dir));
			context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(TestMapperFactory));
			return context;
		}

		private static Card Card(Guid id, string name, CardSection section)
		{
			var card = new Card { Id = id, Name = name, DisplayName = Text(name) };
			card.Sections.Add(section);
			return card;
		}

		private static CardSection Section(Guid id, string name, string displayName, params SectionField[] fields)
		{
			// Both cards get a single section of type Table built here.
			var section = new CardSection { Id = id, Name = name, DisplayName = Text(displayName), SectionType = SectionType.Table };
			foreach (var field in fields)
				section.Fields.Add(field);
			return section;
		}

		private static SectionField Field(Guid id, string name, FieldType type, string displayName)
		{
			return new SectionField { Id = id, Name = name, FieldType = type, DisplayName = Text(displayName) };
		}

		private static LocalizedString Text(string text)
		{
			// Only the current UI culture gets the text.
			var result = new LocalizedString();
			result.AddLocalization(CultureInfo.CurrentUICulture, text);
			return result;
		}
	}
}
