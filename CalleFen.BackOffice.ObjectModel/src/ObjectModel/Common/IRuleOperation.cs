
/*
 * Untyped rule operation with binary and unary overloads; CanExecute tests operands, Execute
 * returns an operand.
 */
namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal interface IRuleOperation
	{
		bool CanExecute( IRuleOperand leftOperand, IRuleOperand rightOperand );
		bool CanExecute( IRuleOperand operand );
		IRuleOperand Execute( IRuleOperand leftOperand, IRuleOperand rightOperand );
		IRuleOperand Execute( IRuleOperand operand );
	}
}
