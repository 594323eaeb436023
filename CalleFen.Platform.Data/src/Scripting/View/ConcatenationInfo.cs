using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting.View
{
    /// <summary>
    /// Используется для описания функций объединения полей.
    /// </summary>
    internal sealed class ConcatenationInfo
    {
        /// <summary>
        /// Holds a concatenation function's name, the expression it applies to and the delimiter to
        /// join with.
        /// </summary>
        public string FunctionName;
        public SelectExpression SelectExpresssion;
        public string Delimiter;
    }
}
