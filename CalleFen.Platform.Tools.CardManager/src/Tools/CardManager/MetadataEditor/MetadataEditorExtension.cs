using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
	/// <summary>
	/// The card-library metadata editor: opens a card-library definition file, shows the library,
	/// its cards, sections, fields and virtual fields in the hierarchy, and saves the library and
	/// its card definition files. The library is read through an IMetadataProvider over the file,
	/// which it offers to the editors.
	/// </summary>
	internal sealed class MetadataEditorExtension : Extension
	{
		private LibraryNode libraryNode;

		public override void Initialize(IServiceProvider serviceProvider)
		{
			base.Initialize(serviceProvider);

			ExtensionMenuCommandService menuCommandService = (ExtensionMenuCommandService)ServiceUtil.GetService<IMenuCommandService>(serviceProvider);
			menuCommandService.LoadCommandResources(null, typeof(MetadataEditorExtension).Namespace, "MetadataEditorCommands.xml");
			new MetadataEditorCommandSet(serviceProvider, this);
		}

		/// <summary>
		/// The library shown, or null before one is opened.
		/// </summary>
		public CardLibrary Library
		{
			get { return (libraryNode != null) ? (CardLibrary)libraryNode.Content : null; }
		}

		/// <summary>
		/// Opens a card-library definition file in place of the library shown.
		/// </summary>
		public void OpenLibrary(string fileName)
		{
			IProgressViewer progressViewer = ServiceUtil.GetService<IProgressViewer>(ServiceProvider);
			IHierarchyService hierarchyService = ServiceUtil.GetService<IHierarchyService>(ServiceProvider);
			IServiceContainer serviceContainer = ServiceUtil.GetService<IServiceContainer>(ServiceProvider);

			progressViewer.BeginShowProgress(Resources.Caption_OpeningLibrary);
			try
			{
				IMetadataProvider metadataProvider = new XmlMetadataProvider(Path.GetFullPath(fileName));
				// The provider reads the file on first use; its one library is the file's.
				CardLibrary library = metadataProvider.Libraries.Single();

				if (libraryNode != null)
					hierarchyService.Remove(libraryNode);

				serviceContainer.RemoveService(typeof(IMetadataProvider));
				serviceContainer.AddService(typeof(IMetadataProvider), metadataProvider);

				libraryNode = new LibraryNode(library);
				hierarchyService.AddChildren(null, new HierarchyNode[] { libraryNode });
				hierarchyService.Expand(libraryNode);
				hierarchyService.Select(libraryNode);
			}
			catch (Exception ex)
			{
				progressViewer.ErrorNotify(ex);
			}
			finally
			{
				progressViewer.EndShowProgress();
			}
		}

		/// <summary>
		/// Applies the shown editor's changes, then writes the library file and the definition
		/// file of each card beside it. False when the editor refused its changes or writing
		/// failed (the reason has been shown).
		/// </summary>
		public bool SaveLibrary()
		{
			IEditorControl editor = ServiceUtil.QueryService<IEditorControl>(ServiceProvider);
			if (editor != null)
			{
				if (!editor.SaveChanges())
					return false;

				editor.IsChanged = false;
				IHierarchyService hierarchyService = ServiceUtil.GetService<IHierarchyService>(ServiceProvider);
				if (hierarchyService.Selection != null)
					hierarchyService.Refresh(hierarchyService.Selection);
			}

			CardLibrary library = Library;
			if (library == null)
				return true;

			IProgressViewer progressViewer = ServiceUtil.GetService<IProgressViewer>(ServiceProvider);
			progressViewer.BeginShowProgress(Resources.Caption_SavingLibrary);
			try
			{
				string fileName = (string)library.UserData["fileName"];
				string basePath = Path.GetDirectoryName(fileName);
				FileReferenceResolver resolver = (name, access) =>
					new FileStream(Path.Combine(basePath, name), FileMode.Create, FileAccess.Write);
				XmlWriterSettings settings = new XmlWriterSettings { Indent = true };

				using (XmlWriter writer = XmlWriter.Create(fileName, settings))
				{
					library.Save(writer, resolver);
				}

				foreach (Card card in library.Cards)
				{
					// The library names a card without a file of its own by its alias.
					string cardFile = string.IsNullOrEmpty(card.FileName) ? card.Name + ".xml" : card.FileName;
					using (XmlWriter writer = XmlWriter.Create(Path.Combine(basePath, cardFile), settings))
					{
						card.Save(writer, resolver);
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				progressViewer.ErrorNotify(ex);
				return false;
			}
			finally
			{
				progressViewer.EndShowProgress();
			}
		}

		/// <summary>
		/// The handlers of the metadata editor's commands.
		/// </summary>
		private sealed class MetadataEditorCommandSet : CommandSet
		{
			private readonly MetadataEditorExtension extension;

			public MetadataEditorCommandSet(IServiceProvider serviceProvider, MetadataEditorExtension extension)
				: base(serviceProvider)
			{
				this.extension = extension;

				RegisterCommands(new CommandSet.CommandSetItem[]
				{
					new CommandSet.CommandSetItem(MetadataEditorCommands.OpenLibrary, OnOpenLibrary),
					new CommandSet.CommandSetItem(MetadataEditorCommands.SaveLibrary, OnSaveLibrary),
					new CommandSet.CommandSetItem(MetadataEditorCommands.OpenItem, OnOpenItem)
				});
			}

			private void OnOpenLibrary(object sender, EventArgs e)
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Filter = Resources.Res_LibraryFileFilter;
					if (dialog.ShowDialog() == DialogResult.OK)
						extension.OpenLibrary(dialog.FileName);
				}
			}

			private void OnSaveLibrary(object sender, EventArgs e)
			{
				extension.SaveLibrary();
			}

			private void OnOpenItem(object sender, EventArgs e)
			{
				IResultViewItemService resultViewItemService = ServiceUtil.GetService<IResultViewItemService>(ServiceProvider);
				HierarchyNode node = resultViewItemService.Selection.FirstOrDefault() as HierarchyNode;
				if (node != null)
					ServiceUtil.GetService<IHierarchyService>(ServiceProvider).Select(node);
			}
		}
	}
}
