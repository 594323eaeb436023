using System;

namespace CalleFen.Platform.ObjectModel.Validation
{
	/// <summary>
	/// Gives a property its display name: the resource of the given name in the resource class
	/// <see cref="ResourceType"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class DisplayAttribute : Attribute
	{
		public DisplayAttribute(string name, Type resourceType)
		{
			Name = name;
			ResourceType = resourceType;
		}

		public string Name { get; private set; }

		public Type ResourceType { get; private set; }
	}
}
