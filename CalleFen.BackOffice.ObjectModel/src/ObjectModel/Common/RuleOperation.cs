/*
 * Evaluates rule expressions built as trees of operands and operations. A RuleOperand holds a
 * constant, wraps another operand, or pairs an operation with one or two operands, and it computes
 * its value on each GetValue call by recursing into its children. The operation base classes
 * implement their interfaces explicitly and use IsBinaryOperation to route one-operand calls only
 * to unary operations and two-operand calls only to binary ones. Their Execute throws
 * InvalidOperationException when CanExecute is false. ValueOperation is a unary operation that
 * passes a value through when it already has the requested type.
 */
using System;

using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Common
{
	/// <summary>
	/// Base for untyped operands. The non-generic and generic interfaces map to the same four
	/// abstract members, so a subclass writes CanExecute and Execute once. Execute returns
	/// RuleOperand&lt;TResult&gt;, which also implements IRuleOperand, so one result serves both
	/// interfaces.
	/// </summary>
	internal abstract class RuleBaseOperation<TResult> : IRuleOperation, IRuleOperation<TResult>
	{
		protected RuleBaseOperation(IObjectContext context)
		{
			this.ObjectContext = context;
		}

		/// <summary>
		/// Sets the arity: true makes every one-operand interface call fail its CanExecute, and
		/// false makes every two-operand call fail.
		/// </summary>
		protected abstract bool IsBinaryOperation { get; }

		/// <summary>
		/// Set only in the constructor and exposed to derived operations; no null check is made.
		/// </summary>
		protected IObjectContext ObjectContext { get; private set; }

		bool IRuleOperation.CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			if (!this.IsBinaryOperation)
				return false;

			return this.CanExecute(leftOperand, rightOperand);
		}

		bool IRuleOperation.CanExecute(IRuleOperand operand)
		{
			if (this.IsBinaryOperation)
				return false;

			return this.CanExecute(operand);
		}

		bool IRuleOperation<TResult>.CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			if (!this.IsBinaryOperation)
				return false;

			return this.CanExecute(leftOperand, rightOperand);
		}

		bool IRuleOperation<TResult>.CanExecute(IRuleOperand operand)
		{
			if (this.IsBinaryOperation)
				return false;

			return this.CanExecute(operand);
		}

		/// <summary>
		/// Each Execute checks arity and the subclass's CanExecute first, so abstract Execute
		/// overrides are reached through an interface only with operands they accepted.
		/// </summary>
		IRuleOperand IRuleOperation.Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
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

		IRuleOperand<TResult> IRuleOperation<TResult>.Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			if (!((IRuleOperation<TResult>)this).CanExecute(leftOperand, rightOperand))
				throw new InvalidOperationException();

			return this.Execute(leftOperand, rightOperand);
		}

		IRuleOperand<TResult> IRuleOperation<TResult>.Execute(IRuleOperand operand)
		{
			if (!((IRuleOperation<TResult>)this).CanExecute(operand))
				throw new InvalidOperationException();

			return this.Execute(operand);
		}

		/// <summary>
		/// Subclass hooks; the explicit wrappers call the one-operand pair only when
		/// IsBinaryOperation is false and the two-operand pair only when it is true.
		/// </summary>
		protected abstract bool CanExecute(IRuleOperand operand);

		protected abstract bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand operand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand leftOperand, IRuleOperand rightOperand);
	}

	/// <summary>
	/// Typed base in which both operands of a binary operation share the type TSource; the explicit
	/// members implement the three-parameter interface with TSource in both operand positions.
	/// </summary>
	internal abstract class RuleBaseOperation<TSource, TResult> : IRuleOperation<TSource, TResult>, IRuleOperation<TSource, TSource, TResult>
	{
		protected RuleBaseOperation(IObjectContext context)
		{
			this.ObjectContext = context;
		}

		protected abstract bool IsBinaryOperation { get; }

		protected IObjectContext ObjectContext { get; private set; }

		bool IRuleOperation<TSource, TSource, TResult>.CanExecute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand)
		{
			if (!this.IsBinaryOperation)
				return false;

			return this.CanExecute(leftOperand, rightOperand);
		}

		bool IRuleOperation<TSource, TSource, TResult>.CanExecute(IRuleOperand<TSource> operand)
		{
			if (this.IsBinaryOperation)
				return false;

			return this.CanExecute(operand);
		}

		/// <summary>
		/// A false CanExecute, including a call of the wrong arity, becomes
		/// InvalidOperationException before the subclass is called.
		/// </summary>
		IRuleOperand<TResult> IRuleOperation<TSource, TSource, TResult>.Execute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand)
		{
			if (!((IRuleOperation<TSource, TSource, TResult>)this).CanExecute(leftOperand, rightOperand))
				throw new InvalidOperationException();

			return this.Execute(leftOperand, rightOperand);
		}

		IRuleOperand<TResult> IRuleOperation<TSource, TSource, TResult>.Execute(IRuleOperand<TSource> operand)
		{
			if (!((IRuleOperation<TSource, TSource, TResult>)this).CanExecute(operand))
				throw new InvalidOperationException();

			return this.Execute(operand);
		}

		protected abstract bool CanExecute(IRuleOperand<TSource> operand);

		protected abstract bool CanExecute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand<TSource> operand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand);
	}

	/// <summary>
	/// Base for operations whose left and right operands have different types; a one-operand call
	/// takes the left type TSource1.
	/// </summary>
	internal abstract class RuleBaseOperation<TSource1, TSource2, TResult> : IRuleOperation<TSource1, TSource2, TResult>
	{
		protected RuleBaseOperation(IObjectContext context)
		{
			this.ObjectContext = context;
		}

		protected abstract bool IsBinaryOperation { get; }

		protected IObjectContext ObjectContext { get; private set; }

		bool IRuleOperation<TSource1, TSource2, TResult>.CanExecute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand)
		{
			if (!this.IsBinaryOperation)
				return false;

			return this.CanExecute(leftOperand, rightOperand);
		}

		bool IRuleOperation<TSource1, TSource2, TResult>.CanExecute(IRuleOperand<TSource1> operand)
		{
			if (this.IsBinaryOperation)
				return false;

			return this.CanExecute(operand);
		}

		/// <summary>
		/// Checks arity and operand acceptance before calling the subclass, and throws
		/// InvalidOperationException otherwise.
		/// </summary>
		IRuleOperand<TResult> IRuleOperation<TSource1, TSource2, TResult>.Execute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand)
		{
			if (!((IRuleOperation<TSource1, TSource2, TResult>)this).CanExecute(leftOperand, rightOperand))
				throw new InvalidOperationException();

			return this.Execute(leftOperand, rightOperand);
		}

		IRuleOperand<TResult> IRuleOperation<TSource1, TSource2, TResult>.Execute(IRuleOperand<TSource1> operand)
		{
			if (!((IRuleOperation<TSource1, TSource2, TResult>)this).CanExecute(operand))
				throw new InvalidOperationException();

			return this.Execute(operand);
		}

		protected abstract bool CanExecute(IRuleOperand<TSource1> operand);

		protected abstract bool CanExecute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand<TSource1> operand);

		protected abstract RuleOperand<TResult> Execute(IRuleOperand<TSource1> leftOperand, IRuleOperand<TSource2> rightOperand);
	}

	/// <summary>
	/// Untyped node whose public constructors choose its kind: a constant value, a wrapper around
	/// another operand, a unary node or a binary node. Each one chains to the private constructor
	/// first, so fields are filled before the null checks run; a failed check still throws, so the
	/// caller never receives the half-built node.
	/// </summary>
	internal class RuleOperand : IRuleOperand
	{
		public RuleOperand(object value)
			: this(null, null, null, value)
		{
		}

		public RuleOperand(IRuleOperand operand)
			: this(operand, null, null, null)
		{
			if (operand == null)
				throw new ArgumentNullException("operand");
		}

		public RuleOperand(IRuleOperand operand, IRuleOperation operation)
			: this(operand, null, operation, null)
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			if (operation == null)
				throw new ArgumentNullException("operation");
		}

		public RuleOperand(IRuleOperand leftOperand, IRuleOperand rightOperand, IRuleOperation operation)
			: this(leftOperand, rightOperand, operation, null)
		{
			if (leftOperand == null)
				throw new ArgumentNullException("leftOperand");

			if (rightOperand == null)
				throw new ArgumentNullException("rightOperand");

			if (operation == null)
				throw new ArgumentNullException("operation");
		}

		/// <summary>
		/// Always allocates both slots; a null left slot marks a constant node, and a null right
		/// slot marks a unary or wrapper node.
		/// </summary>
		private RuleOperand(IRuleOperand leftOperand, IRuleOperand rightOperand, IRuleOperation operation, object value)
		{
			this.Operands = new IRuleOperand[2];
			this.Operands[0] = leftOperand;
			this.Operands[1] = rightOperand;
			this.Operation = operation;
			this.Value = value;
		}

		private IRuleOperand[] Operands { get; set; }
		private IRuleOperation Operation { get; set; }
		private object Value { get; set; }

		/// <summary>
		/// Evaluated on every call with nothing cached. With no left operand the stored Value is
		/// returned, with no operation the wrapped operand is evaluated, and otherwise the unary
		/// form is tried before the binary one. Example: new RuleOperand(new RuleOperand(5), op),
		/// with op a ValueOperation&lt;int&gt;, passes the unary check, Execute returns a
		/// RuleOperand&lt;int&gt; holding 5, and 5 is returned boxed.
		/// </summary>
		private object GetValue()
		{
			if (this.Operands[0] == null)
				return this.Value;

			if (this.Operation == null)
				return this.Operands[0].GetValue();

			// For operations derived from the RuleBaseOperation classes, this unary check returns
			// false on a binary operation because of the arity guard, so binary nodes fall through
			// to the two-operand call.
			if (this.Operation.CanExecute(this.Operands[0]))
				return this.Operation.Execute(this.Operands[0]).GetValue();

			if (this.Operation.CanExecute(this.Operands[0], this.Operands[1]))
				return this.Operation.Execute(this.Operands[0], this.Operands[1]).GetValue();

			// Reached when the operation accepts neither form for these operands.
			throw new InvalidOperationException();
		}

		object IRuleOperand.GetValue()
		{
			return this.GetValue();
		}
	}

	/// <summary>
	/// Typed node with the same kinds as RuleOperand, except that a wrapped operand is kept in the
	/// separate typed field operand instead of the left slot, so its typed GetValue is called
	/// without a cast.
	/// </summary>
	internal class RuleOperand<T> : IRuleOperand, IRuleOperand<T>
	{
		private readonly IRuleOperand<T> operand;
		private readonly IRuleOperand[] operands;
		private readonly IRuleOperation<T> operation;
		private readonly T value;

		public RuleOperand(T value)
			: this(null, null, null, value)
		{
		}

		/// <summary>
		/// Chains to an empty node and then sets the readonly operand field, which a constructor
		/// body may still assign.
		/// </summary>
		public RuleOperand(IRuleOperand<T> operand)
			: this(null, null, null, default(T))
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			this.operand = operand;
		}

		public RuleOperand(IRuleOperand operand, IRuleOperation<T> operation)
			: this(operand, null, operation, default(T))
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			if (operation == null)
				throw new ArgumentNullException("operation");
		}

		public RuleOperand(IRuleOperand leftOperand, IRuleOperand rightOperand, IRuleOperation<T> operation)
			: this(leftOperand, rightOperand, operation, default(T))
		{
			if (leftOperand == null)
				throw new ArgumentNullException("leftOperand");

			if (rightOperand == null)
				throw new ArgumentNullException("rightOperand");

			if (operation == null)
				throw new ArgumentNullException("operation");
		}

		private RuleOperand(IRuleOperand leftOperand, IRuleOperand rightOperand, IRuleOperation<T> operation, T value)
		{
			this.operands = new IRuleOperand[2];
			this.operands [0] = leftOperand;
			this.operands [1] = rightOperand;
			this.operation = operation;
			this.value = value;
		}

		/// <summary>
		/// Checks run in order: a node with neither a left slot nor a wrapped operand returns
		/// value, then a wrapped operand is evaluated, then the operation's unary form, then its
		/// binary form. Example: new RuleOperand&lt;int&gt;(7) returns 7 directly, and new
		/// RuleOperand&lt;int&gt;(inner) returns the typed value of inner.
		/// </summary>
		private T GetValue()
		{
			if (this.operands[0] == null && this.operand == null)
				return this.value;

			if (this.operands[0] == null)
				return this.operand.GetValue();
			
			// operation can be null only for constant and wrapper nodes, which have already
			// returned above, because the constructors that take operands reject a null operation.
			if (this.operation.CanExecute(this.operands[0]))
				return this.operation.Execute(this.operands[0]).GetValue();

			if (this.operation.CanExecute(this.operands[0], this.operands[1]))
				return this.operation.Execute(this.operands[0], this.operands[1]).GetValue();

			throw new InvalidOperationException();
		}

		object IRuleOperand.GetValue()
		{
			return this.GetValue();
		}

		T IRuleOperand<T>.GetValue()
		{
			return this.GetValue();
		}
	}

	/// <summary>
	/// Node that always applies an operation to typed TSource operands. It has no constant or
	/// wrapper form, so operands[0] and operation are never null after construction.
	/// </summary>
	internal class RuleOperand<TSource, TResult> : IRuleOperand, IRuleOperand<TResult>
	{
		private readonly IRuleOperand<TSource>[] operands;
		private readonly IRuleOperation<TSource, TResult> operation;

		/// <summary>
		/// For a unary node the right slot is left null. The null checks run before the operands
		/// are stored.
		/// </summary>
		public RuleOperand(IRuleOperand<TSource> operand, IRuleOperation<TSource, TResult> operation)
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			if (operation == null)
				throw new ArgumentNullException("operation");

			this.operands = new IRuleOperand<TSource>[2];
			this.operands[0] = operand;
			this.operation = operation;
		}

		public RuleOperand(IRuleOperand<TSource> leftOperand, IRuleOperand<TSource> rightOperand, IRuleOperation<TSource, TResult> operation)
		{
			if (leftOperand == null)
				throw new ArgumentNullException("leftOperand");

			if (rightOperand == null)
				throw new ArgumentNullException("rightOperand");

			if (operation == null)
				throw new ArgumentNullException("operation");

			this.operands = new IRuleOperand<TSource>[2];
			this.operands[0] = leftOperand;
			this.operands[1] = rightOperand;
			this.operation = operation;
		}

		/// <summary>
		/// Tries the one-operand form first and the two-operand form second, throwing
		/// InvalidOperationException if the operation accepts neither; the result is recomputed on
		/// each call.
		/// </summary>
		private TResult GetValue()
		{
			if (this.operation.CanExecute(this.operands[0]))
				return this.operation.Execute(this.operands[0]).GetValue();

			if (this.operation.CanExecute(this.operands[0], this.operands[1]))
				return this.operation.Execute(this.operands[0], this.operands[1]).GetValue();

			throw new InvalidOperationException();
		}

		object IRuleOperand.GetValue()
		{
			return this.GetValue();
		}

		TResult IRuleOperand<TResult>.GetValue()
		{
			return this.GetValue();
		}
	}

	/// <summary>
	/// Unary conversion step that accepts any non-null operand and yields its value when that value
	/// is already a TResult, and default(TResult) otherwise.
	/// </summary>
	internal class ValueOperation<TResult> : RuleBaseOperation<TResult>
	{
		public ValueOperation(IObjectContext context)
			: base(context)
		{
		}

		protected override bool IsBinaryOperation
		{
			get { return false; }
		}

		/// <summary>
		/// A null operand is rejected here, so Execute can call GetValue without its own null
		/// check.
		/// </summary>
		protected override bool CanExecute(IRuleOperand operand)
		{
			return operand != null;
		}

		protected override bool CanExecute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			return false;
		}

		/// <summary>
		/// Uses an is-test rather than a cast, so a type mismatch gives the default value instead
		/// of an exception. Example with TResult int: a boxed 5 gives 5, the string "5" gives 0,
		/// and a null value gives 0 because null is not an int.
		/// </summary>
		protected override RuleOperand<TResult> Execute(IRuleOperand operand)
		{
			object value = operand.GetValue();
			TResult result = default(TResult);

			if (value is TResult)
				result = (TResult)value;

			return new RuleOperand<TResult>(result);
		}

		/// <summary>
		/// Interface calls never reach this: the two-operand CanExecute wrappers return false when
		/// IsBinaryOperation is false, so the interface Execute throws InvalidOperationException
		/// first.
		/// </summary>
		protected override RuleOperand<TResult> Execute(IRuleOperand leftOperand, IRuleOperand rightOperand)
		{
			throw new NotSupportedException();
		}
	}
}
