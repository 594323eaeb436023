/*
 * Describes one join in a view: the joined table or section, the source alias and field, the
 * destination and primary key fields with their types, the join type, and optional condition group
 * and tree info. LoadSchema and SaveSchema map these to and from the XML schema JoinDef. Accept
 * walks the nested condition group and tree info before visiting the join itself.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	public sealed class JoinDef : ViewObject
	{
		public JoinDef()
		{
			// The destination type starts as UniqueId, and LoadSchema keeps it when the XML does
			// not specify one.
			DestFieldType = DataType.UniqueId;
		}

		public DataConditionGroup ConditionGroup { get; set; }

		public TreeInfo TreeInfo { get; set; }

		public string Name { get; set; }

		public System.Guid SectionId { get; set; }
		
		public string TableName { get; set; }

		public string SourceName { get; set; }
		
		public string SourceField { get; set; }

		public string DestField { get; set; }

		public DataType DestFieldType { get; set; }

		public string PrimaryKeyField { get; set; }

		public DataType PrimaryKeyFieldType { get; set; }

		public JoinDefType Type { get; set; }

		public override void Accept(ViewObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");
			// The children are visited before Visit on the join, so a visitor sees the conditions
			// and tree info first; PreVisit returning false skips all three.
			if (visitor.PreVisit(this))
			{
				if (ConditionGroup != null)
					ConditionGroup.Accept(visitor);

				if (this.TreeInfo != null)
					this.TreeInfo.Accept(visitor);

				visitor.Visit(this);
			}
		}

		#region Schema

		internal void LoadSchema(Xml.Schemas.JoinDef joinDef)
		{
			if (joinDef.ConditionGroup != null)
			{
				ConditionGroup = new DataConditionGroup();
				ConditionGroup.LoadSchema(joinDef.ConditionGroup);
			}

			DestField = joinDef.DestField;

			if (joinDef.DestFieldTypeSpecified)
				DestFieldType = SchemaHelper.ConvertTypeInfo(joinDef.DestFieldType);

			// The XML Alias maps to Name and SourceAlias to SourceName, and SaveSchema writes them
			// back the same way.
			Name = joinDef.Alias;
			PrimaryKeyField = joinDef.PrimaryKeyField;
			// Unlike the destination type, the primary key type is converted without checking a
			// specified flag.
			PrimaryKeyFieldType = SchemaHelper.ConvertTypeInfo(joinDef.PrimaryKeyFieldType);

			// A null or empty SectionID leaves SectionId unchanged, which is Guid.Empty for a new
			// instance; text that is not a GUID makes the Guid constructor throw FormatException.
			if (!string.IsNullOrEmpty(joinDef.SectionID))
				SectionId = new System.Guid(joinDef.SectionID);

			SourceField = joinDef.SourceField;
			SourceName = joinDef.SourceAlias;
			TableName = joinDef.TableName;

			if (joinDef.TreeInfo != null)
			{
				TreeInfo = new TreeInfo();
				TreeInfo.LoadSchema(joinDef.TreeInfo);
			}

			Type = SchemaHelper.ConvertJoinDefType(joinDef.Type);
		}

		internal Xml.Schemas.JoinDef SaveSchema()
		{
			Xml.Schemas.JoinDef joinDef = new Xml.Schemas.JoinDef();
			joinDef.Alias = Name;

			if (ConditionGroup != null)
				joinDef.ConditionGroup = ConditionGroup.SaveSchema();

			joinDef.DestField = DestField;
			// Both type flags are always set on save, so the XML carries explicit types even if
			// the loaded XML omitted them.
			joinDef.DestFieldTypeSpecified = true;
			joinDef.DestFieldType = SchemaHelper.ConvertTypeInfo(DestFieldType);
			joinDef.PrimaryKeyField = PrimaryKeyField;
			joinDef.PrimaryKeyFieldTypeSpecified = true;
			joinDef.PrimaryKeyFieldType = SchemaHelper.ConvertTypeInfo(PrimaryKeyFieldType);
			joinDef.SectionID = SchemaHelper.GetGuid(SectionId);
			joinDef.SourceAlias = SourceName;
			joinDef.SourceField = SourceField;
			joinDef.TableName = TableName;

			if (this.TreeInfo != null)
				joinDef.TreeInfo = this.TreeInfo.SaveSchema();

			joinDef.Type = SchemaHelper.ConvertJoinDefType(Type);
			return joinDef;
		}

		#endregion Schema
	}
}
