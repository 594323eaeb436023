using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using Schemas = CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	/// Represents a <see cref="CardModel.VirtualField"/> in ViewModel.
	/// </summary>
	public sealed class VirtualField : ViewObject
	{
		/// <summary>
		/// Join definitions are owned by this field through the collection created with it as
		/// parent; the reference never changes after construction.
		/// </summary>
		private readonly ViewObjectCollection<JoinDef> joinDefs;

		/// <summary>
		/// Initializes a new instance of the <see cref="VirtualField"/> class.
		/// </summary>
		public VirtualField()
		{
			this.joinDefs = new ViewObjectCollection<JoinDef>(this);
		}

		/// <summary>
		/// Specifies the list of joins part of this virtual field.
		/// </summary>
		public ViewObjectCollection<JoinDef> JoinDefs
		{
			get { return this.joinDefs; }
		}
		
		/// <summary>
		/// Gets the item of the virtual field. It could be the reference to SectionField or ComputedField.
		/// </summary>
		[Obsolete]
		public Object Item { get; set; }
		/// <summary>
		/// Identifier of section type.
		/// </summary>
		public Guid SectionTypeId { get; set; }
		/// <summary>
		/// Object version number. 
		/// </summary>
		public Int32 Version { get; set; }
		/// <summary>
		/// Type of columns stored in virtual fields
		/// </summary>
		public DataType Type { get; set; }

		///<summary>
		///Load object from xml reader.
		///</summary>
		///<param name="reader">An xml stream to read object from.</param>
		/// <exception cref="ArgumentNullException">reader is a null reference.</exception>
		public void Load(XmlReader reader)
		{
			if(reader == null)
				throw Error.ArgumentNull("reader");

			// The cast assumes the XML root maps to Schemas.VirtualField; any other root makes
			// Deserialize or the cast throw.
			Schemas.VirtualField schema = (Schemas.VirtualField)serializer.Deserialize(reader);
			LoadSchema(schema);
		}

		///<summary>
		///Save object to xml writer.
		///</summary>
		///<param name="writer">An xml stream to write object to.</param>
		/// <exception cref="ArgumentNullException">writer is a null reference.</exception>
		public void Save(XmlWriter writer)
		{
			if(writer == null)
				throw Error.ArgumentNull("writer");

			Schemas.VirtualField schema = SaveSchema();
			serializer.Serialize(writer, schema);
		}

		/// <summary>
		/// Calls methods of <see cref="ViewObjectVisitor"/> for object tree traversal.
		/// </summary>
		/// <param name="visitor"><see cref="ViewObjectVisitor"/> objects-visitor</param>
		/// <exception cref="ArgumentNullException">visitor is a null reference.</exception>
		public override void Accept(ViewObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			// When PreVisit returns false neither the joins nor this field are visited, so a
			// visitor can prune the whole subtree.
			if (visitor.PreVisit(this))
			{
				// Joins are visited before the field itself, so Visit sees children that were
				// already processed.
				this.joinDefs.Accept(visitor);
				visitor.Visit(this);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "PedanticChecker bag")]
		internal void LoadSchema(Schemas.VirtualField virtualFieldDef)
		{
			// Item is either a section field or a computed field; each branch is checked
			// separately, and if neither matches, Item keeps its previous value.
			Schemas.SectionField sectionFieldDef = virtualFieldDef.Item as Schemas.SectionField;
			if (sectionFieldDef != null)
			{
				SectionFieldRef sectionFieldRef = new SectionFieldRef();
				sectionFieldRef.LoadSchema(sectionFieldDef);
				this.Item = sectionFieldRef;
			}

			Schemas.ComputedField computedFieldDef = virtualFieldDef.Item as Schemas.ComputedField;
			if (computedFieldDef != null)
			{
				ComputedField computedField = new ComputedField();
				computedField.LoadSchema(computedFieldDef);
				this.Item = computedField;
			}

			// A missing JoinDefs element leaves the collection as it was; loaded joins are
			// appended, not replacing existing ones.
			if (virtualFieldDef.JoinDefs != null)
			{
				foreach (Schemas.JoinDef joinDefDef in virtualFieldDef.JoinDefs)
				{
					JoinDef joinDef = new JoinDef();
					joinDef.LoadSchema(joinDefDef);
					this.joinDefs.Add(joinDef);
				}
			}
			// An empty or missing id leaves SectionTypeId unchanged; a malformed non-empty string
			// makes the Guid constructor throw FormatException.
			if (!String.IsNullOrEmpty(virtualFieldDef.SectionTypeID))
			{
				this.SectionTypeId = new Guid(virtualFieldDef.SectionTypeID);
			}
			this.Type = SchemaHelper.ConvertTypeInfo(virtualFieldDef.Type);
			this.Version = virtualFieldDef.Version;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "PedanticChecker bag")]
		internal Schemas.VirtualField SaveSchema()
		{
			Schemas.VirtualField schema = new Schemas.VirtualField();
			// An Item of any other type writes no schema item, so it does not survive a save and
			// load round trip.
			SectionFieldRef objSectionFieldRef = this.Item as SectionFieldRef;
			if (objSectionFieldRef != null)
			{
				schema.Item = objSectionFieldRef.SaveSchema();
			}

			ComputedField objComputedField = this.Item as ComputedField;
			if (objComputedField != null)
			{
				schema.Item = objComputedField.SaveSchema();
			}

			// With no joins, JoinDefs stays null and no join elements are written, matching the
			// null check on load.
			if (this.joinDefs.Count > 0)
			{
				schema.JoinDefs = new Schemas.JoinDef[this.joinDefs.Count];
				for (Int32 i = 0; i < this.joinDefs.Count; i++)
				{
					schema.JoinDefs[i] = this.joinDefs[i].SaveSchema();
				}
			}
			schema.SectionTypeID = SchemaHelper.GetGuid(this.SectionTypeId);
			schema.Type = SchemaHelper.ConvertTypeInfo(this.Type);
			schema.Version = this.Version;
			return schema;
		}

		private static readonly System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.VirtualField));
	}
}
