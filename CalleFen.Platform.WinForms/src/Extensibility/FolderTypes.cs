using System;
using System.Collections.Generic;
using System.Drawing;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.Extensibility
{
	/// <summary>
	/// A folder type that a navigator extension adds: its look, its defaults and what its folders
	/// may hold.
	/// </summary>
	public interface INavFolderType
	{
		Guid Id { get; }

		string Name { get; set; }

		NavFolderTypeFlags Flags { get; set; }

		Icon Icon { get; set; }

		Guid PropCardId { get; set; }

		NavFolderTypeStyles DefaultStyle { get; set; }

		Guid DefaultViewId { get; set; }

		Guid DefaultTemplateId { get; set; }

		string Url { get; set; }

		int ViewCycleCount { get; set; }

		int RefreshTimeout { get; set; }

		Guid FolderCardLocation { get; set; }

		INavFolderTypeCollection FolderTypes { get; }

		FolderViewCollection AllowedViews { get; }

		FolderTemplateCollection AllowedTemplates { get; }

		FolderCardTypeCollection AllowedCardTypes { get; }

		FolderSubtypeCollection AllowedFolderTypes { get; }
	}

	/// <summary>
	/// The folder types of an extension (or the sub-types of a folder type), by position or
	/// identifier.
	/// </summary>
	public interface INavFolderTypeCollection : IEnumerable<INavFolderType>
	{
		int Count { get; }

		object this[int index] { get; }

		object this[Guid typeId] { get; }

		bool Contains(Guid typeId);

		INavFolderType AddNew(Guid typeId);

		void Remove(int index);

		void Remove(Guid typeId);

		void Clear();
	}

	/// <summary>A navigator extension that adds folder types.</summary>
	public interface INavFolderExtTypesExtension
	{
		void GetTypes(INavFolderTypeCollection types);
	}

	/// <summary>
	/// A navigator extension told of objects dragged over the navigator's folders and dropped on one
	/// (the events of the WPF navigator parts).
	/// </summary>
	public interface INavDragDropExtension
	{
		void OnDragEnter(System.Windows.DragEventArgs e);

		void OnDragLeave(System.Windows.DragEventArgs e);

		void OnDragOver(System.Windows.DragEventArgs e, Folder dropTarget);

		void OnDrop(System.Windows.DragEventArgs e, Folder dropTarget);
	}
}
