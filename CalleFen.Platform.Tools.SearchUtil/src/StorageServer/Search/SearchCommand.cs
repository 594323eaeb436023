/*
 * Holds a command's text, command type and parameters. The second constructor always uses
 * CommandType.Text and copies the given parameters, treating null as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace CalleFen.Platform.StorageServer.Search
{
	internal sealed class SearchCommand
	{
		public SearchCommand(string cmd, CommandType type)
		{
			m_cmd = cmd;
			m_type = type;
			m_params = new List<SearchParameter>();
		}

		public SearchCommand(string cmd, IEnumerable<SearchParameter> parameters)
		{
			m_cmd = cmd;
			m_type = CommandType.Text;
			m_params = parameters == null ? new List<SearchParameter>() : new List<SearchParameter>(parameters);
		}

		public string Text
		{
			get { return m_cmd; }
		}

		public CommandType Type
		{
			get { return m_type; }
		}

		public ReadOnlyCollection<SearchParameter> Parameters
		{
			// Returns a read-only wrapper over the internal list, so callers cannot add or remove
			// parameters.
			get { return m_params.AsReadOnly(); }
		}

		private string m_cmd;
		private CommandType m_type;
		private List<SearchParameter> m_params;
	}
}
