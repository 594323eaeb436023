/*
 * Builds argument and operation exceptions whose messages come from format strings in Resources,
 * filled with the offending value, name or type; callers throw the result. The argument-kind
 * methods pass paramName as the exception's parameter name, while the parent and linked-lookup
 * methods return InvalidOperationException.
 */
using System;

using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Metadata
{
	/// <summary>
	/// Builds exceptions from resource strings; callers throw them.
	/// </summary>
	internal static class MetdataError
	{
		public static Exception InvalidEnumValue(string paramName, object value)
		{
			return new ArgumentException(String.Format(Resources.Error_UnknownEnumValue, value), paramName);
		}

		public static Exception InvalidNamePartIndex(string paramName, int index)
		{
			// ArgumentOutOfRangeException takes the parameter name first and the message second,
			// the reverse order of ArgumentException.
			return new ArgumentOutOfRangeException(paramName, String.Format(Resources.Error_InvalidNamePartIndex, index));
		}

		public static Exception InvalidSchemaReference(string paramName, string name)
		{
			return new ArgumentException(String.Format(Resources.Error_InvalidSchemaReference, name), paramName);
		}

		public static Exception InvalidSchemaReference(string paramName, DbQualifiedName name)
		{
			// Same message format as the string overload; the qualified name is put into the
			// message through String.Format, so its ToString decides the text.
			return new ArgumentException(String.Format(Resources.Error_InvalidSchemaReference, name), paramName);
		}

		public static Exception InvalidConstraintType(string paramName, Type type)
		{
			// Only the short type name goes into the message, without its namespace.
			return new ArgumentException(String.Format(Resources.Error_InvalidConstraintType, type.Name), paramName);
		}

		public static Exception InvalidFunctionResultType(string paramName, Type type)
		{
			// Here paramName fills placeholder {0} and the type name {1}, unlike the other
			// type-based methods where the type name is {0}.
			return new ArgumentException(String.Format(Resources.Error_InvalidFunctionResultType, paramName, type.Name), paramName);
		}

		public static Exception InvalidTableStorageType(string paramName, Type type)
		{
			return new ArgumentException(String.Format(Resources.Error_InvalidTableStorageType, type.Name), paramName);
		}

		public static Exception MissingParent(string paramName, Type type)
		{
			// paramName is not used; the exception carries only the missing type's name.
			return new InvalidOperationException(String.Format(Resources.Error_MissingParent, type.Name));
		}

		public static Exception ItemAlreadyHaveParent(string paramName, object item)
		{
			// The item is formatted through its ToString.
			return new InvalidOperationException(String.Format(Resources.Error_ItemAlreadyHaveParent, item));
		}

		public static InvalidOperationException CanNotFindLinkedSection(string fieldName, Guid fieldID)
		{
			// The return type is InvalidOperationException rather than Exception, so callers see
			// the concrete type.
			return new InvalidOperationException(String.Format(Resources.Error_CanNotFindLinkedSection, fieldName, fieldID));
		}

		public static InvalidOperationException CanNotFindLinkedField(string fieldValue, string sectionName, Guid sectionID)
		{
			// fieldValue, sectionName and sectionID fill placeholders {0}, {1} and {2} in that
			// order.
			return new InvalidOperationException(String.Format(Resources.Error_CanNotFindLinkedField, fieldValue, sectionName, sectionID));
		}
	}
}
