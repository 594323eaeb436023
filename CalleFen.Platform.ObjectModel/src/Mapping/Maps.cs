using System;

namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Links one object property to one named storage field.
	/// </summary>
	public class FieldMap
	{
		/// <summary>The constructor</summary>
		/// <param name="objectProperty">Objet property to be mapped</param>
		/// <param name="fieldName">Field name</param>
		public FieldMap(ObjectProperty objectProperty, string fieldName)
		{
			FieldName = fieldName;
			this.ObjectProperty = objectProperty;
		}
		/// <summary>Field name</summary>
		public string FieldName { get; private set; }
		/// <summary>Objet property that mapped</summary>
		public ObjectProperty ObjectProperty { get; private set; }
	}

	/// <summary>
	/// Links a single-child property to the storage section that holds that child.
	/// </summary>
	public class HasOneMap
	{
		/// <summary>The constructor</summary>
		/// <param name="objectProperty">Object property to be mapped</param>
		/// <param name="sectionId">Section identifier</param>
		public HasOneMap(ObjectProperty objectProperty, Guid sectionId)
		{
			this.SectionId = sectionId;
			this.ObjectProperty = objectProperty;
		}
		/// <summary>Section identifier</summary>
		public Guid SectionId { get; private set; }
		/// <summary>Object property that mapped</summary>
		public ObjectProperty ObjectProperty { get; private set; }
	}
}
