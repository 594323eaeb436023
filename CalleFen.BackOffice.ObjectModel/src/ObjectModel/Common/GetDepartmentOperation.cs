/*
 * Resolves one operand value to a staff unit. A StaffUnit is returned as is and a StaffEmployee
 * gives its Unit. A Guid, or a string that parses as one, is looked up in the object context first
 * as a StaffUnit and then as a StaffEmployee. Any other value, including null, yields an operand
 * that wraps null.
 */
using System;
namespace CalleFen.BackOffice.ObjectModel.Common
{
	/// <summary>
	/// Получает подразделение выбранного сотрудника (StaffEmployee) или подразделения (StaffUnit).
	/// </summary>
	internal sealed class GetDepartmentOperation : RuleBaseOperation<StaffUnit>
	{
		/// <summary>
		/// Конструктор операции получения подразделения сотрудника.
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		public GetDepartmentOperation(CalleFen.Platform.ObjectModel.IObjectContext context)
			: base(context)
		{
		}

		/// <inheritdoc/>
		protected override bool IsBinaryOperation => false;

		/// <inheritdoc/>
		protected override bool CanExecute(IRuleOperand operand)
		{
			return operand != null;
		}

		/// <inheritdoc/>
		/// <remarks>Операция небинарная, для проверки использовать CanExecute(operand).</remarks>
		protected override bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			return false;
		}

		/// <inheritdoc/>
		/// <remarks>Операция небинарная, для выполнения использовать Execute(operand).</remarks>
		protected override RuleOperand<StaffUnit> Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		protected override RuleOperand<StaffUnit> Execute(IRuleOperand operand)
		{
			object operandValue = operand.GetValue();
			StaffUnit result = null;

			if (operandValue is StaffUnit)
			{
				result = (StaffUnit)operandValue;
			}
			else if(operandValue is StaffEmployee)
			{
				result = ((StaffEmployee)operandValue).Unit;
			}
			else if(operandValue is Guid || operandValue is string)
			{
				Guid guid;
				if (operandValue is Guid)
				{
					guid = (Guid)operandValue;
				}
				else
				{
					// A string that fails to parse leaves guid as Guid.Empty, so the lookup below
					// is skipped and the result stays null.
					Guid.TryParse((string)operandValue, out guid);
				}

				if (guid != Guid.Empty)
				{
					result = this.ObjectContext.GetObject<StaffUnit>(guid);
					// An id that names no StaffUnit is tried as an employee id; if it names
					// neither, the wrapped result is null.
					if (result == null)
					{
						var employee = ObjectContext.GetObject<StaffEmployee>(guid);
						if (employee != null)
						{
							result = employee.Unit;
						}
					}
				}
			}
			
			return new RuleOperand<StaffUnit>(result);
		}
	}
}
