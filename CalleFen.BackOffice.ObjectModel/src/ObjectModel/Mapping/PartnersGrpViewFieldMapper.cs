/*
 * Maps a row of the GrpViewFields table in the partners dictionary to PartnersGrpViewField. Order,
 * field name, first-letter-only flag and section ID are mapped as plain fields. The static
 * constructor builds the map once, and all instances return it.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  public class PartnersGrpViewFieldMapper : DictionaryRowMapper<PartnersGrpViewField>
  {
    #region Конструкторы

    static PartnersGrpViewFieldMapper()
    {
      InitializeObjectMap();
    }

    public PartnersGrpViewFieldMapper(ObjectContext context)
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

    protected override PartnersGrpViewField CreateObject(ObjectInitializationData data)
    {
      return new PartnersGrpViewField(data);
    }


    private static void InitializeObjectMap()
    {
      map = new ObjectMap();
      // ParentObjectId names the partners dictionary and ObjectTypeId its GrpViewFields table.
      // Only this table ID differs from PartnersAllGrpViewFieldMapper.
      map.ParentObjectId = RefPartners.ID;
      map.ObjectTypeId = RefPartners.GrpViewFields.ID;

      map.Field(PartnersGrpViewField.OrderProperty, "Order");
      map.Field(PartnersGrpViewField.FieldNameProperty, "FieldName");
      map.Field(PartnersGrpViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
      map.Field(PartnersGrpViewField.SectionIdProperty, "SectionId");
    }

    #endregion

    #region ПОЛЯ ПРИВАТНЫЕ

    private static ObjectMap map;

    #endregion
  }
}
