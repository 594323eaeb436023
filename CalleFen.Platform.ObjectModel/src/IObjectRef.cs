using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Object reference.
	/// </summary>
	public interface IObjectRef
	{
		/// <summary>
		/// Gets referenced object type.
		/// </summary>
		System.Type Type { get; }

		/// <summary>
		/// Gets referenced object identifier.
		/// </summary>
		Guid Id { get; }
	}
}
