/*
 * Holds an immutable command: its text, its command type and its parameters. The first constructor
 * starts with an empty parameter list, and the second copies the given parameters, or none for
 * null, and fixes the type to Text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Команда для исполнения
	/// </summary>
	internal sealed class SearchCommand
	{
		string m_cmd;

		System.Data.CommandType m_type;

		List<SearchParameter> m_params;

		public SearchCommand(string cmd, System.Data.CommandType type)
		{
			m_cmd = cmd;
			m_type = type;
			m_params = new List<SearchParameter>();
		}

		public SearchCommand(string cmd, IEnumerable<SearchParameter> parameters)
		{
			m_cmd = cmd;
			m_type = CommandType.Text;
			m_params = (parameters != null) ? new List<SearchParameter>(parameters) : new List<SearchParameter>();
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
			// Each call wraps the internal list read-only, so callers can't add or remove
			// parameters.
			get { return m_params.AsReadOnly(); }
		}
	}
}
