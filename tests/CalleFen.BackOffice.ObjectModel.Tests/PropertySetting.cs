using System;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel.Services.Entities;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>A property of the document's file that goes with a field of the card (the kind's settings hold them).</summary>
	internal sealed class PropertySetting : IDocumentPropertySetting
	{
		public PropertySetting(string name, DocumentPropertyDirection direction, Guid section, string field)
		{
			PropertyName = name;
			Direction = direction;
			Sections = new Stack<Guid>(new[] { section });
			FieldAlias = field;
		}

		public string PropertyName { get; set; }
		public DocumentPropertyDirection Direction { get; set; }
		public bool Collection { get; set; }
		public Stack<Guid> Sections { get; private set; }
		public string SectionName { get; set; }
		public string FieldAlias { get; set; }
		public string FieldName { get; set; }
	}
}
