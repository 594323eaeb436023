/*
 * An editor control that takes a service provider and content, reports through IsChanged whether
 * it holds unsaved changes, returns a success flag from SaveChanges and shows a context menu at x,
 * y; as an INotifyPropertyChanged it also raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
	internal interface IEditorControl : INotifyPropertyChanged
	{
		string Caption { get; }
		bool IsChanged { get; set; }

		void Initialize(IServiceProvider serviceProvider);
		void SetContent(object content);
		bool SaveChanges();
		void ShowContextMenu(int x, int y);
	}
}
