/*
 * Represents a named variable in the SQL query tree. It is a leaf node, so Accept only calls
 * Visit, and only when PreVisit returns true.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class VariableExpression : Expression
    {
        public VariableExpression() 
        {
        }
        public VariableExpression(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }
    }
}
