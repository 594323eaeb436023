/*
 * Persistent object describing one element of a partner-employee format. It records which field to
 * take, the element's position, whether only its first letter is used, and text to place before
 * and after it. All five properties are registered in the static constructor and kept in the base
 * class's property store, not in fields.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersEmployeesFormat : ObjectBase
    {
      public static ObjectProperty OrderProperty;
      public static ObjectProperty FieldNameProperty;
      public static ObjectProperty FirstLetterOnlyProperty;
      public static ObjectProperty PrefixProperty;
      public static ObjectProperty SuffixProperty;

      static PartnersEmployeesFormat()
      {
        OrderProperty = ObjectProperty.Register("Order", typeof(Int32), typeof(PartnersEmployeesFormat));
        FieldNameProperty = ObjectProperty.Register("FieldName", typeof(String), typeof(PartnersEmployeesFormat));
        FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(Boolean), typeof(PartnersEmployeesFormat));
        PrefixProperty = ObjectProperty.Register("Prefix", typeof(String), typeof(PartnersEmployeesFormat));
        SuffixProperty = ObjectProperty.Register("Suffix", typeof(String), typeof(PartnersEmployeesFormat));
      }
      internal PartnersEmployeesFormat()
      {
      }
      internal PartnersEmployeesFormat(ObjectInitializationData data)
        : base(data)
      {
      }
      /// <summary>
      /// Only stored here; this class does no sorting by Order.
      /// </summary>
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
      public String FieldName
      {
        get
        {
          return (String)GetValue(FieldNameProperty);
        }
        set
        {
          SetValue(FieldNameProperty, value);
        }
      }
      /// <summary>
      /// Kept as a flag for the code that applies the format; this class does not shorten FieldName
      /// itself.
      /// </summary>
      public Boolean FirstLetterOnly
      {
        get
        {
          return (Boolean)GetValue(FirstLetterOnlyProperty);
        }
        set
        {
          SetValue(FirstLetterOnlyProperty, value);
        }
      }
      /// <summary>
      /// Stored as given; a null stored value comes back as null through the reference-type cast.
      /// </summary>
      public String Prefix
      {
        get
        {
          return (String)GetValue(PrefixProperty);
        }
        set
        {
          SetValue(PrefixProperty, value);
        }
      }
      public String Suffix
      {
        get
        {
          return (String)GetValue(SuffixProperty);
        }
        set
        {
          SetValue(SuffixProperty, value);
        }
      }
    }
}
