using System.IO;
using System.CodeDom.Compiler;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
    partial class UserScriptGenerator
    {
        [GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void view_archive_section(TextWriter writer)
        {
writer.Write("\r\nSELECT * FROM ");
writer.Write(GetSectionArchiveTableName(section));
writer.Write(" WITH(NOLOCK)\r\n\r\n");
        }

    }

}
