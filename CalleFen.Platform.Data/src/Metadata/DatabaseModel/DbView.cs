/*
 * Describes a database view by name and SQL body; a view has no children, so Accept only asks
 * PreVisit and then calls Visit when it returns true.
 */
namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	public sealed class DbView : DbNamedObject
	{
		public DbView(string name) : base(name)
		{
		}

		internal DbView(Xml.Schemas.DbView viewInfo) : this(viewInfo.Name)
		{
			Body = viewInfo.Body;
		}

		public string Body { get; set; }

		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");
			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}


	}
}
