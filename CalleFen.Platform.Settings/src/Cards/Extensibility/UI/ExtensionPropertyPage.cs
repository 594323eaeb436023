using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalleFen.Platform.Cards.Extensibility.UI
{
	/// <summary>
	/// The page that shows the settings object of its node (<see cref="IPropertyObjectHolder"/>) in a
	/// property grid, whose editors and converters get the page's services; applying writes the object
	/// into its group.
	/// </summary>
	public class ExtensionPropertyPage : ExtensionPage
	{
		public PropertyGrid PropertyGrid { get; private set; }

		protected override void Initialize(ExtensionNode extensionNode)
		{
			base.Initialize(extensionNode);
			PropertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, Enabled = !ReadOnly };
			PropertyGrid.Site = new PageSite(this, PropertyGrid);
			PropertyGrid.SelectedObject = PropertyObjectHolder.PropertyObject;
			Controls.Add(PropertyGrid);
		}

		protected override bool ApplyChanges()
		{
			base.ApplyChanges();
			if (!ReadOnly)
				PropertyObjectHolder.PropertyObject.Serialize();
			return true;
		}

		private IPropertyObjectHolder PropertyObjectHolder
		{
			get
			{
				IPropertyObjectHolder holder = ExtensionNode as IPropertyObjectHolder;
				if (holder == null)
					throw Error.InvalidOperation("The node {0} holds no settings object.", ExtensionNode.Name);
				return holder;
			}
		}

		/// <summary>The property grid's site: the page's services to the editors and converters.</summary>
		private sealed class PageSite : ISite
		{
			private readonly ExtensionPage page;

			public PageSite(ExtensionPage page, IComponent component)
			{
				this.page = page;
				Component = component;
			}

			public IComponent Component { get; private set; }

			public IContainer Container
			{
				get { return null; }
			}

			public bool DesignMode
			{
				get { return false; }
			}

			public string Name { get; set; }

			public object GetService(Type serviceType)
			{
				return page.ExtensionNode.GetService(serviceType);
			}
		}
	}
}
