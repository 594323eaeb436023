using System.Collections.ObjectModel;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Represents a collection of PropertySheetPage controls hosted by a PropertySheetDialog.
	/// </summary>
	public sealed class PropertySheetPageCollection : Collection<PropertySheetPage>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PropertySheetPageCollection class.
		/// </summary>
		public PropertySheetPageCollection()
		{
		}

		#endregion
	}
}
