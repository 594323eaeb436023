using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Common.Design
{
	/// <summary>
	/// Shows a department id as the display string of its row in the departments section of the
	/// staff directory.
	/// </summary>
	internal sealed class DepartmentTypeConverter: TypeConverter
	{
		/// <summary>
		/// These ids must stay equal to those in DepartmentEditor, so the text shown matches the
		/// row picked there.
		/// </summary>
		private static readonly Guid RefStaffTypeId = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");
		private static readonly Guid RefStaffSectionDepartmentsId = new Guid("7473F07F-11ED-4762-9F1E-7FF10808DDD1");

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
				var departmentSection = userSession.CardManager.GetDictionaryData(RefStaffTypeId).Sections[RefStaffSectionDepartmentsId];
				if (departmentSection.RowExists(id))
				{
					return departmentSection.GetRow(id).DisplayString;
				}
			}
			// Guid.Empty, a non-string target, or an id with no department row all show as an
			// empty string.
			return String.Empty;
		}
	}
}
