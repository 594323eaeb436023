using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.Cards.Extensibility
{
	/// <summary>A task a window shows beside a node's page.</summary>
	public abstract class TaskItem
	{
		protected TaskItem(string name, string description)
		{
			Name = name;
			Description = description;
		}

		public string Name { get; private set; }

		public string Description { get; private set; }

		public Image Image { get; set; }
	}

	/// <summary>A task that does something when the user clicks it.</summary>
	public sealed class TaskAction : TaskItem
	{
		private readonly EventHandler click;

		public TaskAction(string name, string description, EventHandler click)
			: base(name, description)
		{
			this.click = click;
		}

		public void PerformClick()
		{
			if (click != null)
				click(this, EventArgs.Empty);
		}
	}

	/// <summary>The window's service to the nodes and pages of its extensions.</summary>
	public interface ITaskService
	{
		/// <summary>Shows a page of that type over the node in a dialog; OK applies its changes.</summary>
		DialogResult ShowPageDialog(ExtensionNode node, Type pageType);

		/// <summary>Shows the node's page in the window.</summary>
		void SelectNode(ExtensionNode node);
	}
}
