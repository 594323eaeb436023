/*
 * Exposes the script collection and creates or removes scripts bound to a card kind with code and
 * a language.
 */
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with scripts.</summary>
	public interface IScriptingService
	{
		Scripting Scripts { get; }

		ScriptingScript CreateScript(KindsCardKind cardKind, string code, ScriptingLanguage language);

		void RemoveScript(ScriptingScript script);
	}
}
