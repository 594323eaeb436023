/*
 * Drives the example settings window through its pages and through closing. It answers each modal
 * message box and checks the card's restart requirement and the calls the server logged.
 * SettingsWindow opens a page by its tree path and finds controls by name. Each step that raises a
 * box runs inside WithModal, with a handler that records what Answer returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using Xunit;

namespace CalleFen.Platform.Settings.Tests
{
	/// <summary>Closing the example's settings window, and the window opened read-only.</summary>
	public class ClosingTests
	{
		[Fact]
		public void ClosingAfterSavingTellsOfTheRestartAndKeepsTheStrongestRequirement()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				// Changing the image format marks the Scanner page as changed before Apply.
				SettingsWindow.Find<ComboBox>(settings.Open("Common settings", "Scanner"), "cmbImageFormat").SelectedIndex = 0;
				// Only Feedback is opened under Navigator, yet the Navigator extension also
				// reports on close.
				settings.Open("Navigator", "Feedback");
				settings.Card.ApplyButton.PerformClick();

				// Each extension that saved tells of the restart it needs as the window closes.
				List<string> messages = new List<string>();
				SettingsWindow.WithModal(() => settings.Window.Close(), box => messages.Add(SettingsWindow.Answer(box, "OK")));
				Assert.Equal(new[] { "Common settings: " + CloseMessage, "Navigator: " + CloseMessage }, messages);
				// The card takes the stronger of the two requirements, Session and
				// ApplicationRestart.
				Assert.Equal(RestartRequirement.ApplicationRestart, settings.Card.RestartRequirement);
				Assert.Equal(new[] { RestartRequirement.Session, RestartRequirement.ApplicationRestart }, settings.Card.Extensions.Select(x => x.RestartRequirement).ToArray());
				Assert.True(settings.Window.IsDisposed);
			}
		}

		private const string CloseMessage = "The settings saved take effect once the application has been started again.";

		[Fact]
		public void WindowStaysOpenWhileTheBarcodeServerNameHasCharactersABarcodeCannotHold()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				TextBox server = SettingsWindow.Find<TextBox>(settings.Open("Common settings", "Barcode"), "txtServerName");
				string text = null;
				// Setting the text raises the message box at once, before any closing.
				SettingsWindow.WithModal(() => server.Text = "SRV_1", box => text = SettingsWindow.Answer(box, "OK"));
				Assert.Equal("Settings: " + Reason, text);

				// Closing while the refused name is still set shows the same box and keeps the
				// window open.
				SettingsWindow.WithModal(() => settings.Window.Close(), box => text = SettingsWindow.Answer(box, "OK"));
				Assert.Equal("Settings: " + Reason, text);
				Assert.False(settings.Window.IsDisposed);

				// A name of letters and digits is accepted, so the window closes. Nothing was
				// applied, so no restart is required.
				server.Text = "SRV1";
				settings.Window.Close();
				Assert.True(settings.Window.IsDisposed);
				Assert.Equal(RestartRequirement.None, settings.Card.RestartRequirement);
			}
		}

		[Fact]
		public void OkSavesNothingAndShowsThePageThatRefusesItsValues()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				SettingsWindow.Find<TextBox>(settings.Open("Common settings", "Barcode"), "txtServerName").Text = "SERVER";
				SettingsWindow.Find<ComboBox>(settings.Open("Common settings", "Scanner"), "cmbImageFormat").SelectedIndex = 0;
				// The log length before OK marks where any calls made by OK would begin.
				int logged = settings.Server.Log().Length;
				Button ok = settings.Card.ApplyButton.Parent.Controls.OfType<Button>().Single(b => b.Text == "OK");
				List<string> messages = new List<string>();
				// OK checks the Barcode name and refuses it. Its single box ends with the expected
				// text, the window stays open on the Barcode page, and the Scanner change is not
				// saved either.
				SettingsWindow.WithModal(ok.PerformClick, box => messages.Add(SettingsWindow.Answer(box, "OK")));
				Assert.Empty(settings.Server.Log().Skip(logged));
				Assert.EndsWith("5 символов", Assert.Single(messages));
				Assert.False(settings.Window.IsDisposed);
				Assert.Equal("Barcode", settings.Card.Tree.SelectedNode.Text);
			}
		}

		private const string Reason = "The server name may hold only the letters A to Z, digits, spaces and the signs - + / . % $ *.";

		[Fact]
		public void ReadOnlyWindowRefusesEditsAndSavesNothing()
		{
			// ActivateMode.ReadOnly makes every extension read-only.
			using (SettingsWindow settings = new SettingsWindow(ActivateMode.ReadOnly))
			{
				Assert.All(settings.Card.Extensions, x => Assert.True(x.ReadOnly));
				Control scanner = settings.Open("Common settings", "Scanner");
				Assert.False(SettingsWindow.Find<ComboBox>(scanner, "cmbImageFormat").Enabled);
				Control barcode = settings.Open("Common settings", "Barcode");
				Assert.False(SettingsWindow.Find<ToolStrip>(barcode, "toolStripBarcodePrint").Items[0].Enabled);
				Assert.False(SettingsWindow.Find<Control>(settings.Open("Navigator", "Search box"), "tlpMain").Parent.Enabled);
				Assert.False(((ExtensionPropertyPage)settings.Open("Navigator", "Cards")).PropertyGrid.Enabled);

				// The security page lets its buttons change, but nothing is applied or saved.
				Control security = settings.Open("Common settings", "Security");
				// The radio button can still change, but Apply and Close write no setting and
				// create no group rows.
				security.Controls[0].Controls.OfType<RadioButton>().Single(r => r.Text == "Separate rights for each group").Checked = true;
				settings.Card.ApplyButton.PerformClick();
				settings.Window.Close();
				Assert.True(settings.Window.IsDisposed);
				Assert.Empty(settings.SettingWrites());
				Assert.Empty(settings.Server.Calls("dvsp_row_create_" + SettingsWindow.GroupsSection));
				Assert.Equal(RestartRequirement.None, settings.Card.RestartRequirement);
			}
		}
	}
}
