/*
 * Creates and removes scripts in the scripting object that the context holds under a fixed
 * reference ID. When that object is absent, creation returns null and removal does nothing.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	using CalleFen.Platform.ObjectModel;

	internal sealed class ScriptingService : ContextService, IScriptingService
	{
		public Scripting Scripts
		{
			get
			{
				return Context.GetObject<Scripting>(CardLib.CardDefs.RefScripting.ID);
			}
		}

		public ScriptingScript CreateScript(KindsCardKind cardKind, string code, ScriptingLanguage language)
		{
			if (Scripts != null)
			{
				var result = new ScriptingScript() { Language = language };
				var newCode = new ScriptingScriptCode();

				newCode.SetSession(Context.GetService<CalleFen.Platform.ObjectManager.UserSession>());
				newCode.SetContext(Context);
				newCode.Code = code;

				// The new code joins the code collection and is linked from the script. The script
				// is then attached to the card kind and added to the script collection.
				Scripts.ScriptCodes.Add(newCode);
				result.Code = newCode;

				cardKind.Script = result;
				Scripts.Scripts.Add(result);

				return result;
			}
			return null;
		}

		public void RemoveScript(ScriptingScript script)
		{
			if (script == null)
				throw ServiceError.ArgumentNull("script");
			if (Scripts != null)
			{
				if (Scripts.Scripts.Contains(script))
				{
					Scripts.Scripts.Remove(script);
				}
			}
		}
	}
}
