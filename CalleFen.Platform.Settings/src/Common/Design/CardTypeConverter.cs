using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Common.Design
{
	/// <summary>
	/// Shows a card type id or a card kind id as its name in the property grid.
	/// </summary>
	internal sealed class CardTypeConverter: TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (typeof(String).IsAssignableFrom(destinationType))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			// The context must supply a UserSession, and value must be a boxed Guid, or the casts
			// throw.
			var userSession = (UserSession)context.GetService(typeof(UserSession));
			var id = (Guid)value;
			if (!id.Equals(Guid.Empty) &&
				typeof(String).IsAssignableFrom(destinationType))
			{
				// Card types are checked first, so an id found among card types is never looked up
				// as a kind.
				if (userSession.CardManager.CardTypes.Contains(id))
				{
					return userSession.CardManager.CardTypes[id].Name;
				}
				// If the id is not a card type, it is looked up in the card kinds section of the
				// kinds directory.
				var kindsSection = userSession.CardManager.GetDictionaryData(Constants.RefKinds.CardId).Sections[Constants.RefKinds.CardKinds.SectionId];
				if (kindsSection.RowExists(id))
				{
					return kindsSection.GetRow(id)["Name"];
				}
			}
			// An empty id, a non-string target, or an id found in neither place shows as an empty
			// string.
			return String.Empty;
		}
	}
}
