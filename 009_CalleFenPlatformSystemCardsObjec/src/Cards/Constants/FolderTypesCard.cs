using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Id of the dictionary of extended folder types. It is given nowhere else; this fixed value is
	/// used everywhere the same.
	/// </summary>
	public static class FolderTypesCard
	{
		public static readonly Guid ID = new Guid("CC8F5542-89C9-41C1-8D54-41BDFB1CAF81");
	}
}
