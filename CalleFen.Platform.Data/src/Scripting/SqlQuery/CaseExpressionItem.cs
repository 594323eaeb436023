/*
 * Represents one condition-and-result branch of a CASE expression in the SQL query tree, pairing a
 * condition with the expression returned when it holds. Accept visits the condition before the
 * result, skipping nulls. It calls Visit on the item only after both, and only if PreVisit
 * returned true.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class CaseExpressionItem : QueryObject
    {
        public CaseExpressionItem()
        {
        }
        public CaseExpressionItem(Expression conditionExpr, Expression resultExpr)
        {
            this.Condition = conditionExpr;
            this.Result = resultExpr;
        }


        /// <summary>
        /// Условие
        /// </summary>
        public Expression Condition { get; set; }

        /// <summary>
        /// Результат удовлетворения условию
        /// </summary>
        public Expression Result { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Condition != null)
                    this.Condition.Accept(visitor);
                if (this.Result != null)
                    this.Result.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
