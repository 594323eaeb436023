/*
 * Maps a view parameter between its runtime form and the `Param` schema element, and lets a
 * visitor walk it. `LoadSchema` fills the properties from a `Param`, and `SaveSchema` builds a new
 * `Param` from them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Xml.Schema;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	public sealed class ViewParameter : ViewObject
	{
		public ViewParameter()
		{
		}

		public string Name { get; set; }
		public string DisplayName { get; set; }
		public DataType Type { get; set; }
		public string Value { get; set; }
		public int Flags { get; set; }
		public string ContextWord { get; set; }

		/// <summary>
		/// `Visit` runs only when the visitor's `PreVisit` returns true, so a visitor can skip this
		/// parameter.
		/// </summary>
		public override void Accept(ViewObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		/// <summary>
		/// The names cross over: `Name` is read from the schema's `Alias`, and `DisplayName` from
		/// the schema's `Name`. `Flags` changes only when the schema marks it as specified;
		/// otherwise the current value stays.
		/// </summary>
		internal void LoadSchema(Param parameterDef)
		{
			ContextWord = parameterDef.ContextWord;
			DisplayName = parameterDef.Name;
			if (parameterDef.FlagsSpecified)
				Flags = parameterDef.Flags;
			Name = parameterDef.Alias;
			Type = SchemaHelper.ConvertTypeInfo(parameterDef.Type);
			Value = parameterDef.Value;
		}

		internal Param SaveSchema()
		{
			Param parameterDef = new Param();

			parameterDef.Alias = Name;
			parameterDef.ContextWord = ContextWord;
			// `FlagsSpecified` is set only for a nonzero value, so a zero `Flags` is saved as not
			// specified.
			if (Flags != 0)
				parameterDef.FlagsSpecified = true;
			parameterDef.Flags = Flags;
			parameterDef.Name = DisplayName;
			parameterDef.Type = SchemaHelper.ConvertTypeInfo(Type);
			parameterDef.Value = Value;

			return parameterDef;
		}
	}
}
