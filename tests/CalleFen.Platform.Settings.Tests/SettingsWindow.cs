using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Examples.Settings;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Stubs.Navigator;
using Xunit;

// Mono's WinForms drives every window through one display connection: the tests show their windows one
// after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalleFen.Platform.Settings.Tests
{
	/// <summary>
	/// The settings card of the test database SettingsDB shown as the example shows it once it has a
	/// session (right behind the licence check): the navigator stand-in's window with the example's
	/// settings card control in it.
	/// </summary>
	internal sealed class SettingsWindow : IDisposable
	{
		public const string SettingsSection = "{42BFBCAD-0407-4452-B60D-D1195CE035A1}";
		public const string GroupsSection = "{C9185C66-5104-45C2-A0A0-18787E69DC50}";

		public readonly ServerSession Server = new ServerSession("SettingsDB");
		public readonly CardWindow Window;
		public readonly SettingsCardControl Card;

		public SettingsWindow(ActivateMode mode = ActivateMode.Edit)
		{
			Window = Program.ShowSettings(Server.Session, mode);
			Card = (SettingsCardControl)Window.CardUI;
		}

		public void Dispose()
		{
			if (!Window.IsDisposed)
				Window.Dispose();
			Server.Dispose();
		}

		/// <summary>The id of a row of the test database.</summary>
		public static Guid Id(int n)
		{
			return new Guid(String.Format("A0040000-0000-4000-8000-{0:X12}", n));
		}

		/// <summary>Chooses the node of that path of texts in the tree (expanding as the user does) and gives its page.</summary>
		public Control Open(params string[] path)
		{
			TreeNodeCollection nodes = Card.Tree.Nodes;
			TreeNode node = null;
			foreach (string text in path)
			{
				if (node != null)
				{
					node.Expand();
					nodes = node.Nodes;
				}
				node = nodes.Cast<TreeNode>().Single(n => n.Text == text);
			}
			Card.Tree.SelectedNode = node;
			return Card.PagePanel.Controls.Cast<Control>().Single();
		}

		public ExtensionNode Node(params string[] path)
		{
			Open(path);
			return (ExtensionNode)Card.Tree.SelectedNode.Tag;
		}

		/// <summary>The saving calls of the settings section's rows (new rows and changed ones).</summary>
		public string[] SettingWrites()
		{
			return Server.Calls("dvsp_row_create_" + SettingsSection).Concat(Server.Calls("dvsp_row_set_data_" + SettingsSection)).ToArray();
		}

		/// <summary>Every item of a property grid (its categories and properties, at every level).</summary>
		public static IEnumerable<GridItem> GridItems(PropertyGrid grid)
		{
			GridItem root = grid.SelectedGridItem;
			while (root.Parent != null)
				root = root.Parent;
			Stack<GridItem> items = new Stack<GridItem>(new[] { root });
			while (items.Count > 0)
			{
				GridItem item = items.Pop();
				yield return item;
				foreach (GridItem child in item.GridItems)
					items.Push(child);
			}
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Runs <paramref name="show"/>, which opens modal windows, and hands each to
		/// <paramref name="handle"/> once it is up (from a timer of the modal window's message loop).
		/// </summary>
		public static void WithModal(Action show, Action<Form> handle)
		{
			List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
			Exception failure = null;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !seen.Contains(f));
				if (modal == null)
					return;
				seen.Add(modal);
				try
				{
					handle(modal);
				}
				catch (Exception ex)
				{
					failure = failure ?? ex;
					modal.Close();
				}
			};
			timer.Start();
			try
			{
				show();
			}
			finally
			{
				timer.Dispose();
			}
			if (failure != null)
				throw new Exception("Handling a modal window failed.", failure);
		}

		/// <summary>The caption and text of a message box (Mono's keeps its text in a field).</summary>
		public static string MessageText(Form box)
		{
			return box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		}

		/// <summary>Answers a message box with the button of that text and gives the box's caption and text.</summary>
		public static string Answer(Form box, string button)
		{
			string text = MessageText(box);
			box.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
			return text;
		}
	}
}
