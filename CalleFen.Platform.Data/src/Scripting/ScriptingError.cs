/*
 * Builds, but does not throw, the exceptions the script generators raise, each with a resource
 * message formatted in the current culture through the one private Format helper. Bad arguments
 * give ArgumentException, a missing linked section or primary key gives InvalidOperationException,
 * and a failed conversion gives InvalidCastException. Factories that take a paramName pass it on
 * as the exception's ParamName; the others leave ParamName unset, except InvalidGenerationOption.
 */
using System;
using System.Globalization;

namespace CalleFen.Platform.Data.Scripting
{
	/// <summary>
	/// Builds the exceptions of the script generators from resource strings; callers throw them.
	/// </summary>
	internal static class ScriptingError
	{
		/// <summary>
		/// InvalidOperationException rather than ArgumentException: the id is valid as an argument,
		/// but the section it names is not found.
		/// </summary>
		public static Exception CannotFindLinkedSection(Guid sectionId)
		{
			return new InvalidOperationException(Format(Resources.Error_CannotFindLinkedSection, sectionId));
		}

		/// <summary>
		/// The name goes into the message text, and paramName becomes ParamName, so callers can
		/// tell which argument held the duplicate.
		/// </summary>
		public static Exception DuplicatedName(string paramName, object name)
		{
			return new ArgumentException(Format(Resources.Error_DuplicatedName, name), paramName);
		}

		public static Exception InvalidAggregationType(object function, object type)
		{
			return new ArgumentException(Format(Resources.Error_InvalidAggregationType, function, type));
		}

		public static Exception InvalidColumnName(string paramName, object column)
		{
			return new ArgumentException(Format(Resources.Error_InvalidColumnName, column), paramName);
		}

		public static Exception InvalidDataType(string paramName, object dataType)
		{
			return new ArgumentException(Format(Resources.Error_InvalidDataType, dataType), paramName);
		}

		public static Exception InvalidFieldName(string fieldName)
		{
			return new ArgumentException(Format(Resources.Error_InvalidFieldName, fieldName));
		}

		public static Exception InvalidFieldSubtype(string paramName, object fieldSubtype)
		{
			return new ArgumentException(Format(Resources.Error_InvalidFieldSubType, fieldSubtype), paramName);
		}

		public static Exception InvalidFieldType(string paramName, object fieldType)
		{
			return new ArgumentException(Format(Resources.Error_InvalidFieldType, fieldType), paramName);
		}

		public static Exception InvalidFunction(object function, object type)
		{
			return new ArgumentException(Format(Resources.Error_InvalidFunction, function, type));
		}

		public static Exception InvalidFunctionParameters(string function)
		{
			return new ArgumentException(Format(Resources.Error_InvalidFunctionParameters, function));
		}

		/// <summary>
		/// The only factory without a resource message: ArgumentOutOfRangeException gives its own
		/// default text, and ParamName is always "generationOptions", whatever the caller's
		/// parameter is named.
		/// </summary>
		public static Exception InvalidGenerationOption()
		{
			return new ArgumentOutOfRangeException("generationOptions");
		}

		public static Exception InvalidParameter(string parameter)
		{
			return new ArgumentException(Format(Resources.Error_InvalidParameter, parameter));
		}

		public static Exception InvalidStencilName(string paramName, string name)
		{
			return new ArgumentException(Format(Resources.Error_InvalidStencilName, name), paramName);
		}

		public static Exception InvalidTypeComputeOperation(object operation, object type)
		{
			return new ArgumentException(Format(Resources.Error_InvalidTypeComputeOperation, operation, type));
		}

		/// <summary>
		/// The value and the target type fill the message's format items in that order.
		/// </summary>
		public static Exception NotCastedValue(object value, object type)
		{
			return new InvalidCastException(Format(Resources.Error_Convert, value, type));
		}

		public static Exception TableHasNoPrimaryKey(string tableName)
		{
			return new InvalidOperationException(Format(Resources.Error_TableHasNoPrimaryKey, tableName));
		}

		public static Exception UnknownJoinAlias(string alias)
		{
			return new ArgumentException(Format(Resources.Error_UnknownJoinAlias, alias));
		}

		/// <summary>
		/// The format items take the arguments in the order given; for example, InvalidFunction
		/// passes the function as {0} and the type as {1}.
		/// </summary>
		private static string Format(string format, params object[] args)
		{
			return String.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
}
