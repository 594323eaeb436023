/*
 * Maps a row of the AllGrpViewFields table in the partners dictionary to PartnersAllGrpViewField,
 * with four plain fields. A static map is built once by the static constructor and shared by all
 * instances.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  /// <summary>
  /// Has the same shape and field names as PartnersGrpViewFieldMapper; the two differ only in the
  /// mapped type and the table ID.
  /// </summary>
  public class PartnersAllGrpViewFieldMapper : DictionaryRowMapper<PartnersAllGrpViewField>
  {
    #region Конструкторы

    static PartnersAllGrpViewFieldMapper()
    {
      InitializeObjectMap();
    }

    public PartnersAllGrpViewFieldMapper(ObjectContext context)
      : base(context)
    {
    }
    #endregion

    #region Методы

    #region Protected


    protected override ObjectMap GetObjectMap()
    {
      return map;
    }

    #endregion

    protected override PartnersAllGrpViewField CreateObject(ObjectInitializationData data)
    {
      return new PartnersAllGrpViewField(data);
    }


    private static void InitializeObjectMap()
    {
      map = new ObjectMap();
      map.ParentObjectId = RefPartners.ID;
      map.ObjectTypeId = RefPartners.AllGrpViewFields.ID;

      map.Field(PartnersAllGrpViewField.OrderProperty, "Order");
      map.Field(PartnersAllGrpViewField.FieldNameProperty, "FieldName");
      map.Field(PartnersAllGrpViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
      map.Field(PartnersAllGrpViewField.SectionIdProperty, "SectionId");
    }

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    /// <summary>
    /// Null until the static constructor runs; nothing else assigns it.
    /// </summary>
    private static ObjectMap map;

    #endregion
  }
}
