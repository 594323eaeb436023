/*
 * Kinds of constraint a section can carry, from uniqueness scopes to indexes and a primary key.
 * The values run 0 to 8 implicitly.
 */
using System;


namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public enum SectionConstraintType
    {
        UniqueGlobal,
        UniqueCard,
        UniqueSection,
        UniqueTree,
        Index,
        UniqueIndex,
        ClusteredIndex,
        UniqueClusteredIndex,
        PrimaryKey,
    }
}
