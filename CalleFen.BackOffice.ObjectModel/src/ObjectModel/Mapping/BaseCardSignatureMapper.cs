/*
 * Describes how BaseCardSignature rows of the card signatures section are read and written. A
 * static ObjectMap is built once by the static constructor and binds five reference properties,
 * four plain fields and one nested parts collection to their stored names. Every mapper instance
 * returns that same map, whatever its ObjectContext. CreateObject only wraps the initialization
 * data in a new BaseCardSignature.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
  ///<summary>
  /// Маппер для BaseCardSignature
  ///</summary>
  public class BaseCardSignatureMapper : BaseCardSectionRowMapper<BaseCardSignature>
  {
    #region Конструкторы
    static BaseCardSignatureMapper()
    {
      InitializeObjectMap();
    }

    public BaseCardSignatureMapper(ObjectContext context)
      : base(context)
    {
    }

    #endregion

    #region Поля
    /// <summary>
    /// Shared by all instances. It is null until the static constructor runs InitializeObjectMap,
    /// and the runtime does that before any instance or static member is used.
    /// </summary>
    private static ObjectMap map;
    #endregion

    #region Свойства
    protected override ObjectMap GetObjectMap()
    {
      return map;
    }
    #endregion

    #region Методы
    protected override BaseCardSignature CreateObject(
        ObjectInitializationData data)
    {
      return new BaseCardSignature(data);
    }

    private static void InitializeObjectMap()
    {
      map = new ObjectMap();

      map.ObjectTypeId = CardSignatureList.Signatures.ID;

      // MapDescriptors
      map.Reference(BaseCardSignature.SignerProperty, "Signer");
      map.Reference(BaseCardSignature.StateProperty, "State");
      map.Reference(BaseCardSignature.OperationProperty, "Operation");
      map.Reference(BaseCardSignature.LabelProperty, "Label");
      map.Reference(BaseCardSignature.SignedFromProperty, "SignedFrom");
      map.Field(BaseCardSignature.TimeStampProperty, "TimeStamp");
      map.Field(BaseCardSignature.SignatureTypeProperty, "SignatureType");
      map.Field(BaseCardSignature.CertificateProperty, "Certificate");
      map.Field(BaseCardSignature.SignedFromConfirmationProperty, "SignedFromConfirmation");
      map.Collection(BaseCardSignature.PartsProperty, CardSignatureList.SignatureParts.ID);
    }
    #endregion
  }
}
