/*
 * Describes one configured field of a grid view: its display order, the field name it shows, a
 * first-letter-only flag and a section Guid. Each value is kept in the ObjectBase property store
 * under an ObjectProperty key registered once in the static constructor. As an IGridViewField, it
 * reports as its owner the PartnersCompany that ObjectHelper finds above it.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersEmplViewField : ObjectBase, IGridViewField
	{
		#region Object properties

		public static ObjectProperty OrderProperty;
		public static ObjectProperty FieldNameProperty;
		public static ObjectProperty FirstLetterOnlyProperty;
		public static ObjectProperty SectionIdProperty;

		#endregion

		/// <summary>
		/// Runs before the first instance or static member use, so all four keys exist before any
		/// getter passes them to GetValue.
		/// </summary>
		static PartnersEmplViewField()
		{
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(PartnersEmplViewField));
			FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(PartnersEmplViewField));
			FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(PartnersEmplViewField));
			SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(PartnersEmplViewField));
		}

		internal PartnersEmplViewField()
		{
		}

		internal PartnersEmplViewField(ObjectInitializationData data) : base(data)
		{
		}

		#region Properties

		public int Order
		{
			get
			{
				return (int)this.GetValue(OrderProperty);
			}
			set
			{
				this.SetValue(OrderProperty, value);
			}
		}

		public string FieldName
		{
			get
			{
				return (string)this.GetValue(FieldNameProperty);
			}
			set
			{
				this.SetValue(FieldNameProperty, value);
			}
		}

		public bool FirstLetterOnly
		{
			get
			{
				return (bool)this.GetValue(FirstLetterOnlyProperty);
			}
			set
			{
				this.SetValue(FirstLetterOnlyProperty, value);
			}
		}

		public Guid SectionId
		{
			get
			{
				return (Guid)this.GetValue(SectionIdProperty);
			}
			set
			{
				this.SetValue(SectionIdProperty, value);
			}
		}

		#endregion

		#region IGridViewField

		/// <summary>
		/// Computed on every read, not stored. The owner is looked up again among the object's
		/// parents each time.
		/// </summary>
		public ObjectBase Owner
		{
			get
			{
				return ObjectHelper.GetParent<PartnersCompany>(this);
			}
		}

		#endregion
	}
}
