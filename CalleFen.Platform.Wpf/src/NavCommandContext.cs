/*
 * Carries a folder's control type, its Id and the selected item Ids for a navigation command.
 */
using System;

using CalleFen.Platform.Extensibility;

namespace CalleFen.Platform.Wpf
{
	public class NavCommandContext
	{
		public NavFolderControlType FolderType{ get; set; }
		public Guid FolderId { get; set; }
		public Guid[] Selection { get; set; }
	}
}
