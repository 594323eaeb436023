/*
 * Describes a database function: its name, body, parameters, optional result and an encryption
 * flag. It can be built from a name alone or loaded from an XML schema definition. A visitor walks
 * it: the parameters and result are visited before the function itself.
 */
using IO = System.IO;
using Diag = System.Diagnostics;
using Text = System.Text;
using Reflection = System.Reflection;
using Globalization = System.Globalization;


namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Определение функции
	/// </summary>
	public sealed class DbFunction : DbNamedObject
	{
		/// <summary>
		/// Created once with this function as its owner and never replaced, so callers change
		/// parameters in place through the Parameters getter.
		/// </summary>
		private readonly DbNamedObjectCollection<DbParameter> parameters;
		/// <summary>
		/// Change this only through the Result setter, which keeps the result's Parent link in
		/// step.
		/// </summary>
		private DbFunctionResult result;

		/// <summary>
		/// Создает новый экземпляр функции
		/// </summary>
		/// <param name="name">Имя функции</param>
		public DbFunction(string name)
			: base(name)
		{
			parameters = new DbNamedObjectCollection<DbParameter>(this);
		}

		/// <summary>
		/// Body is copied as is and parameters are added in schema order. A result is created only
		/// when both Result and its Item are present. NotEncrypt is copied only when the schema
		/// marks it as specified, so otherwise it stays false.
		/// </summary>
		internal DbFunction(Xml.Schemas.DbFunction functionInfo)
			: this(functionInfo.Name)
		{
			Body = functionInfo.Body;

			if (functionInfo.Parameters != null)
			{
				foreach (Xml.Schemas.DbParameter dbParameter in functionInfo.Parameters)
				{
					parameters.Add(new DbParameter(dbParameter));
				}
			}

			if (functionInfo.Result != null && functionInfo.Result.Item != null)
			{
				Result = DbFunctionResult.Create(functionInfo.Result.Item);
			}

			if (functionInfo.NotEncryptSpecified)
			{
				NotEncrypt = functionInfo.NotEncrypt;
			}
		}

		/// <summary>
		/// Набор параметров
		/// </summary>
		public DbNamedObjectCollection<DbParameter> Parameters
		{
			get
			{
				return parameters;
			}
		}

		/// <summary>
		/// Результат возврата функции
		/// </summary>
		public DbFunctionResult Result
		{
			get
			{
				return result;
			}
			set
			{
				// The old result is detached before it is replaced, so it no longer points at this
				// function; assigning null only detaches it.
				if (result != null)
				{
					result.Parent = null;
				}
				result = value;
				if (result != null)
				{
					result.Parent = this;
				}
			}
		}

		/// <summary>
		/// Тело функции
		/// </summary>
		public string Body { get; set; }

		/// <summary>
		/// Не шифровать
		/// </summary>
		public bool NotEncrypt { get; set; }

		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null) throw Error.ArgumentNull("visitor");

			// If PreVisit returns false, the whole subtree and the Visit call are skipped.
			// Otherwise the parameters are visited first, then the result, and the function last.
			if (visitor.PreVisit(this))
			{
				parameters.Accept(visitor);

				if (Result != null)
				{
					Result.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
	}
}
