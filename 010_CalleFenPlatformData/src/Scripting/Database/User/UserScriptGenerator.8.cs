using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
    internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
    {
    }
}
