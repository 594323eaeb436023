
/*
 * Same shape as the untyped operation, but Execute returns a typed operand, and out TResult makes
 * it covariant.
 */
namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal interface IRuleOperation< out TResult >
	{
		bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand);
		bool CanExecute(IRuleOperand operand);
		IRuleOperand< TResult > Execute(IRuleOperand leftOperand, IRuleOperand rightOperand);
		IRuleOperand< TResult > Execute(IRuleOperand operand);
	}
}
