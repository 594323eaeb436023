/*
 * A query-tree node holding a date part and two date expressions. Accept visits StartDate, then
 * EndDate, then the node itself.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class DateDiffExpression : Expression
	{
		public DateDiffExpression()
		{
		}

		/// <summary>
		/// Null dates are rejected here only. Instances built with the parameterless constructor or
		/// changed through the setters can hold nulls, which Accept skips.
		/// </summary>
		public DateDiffExpression(DatePart datepart, Expression startDate, Expression endDate)
		{
			if (startDate == null)
			{
				throw Error.ArgumentNull("startDate");
			}
			if (endDate == null)
			{
				throw Error.ArgumentNull("endDate");
			}

			Datepart = datepart;
			StartDate = startDate;
			EndDate = endDate;
		}

		public DatePart Datepart { get; set; }
		public Expression StartDate { get; set; }
		public Expression EndDate { get; set; }

		#region Visitor
		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			// When PreVisit returns false, both dates and this node's own Visit are skipped.
			if (visitor.PreVisit(this))
			{
				if (StartDate != null)
				{
					StartDate.Accept(visitor);
				}
				if (EndDate != null)
				{
					EndDate.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
		#endregion
	}
}
