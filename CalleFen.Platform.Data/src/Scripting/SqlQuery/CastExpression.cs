/*
 * Query tree node that casts an expression to a type name. Both parts can be set through the
 * constructor or the properties, and either may be null.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class CastExpression : Expression
    {
        /// <summary>
        /// Leaves Expression and TypeName null.
        /// </summary>
        public CastExpression()
        {
        }

        public CastExpression(Expression expr, TypeName typeName)
        {
            this.Expression = expr;
            this.TypeName = typeName;
        }

        public Expression Expression { get; set; }

        public TypeName TypeName { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // The visit order is the operand, then the type name, then the node itself, and null
            // parts are skipped.
            if (visitor.PreVisit(this))
            {
                if (this.Expression != null)
                    this.Expression.Accept(visitor);

                if (this.TypeName != null)
                    this.TypeName.Accept(visitor);
                
                visitor.Visit(this);
            }
        }
    }
}
