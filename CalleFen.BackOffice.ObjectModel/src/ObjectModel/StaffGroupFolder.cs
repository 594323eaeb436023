/*
 * Persistent object linking a staff group to a folder by the folder's Guid, with a ShowInTab flag.
 * Both properties are registered in the static constructor and kept in the base class's property
 * store through GetValue/SetValue.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class StaffGroupFolder : ObjectBase
    {
      public static ObjectProperty FolderIdProperty;
      public static ObjectProperty ShowInTabProperty;

      static StaffGroupFolder()
      {
        FolderIdProperty = ObjectProperty.Register("FolderId", typeof(Guid), typeof(StaffGroupFolder));
        ShowInTabProperty = ObjectProperty.Register("ShowInTab", typeof(Boolean), typeof(StaffGroupFolder));
      }
      internal StaffGroupFolder()
      {
      }
      /// <summary>
      /// Builds an instance from stored data; the parameterless internal constructor makes a new,
      /// empty one.
      /// </summary>
      internal StaffGroupFolder(ObjectInitializationData data)
        : base(data)
      {
      }
      public Guid FolderId
      {
        get
        {
          return (Guid)GetValue(FolderIdProperty);
        }
        set
        {
          SetValue(FolderIdProperty, value);
        }
      }
      public Boolean ShowInTab
      {
        get
        {
          return (Boolean)GetValue(ShowInTabProperty);
        }
        set
        {
          SetValue(ShowInTabProperty, value);
        }
      }
    }
}
