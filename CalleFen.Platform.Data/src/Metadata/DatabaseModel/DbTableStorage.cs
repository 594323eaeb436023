#pragma warning disable 0419

using System.Diagnostics.CodeAnalysis;
using System.Xml;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Базовый тип для описателей размещения таблицы на дисках.
    /// </summary>
    public abstract class DbTableStorage : DbObject
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DbTableStorage"/> class.
        /// </summary>
        protected DbTableStorage()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Создает описатель размещения таблицы по его описанию из схемы
        /// (файловая группа или схема секционирования).
        /// </summary>
        /// <param name="storageInfo">Описание размещения таблицы из схемы.</param>
		internal static DbTableStorage Create(object storageInfo)
		{
            // Only file group and partition scheme descriptions are supported; any other type
            // throws.
            if (storageInfo == null)
			{
                throw Error.ArgumentNull("storageInfo");
			}

            CalleFen.Platform.Xml.Schemas.DbTableFileGroup fileGroupInfo = storageInfo as CalleFen.Platform.Xml.Schemas.DbTableFileGroup;
            if (fileGroupInfo != null)
            {
                return new DbTableFileGroup(fileGroupInfo);
            }
            else
            {
                CalleFen.Platform.Xml.Schemas.DbTablePartitionScheme schemeInfo = storageInfo as CalleFen.Platform.Xml.Schemas.DbTablePartitionScheme;
                if (schemeInfo != null)
                {
                    return new DbTablePartitionScheme(schemeInfo);
                }
                else
                {
                    throw MetdataError.InvalidTableStorageType("storageInfo", storageInfo.GetType());
                }
            }
		}

        #endregion
    }
}
