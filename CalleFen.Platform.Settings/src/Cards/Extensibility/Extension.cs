using System;
using System.Collections.Generic;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Cards.Extensibility
{
	/// <summary>
	/// An extension of the settings card's window: a type named by a row of the card's section
	/// Extensions, made by the window with its public constructor. The window initializes it with its
	/// row (<see cref="ExtensionInfo"/>), shows the tree of its <see cref="Node"/>, applies the pages
	/// the user opened and, on closing, asks whether it can close and what restart it needs.
	/// </summary>
	public abstract class Extension
	{
		private IServiceProvider services;
		private ExtensionNode node;

		protected Extension()
		{
			CanBeClosed = new CanBeClosedResult(true, String.Empty);
		}

		public ExtensionInfo ExtensionInfo { get; private set; }

		/// <summary>Whether the window shows the settings without letting them change.</summary>
		public bool ReadOnly { get; private set; }

		/// <summary>The extension's place among the window's extensions (ascending).</summary>
		public virtual int Sequence
		{
			get { return 0; }
		}

		/// <summary>Whether the window may close now, and why not.</summary>
		public CanBeClosedResult CanBeClosed { get; protected set; }

		/// <summary>The root of the extension's tree, made on first use.</summary>
		public ExtensionNode Node
		{
			get { return node ?? (node = CreateNode()); }
		}

		/// <summary>What the settings saved in the window need before they take effect.</summary>
		public RestartRequirement RestartRequirement
		{
			get { return GetRestartRequirement(); }
		}

		/// <summary>Gives the extension its row, the window's services and whether it is read-only.</summary>
		public void Initialize(ExtensionInfo extensionInfo, IServiceProvider serviceProvider, bool readOnly)
		{
			if (extensionInfo == null)
				throw Error.ArgumentNull("extensionInfo");
			ExtensionInfo = extensionInfo;
			services = serviceProvider;
			ReadOnly = readOnly;
		}

		/// <summary>
		/// Applies the changes of every page of the tree made so far and gives the node whose page
		/// refuses its values, the pages after it left unapplied (null when none refuses); a read-only
		/// extension applies none.
		/// </summary>
		public ExtensionNode ApplyChanges()
		{
			if (ReadOnly || node == null)
				return null;
			Stack<ExtensionNode> nodes = new Stack<ExtensionNode>();
			nodes.Push(node);
			while (nodes.Count > 0)
			{
				ExtensionNode next = nodes.Pop();
				if (next.CreatedPage != null && !next.CreatedPage.Apply())
					return next;
				if (next.ChildrenCreated)
					foreach (ExtensionNode child in next.Nodes)
						nodes.Push(child);
			}
			return null;
		}

		/// <summary>Tells the extension that the window closes (<see cref="Close"/>).</summary>
		public void CloseWindow(IServiceProvider serviceProvider, bool showMessage)
		{
			Close(serviceProvider, showMessage);
		}

		/// <summary>A service of the window.</summary>
		public object GetService(Type serviceType)
		{
			return services != null ? services.GetService(serviceType) : null;
		}

		protected abstract ExtensionNode CreateNode();

		protected virtual RestartRequirement GetRestartRequirement()
		{
			return RestartRequirement.None;
		}

		/// <summary>The window closes; <paramref name="showMessage"/>: the extension may tell the user.</summary>
		protected virtual void Close(IServiceProvider serviceProvider, bool showMessage)
		{
		}
	}

	/// <summary>What settings need before they take effect, weakest first.</summary>
	public enum RestartRequirement
	{
		None = 0,
		/// <summary>A new session.</summary>
		Session = 1,
		/// <summary>A restart of the application.</summary>
		ApplicationRestart = 2,
	}

	/// <summary>Whether a window may close, with the reason why not.</summary>
	public sealed class CanBeClosedResult
	{
		public CanBeClosedResult(bool canBeClosed, string reason)
		{
			CanBeClosed = canBeClosed;
			Reason = reason;
		}

		public bool CanBeClosed { get; private set; }

		public string Reason { get; private set; }
	}

	/// <summary>A node whose settings are an object of properties (which a property page shows).</summary>
	public interface IPropertyObjectHolder
	{
		PropertyObject PropertyObject { get; }
	}
}
