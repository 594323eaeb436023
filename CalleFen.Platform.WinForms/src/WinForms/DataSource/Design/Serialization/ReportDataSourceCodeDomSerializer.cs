/*
 * Design-time CodeDOM serializer for ReportDataSource components. Deserialize passes the code
 * straight to the serializer registered for Component. Serialize lets the serializer for the base
 * type of ReportDataSource write the usual component code. It then appends one Parameters.Add(new
 * ReportParameterInfo(name, typeof(type), value)) call for each entry in Parameters.
 * GetValueExpression decides how each value is written: a Guid becomes a Guid built from a string,
 * a DateTime becomes a DateTime built from its parts, and anything else becomes a primitive
 * expression.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource.Design.Serialization
{
    internal sealed class ReportDataSourceCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            if (manager == null)
                throw Error.ArgumentNull("manager");

            if (codeObject == null)
                throw Error.ArgumentNull("codeObject");

            // With no serializer registered for Component, the result is null.
            CodeDomSerializer baseSerializer = (CodeDomSerializer) manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
            if (baseSerializer != null)
                return baseSerializer.Deserialize(manager, codeObject);

            return null;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Without a base serializer nothing is written at all, not even the parameter calls.
            CodeDomSerializer baseSerializer = (CodeDomSerializer) manager.GetSerializer(typeof(ReportDataSource).BaseType, typeof(CodeDomSerializer));
            if (baseSerializer == null)
                return null;

            object result = baseSerializer.Serialize(manager, value);

            ReportDataSource rds = value as ReportDataSource;
            if (rds != null)
            {
                // Parameter calls are appended only when the base result is a statement collection
                // and an expression naming the component is found; otherwise the base result is
                // returned unchanged.
                CodeStatementCollection stmCol = result as CodeStatementCollection;
                if (stmCol != null)
                {
                    CodeExpression rdsExp = GetExpression(manager, value);
                    if (rdsExp != null)
                    {
                        // Every Add call targets this one Parameters property reference, in the
                        // order of rds.Parameters.
                        CodeExpression parsCType = new CodePropertyReferenceExpression(rdsExp, "Parameters");

                        foreach (ReportParameterInfo rpi in rds.Parameters)
                        {
                            CodeExpression nameExp = new CodePrimitiveExpression(rpi.Name);
                            CodeExpression typeExp = new CodeTypeOfExpression(rpi.ValueType);
                            CodeExpression valExp = GetValueExpression(rpi.ValueType, rpi.Value);

                            CodeMethodInvokeExpression setPar = new CodeMethodInvokeExpression(
                                parsCType, "Add", new CodeObjectCreateExpression(typeof(ReportParameterInfo), nameExp, typeExp, valExp));

                            stmCol.Add(setPar);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the constructor argument for one parameter value, choosing the branch from the
        /// declared type and the runtime value together.
        /// </summary>
        private static CodeExpression GetValueExpression(Type valueType, object value)
        {
            // IsAssignableFrom is also true for object, ValueType and interfaces Guid implements,
            // so such parameters take this branch when the value is a Guid or null. A null value becomes Guid.Empty.
            if (valueType.IsAssignableFrom(typeof(Guid)) && (value == null || value is Guid))
            {
                string strGuidValue = ConvertHelper.GuidToString(value == null ? Guid.Empty : (Guid)value);
                return new CodeObjectCreateExpression(typeof(Guid), new CodePrimitiveExpression(strGuidValue));
            }

            // A null DateTime value gives no expression at all rather than a default date.
            if (valueType.IsAssignableFrom(typeof(DateTime)) && (value == null || value is DateTime))
            {
                if (value == null)
                    return null;

                DateTime dt = (DateTime)value;
                // The value is rebuilt from year through millisecond, so ticks finer than a
                // millisecond and the Kind are not carried into the generated code.
                return new CodeObjectCreateExpression(
                    typeof(DateTime), 
                    new CodePrimitiveExpression(dt.Year),
                    new CodePrimitiveExpression(dt.Month),
                    new CodePrimitiveExpression(dt.Day),
                    new CodePrimitiveExpression(dt.Hour),
                    new CodePrimitiveExpression(dt.Minute),
                    new CodePrimitiveExpression(dt.Second),
                    new CodePrimitiveExpression(dt.Millisecond)
                );
            }

            // Any value that matches neither branch, including null for other types, is written as
            // a primitive expression.
            return new CodePrimitiveExpression(value);
        }
    }
}
