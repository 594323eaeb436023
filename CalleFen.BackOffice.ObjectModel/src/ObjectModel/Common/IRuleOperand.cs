
/*
 * Untyped rule operand that yields its value as an object.
 */
namespace CalleFen.BackOffice.ObjectModel.Common
{
	internal interface IRuleOperand
	{
		object GetValue();
	}
}
