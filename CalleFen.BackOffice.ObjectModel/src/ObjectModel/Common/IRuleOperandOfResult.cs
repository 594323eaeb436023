
/*
 * Typed rule operand; covariance lets IRuleOperand<string> serve as IRuleOperand<object>.
 */
namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal interface IRuleOperand< out TResult >
	{
		TResult GetValue();
	}
}
