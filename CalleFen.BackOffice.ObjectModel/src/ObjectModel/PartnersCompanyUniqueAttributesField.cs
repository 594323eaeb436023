/*
 * Persistent object for one entry in a uniqueness rule's field list: the Guid of a field and its
 * Order number. Both properties are registered in the static constructor and read or written
 * through the base class's GetValue/SetValue.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersCompanyUniqueAttributesField : ObjectBase
    {
      public static ObjectProperty FieldIdProperty;
      public static ObjectProperty OrderProperty;

      static PartnersCompanyUniqueAttributesField()
      {
        FieldIdProperty = ObjectProperty.Register("FieldId", typeof(Guid), typeof(PartnersCompanyUniqueAttributesField));
        OrderProperty = ObjectProperty.Register("Order", typeof(Int32), typeof(PartnersCompanyUniqueAttributesField));
      }
      internal PartnersCompanyUniqueAttributesField()
      {
      }
      /// <summary>
      /// Used to rebuild an entry from stored data; the parameterless internal constructor makes a
      /// new, empty one.
      /// </summary>
      internal PartnersCompanyUniqueAttributesField(ObjectInitializationData data)
        : base(data)
      {
      }
      public Guid FieldId
      {
        get
        {
          return (Guid)GetValue(FieldIdProperty);
        }
        set
        {
          SetValue(FieldIdProperty, value);
        }
      }
      public Int32 Order
      {
        get
        {
          return (Int32)GetValue(OrderProperty);
        }
        set
        {
          SetValue(OrderProperty, value);
        }
      }
    }
}
