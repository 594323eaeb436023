/*
 * A leaf query-tree node naming a DbDataType along with Precision, Scale and Size, which stay zero
 * unless set. Accept has no children to walk, so it only calls Visit when PreVisit returns true.
 */
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class TypeName : QueryObject
	{
		#region Constructors
		public TypeName()
		{
		}

		public TypeName(DbDataType dataType)
		{
			DataType = dataType;
		}

		#endregion

		#region Properties

		public DbDataType DataType { get; set; }
		public byte       Precision { get; set; }
		public byte       Scale     { get; set; }
		public int        Size      { get; set; }

		#endregion

		public override void Accept(QueryObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			if(visitor.PreVisit(this))
				visitor.Visit(this);
		}

	}
}
