/*
 * Persistent object holding the Name of a states operation for one locale ID. Both properties are
 * registered in the static constructor and stored through the base class's GetValue/SetValue.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class StatesOperationDescription : ObjectBase
    {
      public static ObjectProperty LocaleIDProperty;
      public static ObjectProperty NameProperty;

      static StatesOperationDescription()
      {
        LocaleIDProperty = ObjectProperty.Register("LocaleID", typeof(int), typeof(StatesOperationDescription));
        NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StatesOperationDescription));
      }
      internal StatesOperationDescription()
      {
      }
      internal StatesOperationDescription(ObjectInitializationData data)
        : base(data)
      {
      }
      /// <summary>
      /// Pairs Name with a locale; this class does not check that the ID is valid.
      /// </summary>
      public int LocaleID
      {
        get
        {
          return (int)GetValue(LocaleIDProperty);
        }
        set
        {
          SetValue(LocaleIDProperty, value);
        }
      }
      public string Name
      {
        get
        {
          return (string)GetValue(NameProperty);
        }
        set
        {
          SetValue(NameProperty, value);
        }
      }
    }
}
