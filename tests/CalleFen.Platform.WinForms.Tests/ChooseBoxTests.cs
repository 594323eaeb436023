using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Examples.WinForms;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.WinForms.Controls;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The card choose box of the example's note card: the card it shows and its quick search.
	/// </summary>
	public class ChooseBoxTests
	{
		private static readonly Guid Invoice = new Guid("{A0070000-0000-4000-8000-000000000052}");

		[Fact]
		public void CardChooseBoxShowsTheChosenCardAndListsTheCardsItsQuickSearchFinds()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				NoteCard card = (NoteCard)Program.ShowNote(server.Session, Program.DefaultNoteId).CardUI;
				CardChooseBox box = card.Document;
				TextBox text = box.Controls.Cast<Control>().SelectMany(panel => panel.Controls.OfType<TextBox>()).Single();

				// The note names the invoice: the box shows its display string, the card's description.
				Assert.Equal(Invoice, box.Value);
				Assert.Equal("Invoice 7", box.Text);

				// Emptying the box clears its value; fewer characters than SearchIndex (3) search nothing.
				text.Text = String.Empty;
				Assert.Equal(Guid.Empty, box.Value);
				text.Text = "In";
				Assert.Empty(server.Calls("sp_executesql"));

				// The typed text is matched against the descriptions of the cards (the stand-in answers
				// the search for "Inv" with the invoice); the list under the box shows what it found,
				// and accepting its entry chooses the card.
				text.Text = "Inv";
				string search = Assert.Single(server.Calls("sp_executesql"));
				Assert.Contains("WHERE ((tGlobal.[Description] LIKE [dbo].[dvfn_search_get_pattern](@p0, 1, '#') ESCAPE '#')", search);
				Assert.EndsWith("@p0=Inv", search);
				SearchResultsForm list = Application.OpenForms.OfType<SearchResultsForm>().Single(form => form.Visible);
				Assert.Equal(new[] { "Invoice 7" }, list.Controls.OfType<ListBox>().Single().Items.Cast<object>().Select(item => item.ToString()));
				list.AcceptResult();
				Assert.Equal(Invoice, box.Value);
				Assert.Equal("Invoice 7", box.Text);
				Assert.True(box.ValueResolved);

				card.Close();
			}
		}

		[Fact]
		public void CardChooseBoxWithItsDefaultCardTypeListsWhatItsQuickSearchFinds()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				NoteCard card = (NoteCard)Program.ShowNote(server.Session, Program.DefaultNoteId).CardUI;
				CardChooseBox box = card.Document;
				TextBox text = box.Controls.Cast<Control>().SelectMany(panel => panel.Controls.OfType<TextBox>()).Single();

				// A box that keeps the card type it starts with (all card types) lists the cards found.
				box.CardsTypeId = new CardChooseBox().CardsTypeId;
				text.Text = "Inv";
				SearchResultsForm list = Application.OpenForms.OfType<SearchResultsForm>().Single(form => form.Visible);
				Assert.Equal(new[] { "Invoice 7" }, list.Controls.OfType<ListBox>().Single().Items.Cast<object>().Select(item => item.ToString()));

				card.Close();
			}
		}
	}
}
