/*
 * Keeps its own copy of the given search commands and exposes it only through a read-only wrapper.
 */
namespace CalleFen.Platform.StorageServer.Search
{
	using System.Collections.Generic;
	
	internal sealed class SearchImpl
	{
		private List<SearchCommand> m_cmds;

		public SearchImpl(IList<SearchCommand> cmds)
		{
			m_cmds = new List<SearchCommand>(cmds);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<SearchCommand> Commands
		{
			get { return m_cmds.AsReadOnly(); }
		}
	}
}
