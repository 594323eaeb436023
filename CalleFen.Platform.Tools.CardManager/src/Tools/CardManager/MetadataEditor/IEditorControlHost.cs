/*
 * Lets an editor have its host add a node for content; RemoveNode takes no argument.
 */
using System;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
	internal interface IEditorControlHost
	{
		void AddNode(Object content);
		void RemoveNode();
	}
}
