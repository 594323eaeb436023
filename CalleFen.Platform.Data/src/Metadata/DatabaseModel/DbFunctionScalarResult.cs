/*
 * Model object for a function's scalar return value, holding data type, precision, scale and size.
 * It is built empty or from a schema element, copied by Clone and handed to visitors through
 * Accept. Its Nullable reads as false and ignores assignments.
 */
using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel {

	public sealed class DbFunctionScalarResult : DbFunctionResult, IDbTypedData, ICloneable {

		public DbFunctionScalarResult() {}

		internal DbFunctionScalarResult(CalleFen.Platform.Xml.Schemas.DbFunctionScalarResult resultInfo) {
			// Each value is copied only when its Specified flag is set, so Precision, Scale and
			// Size stay 0 and DataType keeps the enum's default for any value left unset.
			if (resultInfo.DataTypeSpecified)
				this.DataType = SchemaHelper.GetDataType(resultInfo.DataType);
			if (resultInfo.PrecisionSpecified)
				this.Precision = (byte)resultInfo.Precision;
			if (resultInfo.ScaleSpecified)
				this.Scale = (byte)resultInfo.Scale;
			if (resultInfo.SizeSpecified)
				this.Size = resultInfo.Size;
		}

		public DbDataType DataType { get; set; }

		public byte Precision { get; set; }

		public byte Scale { get; set; }

		public int Size { get; set; }

		//------------------------------------------------------------------------------
		// IDbTypedData Members

		bool IDbTypedData.Nullable { get { return false; } set {} }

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
			// Visit runs only when PreVisit returns true, which lets the visitor skip this object.
			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		//------------------------------------------------------------------------------
		// Members

		public DbFunctionScalarResult Clone() {
			return new DbFunctionScalarResult {
				DataType = this.DataType,
				Precision = this.Precision,
				Scale = this.Scale,
				Size = this.Size
			};
		}
	}
}
