using System;
using System.Linq;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Object collection.
	/// </summary>
	internal interface IObjectSet
	{
		/// <summary>
		/// Adds objector to the set.
		/// </summary>
		/// <param name="objectInstance">Object.</param>
		void AddObject(ObjectBase objectInstance);

		/// <summary>
		/// Removes object from the set.
		/// </summary>
		/// <param name="objectInstance">Object.</param>
		/// <returns>True if the object sucessfully removed.</returns>
		bool RemoveObject(ObjectBase objectInstance);
	}

	/// <summary>
	/// Counterpart of IObjectSet whose add and remove skip tracking; the bool result follows
	/// RemoveObject's meaning of a successful removal.
	/// </summary>
	internal interface IHackedCollection
	{
		void AddWithoutTracking(ObjectBase item);
		bool RemoveWithoutTracking(ObjectBase item);
	}
}
