/*
 * Builds the ArgumentOutOfRangeException for an unsupported section constraint type. It carries
 * the value and a localized message naming it.
 */
using System;
using System.Globalization;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	internal static class ControlError
	{
		public static Exception InvalidConstraintType(string paramName, SectionConstraintType type)
		{
			return new ArgumentOutOfRangeException(paramName, type,
				string.Format(CultureInfo.CurrentCulture, Resources.Error_InvalidConstraintType, type));
		}
	}
}
