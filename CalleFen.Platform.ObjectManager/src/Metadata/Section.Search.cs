using System.Collections.Generic;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	public sealed partial class Section
	{
		/// <summary>The session whose card types hold the section (a search of its rows is made in it).</summary>
		public UserSession Session
		{
			get { return CardType.Owner.Manager.Session; }
		}

		/// <summary>The names of the section's display fields, as its definition lists them (none when it lists none).</summary>
		public IEnumerable<string> DisplayFields
		{
			get { return Definition.DisplayFields != null ? Definition.DisplayFields.DisplayFields.ToList() : Enumerable.Empty<string>(); }
		}
	}
}
