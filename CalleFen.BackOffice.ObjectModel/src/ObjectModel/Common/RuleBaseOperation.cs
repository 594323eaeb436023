/*
 * Defines a method attribute that carries an operation name, and the base class of rule
 * operations. The base keeps the object context for subclasses. It routes each IRuleOperation call
 * to its abstract one- or two-operand counterpart according to IsBinaryOperation.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel.Common
{
	/// <summary>
	/// Атрибут класса, реализующего правило.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal class OperationAttribute : Attribute
	{
		/// <summary>
		/// Конструктор атрибута класса.
		/// </summary>
		/// <param name="operationName">Название операции.</param>
		public OperationAttribute(string operationName)
		{
			OperationName = operationName;
		}

		/// <summary>
		/// Название операции.
		/// </summary>
		public string OperationName { get; private set; }
	}

	internal abstract class RuleBaseOperation : IRuleOperation
	{
		protected abstract bool IsBinaryOperation { get; }

		protected abstract bool CanExecute(IRuleOperand operand);

		protected abstract bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand);

		protected abstract RuleOperand Execute(IRuleOperand operand);

		protected abstract RuleOperand Execute(IRuleOperand leftOperand, IRuleOperand rightOperand);

		protected RuleBaseOperation(IObjectContext context)
		{
			this.ObjectContext  = context;
		}
	
		protected IObjectContext ObjectContext { get; private set; }

		bool IRuleOperation.CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			// Asking a unary operation for the binary form returns false without calling the
			// derived check; the unary overload below does the reverse for binary operations.
			return this.IsBinaryOperation ? this.CanExecute(leftOperand, rightOperand) : false;
		}

		bool IRuleOperation.CanExecute(IRuleOperand operand)
		{
			return !this.IsBinaryOperation ? this.CanExecute(operand) : false;
		}

		IRuleOperand IRuleOperation.Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			// Execute goes through the interface CanExecute, so a wrong operand count, or operands
			// the derived check rejects, throw InvalidOperationException before the derived
			// Execute runs.
			if (!((IRuleOperation)this).CanExecute(leftOperand, rightOperand))
				throw new InvalidOperationException();

			return this.Execute(leftOperand, rightOperand);
		}

		IRuleOperand IRuleOperation.Execute(IRuleOperand operand)
		{
			if (!((IRuleOperation)this).CanExecute(operand))
				throw new InvalidOperationException();

			return this.Execute(operand);
		}
	}
}
