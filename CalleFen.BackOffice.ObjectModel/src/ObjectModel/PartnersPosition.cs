/*
 * Models a position with a name, comments, an alternative name and five further strings keyed
 * Genitive, Dative, Accusative, Instrumental and Prepositional, all in the ObjectBase property
 * store. PartnersEmployee reads Name for PositionName and AlternativeName for ShortPositionName.
 * The other strings are only stored and returned here.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersPosition : ObjectBase
	{
		public static ObjectProperty NameProperty;
		public static ObjectProperty CommentsProperty;
		public static ObjectProperty GenitiveProperty;
		public static ObjectProperty DativeProperty;
		public static ObjectProperty AccusativeProperty;
		public static ObjectProperty InstrumentalProperty;
		public static ObjectProperty PrepositionalProperty;
		public static ObjectProperty AlternativeNameProperty;

		/// <summary>
		/// Registers all eight keys once, before any getter can pass them to GetValue.
		/// </summary>
		static PartnersPosition()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(PartnersPosition));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(PartnersPosition));
			GenitiveProperty = ObjectProperty.Register("Genitive", typeof(string), typeof(PartnersPosition));
			DativeProperty = ObjectProperty.Register("Dative", typeof(string), typeof(PartnersPosition));
			AccusativeProperty = ObjectProperty.Register("Accusative", typeof(string), typeof(PartnersPosition));
			InstrumentalProperty = ObjectProperty.Register("Instrumental", typeof(string), typeof(PartnersPosition));
			PrepositionalProperty = ObjectProperty.Register("Prepositional", typeof(string), typeof(PartnersPosition));
			AlternativeNameProperty = ObjectProperty.Register("AlternativeName", typeof(string), typeof(PartnersPosition));
		}

		/// <summary>
		/// создает новый объект в коллекции
		/// </summary>
		internal PartnersPosition()
		{
		}

		internal PartnersPosition(ObjectInitializationData data) : base(data)
		{
		}

		#region Properties

		/// <summary>
		/// Source of PartnersEmployee.PositionName whenever an employee has this position assigned.
		/// </summary>
		public string Name
		{
			get
			{
				return (string)this.GetValue(NameProperty);
			}
			set
			{
				this.SetValue(NameProperty, value);
			}
		}

		public string Comments
		{
			get
			{
				return (string)this.GetValue(CommentsProperty);
			}
			set
			{
				this.SetValue(CommentsProperty, value);
			}
		}

		/// <summary>
		/// Nothing derives this string or the four case strings after it from Name. Each is set
		/// independently through its own key.
		/// </summary>
		public string Genitive
		{
			get
			{
				return (string)this.GetValue(GenitiveProperty);
			}
			set
			{
				this.SetValue(GenitiveProperty, value);
			}
		}

		public string Dative
		{
			get
			{
				return (string)this.GetValue(DativeProperty);
			}
			set
			{
				this.SetValue(DativeProperty, value);
			}
		}

		public string Accusative
		{
			get
			{
				return (string)this.GetValue(AccusativeProperty);
			}
			set
			{
				this.SetValue(AccusativeProperty, value);
			}
		}

		public string Instrumental
		{
			get
			{
				return (string)this.GetValue(InstrumentalProperty);
			}
			set
			{
				this.SetValue(InstrumentalProperty, value);
			}
		}

		public string Prepositional
		{
			get
			{
				return (string)this.GetValue(PrepositionalProperty);
			}
			set
			{
				this.SetValue(PrepositionalProperty, value);
			}
		}

		/// <summary>
		/// Returned by PartnersEmployee.ShortPositionName. That property passes along whatever the
		/// store holds here rather than falling back to Name.
		/// </summary>
		public string AlternativeName
		{
			get
			{
				return (string)this.GetValue(AlternativeNameProperty);
			}
			set
			{
				this.SetValue(AlternativeNameProperty, value);
			}
		}

		#endregion
	}
}
