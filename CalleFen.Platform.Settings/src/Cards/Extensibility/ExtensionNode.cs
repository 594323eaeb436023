using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Cards.Extensibility
{
	/// <summary>
	/// A node of an extension's tree: its text and images, its child nodes, its page and its tasks,
	/// each made on first use.
	/// </summary>
	public abstract class ExtensionNode
	{
		private ReadOnlyCollection<ExtensionNode> nodes;
		private ReadOnlyCollection<TaskItem> tasks;

		protected ExtensionNode(Extension extension, string nodeName)
		{
			if (extension == null)
				throw Error.ArgumentNull("extension");
			Extension = extension;
			Name = nodeName;
		}

		public Extension Extension { get; private set; }

		public string Name { get; private set; }

		/// <summary>The node above; null at the extension's root.</summary>
		public ExtensionNode Parent { get; private set; }

		/// <summary>The group a home page shows the node in; null outside groups.</summary>
		public ExtensionNodeGroup Group { get; set; }

		public virtual string Text
		{
			get { return Name; }
		}

		public virtual string TooltipText
		{
			get { return Text; }
		}

		public virtual Image SmallImage
		{
			get { return null; }
		}

		public virtual Image LargeImage
		{
			get { return SmallImage; }
		}

		public virtual bool HasChildren
		{
			get { return false; }
		}

		/// <summary>The child nodes.</summary>
		public ReadOnlyCollection<ExtensionNode> Nodes
		{
			get
			{
				if (nodes == null)
				{
					ExtensionNode[] children = HasChildren ? CreateChildren() ?? new ExtensionNode[0] : new ExtensionNode[0];
					foreach (ExtensionNode child in children)
						child.Parent = this;
					nodes = Array.AsReadOnly(children);
				}
				return nodes;
			}
		}

		/// <summary>The node's page, made and initialized with the node on first use.</summary>
		public ExtensionPage Page
		{
			get
			{
				if (CreatedPage == null)
				{
					ExtensionPage page = CreatePage();
					page.InitializePage(this);
					CreatedPage = page;
				}
				return CreatedPage;
			}
		}

		/// <summary>The node's tasks (a window shows them beside the page).</summary>
		public ReadOnlyCollection<TaskItem> Tasks
		{
			get { return tasks ?? (tasks = Array.AsReadOnly(CreateTasks() ?? new TaskItem[0])); }
		}

		internal ExtensionPage CreatedPage { get; private set; }

		internal bool ChildrenCreated
		{
			get { return nodes != null; }
		}

		/// <summary>A page of another type over this node (as a dialog shows it), initialized with the node.</summary>
		public ExtensionPage OpenPage(Type pageType)
		{
			if (pageType == null || !typeof(ExtensionPage).IsAssignableFrom(pageType))
				throw Error.ArgumentOutOfRange("pageType", pageType);
			ExtensionPage page = (ExtensionPage)Activator.CreateInstance(pageType);
			page.InitializePage(this);
			return page;
		}

		/// <summary>The node itself, else a service of the window.</summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(ExtensionNode))
				return this;
			return Extension.GetService(serviceType);
		}

		public override string ToString()
		{
			return Text;
		}

		protected virtual ExtensionNode[] CreateChildren()
		{
			return new ExtensionNode[0];
		}

		protected abstract ExtensionPage CreatePage();

		protected virtual TaskItem[] CreateTasks()
		{
			return new TaskItem[0];
		}
	}

	/// <summary>A group of nodes on a home page.</summary>
	public sealed class ExtensionNodeGroup
	{
		public ExtensionNodeGroup(string name, string text)
		{
			Name = name;
			Text = text;
		}

		public string Name { get; private set; }

		public string Text { get; private set; }
	}
}
