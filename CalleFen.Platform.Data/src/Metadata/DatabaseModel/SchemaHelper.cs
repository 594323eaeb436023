/*
 * Translates enum values from the deserialized XML schema types into the metadata model's own
 * enums, with one static method per enum, for the model constructors to call while they build
 * objects from schema elements. Each method is a switch over the known schema values, and a value
 * with no case throws an invalid-enum error instead of producing a default. Column modifiers
 * arrive as an array and are folded into one combined value.
 */
using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel {

	internal static class SchemaHelper {

		/// <summary>
		/// In, Out and InOut map one to one; any other value throws.
		/// </summary>
		public static DbParameterDirection GetParameterDirection(CalleFen.Platform.Xml.Schemas.DbParameterDirection direction) {
			switch (direction) {
				case CalleFen.Platform.Xml.Schemas.DbParameterDirection.In: return DbParameterDirection.In;
				case CalleFen.Platform.Xml.Schemas.DbParameterDirection.Out: return DbParameterDirection.Out;
				case CalleFen.Platform.Xml.Schemas.DbParameterDirection.InOut: return DbParameterDirection.InOut;
				default: throw MetdataError.InvalidEnumValue(nameof(direction), direction);
			}
		}

		/// <summary>
		/// Folds the modifier array into one DbTableColumnModifiers value with bitwise OR, starting
		/// from None; for example [Identity, RowGuid] gives Identity | RowGuid, and a repeated
		/// entry changes nothing.
		/// </summary>
		public static DbTableColumnModifiers GetTableColumnModifiers(CalleFen.Platform.Xml.Schemas.DbTableColumnModifier[] modifiers) {
			var result = DbTableColumnModifiers.None;
			// A null array is handled like an empty one and yields None.
			if (modifiers != null) {
				foreach (var modifier in modifiers) {
					switch (modifier) {
						case CalleFen.Platform.Xml.Schemas.DbTableColumnModifier.Identity: 
							result |= DbTableColumnModifiers.Identity; 
							break;
						case CalleFen.Platform.Xml.Schemas.DbTableColumnModifier.RowGuid: 
							result |= DbTableColumnModifiers.RowGuid; 
							break;
						// One unknown entry aborts the whole conversion, even when the entries
						// before it were valid.
						default: 
							throw MetdataError.InvalidEnumValue(nameof(modifiers), modifier);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Most names map to the same model name, but a few are renamed, so check each case before
		/// adding a mapping or relying on one.
		/// </summary>
		public static DbDataType GetDataType(CalleFen.Platform.Xml.Schemas.DbDataType dataType) {
			switch (dataType) {
				case CalleFen.Platform.Xml.Schemas.DbDataType.AnsiString: return DbDataType.AnsiString;
				case CalleFen.Platform.Xml.Schemas.DbDataType.AnsiText: return DbDataType.AnsiText;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Binary: return DbDataType.Binary;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Bit: return DbDataType.Bit;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Byte: return DbDataType.Byte;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Date: return DbDataType.Date;
				case CalleFen.Platform.Xml.Schemas.DbDataType.DateTime: return DbDataType.DateTime;
				// Money has no model counterpart of its own and becomes Decimal.
				case CalleFen.Platform.Xml.Schemas.DbDataType.Money: return DbDataType.Decimal;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Double: return DbDataType.Double;
				case CalleFen.Platform.Xml.Schemas.DbDataType.FixedAnsiString: return DbDataType.FixedAnsiString;
				case CalleFen.Platform.Xml.Schemas.DbDataType.FixedString: return DbDataType.FixedString;
				// Schema Float becomes model Single; in the same way Integer, BigInt and SmallInt
				// below become Int, Long and Short.
				case CalleFen.Platform.Xml.Schemas.DbDataType.Float: return DbDataType.Single;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Guid: return DbDataType.Guid;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Integer: return DbDataType.Int;
				case CalleFen.Platform.Xml.Schemas.DbDataType.BigInt: return DbDataType.Long;
				case CalleFen.Platform.Xml.Schemas.DbDataType.SmallInt: return DbDataType.Short;
				case CalleFen.Platform.Xml.Schemas.DbDataType.String: return DbDataType.String;
				case CalleFen.Platform.Xml.Schemas.DbDataType.SysName: return DbDataType.SysName;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Text: return DbDataType.Text;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Time: return DbDataType.Time;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Timestamp: return DbDataType.Timestamp;
				case CalleFen.Platform.Xml.Schemas.DbDataType.Variant: return DbDataType.Variant;
				default: throw MetdataError.InvalidEnumValue(nameof(dataType), dataType);
			}
		}

		/// <summary>
		/// Cascade, NoAction, SetDefault and SetNull map by name; any other value throws.
		/// </summary>
		public static DbTableForeignKeyAction GetTableForeignKeyAction(CalleFen.Platform.Xml.Schemas.DbTableForeignKeyAction action) {
			switch (action) {
				case CalleFen.Platform.Xml.Schemas.DbTableForeignKeyAction.Cascade: return DbTableForeignKeyAction.Cascade;
				case CalleFen.Platform.Xml.Schemas.DbTableForeignKeyAction.NoAction: return DbTableForeignKeyAction.NoAction;
				case CalleFen.Platform.Xml.Schemas.DbTableForeignKeyAction.SetDefault: return DbTableForeignKeyAction.SetDefault;
				case CalleFen.Platform.Xml.Schemas.DbTableForeignKeyAction.SetNull: return DbTableForeignKeyAction.SetNull;
				default: throw MetdataError.InvalidEnumValue(nameof(action), action);
			}
		}

		/// <summary>
		/// Only Ascending and Descending are accepted; other values throw.
		/// </summary>
		public static DbSortOrder GetSortOrder(CalleFen.Platform.Xml.Schemas.DbSortOrder sortOrder) {
			switch (sortOrder) {
				case CalleFen.Platform.Xml.Schemas.DbSortOrder.Ascending: return DbSortOrder.Ascending;
				case CalleFen.Platform.Xml.Schemas.DbSortOrder.Descending: return DbSortOrder.Descending;
				default: throw MetdataError.InvalidEnumValue(nameof(sortOrder), sortOrder);
			}
		}
	}
}
