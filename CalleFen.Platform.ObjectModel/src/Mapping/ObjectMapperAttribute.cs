using System;

namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Names what a mapper class maps: an object type, or the card-definition class whose ID is
	/// the card or section. Mappers are registered by their factories; the attribute describes them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ObjectMapperAttribute : Attribute
	{
		public ObjectMapperAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }

		/// <summary>
		/// When the mapper may be used; by default there is no restriction.
		/// </summary>
		public ObjectMapperRestriction Restriction { get; set; }
	}

	public enum ObjectMapperRestriction
	{
		None = 0,
		Never
	}
}
