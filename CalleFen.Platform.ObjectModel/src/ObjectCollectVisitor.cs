#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Visitor, which collects uniquer objects by predicate.
	/// </summary>
	internal class ObjectCollectVisitor : IObjectVisitor
	{
		private readonly List<ObjectBase> objects;

		/// <summary>
		/// Constructs new instance of visitor.
		/// </summary>
		public ObjectCollectVisitor()
		{
			objects = new List<ObjectBase>();
		}

		/// <summary>
		/// Constructs new instance of visitor.
		/// </summary>
		public ObjectCollectVisitor(Func<ObjectBase, bool> predicate)
			: this()
		{
			Predicate = predicate;
		}

		/// <summary>
		/// Collecting predicate.
		/// </summary>
		public Func<ObjectBase, bool> Predicate { get; set; }

		/// <summary>
		/// Collection of objects.
		/// </summary>
		public ObjectBase[] Objects { get { return objects.ToArray(); } }

		#region IObjectVisitor Members

		/// <summary>
		/// Checks, whether collection already containes the object.
		/// </summary>
		/// <param name="objectInstance">Checking object.</param>
		/// <returns>If true - object is allready contained.</returns>
		public bool ContainsObject(ObjectBase objectInstance)
		{
			// Checks membership by a linear search using ObjectBase equality.
			return objects.Contains(objectInstance);
		}

		/// <summary>
		/// Adds an object without any checks.
		/// </summary>
		/// <param name="objectInstance">Object instance.</param>
		public void AddObject(ObjectBase objectInstance)
		{
			// AddObject skips the duplicate check, so an object added here can appear twice.
			objects.Add(objectInstance);
		}

		/// <summary>
		/// Visits an object.
		/// </summary>
		/// <param name="objectInstance">Object, which is visiting.</param>
		/// <returns>Result of visit: if false - traversing stopped.</returns>
		public bool Visit(ObjectBase objectInstance)
		{
			if (Predicate == null)
				throw new NullReferenceException("Predicate not set.");

			if (Predicate(objectInstance) && !objects.Contains(objectInstance))
				objects.Add(objectInstance);
			// Always true: collecting never stops the traversal.
			return true;
		}

		#endregion

	}
}
