/*
 * Query tree node for a call to a named function with an ordered list of argument expressions.
 * Every constructor goes through the parameterless one, so the argument collection always exists.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class InvocationExpression : Expression
    {
        public InvocationExpression()
        {
            this.arguments = new QueryObjectCollection<Expression>();
        }

        public InvocationExpression(string function, IEnumerable<Expression> arguments)
            : this()
        {
            this.Function = function;

            // A null sequence gives an empty argument list, and the existing items are kept.
            if (arguments != null)
                this.arguments.AddRange(arguments);
        }

        /// <summary>
        /// The cast sends the array to the IEnumerable constructor, so InvocationExpression("f", a,
        /// b) ends up with Arguments [a, b] and does not call itself.
        /// </summary>
        public InvocationExpression(string function, params Expression[] arguments)
            : this(function, (IEnumerable<Expression>)arguments)
        {
        }

        public string Function { get; set; }

        public QueryObjectCollection<Expression> Arguments
        {
            get { return this.arguments; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Arguments are visited through the collection before the node, and only when
                // PreVisit returns true.
                arguments.Accept(visitor);
                visitor.Visit(this);
            }
        }

        private readonly QueryObjectCollection<Expression> arguments;
    }
}
