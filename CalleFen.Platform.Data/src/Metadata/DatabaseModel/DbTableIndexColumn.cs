/*
 * Model object for one column of a table index: a name plus a sort order. It is created directly
 * or from a schema element, cloned with both values, and handed to visitors through Accept.
 */
using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel {

	public sealed class DbTableIndexColumn : DbNamedObject, ICloneable {

		public DbTableIndexColumn(string name) : base(name) {}

		internal DbTableIndexColumn(CalleFen.Platform.Xml.Schemas.DbTableIndexColumn columnInfo) : base(columnInfo.Name) {
			// If the schema gives no sort order, SortOrder keeps the enum's default value and no
			// mapping is done.
			if (columnInfo.SortOrderSpecified)
				this.SortOrder = SchemaHelper.GetSortOrder(columnInfo.SortOrder);
		}

		public DbSortOrder SortOrder {
			get; set;
		}

		//------------------------------------------------------------------------------
		// ICloneable Members

		object ICloneable.Clone() {
			return this.Clone();
		}

		//------------------------------------------------------------------------------
		// DbObject Members

		public override void Accept(DbObjectVisitor visitor) {
			if (visitor == null)
				throw Error.ArgumentNull(nameof(visitor));
			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		//------------------------------------------------------------------------------
		// Members

		public DbTableIndexColumn Clone() {
			return new DbTableIndexColumn(this.Name) { SortOrder = this.SortOrder };
		}
	}
}
