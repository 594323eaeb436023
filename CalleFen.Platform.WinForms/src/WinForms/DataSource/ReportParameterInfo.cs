/*
 * Describes report parameters for the data source. Each entry pairs a parameter name and its CLR
 * type, both fixed at construction, with a value that can be changed. A collection can be built
 * from a report's parameter list; this maps each parameter's value-type code to a CLR type and
 * leaves every value null. ReportDataSource later copies these values into the report by matching
 * names.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms.DataSource.Design;
using ReportParameter = CalleFen.Platform.ObjectManager.MethodParameter;
using ReportParameterCollection = CalleFen.Platform.ObjectManager.MethodParameterCollection;

namespace CalleFen.Platform.WinForms.DataSource
{
	/// <summary>
	/// Определяет тип значений, которые можно назначать параметрам отчётов
	/// </summary>
	public sealed class ReportParameterInfo
	{
		private string parameterName;
		private Type valueType;
		
		public ReportParameterInfo(string parameterName, Type valueType)
		{
			this.parameterName = parameterName;
			this.valueType = valueType;
		}

		public ReportParameterInfo(string parameterName, Type valueType, object value) : this(parameterName, valueType)
		{
			// Only Value can be changed after construction; Name and ValueType stay as given.
			this.Value = value;
		}

		public string Name
		{
			get { return this.parameterName; }
		}

		public Type ValueType
		{
			get { return this.valueType; }
		}

		public object Value
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Представляет коллекцию параметров отчёта
	/// </summary>
	[Editor(typeof(ReportParameterInfoCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[TypeConverter(typeof(ReportParameterInfoCollectionTypeConverter))]
	public sealed class ReportParameterInfoCollection : Collection<ReportParameterInfo>, ICloneable
	{

		public ReportParameterInfoCollection()
		{
		}

		public ReportParameterInfoCollection(ReportParameterCollection parameters)
		{
			if (parameters == null)
				throw Error.ArgumentNull("parameters");

			// Each report parameter becomes one entry, in the same order, with its Value left
			// null.
			foreach (ReportParameter p in parameters)
				Items.Add(new ReportParameterInfo(p.Name, GetParameterCLRType(p.ValueType)));
		}

		internal ReportParameterInfoCollection Clone()
		{
			ReportParameterInfoCollection clone = (ReportParameterInfoCollection)MemberwiseClone();
			return clone;
		}

		/// <summary>
		/// Maps the value-type code to a CLR type. For example, Integer maps to int. Codes without
		/// a case here map to null, so an entry's ValueType can be null.
		/// </summary>
		private static Type GetParameterCLRType(ParameterValueType valueType)
		{
			switch (valueType)
			{
				case ParameterValueType.Boolean:
					return typeof(Boolean);
				case ParameterValueType.DateTime:
					return typeof(System.DateTime);
				case ParameterValueType.Double:
					return typeof(Double);
				case ParameterValueType.Guid:
					return typeof(Guid);
				case ParameterValueType.Integer:
					return typeof(int);
				case ParameterValueType.String:
					return typeof(string);
				default:
					return null;
			}
		}

		object ICloneable.Clone()
		{
			// The interface method forwards to the internal Clone.
			return Clone();
		}
	}
}
