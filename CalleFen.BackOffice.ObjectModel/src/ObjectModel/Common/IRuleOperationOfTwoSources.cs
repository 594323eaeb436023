
/*
 * Fully typed rule operation with a TSource1 left and TSource2 right operand; inputs are
 * contravariant and the result is covariant.
 */
namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal interface IRuleOperation<in TSource1, in TSource2, out TResult>
	{
		bool CanExecute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand);
		/// <summary>
		/// The unary overloads take only a TSource1 operand.
		/// </summary>
		bool CanExecute(IRuleOperand<TSource1> operand);
		IRuleOperand< TResult > Execute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand);
		IRuleOperand< TResult > Execute(IRuleOperand<TSource1> operand);
	}
}
