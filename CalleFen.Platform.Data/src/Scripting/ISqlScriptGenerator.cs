/*
 * Declares the SQL script generator contract, which writes database, schema, per-card, job and
 * full-text scripts to a TextWriter. Alongside it sit the enums for section table kinds and SQL
 * Server data types.
 */
using System.IO;
using CalleFen.Platform.Data.Metadata.CardModel;
using Card = CalleFen.Platform.Data.Metadata.CardModel.Card;

namespace CalleFen.Platform.Data.Scripting
{
    public enum ScriptMode
    {
        Create,
        Delete
    }

    public interface ISqlScriptGenerator
    {
        void GenerateDatabaseScript(TextWriter writer, bool includeLibrarySchemas);

        void GenerateSchemaScript(TextWriter writer, string schemaName);

        void GenerateCardScript(TextWriter writer, string schemaName, Card card);

        void GenerateJobs(TextWriter writer);

        /// <summary>
        /// The three full-text overloads take no scope, a library or a section, and ScriptMode
        /// selects a create or a delete script.
        /// </summary>
        void GenerateFullTextScript(TextWriter writer, ScriptMode mode);

        void GenerateFullTextScript(TextWriter writer, ScriptMode mode, CardLibrary library);

        void GenerateFullTextScript(TextWriter writer, ScriptMode mode, CardSection section);
    }

    [System.Flags]
    public enum SectionTableType
    {
        /// <summary>
        /// Main is 0, so it is what remains when no other flag is set, and a HasFlag(Main) test is
        /// true for every value. UserDependent | Archive gives 3.
        /// </summary>
        Main = 0x00,
        UserDependent = 0x01,
        Archive = 0x02,
    }

    internal enum MsSqlDataType
    {
        Bit,
        TinyInt,
        SmallInt,
        Int,
        BigInt,
        Real,
        Float,
        Money,
        SmallMoney,
        Decimal,
        Numeric,
        Date,
        Time,
        Timestamp,
        SmallDateTime,
        DateTime,
        DateTime2,
        DateTimeOffset,
        Char,
        VarChar,
        Text,
        NChar,
        NVarChar,
        NText,
        Binary,
        VarBinary,
        Image,
        UniqueIdentifier,
        SqlVariant,
        Xml,
        HierarchyId,
        Cursor,
        Table,
        SysName
    }

    [System.Flags]
    internal enum MsSqlDataTypeFlags
    {
        None = 0,
        LengthSupported = 0x01,
    }
}
