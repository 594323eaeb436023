/*
 * Drives WizardControl and NavigationToolStrip inside real, shown forms, acting only through their
 * buttons and public members. Wizard tests build pages from plain texts and find the wizard's own
 * buttons by their captions. Navigation tests give the strip an in-memory folder tree through
 * FolderPaths, then read the path segments back from the inner ToolStrip. Each form is shown
 * before the control is used, and the strip gets its provider only after that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.WinForms.Controls;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The wizard control and the navigation tool strips, shown in a form.
	/// </summary>
	public class ControlTests
	{
		/// <summary>
		/// Single throws when no button, or more than one, has the caption, so a renamed caption
		/// fails here.
		/// </summary>
		private static Button WizardButton(WizardControl wizard, string text)
		{
			return wizard.Controls.OfType<Button>().Single(button => button.Text == text);
		}

		private static WizardControl ShowWizard(Form form, params string[] pageTexts)
		{
			// Pages are added in the order of their texts, so the first text is the page selected
			// once the form shows.
			var wizard = new WizardControl { Dock = DockStyle.Fill };
			foreach (string text in pageTexts)
				wizard.WizardPages.Add(new WizardPage { Text = text });
			form.Controls.Add(wizard);
			form.Show();
			return wizard;
		}

		[Fact]
		public void WizardMovesBetweenPagesAndFinishes()
		{
			using (var form = new Form())
			{
				WizardControl wizard = ShowWizard(form, "Name", "Details", "Done");
				bool finished = false;
				wizard.WizardFinished += (sender, e) => finished = true;

				Assert.Equal("Name", wizard.SelectedPage.Text);
				Assert.False(WizardButton(wizard, "< Back").Enabled);

				WizardButton(wizard, "Next >").PerformClick();
				Assert.Equal("Details", wizard.SelectedPage.Text);
				// Only the selected page is visible.
				Assert.Equal(new[] { false, true, false }, wizard.WizardPages.Select(page => page.Visible));
				Assert.True(WizardButton(wizard, "< Back").Enabled);

				WizardButton(wizard, "Next >").PerformClick();
				Assert.Equal(2, wizard.SelectedIndex);
				Assert.False(WizardButton(wizard, "Next >").Visible);
				WizardButton(wizard, "Finish").PerformClick();
				Assert.True(finished);

				// After Finish the wizard still answers Back, moving from the last page to
				// "Details".
				WizardButton(wizard, "< Back").PerformClick();
				Assert.Equal("Details", wizard.SelectedPage.Text);
			}
		}

		[Fact]
		public void WizardPageThatRefusesLeavingBlocksNextAndFinishButNotBack()
		{
			using (var form = new Form())
			{
				WizardControl wizard = ShowWizard(form, "First", "Second");
				// The second page is selected before the handlers are attached, so this move
				// records no Entering.
				wizard.SelectedIndex = 1;
				var entered = new List<string>();
				foreach (WizardPage page in wizard.WizardPages)
				{
					// Every page refuses to be left: Finish and Next are blocked, while Back still
					// reaches the first page.
					page.Leaving += (sender, e) => e.Cancel = true;
					page.Entering += (sender, e) => entered.Add(((WizardPage)sender).Text);
				}
				bool finished = false;
				wizard.WizardFinished += (sender, e) => finished = true;

				WizardButton(wizard, "Finish").PerformClick();
				Assert.False(finished);

				WizardButton(wizard, "< Back").PerformClick();
				Assert.Equal(0, wizard.SelectedIndex);
				WizardButton(wizard, "Next >").PerformClick();
				Assert.Equal(0, wizard.SelectedIndex);
				// Back entered "First" once; the refused Next never entered "Second" again.
				Assert.Equal(new[] { "First" }, entered);
			}
		}

		/// <summary>
		/// A folder tree: Documents holds 2024, which holds Reports.
		/// </summary>
		private sealed class FolderPaths : INavigationPathProvider
		{
			/// <summary>
			/// Maps each path, the root included, to its child list. A parent must be added before
			/// its children, or children[parent] throws KeyNotFoundException, so the constructor's
			/// order matters.
			/// </summary>
			private readonly Dictionary<NavigationPath, List<NavigationPath>> children = new Dictionary<NavigationPath, List<NavigationPath>>();

			public FolderPaths()
			{
				RootPath = Add(null, "Root");
				Documents = Add(RootPath, "Documents");
				Year = Add(Documents, "2024");
				Reports = Add(Year, "Reports");
			}

			public NavigationPath RootPath { get; private set; }
			public NavigationPath Documents { get; private set; }
			public NavigationPath Year { get; private set; }
			public NavigationPath Reports { get; private set; }

			public string PathSeparator
			{
				get { return "\\"; }
			}

			private NavigationPath Add(NavigationPath parent, string name)
			{
				var path = new FolderPath(this, parent, name);
				children[path] = new List<NavigationPath>();
				if (parent != null)
					children[parent].Add(path);
				return path;
			}

			public ICollection<NavigationPath> GetChildren(NavigationPath path)
			{
				// Throws for any path this provider did not create.
				return children[path];
			}

			public Image GetImage(NavigationPath path)
			{
				return null;
			}

			public NavigationPath ParsePath(string path)
			{
				// Compares each path's ToString with the text and returns null when none matches;
				// for Reports that text is "Documents\2024\Reports", without the root.
				return children.Keys.FirstOrDefault(item => item.ToString() == path);
			}
		}

		private sealed class FolderPath : NavigationPath
		{
			public FolderPath(INavigationPathProvider provider, NavigationPath parent, string name)
				: base(provider, parent, name)
			{
			}
		}

		private static ToolStrip PathStrip(NavigationToolStrip strip)
		{
			// The path segments live in a ToolStrip hosted by the strip's single
			// ToolStripControlHost.
			return (ToolStrip)strip.Items.OfType<ToolStripControlHost>().Single().Control;
		}

		private static NavigationToolStrip ShowStrip(Form form, FolderPaths paths)
		{
			form.Width = 900;
			var strip = new NavigationToolStrip { Dock = DockStyle.Top };
			form.Controls.Add(strip);
			form.Show();
			// Setting the provider selects its RootPath, as the next test asserts.
			strip.PathProvider = paths;
			return strip;
		}

		[Fact]
		public void NavigationPathToolStripWalksAPath()
		{
			var paths = new FolderPaths();
			using (var form = new Form())
			{
				NavigationToolStrip strip = ShowStrip(form, paths);
				Assert.Same(paths.RootPath, strip.Path);

				strip.Path = paths.Reports;
				Assert.Equal("Documents\\2024\\Reports", strip.Path.ToString());
				// The root button stands first; the path's segments follow it, the last without a
				// drop-down as Reports has no children.
				ToolStripItem[] segments = PathStrip(strip).Items.Cast<ToolStripItem>().Skip(1).ToArray();
				Assert.Equal(new[] { "Documents", "2024", "Reports" }, segments.Select(item => item.Text));
				Assert.IsNotType<ToolStripSplitButton>(segments[2]);

				((ToolStripSplitButton)segments[0]).PerformButtonClick();
				// Clicking the Documents button cuts the path back to one segment.
				Assert.Same(paths.Documents, strip.Path);
				Assert.Equal(new[] { "Documents" }, PathStrip(strip).Items.Cast<ToolStripItem>().Skip(1).Select(item => item.Text));

				// The history runs Root, Reports, Documents, so one step back returns to Reports
				// and one forward returns to Documents.
				strip.MoveBackward();
				Assert.Same(paths.Reports, strip.Path);
				strip.MoveForward();
				Assert.Same(paths.Documents, strip.Path);
			}
		}

		[Fact]
		public void NavigatingAfterGoingBackDropsTheForwardHistory()
		{
			var paths = new FolderPaths();
			using (var form = new Form())
			{
				NavigationToolStrip strip = ShowStrip(form, paths);
				strip.Path = paths.Documents;
				strip.Path = paths.Reports;
				strip.MoveBackward();

				strip.Path = paths.Year;
				// Navigating to Year after stepping back drops Reports from the history, which
				// holds only Documents and Year. The root set by the provider does not appear, and
				// MoveForward at the end of the history stays on Year.
				Assert.Equal(new[] { paths.Documents, paths.Year }, strip.History);
				strip.MoveForward();
				Assert.Same(paths.Year, strip.Path);
				strip.MoveBackward();
				Assert.Same(paths.Documents, strip.Path);
			}
		}
	}
}
