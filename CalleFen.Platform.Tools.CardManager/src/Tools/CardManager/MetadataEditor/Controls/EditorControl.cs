using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Base of the editors of one metadata object. It answers service requests with the provider it
	/// was initialized with, so an editor can be handed on as the service provider of its dialogs.
	/// </summary>
	internal abstract class EditorControl : UserControl, IEditorControl, IServiceProvider
	{
		private IServiceProvider serviceProvider;
		private bool isChanged;

		public virtual string Caption
		{
			get { return string.Empty; }
		}

		public virtual bool IsChanged
		{
			get { return isChanged; }
			set
			{
				if (isChanged != value)
				{
					isChanged = value;
					OnPropertyChanged("IsChanged");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void Initialize(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			this.serviceProvider = serviceProvider;
		}

		public abstract void SetContent(object content);

		public abstract bool SaveChanges();

		public abstract void ShowContextMenu(int x, int y);

		object IServiceProvider.GetService(Type serviceType)
		{
			return (serviceProvider != null) ? serviceProvider.GetService(serviceType) : null;
		}

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
