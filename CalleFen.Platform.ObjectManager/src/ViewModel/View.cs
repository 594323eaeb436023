using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Schema = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager.ViewModel
{
	/// <summary>
	/// A view definition (the ViewRequest document of a saved view): the columns it gives, the
	/// section elements it reads, its parameters and sorting.
	/// </summary>
	public sealed class View
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Schema.ViewRequest));

		private Schema.ViewRequest definition = new Schema.ViewRequest();

		public View()
		{
			Load();
		}

		public ViewColumnCollection Columns { get; private set; }

		public ReadOnlyCollection<ViewElement> Elements { get; private set; }

		public ReadOnlyCollection<ViewParameter> Parameters { get; private set; }

		public ReadOnlyCollection<ViewDataSorting> Sortings { get; private set; }

		/// <summary>Reads the view from its ViewRequest document.</summary>
		public void ParseXml(string xml)
		{
			if (xml == null)
				throw new ArgumentNullException("xml");
			using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { XmlResolver = null, DtdProcessing = DtdProcessing.Prohibit }))
				definition = (Schema.ViewRequest)Serializer.Deserialize(reader);
			Load();
		}

		/// <summary>The ViewRequest document of the view.</summary>
		public string GetXml()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (XmlWriter xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
				{
					XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
					namespaces.Add(String.Empty, String.Empty);
					Serializer.Serialize(xml, definition, namespaces);
				}
				return writer.ToString();
			}
		}

		private void Load()
		{
			Columns = new ViewColumnCollection((definition.Columns ?? new Schema.ViewRequestColumn[0]).Select(c => new ViewColumn(c)));
			Elements = (definition.Elements ?? new Schema.ViewRequestElement[0]).Select(e => new ViewElement(e)).ToList().AsReadOnly();
			Parameters = (definition.Params ?? new Schema.Param[0]).Select(p => new ViewParameter(p)).ToList().AsReadOnly();
			Sortings = (definition.Sorting ?? new Schema.ViewRequestDataSort[0])
				.Select(s => new ViewDataSorting(s.SortColumn) { Ascending = s.Ascending, Order = s.Order }).ToList().AsReadOnly();
		}

		/// <summary>The type of a column or parameter as the schema gives it.</summary>
		internal static DataType ToDataType(Schema.TypeInfo type)
		{
			switch (type)
			{
				case Schema.TypeInfo.@int:
					return DataType.Int32;
				case Schema.TypeInfo.@bool:
					return DataType.Boolean;
				case Schema.TypeInfo.datetime:
					return DataType.DateTime;
				case Schema.TypeInfo.uniqueid:
					return DataType.Guid;
				case Schema.TypeInfo.@string:
					return DataType.String;
				case Schema.TypeInfo.unistring:
					return DataType.UnistringText;
				case Schema.TypeInfo.@float:
					return DataType.Double;
				case Schema.TypeInfo.@decimal:
					return DataType.Decimal;
				case Schema.TypeInfo.binary:
					return DataType.Binary;
				default:
					return DataType.Unknown;
			}
		}
	}

	/// <summary>
	/// The type of a view's column. Names that callers give the same type have the same value.
	/// </summary>
	public enum DataType
	{
		Unknown = 0,
		Int32 = 1,
		Int = Int32,
		Boolean = 2,
		Bool = Boolean,
		DateTime = 3,
		Date = DateTime,
		Guid = 4,
		Uniqueidentifier = Guid,
		/// <summary>A column that holds the id of a card or row.</summary>
		Reference = Guid,
		String = 5,
		UnistringText = 6,
		Double = 7,
		Decimal = 8,
		Money = Decimal,
		Binary = 9,
	}

	/// <summary>
	/// An output column of a view: its alias (the field name of the view's rows), caption and type.
	/// </summary>
	public sealed class ViewColumn
	{
		internal ViewColumn(Schema.ViewRequestColumn column)
		{
			Alias = column.Alias;
			Caption = column.Name ?? column.Alias;
			DataType = View.ToDataType(column.Type);
		}

		public string Alias { get; private set; }

		public string Caption { get; private set; }

		public DataType DataType { get; private set; }

		public override string ToString()
		{
			return Caption;
		}
	}

	/// <summary>The columns of a view, by alias (case-insensitive) or position.</summary>
	public sealed class ViewColumnCollection : KeyedCollection<string, ViewColumn>
	{
		internal ViewColumnCollection(IEnumerable<ViewColumn> columns)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (ViewColumn column in columns)
				Add(column);
		}

		protected override string GetKeyForItem(ViewColumn item)
		{
			return item.Alias;
		}
	}

	/// <summary>
	/// The part of a view that reads one section: the section and the aliases of the fields it
	/// computes (not read from the section).
	/// </summary>
	public sealed class ViewElement
	{
		internal ViewElement(Schema.ViewRequestElement element)
		{
			SectionId = String.IsNullOrEmpty(element.SectionTypeID) ? Guid.Empty : new Guid(element.SectionTypeID);
			ComputedFields = (element.ComputedFields ?? new Schema.ComputedField[0]).Select(f => f.Alias).ToList().AsReadOnly();
		}

		public Guid SectionId { get; private set; }

		/// <summary>The aliases of the element's computed fields.</summary>
		public ReadOnlyCollection<string> ComputedFields { get; private set; }
	}

	/// <summary>A parameter of a view and its value.</summary>
	public sealed class ViewParameter
	{
		internal ViewParameter(Schema.Param parameter)
		{
			Alias = parameter.Alias;
			Name = parameter.Name ?? parameter.Alias;
			DataType = View.ToDataType(parameter.Type);
			Value = parameter.Value;
		}

		public string Alias { get; private set; }

		public string Name { get; private set; }

		public DataType DataType { get; private set; }

		public string Value { get; private set; }
	}
}
