/*
 * Supplies the small enums and contracts of the database model: parameter direction, sort order,
 * column modifiers, foreign-key actions, typed column data, and the builder that creates a DbModel
 * or updates one from a card library.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    public enum DbParameterDirection
    {
        /// <summary>
        /// Numbering starts at 1, so default(DbParameterDirection) is 0 and matches no member.
        /// </summary>
        In=1,
        Out,
        InOut
    }

    public enum DbSortOrder
    {
        Ascending,
        Descending
    }

    public interface IDbModelBuilder
    {
        DbModel CreateModel();

        void UpdateModel(DbModel model, CardLibrary cardLib);
    }

    public interface IDbTypedData
    {
        DbDataType DataType { get; set; }

        byte Precision { get; set; }

        byte Scale { get; set; }

        int Size { get; set; }

        bool Nullable { get; set; }
    }

    [Flags]
    public enum DbTableColumnModifiers
    {
        None = 0,
        Identity = 1 << 0,
        RowGuid = 1 << 1
    }

    public enum DbTableForeignKeyAction
    {
        NoAction,
        Cascade,
        SetNull,
        SetDefault
    }
}
