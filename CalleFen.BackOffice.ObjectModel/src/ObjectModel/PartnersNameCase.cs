/*
 * Stores a last, first and middle name under a PartnersNameCaseNameCase value, so an employee's
 * NameCases collection can keep one set of name parts per such value. Each part is a plain string
 * in the ObjectBase store.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersNameCase : ObjectBase
	{
		public static ObjectProperty NameCaseProperty;
		public static ObjectProperty FirstNameProperty;
		public static ObjectProperty MiddleNameProperty;
		public static ObjectProperty LastNameProperty;

		static PartnersNameCase()
		{
			NameCaseProperty = ObjectProperty.Register("NameCase", typeof(PartnersNameCaseNameCase), typeof(PartnersNameCase));
			FirstNameProperty = ObjectProperty.Register("FirstName", typeof(string), typeof(PartnersNameCase));
			MiddleNameProperty = ObjectProperty.Register("MiddleName", typeof(string), typeof(PartnersNameCase));
			LastNameProperty = ObjectProperty.Register("LastName", typeof(string), typeof(PartnersNameCase));
		}

		/// <summary>
		/// Public, unlike every other parameterless constructor in these classes, so code outside
		/// this assembly can create one directly.
		/// </summary>
		public PartnersNameCase()
		{
		}

		internal PartnersNameCase(ObjectInitializationData data) : base(data)
		{
		}

		public PartnersNameCaseNameCase NameCase
		{
			get
			{
				return (PartnersNameCaseNameCase)this.GetValue(NameCaseProperty);
			}
			set
			{
				this.SetValue(NameCaseProperty, value);
			}
		}

		/// <summary>
		/// Nothing links these parts to the employee's FirstName, MiddleName or LastName, so each
		/// must be set on its own.
		/// </summary>
		public string FirstName
		{
			get
			{
				return (string)this.GetValue(FirstNameProperty);
			}
			set
			{
				this.SetValue(FirstNameProperty, value);
			}
		}

		public string MiddleName
		{
			get
			{
				return (string)this.GetValue(MiddleNameProperty);
			}
			set
			{
				this.SetValue(MiddleNameProperty, value);
			}
		}

		public string LastName
		{
			get
			{
				return (string)this.GetValue(LastNameProperty);
			}
			set
			{
				this.SetValue(LastNameProperty, value);
			}
		}
	}
}
