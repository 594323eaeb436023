/*
 * Renders a scalar view parameter as a SQL variable. GetHeaderScript declares and initializes the
 * variable in one statement, so GetInitScript contributes nothing. GetUseExpr refers to the
 * variable by name through a ParameterExpression.
 */
using System;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting.SqlQuery;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Скалярный параметр представления
	/// </summary>
	internal sealed class ViewScalarParameter : ViewParameterBase
	{
		public ViewScalarParameter(ViewParameter parameter)
			: base(parameter)
		{
		}

		public override string GetHeaderScript()
		{
			return string.Format("@{0} {1} = {2}", parameter.Name, ViewParameterBase.GetTargetSqlType(parameter.Type), GetParameterValue(parameter));
		}

		public override string GetInitScript()
		{
			return String.Empty;
		}

		public override Expression GetUseExpr()
		{
			return new ParameterExpression(parameter.Name);
		}

		/// <summary>
		/// When HasContextWord() is true, the stored Value is not parsed and the type's default
		/// value is used instead. Otherwise Value is parsed by ConvertHelper using the data type
		/// mapped from parameter.Type. Either result becomes SQL literal text through
		/// GetTypedSqlConstant.
		/// </summary>
		private string GetParameterValue(ViewParameter parameter)
		{
			object parameterValue = HasContextWord() ? ViewParameterBase.GetDefaultValue(parameter.Type) : ConvertHelper.ParseValue(parameter.Value, ConvertHelper.GetDataType(parameter.Type));

			return ViewParameterBase.GetTypedSqlConstant(parameterValue, parameter.Type);
		}
	}
}
