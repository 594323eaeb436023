using System.IO;
using System.CodeDom.Compiler;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
    partial class UserScriptGenerator
    {
        [GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void view_archivable_section(TextWriter writer)
        {
writer.Write("\r\nSELECT\r\n    RowID\r\n   ,InstanceID\r\n   ,ParentRowID\r\n   ,ParentTreeRowID\r\n   ,SysRowTimestamp");
 if (IsSecureSection(section)) { 
writer.Write("\r\n   ,SDID");
 } 
 foreach (SectionField item in section.Fields) { 
 field = item;
 if (!IsFieldFlagSet(field, "UserDependent")) { 
writer.Write("\r\n   ,[");
writer.Write(field.Name);
writer.Write("]");
 } 
 } 
 foreach (SectionConstraint item in section.Constraints) { 
 constraint = item;
 if (IsUniqueConstraint(constraint)) { 
writer.Write("\r\n   ,[");
writer.Write(GetConstraintUIDField(constraint));
writer.Write("]");
 } 
 } 
writer.Write("\r\nFROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" WITH(NOLOCK)\r\nUNION ALL\r\nSELECT\r\n    RowID\r\n   ,InstanceID\r\n   ,ParentRowID\r\n   ,ParentTreeRowID\r\n   ,SysRowTimestamp");
 if (IsSecureSection(section)) { 
writer.Write("\r\n   ,SDID");
 } 
 foreach (SectionField item in section.Fields) { 
 field = item;
 if (!IsFieldFlagSet(field, "UserDependent")) { 
writer.Write("\r\n   ,[");
writer.Write(field.Name);
writer.Write("]");
 } 
 } 
 foreach (SectionConstraint item in section.Constraints) { 
 constraint = item;
 if (IsUniqueConstraint(constraint)) { 
writer.Write("\r\n   ,[");
writer.Write(GetConstraintUIDField(constraint));
writer.Write("]");
 } 
 } 
writer.Write("\r\nFROM ");
writer.Write(GetSectionArchiveTableName(section));
writer.Write(" WITH(NOLOCK)\r\n\r\n");
        }

    }

}
