/*
 * Tests whether the left staff unit lies inside the right one. Starting from the left unit itself
 * and climbing through ParentUnit, it compares each unit's object-reference id from the object
 * context with the right unit's id, and stops at the first match or at the top of the chain.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal class DepartmetIsInDepartmentOperation : RuleBaseOperation<StaffUnit, bool>
	{
		public DepartmetIsInDepartmentOperation(IObjectContext context)
			: base(context)
		{
		}

		protected override bool IsBinaryOperation => true;

		protected override bool CanExecute(IRuleOperand<StaffUnit> operand)
		{
			return false;
		}

		protected override bool CanExecute(IRuleOperand<StaffUnit> leftOperand, IRuleOperand<StaffUnit> rightOperand)
		{
			return (leftOperand != null) && (rightOperand != null);
		}

		protected override RuleOperand<bool> Execute(IRuleOperand<StaffUnit> operand)
		{
			throw new NotSupportedException();
		}

		protected override RuleOperand<bool> Execute(IRuleOperand<StaffUnit> leftOperand, IRuleOperand<StaffUnit> rightOperand)
		{
			StaffUnit leftOperandValue = leftOperand.GetValue();
			StaffUnit rightOperandValue = rightOperand.GetValue();
			bool value = false;

			if ((leftOperandValue != null) && (rightOperandValue != null))
			{
				// Example: left is a team whose parent is department D, and right is D. The first
				// pass compares the team with D (false); the second compares D with D (true). A
				// unit therefore counts as inside itself.
				while ((leftOperandValue != null) && !value)
				{
					Guid guid1 = this.ObjectContext.GetObjectRef(leftOperandValue).Id;
					Guid guid2 = this.ObjectContext.GetObjectRef(rightOperandValue).Id;
					value = guid1 == guid2;
					leftOperandValue = leftOperandValue.ParentUnit;
				}
			}

			return new RuleOperand<bool>(value);
		}
	}
}
