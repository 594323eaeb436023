/*
 * Helpers that turn card-section metadata into the expressions and flags the user script generator
 * needs when it emits SQL. Section helpers walk the section tree recursively, field helpers
 * classify fields by type, flags, links and uniqueness, and constraint helpers build T-SQL CASE
 * expressions. The bit-mask helpers map a field's position in its section to a byte and bit of the
 * `@BitMask` parameter. Full-text helpers select the searchable text columns and the tables that
 * carry them, applying the same searchability rules in each of them.
 */
namespace CalleFen.Platform.Data.Scripting.Database.User
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Metadata.DatabaseModel;

	sealed internal partial class UserScriptGenerator : ScriptGeneratorBase
	{
		#region EXPRESSION HELPERS

		/// <summary>
		/// Counts how many `CardSection` ancestors the section has. The walk stops at the first
		/// parent that is not a section, so a section directly under its card gives 0 and a section
		/// inside it gives 1.
		/// </summary>
		private static int GetSectionNestLevel( CardSection section )
		{
			CardSection r = section;
			CardSection p = null;

			int n = 0;

			do
			{
				p = r.Parent as CardSection;
				if( p != null )
				{
					n++;
					r = p;
				}
			}
			while( p != null );

			return n;
		}

		/// <summary>
		/// Returns the zero-based index of the column in the section's field list, matched ignoring
		/// case. This index is the ordinal fed to the bit-mask helpers; an unknown name throws
		/// instead of returning -1.
		/// </summary>
		private static int SectionGetColumnPos( CardSection section, string column )
		{
			for( int i = 0; i < section.Fields.Count; i++ )
			{
				SectionField f = section.Fields[ i ];
				if( string.Compare( column, f.Name, true ) == 0 )
					return i;
			}
			throw ScriptingError.InvalidColumnName( "column", column );
		}

		/// <summary>
		/// Searches depth-first through this section and every nested section for a card-reference
		/// field that has a link type.
		/// </summary>
		private static bool SectionHasNestedLinks( CardSection section )
		{
			foreach( SectionField f in section.Fields )
			{
				if( f.FieldType == FieldType.RefCardId && f.LinkType != LinkType.None )
					return true;
			}
			foreach( CardSection s in section.Sections )
			{
				if( SectionHasNestedLinks( s ) )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same recursive search as above, but for reference fields that delete the linked row when
		/// their value changes and point at the numerator busy-numbers section.
		/// </summary>
		private static bool SectionHasNumeratorRefs( CardSection section )
		{
			foreach( SectionField f in section.Fields )
			{
				if( f.FieldType == FieldType.RefId
					&& ( f.FieldFlags & FieldFlags.DeleteLinkedOnValueChange ) != 0
					&& f.LinkedSectionId == WellKnownSections.NumeratorCard_BusyNumbers
					)
					return true;
			}
			foreach( CardSection s in section.Sections )
			{
				if( SectionHasNumeratorRefs( s ) )
					return true;
			}
			return false;
		}

		#endregion

		#region COLLECTION HELPERS

		/// <summary>
		/// Lazy pre-order walk: each child is yielded before its own descendants, to any depth.
		/// </summary>
		private static IEnumerable<CardSection> GetAllChildSections( CardSection section )
		{
			foreach( CardSection childSection in section.Sections )
			{
				yield return childSection;
				foreach( CardSection grandSection in GetAllChildSections( childSection ) )
					yield return grandSection;
			}
		}

		/// <summary>
		/// True only when neither the owning card nor the section has the SimpleSecurity flag; the
		/// card is checked first.
		/// </summary>
		private static bool IsSecureSection( CardSection section )
		{
			Card card = section.GetParent<Card>();
			bool r = ( card.CardFlags & CardFlags.SimpleSecurity ) == 0;
			if( r )
				r = ( section.SectionFlags & SectionFlags.SimpleSecurity ) == 0;
			return r;
		}

		#endregion

		#region FIELD HELPERS

		/// <summary>
		/// Only single-column primary keys and unique indexes count, with the field name compared
		/// case-sensitively. A field in a two-column unique index returns false.
		/// </summary>
		private static bool IsUniqueField( SectionField field )
		{
			CardSection section = field.GetParent<CardSection>();
			if( section.Constraints != null )
			{
				foreach( SectionConstraint constraint in section.Constraints )
				{
					if( ( constraint.ConstraintType == SectionConstraintType.PrimaryKey
						|| constraint.ConstraintType == SectionConstraintType.UniqueIndex
						|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex
						)
						&& constraint.Fields.Length == 1 && constraint.Fields[ 0 ] == field.Name
						)
						return true;
				}
			}
			return false;
		}

		private static bool FieldReferencedToSimpleSecurityCardOrSection( SectionField field )
		{
			bool r = false;
			// The section comes from the field's user data, the same lookup
			// `GetFieldLinkedSection` uses, so this tests the linked section and its card. It
			// returns true when either carries SimpleSecurity.
			CardSection section = ( CardSection )field.UserData[ typeof( CardSection ) ];
			Card card = section.GetParent<Card>();
			r = ( card.CardFlags & CardFlags.SimpleSecurity ) != 0;
			if( !r )
				r = ( section.SectionFlags & SectionFlags.SimpleSecurity ) != 0;
			return r;
		}

		public static bool IsFieldFlagSet( SectionField field, string s )
		{
			// The name is parsed ignoring case, and an unknown name makes `Enum.Parse` throw. For
			// a comma-separated list of flags, the result is true if any of them is set.
			FieldFlags flag = ( FieldFlags )Enum.Parse( typeof( FieldFlags ), s, true );
			return ( field.FieldFlags & flag ) != 0;
		}

		private static bool IsFieldTypeEquals( SectionField field, string s )
		{
			FieldType fieldType = ( FieldType )Enum.Parse( typeof( FieldType ), s, true );
			return field.FieldType == fieldType;
		}

		private static bool IsFieldCopyBehaviorEquals( SectionField field, string s )
		{
			FieldCopyBehavior copyBehavior = ( FieldCopyBehavior )Enum.Parse( typeof( FieldCopyBehavior ), s, true );
			return field.CopyBehavior == copyBehavior;
		}

		private static bool IsFieldLinkTypeEquals( SectionField field, string s )
		{
			LinkType linkType = ( LinkType )Enum.Parse( typeof( LinkType ), s, true );
			return field.LinkType == linkType;
		}

		private static bool DeleteLinkedField( SectionField field )
		{
			return
				field.FieldType == FieldType.RefId
				&& ( field.FieldFlags & FieldFlags.DeleteLinkedOnValueChange ) != 0
				;
		}

		/// <summary>
		/// Exposes the link type as its underlying integer value.
		/// </summary>
		private static int GetFieldRefKind( SectionField field )
		{
			return ( int )field.LinkType;
		}

		/// <summary>
		/// True when any linked field is a system CreationDateTime or ChangeDateTime field.
		/// `IsRefSystemField` covers the remaining system fields, so the two never both match the
		/// same linked field.
		/// </summary>
		private bool IsRefSystemFieldDate( SectionField field )
		{
			return
				System.Linq.Enumerable.Any( field.LinkedFields, IsLinkedSystemFieldDate )
				;
		}

		private static bool IsRefSystemField( SectionField field )
		{
			return
				System.Linq.Enumerable.Any( field.LinkedFields, IsLinkedSystemField )
				;
		}

		private static CardSection GetFieldLinkedSection( SectionField field )
		{
			return ( CardSection )field.UserData[ typeof( CardSection ) ];
		}

		/// <summary>
		/// Builds the SQL DEFAULT expression. Numeric and date kinds are inserted unquoted, so "5"
		/// becomes "( 5 )". Field types not listed in the switch yield an empty string.
		/// </summary>
		private static string GetFieldDefaultValue( SectionField field )
		{
			string s = string.Empty;
			switch( field.FieldType )
			{
				case FieldType.Int:
				case FieldType.DateTime:
				case FieldType.Date:
				case FieldType.Time:
				case FieldType.Enum:
				case FieldType.Bitmask:
				case FieldType.Float:
					s = "( " + field.DefaultValue + " )";
					break;
				case FieldType.Unistring:
				case FieldType.Unitext:
				case FieldType.Binary:
				case FieldType.Image:
				case FieldType.String:
				case FieldType.Text:
					// Single quotes are doubled for T-SQL, so it's becomes ('it''s').
					s = "('" + ( field.DefaultValue ?? string.Empty ).Replace( "'", "''" ) + "')";
					break;
				case FieldType.UniqueId:
				case FieldType.UserId:
				case FieldType.FileId:
				case FieldType.RefId:
				case FieldType.RefCardId:
				case FieldType.Sdid:
					// Parsing into a Guid and formatting it again puts any accepted GUID spelling
					// into the standard hyphenated form.
					s = "('" + new Guid( field.DefaultValue ).ToString() + "')";
					break;
				case FieldType.Bool:
					// Only these spellings, compared case-insensitively, count as true; any other
					// text gives (0).
					if( field.DefaultValue == "1"
						|| field.DefaultValue.ToLower() == "true"
						|| field.DefaultValue.ToLower() == "yes"
						|| field.DefaultValue.ToLower() == "истина"
						|| field.DefaultValue.ToLower() == "да"
						)
					{
						s = "(1)";
					}
					else
					{
						s = "(0)";
					}
					break;
			}
			return s;
		}

		/// <summary>
		/// A link is created on copy only for a linked card reference that is not copied by value
		/// and is not the sole column of a unique key.
		/// </summary>
		private static bool MustCreateLinkOnFieldCopy( SectionField field )
		{
			return
				field.FieldType == FieldType.RefCardId
				&& field.CopyBehavior != FieldCopyBehavior.Copy
				&& field.LinkType != LinkType.None
				&& !IsUniqueField( field )
				;
		}

		private static bool IsLinkedSystemFieldDate( LinkedField field )
		{
			return field.IsSystemField && IsSysDateField( field );
		}

		private static bool IsSysDateField( LinkedField field )
		{
			return field.SourceName == "CreationDateTime" || field.SourceName == "ChangeDateTime";
		}

		private static bool IsLinkedSystemField( LinkedField field )
		{
			return field.IsSystemField && !IsSysDateField( field );
		}

		#endregion

		#region SORT FIELD HELPERS

		private static bool IsFirstSortField( SectionSortField sortField )
		{
			CardSection section = sortField.GetParent<CardSection>();
			// Compares by reference with the section's first sort field.
			return section.SortFields[ 0 ] == sortField;
		}

		#endregion

		#region CONSTRAINT HELPERS

		private static string GetConstraintUpdateClause( SectionConstraint constraint )
		{
			StringBuilder b = new StringBuilder();
			CardSection section = constraint.GetParent<CardSection>();
			if( constraint.AllowNulls )
			{
				b.Append( "CASE WHEN " );
				for( int i = 0; i < constraint.Fields.Length; i++ )
				{
					if( i > 0 )
						b.Append( " AND " );
					int pos = SectionGetColumnPos( section, constraint.Fields[ i ] );
					// Example: a column at index 9 is tested in byte 2 with flag 2.
					b.AppendFormat( "(((SUBSTRING(@BitMask, {0}, 1) & {1}) = {1} AND (@{2} IS NULL)) OR ((SUBSTRING(@BitMask, {0}, 1) & {1}) = 0 AND ([{2}] IS NULL)))", GetBytePos( pos ), GetBitMaskFlag( pos ), constraint.Fields[ i ] );
				}
				b.Append( " THEN NEWID() ELSE NULL END" );
			}
			else
			{
				b.Append( "NULL" );
			}
			return b.ToString();
		}

		private static bool IsUniqueConstraint( SectionConstraint constraint )
		{
			return constraint.ConstraintType == SectionConstraintType.PrimaryKey
				|| constraint.ConstraintType == SectionConstraintType.UniqueCard
				|| constraint.ConstraintType == SectionConstraintType.UniqueSection
				|| constraint.ConstraintType == SectionConstraintType.UniqueTree
				|| constraint.ConstraintType == SectionConstraintType.UniqueIndex
				|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex
				;
		}

		/// <summary>
		/// Concatenates the field names and appends UID, so fields A and B give ABUID.
		/// </summary>
		private static string GetConstraintUIDField( SectionConstraint constraint )
		{
			StringBuilder b = new StringBuilder();
			foreach( string field in constraint.Fields )
				b.Append( field );
			b.Append( "UID" );
			return b.ToString();
		}

		private static string GetConstraintUIDValue( SectionConstraint constraint )
		{
			CardSection section = constraint.GetParent<CardSection>();
			// The (1=1) seed lets each condition be appended with AND. If no field qualifies, the
			// CASE always yields NEWID().
			StringBuilder b = new StringBuilder( "CASE WHEN (1=1)" );
			foreach( string field in constraint.Fields )
			{
				SectionField f = section.FindField( field );
				// Fields that are not found, and fields copied by value, are left out of the null
				// test.
				if( f != null && f.CopyBehavior != FieldCopyBehavior.Copy )
					b.AppendFormat( " AND ([{0}] IS NULL)", field );
			}
			b.Append( " THEN NEWID() ELSE NULL END" );
			return b.ToString();
		}

		#endregion

		#region CARD FULL-TEXT SEARCH

		private static string GetCardJobNameExpr( string sqlVariable, Card card )
		{
			// Produces a T-SQL string expression that joins the variable's runtime value with the
			// card id in braced ("B") GUID form.
			return string.Format( "'dvftjob_' + @{0} + '_{1}'", sqlVariable, card.Id.ToString( "B" ) );
		}

		private static string GetCardFTCatalogName( Card card )
		{
			return "dvcatalog_" + card.Id.ToString( "B" );
		}

		/// <summary>
		/// Only string and text types qualify, and only when they carry neither NoSearch nor
		/// UserDependent.
		/// </summary>
		private static bool IsFullTextColumnField( SectionField field )
		{
			if( field.FieldType == FieldType.String
				|| field.FieldType == FieldType.Unistring
				|| field.FieldType == FieldType.Text
				|| field.FieldType == FieldType.Unitext
				)
			{
				return
					( field.FieldFlags & FieldFlags.NoSearch ) == 0
					&& ( field.FieldFlags & FieldFlags.UserDependent ) == 0
					;
			}
			return false;
		}

		private static bool IsFTIndexedColumn( DbTableColumn column )
		{
			SectionField field = ( SectionField )column.UserData[ typeof( SectionField ) ];
			// Columns without a mapped section field are never indexed.
			if( field == null )
				return false;
			return IsFullTextColumnField( field );
		}

		private string GetTableFullName( DbTable table )
		{
			return nameTable.GetFullName( table );
		}

		/// <summary>
		/// A NonSearchable card never qualifies. Otherwise the card qualifies if any section
		/// without SuppressSearch has at least one full-text field.
		/// </summary>
		private static bool HasFTIndexedFields( Card card )
		{
			if( ( card.CardFlags & CardFlags.NonSearchable ) != 0 )
				return false;
			return System.Linq.Enumerable.Any(
				System.Linq.Enumerable.SelectMany(
					System.Linq.Enumerable.Where( GetAllCardSections( card ), section => ( section.SectionFlags & SectionFlags.SuppressSearch ) == 0 ),
					section => section.Fields ),
				IsFullTextColumnField );
		}

		/// <summary>
		/// Returns the name of the first unique constraint marked as primary key, and throws when
		/// the table has none.
		/// </summary>
		private string GetTablePrimaryKey( DbTable table )
		{
			foreach( DbTableConstraint constraint in table.Constraints )
			{
				DbTableUniqueConstraint uq = constraint as DbTableUniqueConstraint;
				if( uq != null && uq.PrimaryKey )
				{
					return nameTable.GetName( uq );
				}
			}
			throw ScriptingError.TableHasNoPrimaryKey( nameTable.GetFullName( table ) );
		}

		/// <summary>
		/// Applies the same searchability rules as `HasFTIndexedFields` to a single section. It
		/// returns the main table, then the archive table if the card has one, or an empty list.
		/// </summary>
		private static IEnumerable<DbTable> GetSectionIndexTables( CardSection section )
		{
			List<DbTable> table = new List<DbTable>();
			Card card = section.GetParent<Card>();
			if( ( card.CardFlags & CardFlags.NonSearchable ) == 0
				&& ( section.SectionFlags & SectionFlags.SuppressSearch ) == 0
				&& System.Linq.Enumerable.Any( section.Fields, IsFullTextColumnField )
				)
			{
				table.Add( GetSectionTable( section, SectionTableType.Main ) );
				if( CardHasArchive( card ) )
					table.Add( GetSectionTable( section, SectionTableType.Archive ) );
			}
			return table;
		}

		#endregion

		#region BIT MASK HELPERS

		/// <summary>
		/// Maps a zero-based ordinal to a 1-based byte position for SUBSTRING, with eight ordinals
		/// per byte. Example: ordinals 0 to 7 give byte 1, and ordinal 8 gives byte 2.
		/// </summary>
		private static int GetBytePos( int ordinal )
		{
			ordinal++;
			return ( ordinal / 8 ) + ( ( ordinal & 7 ) == 0 ? 0 : 1 );
		}

		/// <summary>
		/// Bit within that byte: ordinal 0 gives 1, ordinal 7 gives 128, and ordinal 8 starts over
		/// at 1. Only ordinals below -1 reach the default case.
		/// </summary>
		private static int GetBitMaskFlag( int ordinal )
		{
			ordinal++;
			switch( ordinal % 8 )
			{
				case 1: return 1;
				case 2: return 2;
				case 3: return 4;
				case 4: return 8;
				case 5: return 16;
				case 6: return 32;
				case 7: return 64;
				case 0: return 128;
				default: throw Error.ArgumentOutOfRange( "ordinal", ordinal );
			}
		}

		#endregion
	}
}
