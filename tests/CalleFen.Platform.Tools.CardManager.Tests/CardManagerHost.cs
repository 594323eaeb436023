using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Tools.CardManager;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalleFen.Platform.Tools.CardManager.Tests
{
	/// <summary>
	/// The program's main window, shown, with the sample card library (Data/: cards Task and
	/// Employee) copied to a folder of its own. Dialogs and messages go through a recording
	/// IUIService put in the window's service container, as a host would.
	/// </summary>
	internal sealed class CardManagerHost : IDisposable
	{
		public readonly MainForm Form;
		public readonly RecordingUIService UI = new RecordingUIService();
		public readonly string Folder;

		public CardManagerHost(bool openLibrary = true)
		{
			Folder = Path.Combine(Path.GetTempPath(), "cardmanager-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
				File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));

			Form = new MainForm();
			Service<IServiceContainer>().AddService(typeof(IUIService), UI);
			Form.Show();
			Application.DoEvents();

			if (openLibrary)
				Extension.OpenLibrary(LibraryFile);
		}

		public string LibraryFile
		{
			get { return Path.Combine(Folder, "Sample.xml"); }
		}

		public T Service<T>()
		{
			return (T)((IServiceProvider)Form).GetService(typeof(T));
		}

		public MetadataEditorExtension Extension
		{
			get { return Service<IExtensionManager>().Extensions.OfType<MetadataEditorExtension>().Single(); }
		}

		public IHierarchyService Hierarchy
		{
			get { return Service<IHierarchyService>(); }
		}

		/// <summary>
		/// Selects the node at a path of captions from the library, e.g. "Task", "MainInfo", and
		/// returns the editor the window shows for it.
		/// </summary>
		public Control Select(params string[] path)
		{
			HierarchyNode node = Hierarchy.Find(new Guid("A1000000-0000-0000-0000-000000000001"));
			foreach (string caption in path)
				node = node.Children.Single(child => child.Caption == caption);

			Hierarchy.Select(node);
			Application.DoEvents();
			return (Control)Service<IEditorControl>();
		}

		public void Invoke(CommandID command)
		{
			Assert.True(Service<IMenuCommandService>().GlobalInvoke(command));
			Application.DoEvents();
		}

		public void Save()
		{
			Invoke(MetadataEditorCommands.SaveLibrary);
		}

		/// <summary>
		/// The library as written to its files.
		/// </summary>
		public CardLibrary Reload()
		{
			CardLibrary library = new CardLibrary();
			using (XmlReader reader = XmlReader.Create(LibraryFile))
				library.Load(reader, (name, access) => new FileStream(Path.Combine(Folder, name), FileMode.Open, FileAccess.Read));
			return library;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public void Dispose()
		{
			Form.Close();
			Form.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// Records the errors shown; a dialog is shown without a modal loop and handed to the test's
	/// handler, which fills it and closes it (e.g. with its OK button).
	/// </summary>
	internal sealed class RecordingUIService : IUIService
	{
		public readonly List<string> Errors = new List<string>();
		public Action<Form> DialogHandler;

		public DialogResult ShowDialog(Form form)
		{
			form.Show();
			Application.DoEvents();
			DialogHandler(form);
			DialogResult result = form.DialogResult;
			form.Hide();
			return result;
		}

		public void ShowError(Exception ex) { Errors.Add(ex.Message); }
		public void ShowError(string message) { Errors.Add(message); }
		public void ShowError(Exception ex, string message) { Errors.Add(message); }
		public IWin32Window GetDialogOwnerWindow() { return null; }
		public IDictionary Styles { get { return new Hashtable(); } }
		public bool CanShowComponentEditor(object component) { return false; }
		public void SetUIDirty() { }
		public bool ShowComponentEditor(object component, IWin32Window parent) { return false; }
		public void ShowMessage(string message) { }
		public void ShowMessage(string message, string caption) { }
		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) { return DialogResult.OK; }
		public bool ShowToolWindow(Guid toolWindow) { return false; }
	}
}
