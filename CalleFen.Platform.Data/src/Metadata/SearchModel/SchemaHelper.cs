/*
 * Converts the search model's own enums and GUID values to and from the XML schema types, with one
 * method for each direction of each concept. Each switch maps members by matching name. Any value
 * without a case throws the exception built by MetdataError.InvalidEnumValue, which carries the
 * argument's name. The enum pairs built on switches map the same set of members both ways, except
 * condition operators. Schema operators with the All prefix fold into their plain counterparts, so
 * reading a schema and writing it back loses that prefix. Field types are converted by name
 * through Enum rather than by a switch.
 */
using System;
using SchemaSearch = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Класс Helper-ф, для работы с common элементами.
	/// </summary>
	internal static class SchemaHelper
	{
		
		#region хелперы guid

		/// <summary>
		/// Null or "" returns Guid.Empty instead of throwing. Any other text goes to the Guid
		/// constructor, so a blank " " or malformed text throws FormatException there.
		/// </summary>
		public static Guid GetGuid(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return Guid.Empty;
			}

			return new Guid(s);
		}

		/// <summary>
		/// The "D" format is 32 hex digits in 8-4-4-4-12 groups joined by hyphens, and ToUpper
		/// capitalises the letters, so "0a1b…" becomes "0A1B…". Guid.Empty gives all zeros with
		/// hyphens, not an empty string, and reading that text back gives Guid.Empty again.
		/// </summary>
		public static string GetGuid(Guid g)
		{
			return g.ToString("D").ToUpper();
		}

		#endregion
		
		#region Хелперы на получение элементов других перечислений

		/// <summary>
		/// Maps each of the 20 model operators to the schema member with the same name. The
		/// schema's All-prefixed members are never produced here, even for a condition that was
		/// read from one of them.
		/// </summary>
		public static SchemaSearch.ConditionTypeOP ConvertConditionOperation(ConditionOperation conditionOperation)
		{
			switch (conditionOperation)
			{
				case ConditionOperation.Equals:
					return SchemaSearch.ConditionTypeOP.Equals;
				case ConditionOperation.NotEquals:
					return SchemaSearch.ConditionTypeOP.NotEquals;
				case ConditionOperation.LessEqual:
					return SchemaSearch.ConditionTypeOP.LessEqual;
				case ConditionOperation.LessThan:
					return SchemaSearch.ConditionTypeOP.LessThan;
				case ConditionOperation.GreaterEqual:
					return SchemaSearch.ConditionTypeOP.GreaterEqual;
				case ConditionOperation.GreaterThan:
					return SchemaSearch.ConditionTypeOP.GreaterThan;
				case ConditionOperation.StartsWith:
					return SchemaSearch.ConditionTypeOP.StartsWith;
				case ConditionOperation.EndsWith:
					return SchemaSearch.ConditionTypeOP.EndsWith;
				case ConditionOperation.Contains:
					return SchemaSearch.ConditionTypeOP.Contains;
				case ConditionOperation.NotContains:
					return SchemaSearch.ConditionTypeOP.NotContains;
				case ConditionOperation.IsNull:
					return SchemaSearch.ConditionTypeOP.IsNull;
				case ConditionOperation.IsNotNull:
					return SchemaSearch.ConditionTypeOP.IsNotNull;
				case ConditionOperation.OneOf:
					return SchemaSearch.ConditionTypeOP.OneOf;
				case ConditionOperation.NotOneOf:
					return SchemaSearch.ConditionTypeOP.NotOneOf;
				case ConditionOperation.StrEquals:
					return SchemaSearch.ConditionTypeOP.StrEquals;
				case ConditionOperation.StrNotEquals:
					return SchemaSearch.ConditionTypeOP.StrNotEquals;

				case ConditionOperation.Between:
					return SchemaSearch.ConditionTypeOP.Between;
				case ConditionOperation.NotBetween:
					return SchemaSearch.ConditionTypeOP.NotBetween;

				case ConditionOperation.IsChildOf:
					return SchemaSearch.ConditionTypeOP.IsChildOf;
				case ConditionOperation.IsParentOf:
					return SchemaSearch.ConditionTypeOP.IsParentOf;

				// Reached for an enum value that has no named case, such as an integer cast to
				// ConditionOperation.
				default:
					throw MetdataError.InvalidEnumValue("conditionOperation", conditionOperation);
			}
		}

		/// <summary>
		/// Each plain schema operator and its All twin give the same model operator, so 40 case
		/// labels collapse into 20 results. For example, AllContains becomes Contains, and
		/// converting that back yields the plain Contains.
		/// </summary>
		public static ConditionOperation ConvertConditionOperation(SchemaSearch.ConditionTypeOP conditionOP)
		{
			switch (conditionOP)
			{
				case SchemaSearch.ConditionTypeOP.Equals:
				case SchemaSearch.ConditionTypeOP.AllEquals:
					return ConditionOperation.Equals;
				case SchemaSearch.ConditionTypeOP.NotEquals:
				case SchemaSearch.ConditionTypeOP.AllNotEquals:
					return ConditionOperation.NotEquals;
				case SchemaSearch.ConditionTypeOP.GreaterEqual:
				case SchemaSearch.ConditionTypeOP.AllGreaterEqual:
					return ConditionOperation.GreaterEqual;
				case SchemaSearch.ConditionTypeOP.GreaterThan:
				case SchemaSearch.ConditionTypeOP.AllGreaterThan:
					return ConditionOperation.GreaterThan;
				case SchemaSearch.ConditionTypeOP.LessEqual:
				case SchemaSearch.ConditionTypeOP.AllLessEqual:
					return ConditionOperation.LessEqual;
				case SchemaSearch.ConditionTypeOP.LessThan:
				case SchemaSearch.ConditionTypeOP.AllLessThan:
					return ConditionOperation.LessThan;
				case SchemaSearch.ConditionTypeOP.Between:
				case SchemaSearch.ConditionTypeOP.AllBetween:
					return ConditionOperation.Between;
				case SchemaSearch.ConditionTypeOP.NotBetween:
				case SchemaSearch.ConditionTypeOP.AllNotBetween:
					return ConditionOperation.NotBetween;
				case SchemaSearch.ConditionTypeOP.StartsWith:
				case SchemaSearch.ConditionTypeOP.AllStartsWith:
					return ConditionOperation.StartsWith;
				case SchemaSearch.ConditionTypeOP.EndsWith:
				case SchemaSearch.ConditionTypeOP.AllEndsWith:
					return ConditionOperation.EndsWith;
				case SchemaSearch.ConditionTypeOP.Contains:
				case SchemaSearch.ConditionTypeOP.AllContains:
					return ConditionOperation.Contains;
				case SchemaSearch.ConditionTypeOP.NotContains:
				case SchemaSearch.ConditionTypeOP.AllNotContains:
					return ConditionOperation.NotContains;
				case SchemaSearch.ConditionTypeOP.IsNull:
				case SchemaSearch.ConditionTypeOP.AllIsNull:
					return ConditionOperation.IsNull;
				case SchemaSearch.ConditionTypeOP.IsNotNull:
				case SchemaSearch.ConditionTypeOP.AllIsNotNull:
					return ConditionOperation.IsNotNull;
				case SchemaSearch.ConditionTypeOP.OneOf:
				case SchemaSearch.ConditionTypeOP.AllOneOf:
					return ConditionOperation.OneOf;
				case SchemaSearch.ConditionTypeOP.NotOneOf:
				case SchemaSearch.ConditionTypeOP.AllNotOneOf:
					return ConditionOperation.NotOneOf;
				case SchemaSearch.ConditionTypeOP.StrEquals:
				case SchemaSearch.ConditionTypeOP.AllStrEquals:
					return ConditionOperation.StrEquals;
				case SchemaSearch.ConditionTypeOP.StrNotEquals:
				case SchemaSearch.ConditionTypeOP.AllStrNotEquals:
					return ConditionOperation.StrNotEquals;
				case SchemaSearch.ConditionTypeOP.IsChildOf:
				case SchemaSearch.ConditionTypeOP.AllIsChildOf:
					return ConditionOperation.IsChildOf;
				case SchemaSearch.ConditionTypeOP.IsParentOf:
				case SchemaSearch.ConditionTypeOP.AllIsParentOf:
					return ConditionOperation.IsParentOf;


				// Schema operators outside the 40 listed labels throw rather than falling back to
				// a default operator.
				default:
					throw MetdataError.InvalidEnumValue("conditionOP", conditionOP);
			}		
		}

		/// <summary>
		/// Only And and Or are handled; any other schema value throws.
		/// </summary>
		public static ConditionGroupOperation ConvertConditionGroupOperation(SchemaSearch.ConditionGroupTypeOperation conditionGroupOperation)
		{
			switch (conditionGroupOperation)
			{
				case SchemaSearch.ConditionGroupTypeOperation.And:
					return ConditionGroupOperation.And;
				case SchemaSearch.ConditionGroupTypeOperation.Or:
					return ConditionGroupOperation.Or;
				default:
					throw MetdataError.InvalidEnumValue("conditionGroupOperation", conditionGroupOperation);
			}
		}

		/// <summary>
		/// Mirrors the method above for the model's And and Or.
		/// </summary>
		public static SchemaSearch.ConditionGroupTypeOperation ConvertConditionGroupOperation(ConditionGroupOperation conditionGroupOperation)
		{
			switch (conditionGroupOperation)
			{
				case ConditionGroupOperation.And:
					return SchemaSearch.ConditionGroupTypeOperation.And;
				case ConditionGroupOperation.Or:
					return SchemaSearch.ConditionGroupTypeOperation.Or;
				default:
					throw MetdataError.InvalidEnumValue("conditionGroupOperation", conditionGroupOperation);
			}
		}

		/// <summary>
		/// Enum.GetName returns the member's name, for example "String" for FieldType.String. For a
		/// value with no named member it returns null instead of throwing, unlike the switch-based
		/// converters here.
		/// </summary>
		public static string ConvertFieldType(CardModel.FieldType fieldType)
		{
			return Enum.GetName(typeof(CardModel.FieldType), fieldType);
		}

		/// <summary>
		/// ignoreCase is true, so "string" and "STRING" both parse. Enum.Parse throws
		/// ArgumentNullException for null and ArgumentException for an unknown name. It also
		/// accepts numeric text such as "3" and returns that value even when no member has it.
		/// </summary>
		public static CardModel.FieldType ConvertFieldType(string fieldType)
		{
			return (CardModel.FieldType) Enum.Parse(typeof (CardModel.FieldType), fieldType, true);
		}

		/// <summary>
		/// Maps all 18 subtypes by name, None included, so None converts instead of throwing.
		/// </summary>
		public static SchemaSearch.FieldSubType ConvertSubType(FieldSubtype fieldSubtype)
		{
			switch (fieldSubtype)
			{
				case FieldSubtype.None:
					return SchemaSearch.FieldSubType.None;
				case FieldSubtype.String:
					return SchemaSearch.FieldSubType.String;
				case FieldSubtype.Int:
					return SchemaSearch.FieldSubType.Int;
				case FieldSubtype.Double:
					return SchemaSearch.FieldSubType.Double;
				case FieldSubtype.Date:
					return SchemaSearch.FieldSubType.Date;
				case FieldSubtype.Bool:
					return SchemaSearch.FieldSubType.Bool;
				case FieldSubtype.Employee:
					return SchemaSearch.FieldSubType.Employee;
				case FieldSubtype.Department:
					return SchemaSearch.FieldSubType.Department;
				case FieldSubtype.Group:
					return SchemaSearch.FieldSubType.Group;
				case FieldSubtype.Role:
					return SchemaSearch.FieldSubType.Role;
				case FieldSubtype.Universal:
					return SchemaSearch.FieldSubType.Universal;
				case FieldSubtype.Time:
					return SchemaSearch.FieldSubType.Time;
				case FieldSubtype.DateTime:
					return SchemaSearch.FieldSubType.DateTime;
				case FieldSubtype.PartnerEmployee:
					return SchemaSearch.FieldSubType.PartnerEmployee;
				case FieldSubtype.PartnerDepartment:
					return SchemaSearch.FieldSubType.PartnerDepartment;
				case FieldSubtype.CardRef:
					return SchemaSearch.FieldSubType.CardRef;
				case FieldSubtype.CardType:
					return SchemaSearch.FieldSubType.CardType;
				case FieldSubtype.CardState:
					return SchemaSearch.FieldSubType.CardState;
				default:
					throw MetdataError.InvalidEnumValue("fieldSubtype", fieldSubtype);
			}
		}

		/// <summary>
		/// The inverse of the method above: the same 18 members in a different case order, with
		/// None handled last.
		/// </summary>
		public static FieldSubtype ConvertSubType(SchemaSearch.FieldSubType fieldSubType)
		{
			switch (fieldSubType)
			{
				case SchemaSearch.FieldSubType.String:
					return FieldSubtype.String;
				case SchemaSearch.FieldSubType.Int:
					return FieldSubtype.Int;
				case SchemaSearch.FieldSubType.Double:
					return FieldSubtype.Double;
				case SchemaSearch.FieldSubType.Date:
					return FieldSubtype.Date;
				case SchemaSearch.FieldSubType.Bool:
					return FieldSubtype.Bool;
				case SchemaSearch.FieldSubType.Employee:
					return FieldSubtype.Employee;
				case SchemaSearch.FieldSubType.Department:
					return FieldSubtype.Department;
				case SchemaSearch.FieldSubType.Group:
					return FieldSubtype.Group;
				case SchemaSearch.FieldSubType.Role:
					return FieldSubtype.Role;
				case SchemaSearch.FieldSubType.Universal:
					return FieldSubtype.Universal;
				case SchemaSearch.FieldSubType.Time:
					return FieldSubtype.Time;
				case SchemaSearch.FieldSubType.DateTime:
					return FieldSubtype.DateTime;
				case SchemaSearch.FieldSubType.PartnerEmployee:
					return FieldSubtype.PartnerEmployee;
				case SchemaSearch.FieldSubType.PartnerDepartment:
					return FieldSubtype.PartnerDepartment;
				case SchemaSearch.FieldSubType.CardRef:
					return FieldSubtype.CardRef;
				case SchemaSearch.FieldSubType.CardType:
					return FieldSubtype.CardType;
				case SchemaSearch.FieldSubType.CardState:
					return FieldSubtype.CardState;
				case SchemaSearch.FieldSubType.None:
					return FieldSubtype.None;
				default:
					throw MetdataError.InvalidEnumValue("fieldSubType", fieldSubType);
			}
		}


		/// <summary>
		/// Four modes map one-to-one by name; any other value throws.
		/// </summary>
		public static SchemaSearch.SearchModeType ConvertFullTextSearchMode(FullTextSearchMode fullTextSearchMode)
		{
			switch (fullTextSearchMode)
			{
				case FullTextSearchMode.CardsAndFiles:
					return SchemaSearch.SearchModeType.CardsAndFiles;
				case FullTextSearchMode.Cards:
					return SchemaSearch.SearchModeType.Cards;
				case FullTextSearchMode.Files:
					return SchemaSearch.SearchModeType.Files;
				case FullTextSearchMode.FilesByName:
					return SchemaSearch.SearchModeType.FilesByName;
				default:
					throw MetdataError.InvalidEnumValue("fullTextSearchMode", fullTextSearchMode);
			}
		}

		/// <summary>
		/// The inverse of the four-mode mapping above.
		/// </summary>
		public static FullTextSearchMode ConvertFullTextSearchMode(SchemaSearch.SearchModeType fullTextSearchMode)
		{
			switch (fullTextSearchMode)
			{
				case SchemaSearch.SearchModeType.CardsAndFiles:
					return FullTextSearchMode.CardsAndFiles;
				case SchemaSearch.SearchModeType.Cards:
					return FullTextSearchMode.Cards;
				case SchemaSearch.SearchModeType.Files:
					return FullTextSearchMode.Files;
				case SchemaSearch.SearchModeType.FilesByName:
					return FullTextSearchMode.FilesByName;
				default:
					throw MetdataError.InvalidEnumValue("fullTextSearchMode", fullTextSearchMode);
			}
		}

		/// <summary>
		/// Six date limits map by name. The case order differs from the method below, but each
		/// member maps to the one with the same name, so a round trip keeps the value.
		/// </summary>
		public static FileDateLimit ConvertFileDateLimit(SchemaSearch.FileTypeDateLimitType dateLimit)
		{
			switch (dateLimit)
			{
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.LastDay:
					return FileDateLimit.LastDay;
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.LastMonth:
					return FileDateLimit.LastMonth;
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.LastTwoDays:
					return FileDateLimit.LastTwoDays;
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.LastWeek:
					return FileDateLimit.LastWeek;
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.None:
					return FileDateLimit.None;
				case CalleFen.Platform.Xml.Schemas.FileTypeDateLimitType.UserDefined:
					return FileDateLimit.UserDefined;
				default:
					throw MetdataError.InvalidEnumValue("dateLimit", dateLimit);
			}
		}

		/// <summary>
		/// The inverse of the six-member mapping above.
		/// </summary>
		public static SchemaSearch.FileTypeDateLimitType ConvertFileDateLimit(FileDateLimit fileDateLimit)
		{
			switch (fileDateLimit)
			{
				case FileDateLimit.None:
					return SchemaSearch.FileTypeDateLimitType.None;
				case FileDateLimit.LastDay:
					return SchemaSearch.FileTypeDateLimitType.LastDay;
				case FileDateLimit.LastTwoDays:
					return SchemaSearch.FileTypeDateLimitType.LastTwoDays;
				case FileDateLimit.LastWeek:
					return SchemaSearch.FileTypeDateLimitType.LastWeek;
				case FileDateLimit.LastMonth:
					return SchemaSearch.FileTypeDateLimitType.LastMonth;
				case FileDateLimit.UserDefined:
					return SchemaSearch.FileTypeDateLimitType.UserDefined;
				default:
					throw MetdataError.InvalidEnumValue("fileDateLimit", fileDateLimit);
			}
		}

		/// <summary>
		/// Nine data types, Binary among them, map to the schema's search type of the same name;
		/// any other value throws.
		/// </summary>
		public static SchemaSearch.SearchTypeInfo ConvertDataType(CardModel.DataType dataType)
		{
			switch (dataType)
			{
				case CardModel.DataType.Int:
					return SchemaSearch.SearchTypeInfo.Int;
				case CardModel.DataType.Bool:
					return SchemaSearch.SearchTypeInfo.Bool;
				case CardModel.DataType.DateTime:
					return SchemaSearch.SearchTypeInfo.DateTime;
				case CardModel.DataType.UniqueId:
					return SchemaSearch.SearchTypeInfo.UniqueId;
				case CardModel.DataType.String:
					return SchemaSearch.SearchTypeInfo.String;
				case CardModel.DataType.Unistring:
					return SchemaSearch.SearchTypeInfo.Unistring;
				case CardModel.DataType.Float:
					return SchemaSearch.SearchTypeInfo.Float;
				case CardModel.DataType.Decimal:
					return SchemaSearch.SearchTypeInfo.Decimal;
                case CardModel.DataType.Binary:
                    return SchemaSearch.SearchTypeInfo.Binary;
				default:
					throw MetdataError.InvalidEnumValue("dataType", dataType);
			}
		}

		/// <summary>
		/// The inverse of the nine-type mapping above.
		/// </summary>
		public static CardModel.DataType ConvertDataType(SchemaSearch.SearchTypeInfo dataType)
		{
			switch (dataType)
			{
				case SchemaSearch.SearchTypeInfo.Int:
					return CardModel.DataType.Int;
				case SchemaSearch.SearchTypeInfo.Bool:
					return CardModel.DataType.Bool;
				case SchemaSearch.SearchTypeInfo.DateTime:
					return CardModel.DataType.DateTime;
				case SchemaSearch.SearchTypeInfo.UniqueId:
					return CardModel.DataType.UniqueId;
				case SchemaSearch.SearchTypeInfo.String:
					return CardModel.DataType.String;
				case SchemaSearch.SearchTypeInfo.Unistring:
					return CardModel.DataType.Unistring;
				case SchemaSearch.SearchTypeInfo.Float:
					return CardModel.DataType.Float;
				case SchemaSearch.SearchTypeInfo.Decimal:
					return CardModel.DataType.Decimal;
                case SchemaSearch.SearchTypeInfo.Binary:
                    return CardModel.DataType.Binary;
				default:
					throw MetdataError.InvalidEnumValue("dataType", dataType);
			}
		}

		/// <summary>
		/// Only And and Or exist in both directions.
		/// </summary>
		public static SchemaSearch.SearchCombineResults ConvertSearchCombineResults(SearchCombineResults combineResults)
		{
			switch (combineResults)
			{
				case SearchCombineResults.And:
					return SchemaSearch.SearchCombineResults.And;
				case SearchCombineResults.Or:
					return SchemaSearch.SearchCombineResults.Or;
				default:
					throw MetdataError.InvalidEnumValue("combineResults", combineResults);
			}
		}

		/// <summary>
		/// The inverse of the method above.
		/// </summary>
		public static SearchCombineResults ConvertSearchCombineResults(SchemaSearch.SearchCombineResults combineResults)
		{
			switch (combineResults)
			{
				case SchemaSearch.SearchCombineResults.And:
					return SearchCombineResults.And;
				case SchemaSearch.SearchCombineResults.Or:
					return SearchCombineResults.Or;
				default:
					throw MetdataError.InvalidEnumValue("combineResults", combineResults);
			}
		}

		/// <summary>
		/// Three operations, Or, And and AndNot, map by name; any other value throws.
		/// </summary>
		public static SchemaSearch.SectionQueryOperation ConvertSectionQueryOperation(SectionQueryOperation sectionQueryOperation)
		{
			switch (sectionQueryOperation)
			{
				case SectionQueryOperation.Or:
					return SchemaSearch.SectionQueryOperation.Or;
				case SectionQueryOperation.And:
					return SchemaSearch.SectionQueryOperation.And;
				case SectionQueryOperation.AndNot:
					return SchemaSearch.SectionQueryOperation.AndNot;
				default:
					throw MetdataError.InvalidEnumValue("sectionQueryOperation", sectionQueryOperation);
			}
		}

		/// <summary>
		/// The inverse of the three-operation mapping above.
		/// </summary>
		public static SectionQueryOperation ConvertSectionQueryOperation(SchemaSearch.SectionQueryOperation sectionQueryOperation)
		{
			switch (sectionQueryOperation)
			{
				case SchemaSearch.SectionQueryOperation.Or:
					return SectionQueryOperation.Or;
				case SchemaSearch.SectionQueryOperation.And:
					return SectionQueryOperation.And;
				case SchemaSearch.SectionQueryOperation.AndNot:
					return SectionQueryOperation.AndNot;
				default:
					throw MetdataError.InvalidEnumValue("sectionQueryOperation", sectionQueryOperation);
			}
		}

		#endregion
	}
}
