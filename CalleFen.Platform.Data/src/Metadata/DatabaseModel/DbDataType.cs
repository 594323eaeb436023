/*
 * Names the column data types used by the database model. Values are implicit from Bit = 0, so
 * inserting a member shifts every later number.
 */
using System.Diagnostics.CodeAnalysis;


namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    public enum DbDataType
    {
        Bit,
        Byte,
        Short,
        Int,
        Long,
        Single,
        Double,
        Decimal,
        DateTime,
        Date,
        Time,
        Timestamp,
        String,
        FixedString,
        AnsiString,
        FixedAnsiString,
        Text,
        AnsiText,
        Binary,
        Guid,
        SysName,
        Variant,
    }
}
