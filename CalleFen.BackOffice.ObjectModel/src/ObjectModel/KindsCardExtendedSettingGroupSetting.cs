/*
 * Describes one setting inside a group: its name, a data type code, several value slots and a
 * ClearWhenCopy flag. The value slots are an untyped Value, card and file references as Guids, an
 * image as bytes and a Unitext string. Each slot is a separate registered property, and the CLR
 * accessors cast and forward to GetValue and SetValue.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.Data.Metadata.CardModel;

    [Serializable()]
    public class KindsCardExtendedSettingGroupSetting : ObjectBase
    {
        public static readonly ObjectProperty DataTypeProperty;
        public static readonly ObjectProperty NameProperty;
        public static readonly ObjectProperty ValueProperty;
        public static readonly ObjectProperty CardReferenceProperty;
        public static readonly ObjectProperty FileReferenceProperty;
        public static readonly ObjectProperty ImageProperty;
        public static readonly ObjectProperty UnitextProperty;
        public static readonly ObjectProperty ClearWhenCopyProperty;
        static KindsCardExtendedSettingGroupSetting()
        {
            // DataType is registered as Int32 rather than as the enum, so the store holds a plain
            // number.
            DataTypeProperty = ObjectProperty.Register("DataType", typeof(Int32), typeof(KindsCardExtendedSettingGroupSetting));
            NameProperty = ObjectProperty.Register("Name", typeof(System.String), typeof(KindsCardExtendedSettingGroupSetting));
            ValueProperty = ObjectProperty.Register("Value", typeof(object), typeof(KindsCardExtendedSettingGroupSetting));
            CardReferenceProperty = ObjectProperty.Register("CardReference", typeof(Guid), typeof(KindsCardExtendedSettingGroupSetting));
            FileReferenceProperty = ObjectProperty.Register("FileReference", typeof(Guid), typeof(KindsCardExtendedSettingGroupSetting));
            ImageProperty = ObjectProperty.Register("Image", typeof(Byte[]), typeof(KindsCardExtendedSettingGroupSetting));
            UnitextProperty = ObjectProperty.Register("Unitext", typeof(System.String), typeof(KindsCardExtendedSettingGroupSetting));
            ClearWhenCopyProperty = ObjectProperty.Register("ClearWhenCopy", typeof(System.Boolean), typeof(KindsCardExtendedSettingGroupSetting));
        }
        internal KindsCardExtendedSettingGroupSetting()
			: base()
		{
		}

        internal KindsCardExtendedSettingGroupSetting(ObjectInitializationData data)
			: base(data)
		{
		}

        /// <summary>
        /// Stored as Int32 and cast to KindsCardExtendedSettingDataType, so an unknown number still
        /// yields a value with no check.
        /// </summary>
        public KindsCardExtendedSettingDataType DataType
        {
            // The getter unboxes to Int32 before converting, so a stored value that is not a boxed
            // Int32 throws InvalidCastException, and a null would throw NullReferenceException.
            // The setter stores an Int32, so a value set here reads back as the same member: a
            // member with value 3 is stored as 3 and returns as that member.
            get { return (KindsCardExtendedSettingDataType)(Int32)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, (Int32)value); }
        }

        public string Name
        {
            get { return (System.String)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Hidden from property grids and returned untyped with no cast, so any object can be
        /// stored and callers must cast to the type they expect.
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The Guid properties are cast on read, so the store must hold a boxed Guid for each of
        /// them.
        /// </summary>
        public System.Guid CardReference
        {
            get { return (System.Guid)GetValue(CardReferenceProperty); }
            set { SetValue(CardReferenceProperty, value); }
        }

        public System.Guid FileReference
        {
            get { return (System.Guid)GetValue(FileReferenceProperty); }
            set { SetValue(FileReferenceProperty, value); }
        }

        public Byte[] Image
        {
            get { return (Byte[])GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public string Unitext
        {
            get { return (System.String)GetValue(UnitextProperty); }
            set { SetValue(UnitextProperty, value); }
        }

        /// <summary>
        /// Cast to Boolean on read; like the other value-type properties, it relies on the store
        /// returning a boxed value of that type.
        /// </summary>
        public System.Boolean ClearWhenCopy
        {
            get { return (System.Boolean)GetValue(ClearWhenCopyProperty); }
            set { SetValue(ClearWhenCopyProperty, value); }
        }
    }
}
