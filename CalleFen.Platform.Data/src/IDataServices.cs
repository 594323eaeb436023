/*
 * Declares a factory with two steps. Given metadata, it yields a builder of database models, and
 * given such a DbModel, it yields a SQL script generator. The file also declares enums for the
 * server kind and the SQL Server edition.
 */
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data
{
    public interface IDataServices
    {
        IDbModelBuilder CreateModelBuilder(IMetadataProvider metadata);

        ISqlScriptGenerator CreateScriptGenerator(DbModel model);
    }

    public enum MsSqlEdition
    {
        Personal = 1,
        Standard = 2,
        Enterprise = 3,
        Express = 4,
    }

    public enum SqlServerType
    {
        MsSql = 0,
        MySql = 1,
    }
}
