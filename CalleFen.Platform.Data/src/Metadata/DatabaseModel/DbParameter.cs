using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Represents stored procedure parameter.
	/// </summary>
	public sealed class DbParameter : DbNamedObject, IDbTypedData, System.ICloneable
	{
		/// <summary>
		/// Creates new instance of DbParameter.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		public DbParameter(String name) : base(name) { }

		/// <summary>
		/// Optional schema values are applied only when their Specified flag is set, so unset ones
		/// keep the type defaults.
		/// </summary>
		internal DbParameter(CalleFen.Platform.Xml.Schemas.DbParameter parameterInfo) : this(parameterInfo.Name)
		{
			this.DefaultValue = parameterInfo.Default;

			if (parameterInfo.DirectionSpecified)
				this.Direction = SchemaHelper.GetParameterDirection(parameterInfo.Direction);

			if (parameterInfo.DataTypeSpecified)
				this.DataType = SchemaHelper.GetDataType(parameterInfo.DataType);

			if (parameterInfo.SizeSpecified)
				this.Size = parameterInfo.Size;

			// Scale and Precision are narrowed to Byte; a schema value above 255 would wrap.
			if (parameterInfo.ScaleSpecified)
				this.Scale = (Byte)parameterInfo.Scale;

			if (parameterInfo.PrecisionSpecified)
				this.Precision = (Byte)parameterInfo.Precision;

			if (parameterInfo.NullableSpecified)
				this.Nullable = parameterInfo.Nullable;
		}

		/// <summary>
		/// Gets or sets direction of the parameter.
		/// </summary>
		public DbParameterDirection Direction { get; set; }

		/// <summary>
		/// Gets or sets type of the parameter.
		/// </summary>
		public DbDataType DataType { get; set; }

		/// <summary>
		/// Gets or sets precision of the parameter.
		/// </summary>
		public Byte Precision { get; set; }

		/// <summary>
		/// Gets or sets scale of the parameter.
		/// </summary>
		public Byte Scale{ get; set; }

		/// <summary>
		/// Gets or sets size of the parameter.
		/// </summary>
		public Int32 Size{ get; set; }

		/// <summary>
		/// Gets or sets whether null value is allowed for parameter or not.
		/// </summary>
		public Boolean Nullable { get; set; }

		/// <summary>
		/// Gets or sets whether parameter is unsigned integer or not.
		/// </summary>
		public Boolean Unsigned { get; set; }

		/// <summary>
		/// Gets or sets default parameter value.
		/// </summary>
		public String DefaultValue { get; set; }

		#region ICloneable Members

		/// <summary>
		/// Gives the typed Clone through the untyped ICloneable interface.
		/// </summary>
		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

		/// <summary>
		/// When overriden in derived class, accepts visitor.
		/// </summary>
		/// <param name="visitor">Visitor object.</param>
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// call before visiting child nodes
			if (visitor.PreVisit(this))
				// let visitor decide how to process this object
				visitor.Visit(this);
		}

		/// <summary>
		/// Creates copy of the current parameter object.
		/// </summary>
		public DbParameter Clone()
		{
			// Builds a new parameter copying each value field; the copy has only the state set
			// here, whatever DbNamedObject holds besides Name.
			return new DbParameter(this.Name)
				{
					DataType = this.DataType,
					DefaultValue = this.DefaultValue,
					Direction = this.Direction,
					Nullable = this.Nullable,
					Precision = this.Precision,
					Scale = this.Scale,
					Size = this.Size,
					Unsigned = this.Unsigned
				};
		}
	}
}
