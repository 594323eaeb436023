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
	/// The quick search of a card choose box (the example's note card holds one).
	/// </summary>
	public class ChooseBoxTests
	{
		[Fact]
		public void CardChooseBoxSearchesTheDescriptionsOfCardsForTheTypedText()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				NoteCard card = (NoteCard)Program.ShowNote(server.Session, Program.DefaultNoteId).CardUI;
				TextBox text = card.Document.Controls.Cast<Control>().SelectMany(panel => panel.Controls.OfType<TextBox>()).Single();

				// Fewer characters than SearchIndex (3) search nothing.
				text.Text = "In";
				Assert.Empty(server.Calls("sp_executesql"));

				// The text is matched against the description of every card type; the SQL Server
				// stand-in answers no T-SQL batch, so the search finds no card and no list opens.
				text.Text = "Inv";
				string search = Assert.Single(server.Calls("sp_executesql"));
				Assert.Contains("WHERE ((tGlobal.[Description] LIKE [dbo].[dvfn_search_get_pattern](@p0, 1, '#') ESCAPE '#')", search);
				Assert.EndsWith("@p0=Inv", search);
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), form => form is SearchResultsForm && form.Visible);
				Assert.False(card.Document.ValueResolved);

				card.Close();
			}
		}
	}
}
