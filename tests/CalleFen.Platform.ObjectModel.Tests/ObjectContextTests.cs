/*
 * Loads typed objects (an order with its lines, units and a unit list) through ObjectContext and
 * checks identity, change events, rollback, saving and the context's services. Each test instance
 * writes a fresh store into its own temp folder with Meta.Write and opens a context over it with
 * Meta.Open. Dispose closes the context before deleting the folder. Reopen closes the context and
 * opens a new one, so assertions after it read what was persisted rather than the objects still in
 * memory. Services such as IObjectStateService and IObjectInfoService are taken from the context
 * with GetService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalleFen.Platform.ObjectModel;
using Xunit;

namespace CalleFen.Platform.ObjectModel.Tests
{
	public sealed class ObjectContextTests : IDisposable
	{
		/// <summary>
		/// A GUID in "N" form makes the folder unique for each test instance, so tests never share
		/// store files.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "om-" + Guid.NewGuid().ToString("N"));
		private ObjectContext context;

		public ObjectContextTests()
		{
			Directory.CreateDirectory(dir);
			Meta.Write(dir);
			context = Meta.Open(dir);
		}

		public void Dispose()
		{
			context.Dispose();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The old context is disposed first, then a new one reads the folder and gives back the
		/// order by Meta.OrderType.
		/// </summary>
		private Order Reopen()
		{
			context.Dispose();
			context = Meta.Open(dir);
			return context.GetObject<Order>(Meta.OrderType);
		}

		[Fact]
		public void GetsObjectsByIdAndReference()
		{
			var order = context.GetObject<Order>(Meta.OrderType);

			// The context hands out one instance per id: the same object comes back by id and by
			// reference, and a line fetched alone is the one in its order's list.
			Assert.Same(order, context.GetObject(context.GetObjectRef<Order>(Meta.OrderType)));
			Assert.Equal(new[] { "Bolt:5", "Nut:7" }, order.Lines.Select(l => l.Name + ":" + l.Count));
			var line = context.GetObject<OrderLine>(Meta.Line2);
			Assert.Same(order.Lines[1], line);
			Assert.Equal(Meta.Line2, context.GetObjectRef(line).Id);
			Assert.Same(order, line.GetParent<Order>());
		}

		[Fact]
		public void PropertyChangesRaiseEventsAndRollBackToTheFirstValue()
		{
			var line = context.GetObject<Order>(Meta.OrderType).Lines[0];
			var events = new List<string>();
			// PropertyChanging reports the old value and PropertyChanged the new one, so two sets
			// give four events in that order.
			line.PropertyChanging += (s, e) => events.Add(e.PropertyName + " from " + ((ObjectPropertyChangingEventArgs)e).OldValue);
			line.PropertyChanged += (s, e) => events.Add(e.PropertyName + " to " + ((ObjectPropertyChangedEventArgs)e).NewValue);

			line.Name = "Screw";
			line.Name = "Pin";
			Assert.Equal(new[] { "Name from Bolt", "Name to Screw", "Name from Screw", "Name to Pin" }, events);

			// RollBackObject restores the value held before the first change (Bolt), not the one
			// before the last change (Screw), and clears the changed state.
			context.RollBackObject(line);
			Assert.Equal("Bolt", line.Name);
			Assert.False(context.GetService<IObjectStateService>().IsObjectChanged(line));
		}

		[Fact]
		public void ChangingHandlerCanKeepTheOldValue()
		{
			var line = context.GetObject<Order>(Meta.OrderType).Lines[0];
			// Setting Cancel in the changing handler stops the set, so the value stays and no
			// change is recorded.
			line.PropertyChanging += (s, e) => ((ObjectPropertyChangingEventArgs)e).Cancel = true;

			line.Name = "Screw";

			Assert.Equal("Bolt", line.Name);
			Assert.False(context.GetService<IObjectStateService>().HasChangedObjects());
		}

		[Fact]
		public void SavesNewChangedAndDeletedRowsAndReadsThemBack()
		{
			var order = context.GetObject<Order>(Meta.OrderType);
			order.Lines[0].Count = 50;
			order.Lines.Remove(order.Lines[1]);
			order.Lines.Add(new OrderLine { Name = "Washer", Count = 3 });

			context.SaveObject(order);

			// After the save, the reopened store holds the changed count, lacks the removed Nut
			// and has the added Washer.
			Assert.Equal(new[] { "Bolt:50", "Washer:3" }, Reopen().Lines.Select(l => l.Name + ":" + l.Count));
		}

		[Fact]
		public void ARowInsertedAtAnIndexIsSaved()
		{
			var order = context.GetObject<Order>(Meta.OrderType);
			// In memory the row sits at index 1, but the reopened store lists the new row last.
			order.Lines.Insert(1, new OrderLine { Name = "Washer", Count = 3 });

			context.SaveObject(order);

			Assert.Equal(new[] { "Bolt:5", "Washer:3", "Nut:7" }, order.Lines.Select(l => l.Name + ":" + l.Count));
			Assert.Equal(new[] { "Bolt:5", "Nut:7", "Washer:3" }, Reopen().Lines.Select(l => l.Name + ":" + l.Count));
		}

		[Fact]
		public void AFailedWriteIsReportedAndTheChangeStaysPending()
		{
			var order = context.GetObject<Order>(Meta.OrderType);
			order.Lines[0].Count = 50;
			// The store's folder is gone while the card is saved.
			Directory.Move(dir, dir + "-away");
			try
			{
				Assert.ThrowsAny<IOException>(() => context.SaveObject(order));
			}
			finally
			{
				Directory.Move(dir + "-away", dir);
			}
			Assert.True(context.GetService<IObjectStateService>().IsObjectChanged(order.Lines[0]));
		}

		[Fact]
		public void RollbackTakesAnAddedRowOutAndNothingOfItIsSaved()
		{
			var order = context.GetObject<Order>(Meta.OrderType);
			var added = new OrderLine { Name = "Washer" };
			order.Lines.Add(added);

			// RollbackChanges takes the added row out and detaches it, so GetParent gives null. A
			// later change accepted with AcceptChanges is still persisted: the reopened store
			// shows Bolt:8 and no Washer.
			context.RollbackChanges();
			order.Lines[0].Count = 8;
			context.AcceptChanges();

			Assert.Equal(2, order.Lines.Count);
			Assert.Null(added.GetParent<Order>());
			Assert.Equal(new[] { "Bolt:8", "Nut:7" }, Reopen().Lines.Select(l => l.Name + ":" + l.Count));
		}

		[Fact]
		public void ADeletedRowCannotBeChanged()
		{
			var order = context.GetObject<Order>(Meta.OrderType);
			var line = order.Lines[1];
			order.Lines.Remove(line);

			// A row removed from its list throws InvalidOperationException on any later set.
			Assert.Throws<InvalidOperationException>(() => line.Name = "Screw");
		}

		[Fact]
		public void ReportsLockInfo()
		{
			var order = context.GetObject<Order>(Meta.OrderType);

			Assert.Equal(ObjectLockStatus.Free, context.GetObjectLockInfo(order).Status);
			Assert.Equal(ObjectLockStatus.Free, context.GetObjectLockInfo(order.Lines[0]).Status);
		}

		[Fact]
		public void MapsDictionarySectionRowsToObjects()
		{
			var metre = context.GetObject<Unit>(Meta.UnitM);
			var units = context.GetObject<Units>(Meta.UnitsType);

			Assert.Equal("m", metre.Name);
			Assert.Equal(new[] { "kg", "m" }, units.Items.Select(u => u.Name));
			// The unit from GetObject and the one in the list's Items are the same instance.
			Assert.Same(metre, units.Items[1]);
		}

		[Fact]
		public void AVirtualPropertyIsReadFromItsFieldButNeverStored()
		{
			var kg = context.GetObject<Unit>(Meta.UnitKg);
			// The label is read from its field, but a new label is not stored: after save and
			// reopen, Name holds "kilo" while the label reads "Kilogram" again.
			Assert.Equal("Kilogram", kg.GetValue(Unit.LabelProperty));

			kg.SetValue(Unit.LabelProperty, "Kilo");
			kg.SetValue(Unit.NameProperty, "kilo");
			context.SaveObject(kg);
			context.Dispose();
			context = Meta.Open(dir);

			kg = context.GetObject<Unit>(Meta.UnitKg);
			Assert.Equal("kilo", kg.Name);
			Assert.Equal("Kilogram", kg.GetValue(Unit.LabelProperty));
		}

		[Fact]
		public void ADecimalIsStoredAlikeInEveryCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// ru-RU writes decimals with a comma, so reading 2.5 back after a save and reopen
			// shows the store writes and reads decimals the same way in every culture. The culture
			// is restored in finally.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
			try
			{
				var kg = context.GetObject<Unit>(Meta.UnitKg);
				Assert.Equal(1000m, kg.Factor);

				kg.Factor = 2.5m;
				context.SaveObject(kg);
				context.Dispose();
				context = Meta.Open(dir);

				Assert.Equal(2.5m, context.GetObject<Unit>(Meta.UnitKg).Factor);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void GivesDisplayStringsAndStateEvents()
		{
			var info = context.GetService<IObjectInfoService>();
			Assert.Equal("Order lines", info.GetDisplayString(Meta.LinesSection));
			Assert.Equal("Quantity", info.GetDisplayString(Meta.LinesSection, Meta.CountField));
			Assert.Equal("Name", info.GetDisplayString(OrderLine.NameProperty));

			var states = context.GetService<IObjectStateService>();
			var events = new List<string>();
			// ObjectModified gives the property, old value and new value, so the change from 5 to
			// 6 is logged as "Count 5>6".
			states.ObjectModified += (s, e) => events.Add(e.Property.Name + " " + e.OldValue + ">" + e.NewValue);
			states.ObjectAdded += (s, e) => events.Add("added");
			states.ObjectDeleted += (s, e) => events.Add("deleted " + ((OrderLine)e.Object).Name);
			var order = context.GetObject<Order>(Meta.OrderType);
			order.Lines[0].Count = 6;
			order.Lines.Add(new OrderLine());
			order.Lines.Remove(order.Lines[1]);

			Assert.Equal(new[] { "Count 5>6", "added", "deleted Nut" }, events);
		}

		[Fact]
		public void AddedEventNamesEachAddedObject()
		{
			// Adding an order that already holds one line raises ObjectAdded for both the order
			// and the line, two events in all.
			var order = new Order();
			var line = new OrderLine();
			order.Lines.Add(line);
			var added = new List<ObjectBase>();
			context.GetService<IObjectStateService>().ObjectAdded += (s, e) => added.Add(e.Object);

			context.AddObject(order);

			Assert.Equal(2, added.Count);
			Assert.Contains(order, added);
			Assert.Contains(line, added);
		}

		[Fact]
		public void RunsAcceptingAndAcceptedActions()
		{
			var line = context.GetObject<Order>(Meta.OrderType).Lines[0];
			var calls = new List<string>();
			// The accepting action is not recurrent and runs only on the first AcceptChanges. The
			// accepted action is bound to the line with Recurrent set and runs on each
			// AcceptChanges, so two acceptances give one "accepting" and two "accepted" entries.
			context.ActionsList.AcceptingActions.GetItems().Add(new ActionInfo { State = new ActionState { Action = p => calls.Add("accepting") } });
			context.ActionsList.AcceptedActions.GetItems().Add(new ActionInfo { Object = line, Recurrent = true, State = new ActionState { Action = p => calls.Add("accepted " + p.Object.GetObjectId()) } });

			line.Count = 1;
			context.AcceptChanges();
			line.Count = 2;
			context.AcceptChanges();

			Assert.Equal(new[] { "accepting", "accepted " + Meta.Line1, "accepted " + Meta.Line1 }, calls);
		}

		[Fact]
		public void PropertiesAreRegisteredOncePerOwnerAndFoundFromDerivedTypes()
		{
			// Registering "Name" a second time for OrderLine throws. A lookup from SpecialLine
			// finds the base class's property, and GetRegistered lists the base properties before
			// the derived one.
			Assert.Throws<InvalidOperationException>(() => ObjectProperty.Register("Name", typeof(string), typeof(OrderLine)));
			Assert.Same(OrderLine.NameProperty, ObjectProperty.GetByName(typeof(SpecialLine), "Name"));
			Assert.Equal(new[] { "Name", "Count", "Note" }, ObjectProperty.GetRegistered(typeof(SpecialLine)).Select(p => p.Name));
		}

		public class SpecialLine : OrderLine
		{
			/// <summary>
			/// Registers a third property on the derived type; the test above checks that it is
			/// listed after the inherited ones.
			/// </summary>
			public static readonly ObjectProperty NoteProperty = ObjectProperty.Register("Note", typeof(string), typeof(SpecialLine));
		}
	}
}
