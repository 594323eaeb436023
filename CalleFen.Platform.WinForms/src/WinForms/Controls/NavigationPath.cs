/*
 * Defines an abstract node in a path tree. Each node holds its provider, its parent and its own
 * name, and its identity is its full path string. ToString builds that string once, walking up the
 * parent chain and joining names with the provider's PathSeparator. It leaves out the provider's
 * RootPath and anything above it. Equality, ordering and hashing all compare that string with
 * OrdinalIgnoreCase, so two nodes match when their paths differ only in case.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace CalleFen.Platform.WinForms.Controls
{
	[Serializable]
	public abstract class NavigationPath :
		IEquatable<NavigationPath>,
		IComparable<NavigationPath>
	{
		[NonSerialized]
		INavigationPathProvider provider;

		NavigationPath parent;

		/// <summary>
		/// Caches the full path that ToString builds. The parent and the name are only set in the
		/// constructor.
		/// </summary>
		string path;

		string name;

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Null checked")]
		protected NavigationPath(INavigationPathProvider provider, NavigationPath parent, string name)
		{
			if (provider == null)
				throw Error.ArgumentNull("provider");

			this.provider = provider;
			this.parent = parent;
			this.name = name;
		}

		public INavigationPathProvider Provider
		{
			get
			{
				return provider;
			}
		}

		public NavigationPath Parent
		{
			get { return parent; }
		}

		public string Name
		{
			get { return name; }
		}

		public virtual string Text
		{
			get { return Name; }
		}

		public override string ToString()
		{
			if (this.path == null)
				this.path = GetFullPath(new StringBuilder()).ToString();

			return this.path;
		}

		public override int GetHashCode()
		{
			// Hashes the same case-insensitive string that CompareTo compares, so equal paths
			// always give equal hash codes.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as NavigationPath);
		}

		public virtual bool Equals(NavigationPath other)
		{
			if (other == null)
				return false;

			return this.CompareTo(other) == 0;
		}
		
		public virtual int CompareTo(NavigationPath other)
		{
			if (other == null)
				throw Error.ArgumentNull("other");

			return string.Compare(this.ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		public virtual bool StartsWith(NavigationPath other)
		{
			if (other == null)
				throw Error.ArgumentNull("other");

			// Uses the default string prefix test, which is culture-sensitive and case-sensitive.
			// It is a plain text prefix, so "a\bc" starts with "a\b".
			return ToString().StartsWith(other.ToString());
		}

		protected virtual StringBuilder GetFullPath(StringBuilder sb)
		{
			// Recurses to the parent first, so names come out root-first. Example: with separator
			// "\", node b under a, and a directly under RootPath, the call gives "a\b". The root's
			// own name never appears.
			if (parent != null && !parent.Equals(this.provider.RootPath))
			{
				sb = parent.GetFullPath(sb);
				sb.Append(provider.PathSeparator);
			}

			sb.Append(this.name);

			return sb;
		}
	}
}
