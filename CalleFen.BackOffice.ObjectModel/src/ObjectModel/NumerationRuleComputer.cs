/*
 * Evaluates comparison conditions for number-generation rules, each exposed as a public generic
 * method tagged with an Operation name. ExecuteOperation finds a method by that name through
 * reflection, closes it over the argument types and invokes it, reporting any failure or unknown
 * name as false. Plain equality wraps the values in RuleOperand objects and delegates to
 * EqualsOperation. The department variants first map each operand to a StaffUnit through
 * GetDepartmentOperation before comparing or testing containment. All operations share the object
 * context given to the constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using CalleFen.BackOffice.ObjectModel.Common;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Класс, вычисляющий условия для правил генерации номера.
    /// </summary>
    class NumerationRuleComputer
    {
        private readonly IObjectContext objectContext;

        public NumerationRuleComputer(IObjectContext objectContext)
        {
            this.objectContext = objectContext;
        }

        /// <summary>
        /// True when the class's Equals operation already matches the raw values. Otherwise it
        /// compares the StaffUnit resolved for each operand, so two different values count as equal
        /// when they resolve to the same department.
        /// </summary>
        [Operation("DepartmentEquals")]
        public bool DepartmentEquals<T1, T2>(T1 value1, T2 value2)
        {
            var operand1 = new RuleOperand(value1);
            var operand2 = new RuleOperand(value2);

            IRuleOperand<StaffUnit> operand1AsDepartment = new RuleOperand<StaffUnit>(operand1, new GetDepartmentOperation(objectContext));
            IRuleOperand<StaffUnit> operand2AsDepartment = new RuleOperand<StaffUnit>(operand2, new GetDepartmentOperation(objectContext));

            return Equals(value1, value2) || Equals<StaffUnit>(operand1AsDepartment, operand2AsDepartment);
        }

        /// <summary>
        /// Maps both operands to StaffUnit departments and lets DepartmetIsInDepartmentOperation
        /// decide whether the first lies in the second. The answer is produced by
        /// result.GetValue().
        /// </summary>
        [Operation("DepartmentIsInDepartment")]
        public bool DepartmentIsInDepartment<T1, T2>(T1 value1, T2 value2)
        {
            IRuleOperand operand1 = typeof(T1).IsSubclassOf(typeof(IRuleOperand)) ? (IRuleOperand)value1 : new RuleOperand(value1);
            IRuleOperand operand2 = typeof(T2).IsSubclassOf(typeof(IRuleOperand)) ? (IRuleOperand)value2 : new RuleOperand(value2);

            var operand1AsDepartment = new RuleOperand<StaffUnit>(operand1, new GetDepartmentOperation(objectContext));
            var operand2AsDepartment = new RuleOperand<StaffUnit>(operand2, new GetDepartmentOperation(objectContext));

            IRuleOperation<StaffUnit, bool> operation = new DepartmetIsInDepartmentOperation(objectContext);

            IRuleOperand<bool> result = new RuleOperand<StaffUnit, bool>(operand1AsDepartment, operand2AsDepartment, operation);

            return result.GetValue();
        }

        [Operation("DepartmentNotEquals")]
        public bool DepartmentNotEquals<T1, T2>(T1 value1, T2 value2)
        {
            return !DepartmentEquals(value1, value2);
        }

        /// <summary>
        /// Picks a common static type before comparing. For example, with T1 = object and T2 =
        /// string, object is assignable from string, so both operands become
        /// RuleOperand&lt;object&gt; and EqualsOperation&lt;object&gt; is used. Unrelated types
        /// fall back to untyped RuleOperands and the non-generic EqualsOperation.
        /// </summary>
        [Operation("Equals")]
        public bool Equals<T1, T2>(T1 value1, T2 value2)
        {
            Type type1 = typeof(T1);
            Type type2 = typeof(T2);
            if (type1.IsAssignableFrom(type2))
            {
                IRuleOperand<T1> operand1 = new RuleOperand<T1>(value1);
                // Casting through object is required because C# has no direct conversion between
                // two type parameters. The assignability check above makes the cast valid.
                IRuleOperand<T1> operand2 = new RuleOperand<T1>((T1)(object)value2);

                return Equals<T1>(operand1, operand2);
            }
            if (type2.IsAssignableFrom(type1))
            {
                IRuleOperand<T2> operand1 = new RuleOperand<T2>((T2)(object)value1);
                IRuleOperand<T2> operand2 = new RuleOperand<T2>(value2);

                return Equals<T2>(operand1, operand2);
            }

            var operand1object = new RuleOperand(value1);
            var operand2object = new RuleOperand(value2);
            IRuleOperand<bool> result = new RuleOperand<bool>(operand1object, operand2object, new EqualsOperation(objectContext));
            return result.GetValue();
        }

        /// <summary>
        /// Returns false for a blank name, for a name that no OperationAttribute matches (ordinal,
        /// case-sensitive), for a method that still has open generic parameters, and for any
        /// exception during lookup or invocation. A throwing condition therefore reads as not met.
        /// </summary>
        public bool ExecuteOperation<T1, T2>(T1 value1, T2 value2, string operationName)
        {
            try
            {                                
                if (string.IsNullOrWhiteSpace(operationName))
                {
                    return false;
                }

                // GetMethods returns public methods only. The private Equals<T> overload carries
                // no attribute and is never chosen.
                var method = GetType().GetMethods().FirstOrDefault(methodInfo => methodInfo.GetCustomAttributes(false).Any(attribute =>
                                        attribute is OperationAttribute &&
                                        ((OperationAttribute)attribute).OperationName.Equals(operationName, StringComparison.Ordinal)));

                if (method == null)
                {
                    return false;
                }

                if (method.IsGenericMethodDefinition)
                {
                    // Operations take two type parameters, which are bound to the caller's T1 and
                    // T2. A method with a different generic arity would throw here, and that is
                    // reported as false.
                    method = method.MakeGenericMethod(typeof(T1), typeof(T2));
                }

                if (method.IsGenericMethod && method.ContainsGenericParameters)
                {
                    return false;
                }


                return (bool)method.Invoke(this, new object[] { value1, value2 });
            }
            catch (Exception)
            {
                return false;
            }
        }

        [Operation("NotEquals")]
        public bool NotEquals<T1, T2>(T1 value1, T2 value2)
        {
            return !Equals(value1, value2);
        }

        /// <summary>
        /// Shared typed comparison used by Equals and DepartmentEquals. It combines two operands of
        /// the same type with EqualsOperation&lt;T&gt; and evaluates the result.
        /// </summary>
        private bool Equals<T>(IRuleOperand<T> operand1, IRuleOperand<T> operand2)
        {
            IRuleOperand<bool> result = new RuleOperand<T, bool>(operand1, operand2, new EqualsOperation<T>(objectContext));
            return result.GetValue();
        }
    }
}
