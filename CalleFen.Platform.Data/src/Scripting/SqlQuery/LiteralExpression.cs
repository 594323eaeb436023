namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// A constant value written into the query text; IsUnicode adds the N prefix to quoted values.
    /// </summary>
    internal sealed class LiteralExpression : Expression
    {
        public LiteralExpression(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public bool IsUnicode { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }
    }
}
