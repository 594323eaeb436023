/*
 * Binary equality for rule operands, in a generic form typed by TSource and a non-generic form
 * over plain objects. Both first compare the two values with object.Equals. Only when that fails
 * and the values are platform objects do they fall back to comparing the ids of their object
 * references from the object context. The single-operand Execute throws NotSupportedException in
 * both forms.
 */
using System;

namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal sealed class EqualsOperation<TSource> : RuleBaseOperation<TSource, bool>
	{
		public EqualsOperation(CalleFen.Platform.ObjectModel.IObjectContext context)
			: base(context)
		{
		}

		protected override bool IsBinaryOperation => true;

		protected override bool CanExecute(IRuleOperand<TSource> operand)
		{
			return operand != null;
		}

		protected override bool CanExecute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand)
		{
			return (leftOperand != null) && (rightOperand != null);
		}

		protected override RuleOperand<bool> Execute(IRuleOperand<TSource> operand)
		{
			throw new NotSupportedException();
		}

		protected override RuleOperand<bool> Execute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand)
		{
			TSource leftOperandValue = leftOperand.GetValue();
			TSource rightOperandValue = rightOperand.GetValue();

			bool value = object.Equals(leftOperandValue, rightOperandValue);
			// The fallback is chosen from TSource itself, not from the runtime values, so it
			// applies only when the type argument derives from ObjectBase.
			if (!value && typeof(Platform.ObjectModel.ObjectBase).IsAssignableFrom(typeof(TSource)))
			{
				Guid guid1 = this.ObjectContext.GetObjectRef((object)leftOperandValue as Platform.ObjectModel.ObjectBase).Id;
				Guid guid2 = this.ObjectContext.GetObjectRef((object)rightOperandValue as Platform.ObjectModel.ObjectBase).Id;
				// Two different instances with the same non-empty reference id count as equal; two
				// whose ids are both Guid.Empty do not.
				value = (guid1 == guid2) && (guid1 != Guid.Empty);
			}

			return new RuleOperand<bool>(value);
		}
	}



	internal sealed class EqualsOperation : RuleBaseOperation<bool>
	{
		public EqualsOperation(CalleFen.Platform.ObjectModel.IObjectContext context)
			: base(context)
		{
		}

		protected override bool IsBinaryOperation => true;

		protected override bool CanExecute(IRuleOperand operand)
		{
			return operand != null;
		}

		protected override bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			return (leftOperand != null) && (rightOperand != null);
		}

		protected override RuleOperand<bool> Execute(IRuleOperand operand)
		{
			throw new NotSupportedException();
		}

		protected override RuleOperand<bool> Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			object leftOperandValue = leftOperand.GetValue();
			object rightOperandValue = rightOperand.GetValue();

			bool value = object.Equals(leftOperandValue, rightOperandValue);
			// Here both values must be ObjectBase at run time; a platform object compared with any
			// other kind of value keeps the object.Equals result.
			if (!value && (leftOperandValue is Platform.ObjectModel.ObjectBase) && (rightOperandValue is Platform.ObjectModel.ObjectBase))
			{
				Guid guid1 = this.ObjectContext.GetObjectRef(((Platform.ObjectModel.ObjectBase)leftOperandValue) as Platform.ObjectModel.ObjectBase).Id;
				Guid guid2 = this.ObjectContext.GetObjectRef(((Platform.ObjectModel.ObjectBase)rightOperandValue) as Platform.ObjectModel.ObjectBase).Id;
				value = (guid1 == guid2) && (guid1 != Guid.Empty);
			}

			return new RuleOperand<bool>(value);
		}
	}
}
