namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Validation;

	/// <summary>
	/// Represents a document number.
	/// </summary>
	public class BaseCardNumber : BaseCardSectionRow
	{
		/// <summary>
		/// NumericPart Property Definition.
		/// </summary>
		/// <seealso cref="NumericPart"/>
		public static ObjectProperty NumericPartProperty
			= ObjectProperty.Register("NumericPart", typeof(Guid), typeof(BaseCardNumber));

		/// <summary>
		/// The <see cref="Number"/> property definition.
		/// </summary>
		public static ObjectProperty NumberProperty
			= ObjectProperty.Register("Number", typeof(string), typeof(BaseCardNumber));

		#region -- Constructors --
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseCardNumber"/> class.
		/// </summary>
		internal BaseCardNumber()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseCardNumber"/> class.
		/// </summary>
		/// <param name="data">Object initialization data.</param>
		internal BaseCardNumber(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region -- Properties --        
		/// <summary>
		/// Gets or sets the numeric part.
		/// </summary>
		/// <value>The numeric part.</value>
		[Display("NumberNumericPart", typeof(Resources))]
		public Guid NumericPart
		{
			get
			{
				// The numeric part is stored as a Guid, not a number.
				return (Guid)GetValue(NumericPartProperty);
			}
			set
			{
				SetValue(NumericPartProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the number representation.
		/// </summary>
		/// <value>The number.</value>
		[Display("Number", typeof(Resources))]
		public string Number
		{
			get
			{
				return (string)GetValue(NumberProperty);
			}
			set
			{
				SetValue(NumberProperty, value);
			}
		}

		#endregion

		#region -- ObjectBase Members --
		/// <summary>
		/// Returns card number as string. <see cref="ObjectBase.ToString()"/>
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </returns>
		/// <filterpriority>1</filterpriority>
		public override string ToString()
		{
			// Falls back to the base text when no number is set, so an unnumbered document still
			// shows something.
			return string.IsNullOrEmpty(Number)
				? base.ToString()
				: Number;
		}
		#endregion
	}
}
