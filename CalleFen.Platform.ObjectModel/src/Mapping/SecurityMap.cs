/*
 * Describes how an object property maps to object access control: which access control type is
 * read and written, and an optional name. The name defaults to an empty string when the
 * two-argument constructor is used.
 */
namespace CalleFen.Platform.ObjectModel.Mapping
{
	using System;
	using CalleFen.Platform.ObjectModel.Persistence;
	public class SecurityMap
	{
		public SecurityMap(ObjectProperty objectProperty, ObjectAccessControlType accessControlType)
			: this(objectProperty, accessControlType, String.Empty) { }

		public SecurityMap(ObjectProperty objectProperty, ObjectAccessControlType accessControlType, string name)
		{
			ObjectProperty = objectProperty;
			AccessControlType = accessControlType;
			Name = name;
		}
		public ObjectProperty ObjectProperty
		{ get; private set; }
		public ObjectAccessControlType AccessControlType
		{ get; private set; }
		public string Name
		{ get; private set; }
	}
}
