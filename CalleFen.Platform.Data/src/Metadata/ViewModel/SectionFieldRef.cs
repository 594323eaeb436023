/*
 * References a field of a view section by its name, the alias of the section it comes from, and
 * its own alias. These three strings are copied unchanged to and from the XML SectionField, nulls
 * included.
 */
namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	public sealed class SectionFieldRef : ViewObject
	{
		public SectionFieldRef()
		{
		}

		public string Name { get; set; }
		
		public string SectionAlias { get; set; }

		public string Alias { get; set; }
		
		public override void Accept(ViewObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		#region Schema

		internal void LoadSchema(Xml.Schemas.SectionField sectionFieldDef)
		{
			Name = sectionFieldDef.Name;
			Alias = sectionFieldDef.Alias;
			SectionAlias = sectionFieldDef.SectionAlias;
		}

		internal Xml.Schemas.SectionField SaveSchema()
		{
			return new Xml.Schemas.SectionField
			{
				Alias = Alias,
				Name = Name,
				SectionAlias = SectionAlias
			};
		}


		#endregion Schema
	}
}
