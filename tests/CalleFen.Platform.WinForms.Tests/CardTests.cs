using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Stubs.Navigator;
using Xunit;

// Mono's WinForms drives every window through one display connection: the test classes show their
// forms one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The control of the category dictionary's card type (its definition names this class): it
	/// keeps the card events in the order the host caused them.
	/// </summary>
	public class CategoryCard : CardControl
	{
		public readonly List<string> Events = new List<string>();

		public CategoryCard()
		{
			CardInitialized += (sender, e) => Events.Add("Initialized");
			CardActivating += (sender, e) => Events.Add("Activating");
			CardLoaded += (sender, e) => Events.Add("Loaded");
			CardActivated += (sender, e) => Events.Add("Activated " + e.ActivateMode);
			CardClosing += (sender, e) => Events.Add("Closing");
			CardClosed += (sender, e) => Events.Add("Closed");
			CardUnloaded += (sender, e) => Events.Add("Unloaded");
		}
	}

	/// <summary>
	/// A card control in the navigator stand-in, over a session of the storage server.
	/// </summary>
	public class CardTests
	{
		internal static readonly Guid CategoryType = new Guid("{A0070000-0000-4000-8000-000000000002}");

		/// <summary>
		/// Runs <paramref name="show"/>, which opens a message box, and answers the box with the button
		/// <paramref name="answer"/>; gives the box's caption and text (Mono's message box paints its
		/// text and keeps it in a field) and its buttons.
		/// </summary>
		internal static T Answering<T>(string answer, Func<T> show, out string text, out string[] buttons)
		{
			string shownText = null;
			string[] shownButtons = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
				if (box == null)
					return;
				timer.Stop();
				shownText = box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				shownButtons = box.Controls.OfType<Button>().Select(b => b.Text).ToArray();
				box.Controls.OfType<Button>().Single(b => b.Text == answer).PerformClick();
			};
			timer.Start();
			try
			{
				return show();
			}
			finally
			{
				timer.Dispose();
				text = shownText;
				buttons = shownButtons;
			}
		}

		[Fact]
		public void CardControlLoadsActivatesShowsAMessageThroughItsFrameAndCloses()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				Navigator navigator = new Navigator(server.Session);
				CardWindow window = navigator.ShowCard(CategoryType);
				CategoryCard card = Assert.IsType<CategoryCard>(window.CardUI);

				Assert.Equal(new[] { "Initialized", "Activating", "Loaded", "Activated Edit" }, card.Events);
				Assert.Same(server.Session, card.Session);
				Assert.Equal(CategoryType, card.CardData.Id);
				Assert.Same(navigator, card.CardHost);
				Assert.Same(window, card.Parent);
				Assert.Equal("Categories", card.CardFrame.Caption);
				Assert.Same(card, CardControl.GetActiveCard());
				Assert.Same(server.Session, ((IServiceProvider)card).GetService(typeof(UserSession)));

				string text;
				string[] buttons;
				MessageResult result = Answering("No", () => card.ShowMessage("Save the categories?", "Categories", MessageType.Question, MessageButtons.YesNo), out text, out buttons);
				Assert.Equal(MessageResult.No, result);
				Assert.Equal("Categories: Save the categories?", text);
				Assert.Equal(new[] { "Yes", "No" }, buttons);

				card.Close();
				Assert.Equal(new[] { "Closing", "Closed", "Unloaded" }, card.Events.Skip(4));
				Assert.True(window.IsDisposed);
				Assert.True(card.IsDisposed);
				Assert.Null(card.Session);
				Assert.NotSame(card, CardControl.GetActiveCard());
			}
		}

		[Fact]
		public void CardThatAnswersNoActionToClosingStaysOpen()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				CardWindow window = new Navigator(server.Session).ShowCard(CategoryType);
				CategoryCard card = (CategoryCard)window.CardUI;
				EventHandler<CardClosingEventArgs> keepOpen = (sender, e) => e.ActionFlags = ActionFlags.None;
				card.CardClosing += keepOpen;

				card.Close();
				Assert.False(window.IsDisposed);
				Assert.Same(server.Session, card.Session);
				Assert.Same(card, CardControl.GetActiveCard());

				card.CardClosing -= keepOpen;
				card.Close();
				Assert.True(window.IsDisposed);
			}
		}
	}
}
