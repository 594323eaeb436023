/*
 * Models a query of one card section's rows and converts it to and from the search schema's
 * SectionQuery XML. SectionQuery owns a root ConditionGroup, which nests further groups and
 * Condition objects, and a list of JoinSection entries. Each class has an internal ToSchema that
 * builds the matching schema object. GetXml passes the root's result to the shared Write helper,
 * which SearchQuery also uses. ParseXml works the other way: it deserializes the XML and rebuilds
 * the query through ConditionGroup.Load and Condition.Load, replacing the former groups and joins.
 * Several client operations share one schema form, so a round trip does not always return the same
 * operation.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using CalleFen.Platform.ObjectManager.Metadata;
using Schema = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager.SearchModel
{
	/// <summary>
	/// A query of the rows of one section: its root condition group, the operation that joins it to
	/// a card query, a row limit. <see cref="GetXml()"/> gives the &lt;SectionQuery&gt; document of the
	/// search schema, which the server (SearchRows) and part 010's SectionQuery read.
	/// </summary>
	public sealed class SectionQuery
	{
		/// <summary>
		/// Built once and shared, since constructing an XmlSerializer for a type is costly and the
		/// instance is used for both writing and reading.
		/// </summary>
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Schema.SectionQuery));

		/// <summary>
		/// Leaves SectionId empty, Limit at 0 (no limit), ReturnFields null and Operation at the
		/// enum's default value.
		/// </summary>
		public SectionQuery()
		{
			ConditionGroup = new ConditionGroup();
			JoinSections = new JoinSectionCollection();
		}

		/// <summary>
		/// Used by SectionQueryCollection.AddNew so that each query added to a card type query
		/// starts with its section id.
		/// </summary>
		internal SectionQuery(Guid sectionId)
			: this()
		{
			SectionId = sectionId;
		}

		public Guid SectionId { get; set; }

		public SectionQueryOperation Operation { get; set; }

		/// <summary>The conditions of the query (joined by the group's operation).</summary>
		public ConditionGroup ConditionGroup { get; private set; }

		/// <summary>The most rows to find; 0 for no limit.</summary>
		public int Limit { get; set; }

		public string[] ReturnFields { get; set; }

		/// <summary>Other sections or tables joined to the queried one, which conditions name by alias.</summary>
		public JoinSectionCollection JoinSections { get; private set; }

		public string GetXml()
		{
			return GetXml(null, false);
		}

		/// <summary>
		/// The query's XML, written with the settings given (null: indented UTF-16 text), without the
		/// XML declaration when <paramref name="omitXmlDeclaration"/> is true.
		/// </summary>
		public string GetXml(XmlWriterSettings settings, bool omitXmlDeclaration)
		{
			return Write(Serializer, ToSchema(), settings, omitXmlDeclaration);
		}

		/// <summary>Replaces the query with the one of the XML.</summary>
		public void ParseXml(string xml)
		{
			Schema.SectionQuery schema;
			// The reader gets no XmlResolver, so it fetches no external resources while reading
			// the text.
			using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { XmlResolver = null }))
				schema = (Schema.SectionQuery)Serializer.Deserialize(reader);

			// A missing id reads as Guid.Empty; text that is not a Guid makes the Guid constructor
			// throw FormatException.
			SectionId = String.IsNullOrEmpty(schema.SectionTypeID) ? Guid.Empty : new Guid(schema.SectionTypeID);
			// A document without an operation reads as Or. GetFirstRow never comes back here,
			// because ToSchema writes it as And with limit 1.
			Operation = schema.OperationSpecified ? (SectionQueryOperation)(int)schema.Operation : SectionQueryOperation.Or;
			int limit;
			// A missing Options element, or a limit that does not parse as an integer, gives 0,
			// meaning no limit.
			Limit = schema.Options != null && Int32.TryParse(schema.Options.Limit, out limit) ? limit : 0;
			ReturnFields = schema.ReturnFields;
			// A new collection, so joins from before the call are dropped rather than merged. Each
			// join's name (the alias, if one was written) becomes its Name, and Alias stays unset.
			JoinSections = new JoinSectionCollection();
			foreach (Schema.JoinSectionType join in schema.JoinSections ?? new Schema.JoinSectionType[0])
			{
				JoinSection section = JoinSections.AddNew(join.Name);
				section.Id = String.IsNullOrEmpty(join.ID) ? Guid.Empty : new Guid(join.ID);
				section.TableName = join.TableName;
				section.JoinWith = join.JoinWith;
				section.WithField = join.WithField;
				section.SectionField = join.SectionField;
				section.ReturnFields = join.ReturnFields;
			}
			// A fresh group is needed because ConditionGroup.Load appends to the group's lists
			// instead of clearing them.
			ConditionGroup = new ConditionGroup();
			if (schema.ConditionGroup != null)
				ConditionGroup.Load(schema.ConditionGroup);
		}

		/// <summary>
		/// Builds the schema object for GetXml. GetFirstRow has no schema operation of its own, so
		/// it is sent as And and the limit is forced to 1.
		/// </summary>
		internal Schema.SectionQuery ToSchema()
		{
			bool firstRow = Operation == SectionQueryOperation.GetFirstRow;
			Schema.SectionQuery schema = new Schema.SectionQuery
			{
				SectionTypeID = SectionId.ToString("B").ToUpperInvariant(),
				Operation = firstRow ? Schema.SectionQueryOperation.And : (Schema.SectionQueryOperation)(int)Operation,
				OperationSpecified = true,
				ConditionGroup = ConditionGroup.ToSchema(),
				ReturnFields = ReturnFields,
				JoinSections = JoinSections.Count > 0 ? JoinSections.Select(j => j.ToSchema()).ToArray() : null,
			};
			// For example, Limit 50 writes Options Limit="50", and Limit 0 writes no Options
			// element at all. Invariant culture keeps the digits free of local formatting.
			int limit = firstRow ? 1 : Limit;
			if (limit != 0)
				schema.Options = new Schema.SectionQueryOptions { Limit = limit.ToString(System.Globalization.CultureInfo.InvariantCulture) };
			return schema;
		}

		internal static string Write(XmlSerializer serializer, object schema, XmlWriterSettings settings, bool omitXmlDeclaration)
		{
			// The caller's settings are cloned, so setting OmitXmlDeclaration does not alter their
			// object. Without settings, the output is indented.
			XmlWriterSettings writerSettings = settings != null ? settings.Clone() : new XmlWriterSettings { Indent = true };
			writerSettings.OmitXmlDeclaration = omitXmlDeclaration;
			StringBuilder text = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(text, writerSettings))
			{
				XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
				// its xsi and xsd declarations to the root element.
				namespaces.Add(String.Empty, String.Empty);
				serializer.Serialize(writer, schema, namespaces);
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// Conditions and groups of conditions joined by And or Or.
	/// </summary>
	public sealed class ConditionGroup
	{
		public ConditionGroup()
		{
			Conditions = new ConditionCollection();
			ConditionGroups = new ConditionGroupCollection();
		}

		/// <summary>
		/// Sent to the schema as its integer value, so the two enums must keep matching numbers.
		/// </summary>
		public ConditionGroupOperation Operation { get; set; }

		public ConditionCollection Conditions { get; private set; }

		public ConditionGroupCollection ConditionGroups { get; private set; }

		/// <summary>
		/// Empty lists become null arrays, so no empty Condition or ConditionGroup elements are
		/// written. Nested groups convert recursively.
		/// </summary>
		internal Schema.ConditionGroupType ToSchema()
		{
			return new Schema.ConditionGroupType
			{
				Operation = (Schema.ConditionGroupTypeOperation)(int)Operation,
				Condition = Conditions.Count > 0 ? Conditions.Select(c => c.ToSchema()).ToArray() : null,
				ConditionGroup = ConditionGroups.Count > 0 ? ConditionGroups.Select(g => g.ToSchema()).ToArray() : null,
			};
		}

		/// <summary>
		/// Appends to the existing lists, and each nested group is added empty and then filled
		/// recursively. A null array in the schema counts as empty.
		/// </summary>
		internal void Load(Schema.ConditionGroupType schema)
		{
			Operation = (ConditionGroupOperation)(int)schema.Operation;
			foreach (Schema.ConditionType condition in schema.Condition ?? new Schema.ConditionType[0])
				Conditions.Add(Condition.Load(condition));
			foreach (Schema.ConditionGroupType group in schema.ConditionGroup ?? new Schema.ConditionGroupType[0])
				ConditionGroups.AddNew().Load(group);
		}
	}

	public sealed class ConditionGroupCollection : Collection<ConditionGroup>
	{
		public ConditionGroup AddNew()
		{
			ConditionGroup group = new ConditionGroup();
			Add(group);
			return group;
		}
	}

	/// <summary>
	/// A condition on a field of the section's rows: the field, its type, the comparison and the value
	/// (a list of values for OneOf and the like, two for BetweenValues).
	/// </summary>
	public sealed class Condition
	{
		/// <summary>
		/// Value may be null (for IsNull and similar operations), a single value, or a sequence of
		/// values.
		/// </summary>
		public Condition(string fieldName, FieldType fieldType, ConditionOperation operation, object value)
		{
			FieldName = fieldName;
			FieldType = fieldType;
			Operation = operation;
			Value = value;
		}

		public string FieldName { get; set; }

		public FieldType FieldType { get; set; }

		public ConditionOperation Operation { get; set; }

		public object Value { get; set; }

		/// <summary>The alias of the joined section the field is of; null for the queried section.</summary>
		public string SectionAlias { get; set; }

		/// <summary>The field is a system column of the rows (RowID, ParentRowID, ...).</summary>
		public bool SystemField { get; set; }

		internal Schema.ConditionType ToSchema()
		{
			Schema.ConditionType schema = new Schema.ConditionType
			{
				Field = new Schema.ConditionTypeField { FieldType = Enum.GetName(typeof(Data.Metadata.CardModel.FieldType), FieldTypes.ToDefinition(FieldType)), Value = FieldName },
				Op = ToSchema(Operation),
				SectionAlias = SectionAlias,
				SystemField = SystemField,
				SystemFieldSpecified = SystemField,
			};

			IEnumerable values = Value as IEnumerable;
			// Strings and byte arrays are IEnumerable but count as single values. For example,
			// "abc" gives one Value element, new[] { 1, 2 } gives two, and a null Value gives
			// none.
			if (Value != null && (values == null || Value is string || Value is byte[]))
				values = new[] { Value };
			if (values != null)
				schema.Value = values.Cast<object>().Select(v => new Schema.ConditionTypeValue { Value = FieldTypes.Format(v, FieldType) }).ToArray();
			return schema;
		}

		internal static Condition Load(Schema.ConditionType schema)
		{
			// A missing field or field type reads as FieldType.Unknown. An unknown type name makes
			// Enum.Parse throw.
			FieldType type = schema.Field == null || String.IsNullOrEmpty(schema.Field.FieldType) ? FieldType.Unknown
				: FieldTypes.FromDefinition((Data.Metadata.CardModel.FieldType)Enum.Parse(typeof(Data.Metadata.CardModel.FieldType), schema.Field.FieldType, true));
			object[] values = (schema.Value ?? new Schema.ConditionTypeValue[0]).Select(v => FieldTypes.Parse(v.Value, type)).ToArray();
			// One value comes back as itself, none as null, and several as an object array. For
			// example, two Between values return as a two-element array.
			return new Condition(schema.Field != null ? schema.Field.Value : null, type, FromSchema(schema.Op), values.Length == 1 ? values[0] : values.Length == 0 ? null : values)
			{
				SectionAlias = schema.SectionAlias,
				SystemField = schema.SystemFieldSpecified && schema.SystemField,
			};
		}

		/// <summary>
		/// Some client operations collapse into one schema operation: StrEqualsSensitive is sent as
		/// Equals, and FullTextPrefixEq as StartsWith. Reading them back therefore gives the shared
		/// form. Any operation not listed throws NotSupportedException.
		/// </summary>
		private static Schema.ConditionTypeOP ToSchema(ConditionOperation operation)
		{
			switch (operation)
			{
				case ConditionOperation.Equals:
				case ConditionOperation.StrEqualsSensitive:
					return Schema.ConditionTypeOP.Equals;
				case ConditionOperation.NotEquals:
				case ConditionOperation.StrNotEqualsSensitive:
					return Schema.ConditionTypeOP.NotEquals;
				case ConditionOperation.LessEqual:
					return Schema.ConditionTypeOP.LessEqual;
				case ConditionOperation.LessThan:
					return Schema.ConditionTypeOP.LessThan;
				case ConditionOperation.GreaterEqual:
					return Schema.ConditionTypeOP.GreaterEqual;
				case ConditionOperation.GreaterThan:
					return Schema.ConditionTypeOP.GreaterThan;
				case ConditionOperation.StartsWith:
				case ConditionOperation.FullTextPrefixEq:
					return Schema.ConditionTypeOP.StartsWith;
				case ConditionOperation.EndsWith:
					return Schema.ConditionTypeOP.EndsWith;
				case ConditionOperation.Contains:
				case ConditionOperation.StrSearch:
				case ConditionOperation.EqualsWithWildcards:
					return Schema.ConditionTypeOP.Contains;
				case ConditionOperation.NotContains:
				case ConditionOperation.StrNotSearch:
					return Schema.ConditionTypeOP.NotContains;
				case ConditionOperation.IsNull:
					return Schema.ConditionTypeOP.IsNull;
				case ConditionOperation.IsNotNull:
					return Schema.ConditionTypeOP.IsNotNull;
				case ConditionOperation.OneOf:
					return Schema.ConditionTypeOP.OneOf;
				case ConditionOperation.NotOneOf:
					return Schema.ConditionTypeOP.NotOneOf;
				case ConditionOperation.StrEquals:
				case ConditionOperation.StrEqualsInSensitive:
					return Schema.ConditionTypeOP.StrEquals;
				case ConditionOperation.StrNotEquals:
				case ConditionOperation.StrNotEqualsInSensitive:
					return Schema.ConditionTypeOP.StrNotEquals;
				case ConditionOperation.BetweenValues:
					return Schema.ConditionTypeOP.Between;
				case ConditionOperation.NotBetweenValues:
					return Schema.ConditionTypeOP.NotBetween;
				case ConditionOperation.IsChildOf:
					return Schema.ConditionTypeOP.IsChildOf;
				case ConditionOperation.IsParentOf:
					return Schema.ConditionTypeOP.IsParentOf;
				default:
					throw new NotSupportedException("The search schema has no operation " + operation + ".");
			}
		}

		/// <summary>
		/// The index in SchemaOrder is cast directly to ConditionOperation. This relies on
		/// ConditionOperation's first twenty values following the order of SchemaOrder. Clearing
		/// the low bit turns an All form, valued one above its plain form, into that plain form.
		/// </summary>
		private static ConditionOperation FromSchema(Schema.ConditionTypeOP operation)
		{
			// The schema's operations come in pairs (the plain form, then the All form).
			return (ConditionOperation)Array.IndexOf(SchemaOrder, (Schema.ConditionTypeOP)((int)operation & ~1));
		}

		private static readonly Schema.ConditionTypeOP[] SchemaOrder =
		{
			Schema.ConditionTypeOP.Equals, Schema.ConditionTypeOP.NotEquals, Schema.ConditionTypeOP.LessEqual, Schema.ConditionTypeOP.LessThan,
			Schema.ConditionTypeOP.GreaterEqual, Schema.ConditionTypeOP.GreaterThan, Schema.ConditionTypeOP.StartsWith, Schema.ConditionTypeOP.EndsWith,
			Schema.ConditionTypeOP.Contains, Schema.ConditionTypeOP.NotContains, Schema.ConditionTypeOP.IsNull, Schema.ConditionTypeOP.IsNotNull,
			Schema.ConditionTypeOP.OneOf, Schema.ConditionTypeOP.NotOneOf, Schema.ConditionTypeOP.StrEquals, Schema.ConditionTypeOP.StrNotEquals,
			Schema.ConditionTypeOP.Between, Schema.ConditionTypeOP.NotBetween, Schema.ConditionTypeOP.IsChildOf, Schema.ConditionTypeOP.IsParentOf,
		};
	}

	public sealed class ConditionCollection : Collection<Condition>
	{
		/// <summary>
		/// Adds a condition with a null value, as operations like IsNull need.
		/// </summary>
		public Condition AddNew(string fieldName, FieldType fieldType, ConditionOperation operation)
		{
			return AddNew(fieldName, fieldType, operation, null);
		}

		public Condition AddNew(string fieldName, FieldType fieldType, ConditionOperation operation, object value)
		{
			Condition condition = new Condition(fieldName, fieldType, operation, value);
			Add(condition);
			return condition;
		}
	}

	/// <summary>
	/// A section (by id) or a table (by name) joined to a section query: its field
	/// <see cref="SectionField"/> equals the field <see cref="WithField"/> of the section
	/// <see cref="JoinWith"/> names (empty: the queried section). Conditions name it by its alias.
	/// </summary>
	public sealed class JoinSection
	{
		/// <summary>
		/// Created through JoinSectionCollection.AddNew, which adds it to the query's joins.
		/// </summary>
		internal JoinSection(string name)
		{
			Name = name;
		}

		public string Name { get; set; }

		/// <summary>The name conditions and other joins use for it (its name when not set).</summary>
		public string Alias { get; set; }

		public Guid Id { get; set; }

		public string TableName { get; set; }

		public string JoinWith { get; set; }

		public string WithField { get; set; }

		public string SectionField { get; set; }

		public string[] ReturnFields { get; set; }

		/// <summary>
		/// A set Alias is written in place of Name. An empty Id leaves ID null, so the serializer
		/// writes no ID attribute and the join is identified by TableName instead.
		/// </summary>
		internal Schema.JoinSectionType ToSchema()
		{
			return new Schema.JoinSectionType
			{
				Name = String.IsNullOrEmpty(Alias) ? Name : Alias,
				ID = Id == Guid.Empty ? null : Id.ToString("B").ToUpperInvariant(),
				TableName = TableName,
				JoinWith = JoinWith,
				WithField = WithField,
				SectionField = SectionField,
				ReturnFields = ReturnFields,
			};
		}
	}

	public sealed class JoinSectionCollection : Collection<JoinSection>
	{
		public JoinSection AddNew(string name)
		{
			JoinSection section = new JoinSection(name);
			Add(section);
			return section;
		}
	}
}
