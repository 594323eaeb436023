using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the components card (component libraries) and its sections. They are given nowhere
	/// else; these fixed values are used everywhere the same.
	/// </summary>
	public static class ComponentsCard
	{
		public static readonly Guid ID = new Guid("EAF0EA3C-4EAC-4183-A681-C1ACA821B313");

		/// <summary>The file groups.</summary>
		public static class FileGroups
		{
			public static readonly Guid ID = new Guid("A8F0100C-7297-43F7-B9BA-52A9A2E24CEF");
		}

		/// <summary>The files of a group.</summary>
		public static class Files
		{
			public static readonly Guid ID = new Guid("7D49AF21-7025-4CFE-AEBF-B2CB15E1C6C5");
		}
	}
}
