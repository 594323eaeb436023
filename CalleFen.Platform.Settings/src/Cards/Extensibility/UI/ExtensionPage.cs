using System;
using System.Windows.Forms;

namespace CalleFen.Platform.Cards.Extensibility.UI
{
	/// <summary>
	/// The page of a node: a user control that the window shows for the node and whose changes it
	/// applies. Its services are the node's (the window's card control among them).
	/// </summary>
	public class ExtensionPage : UserControl
	{
		public ExtensionNode ExtensionNode { get; private set; }

		/// <summary>Whether the page's extension is read-only.</summary>
		public bool ReadOnly
		{
			get { return ExtensionNode != null && ExtensionNode.Extension.ReadOnly; }
		}

		/// <summary>Applies the page's changes (as the window's OK and Apply do); false when the page refuses its values.</summary>
		public bool Apply()
		{
			return ApplyChanges();
		}

		internal void InitializePage(ExtensionNode extensionNode)
		{
			Initialize(extensionNode);
		}

		/// <summary>Binds the page to its node; a page builds its controls here.</summary>
		protected virtual void Initialize(ExtensionNode extensionNode)
		{
			if (extensionNode == null)
				throw Error.ArgumentNull("extensionNode");
			ExtensionNode = extensionNode;
		}

		/// <summary>Writes the page's values into its settings; false when the page refuses them.</summary>
		protected virtual bool ApplyChanges()
		{
			return true;
		}

		protected override object GetService(Type service)
		{
			object result = ExtensionNode != null ? ExtensionNode.GetService(service) : null;
			return result ?? base.GetService(service);
		}
	}

	/// <summary>A way a home page groups its nodes; groupings of the same name are equal.</summary>
	public sealed class ExtensionPageGrouping
	{
		public ExtensionPageGrouping(string name, string text)
		{
			Name = name ?? String.Empty;
			Text = text;
		}

		public string Name { get; private set; }

		public string Text { get; private set; }

		public override bool Equals(object obj)
		{
			ExtensionPageGrouping other = obj as ExtensionPageGrouping;
			return other != null && other.Name == Name;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
