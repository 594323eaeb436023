/*
 * A leaf query node naming a parameter. Accept has no children to walk, so it calls Visit only
 * when PreVisit returns true.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class ParameterExpression : Expression
	{
		public ParameterExpression()
		{
		}

		public ParameterExpression(string name)
		{
			this.Name = name;
		}

		public string Name { get; set; }


		#region Visitor
		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this))
			{
				visitor.Visit(this);
			}
		}
		#endregion
	}
}
