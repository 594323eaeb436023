/*
 * A query-tree node holding a date part, an amount and a date. Accept visits Number, then Date,
 * then the node itself.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class DateAddExpression : Expression
	{
		public DateAddExpression()
		{
		}

		/// <summary>
		/// Only this constructor rejects a null number or date. The parameterless constructor and
		/// the setters allow nulls, which Accept simply skips.
		/// </summary>
		public DateAddExpression(DatePart datepart, Expression number, Expression date)
		{
			if (number == null)
			{
				throw Error.ArgumentNull("number");
			}

			if (date == null)
			{
				throw Error.ArgumentNull("date");
			}


			Datepart = datepart;
			Number = number;
			Date = date;
		}

		public DatePart Datepart { get; set; }
		public Expression Number { get; set; }
		public Expression Date { get; set; }

		#region Visitor
		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			// When PreVisit returns false, neither the children nor this node get a Visit call.
			if (visitor.PreVisit(this))
			{
				if (Number != null)
				{
					Number.Accept(visitor);
				}
				if (Date != null)
				{
					Date.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
		#endregion
	}
}
