/*
 * Defines an item type that is stored as an ObjectBase whose values are read and written through
 * ObjectProperty descriptors registered once per type. Each public property casts the result of
 * GetValue for its descriptor or passes the new value to SetValue, so the descriptor fields and
 * the accessors must stay paired by name and type. Item types nest: ItemTypes holds child types,
 * and ParentItemType walks back up through ObjectHelper. Items, ItemTypes and Security expose only
 * getters, so callers change those collections or objects in place instead of assigning new ones.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    public class BaseUniversalItemType: ObjectBase
    {
        internal BaseUniversalItemType()
        {
        }

        internal BaseUniversalItemType(ObjectInitializationData data)
            : base(data)
        {
        }

        #region Properties

        /// <summary>
        /// Each descriptor is registered with a property name, a value type and this class as
        /// owner; the accessors below pass the same field to GetValue and SetValue, so using the
        /// wrong field in an accessor would read or overwrite another property's value.
        /// </summary>
        public static ObjectProperty NameProperty =  ObjectProperty.Register("Name", typeof(System.String), typeof(BaseUniversalItemType)); 

        public static ObjectProperty DescriptionProperty =  ObjectProperty.Register("Description", typeof(System.String), typeof(BaseUniversalItemType)); 

        public static ObjectProperty NotAvailableProperty =  ObjectProperty.Register("NotAvailable", typeof(System.Boolean), typeof(BaseUniversalItemType)); 

        public static ObjectProperty LockedProperty =  ObjectProperty.Register("Locked", typeof(System.Boolean), typeof(BaseUniversalItemType)); 

        /// <summary>
        /// ItemKind and ItemKindSpecified below are stored as two independent values; nothing in
        /// this class sets or checks one when the other changes.
        /// </summary>
        public static ObjectProperty ItemKindProperty =  ObjectProperty.Register("ItemKind", typeof(KindsCardKind), typeof(BaseUniversalItemType)); 

        public static ObjectProperty UseOrderProperty =  ObjectProperty.Register("UseOrder", typeof(System.Boolean), typeof(BaseUniversalItemType)); 

        public static ObjectProperty UserSettingsProperty =  ObjectProperty.Register("UserSettings", typeof(System.String), typeof(BaseUniversalItemType)); 

        public static ObjectProperty ItemKindSpecifiedProperty =  ObjectProperty.Register("ItemKindSpecified", typeof(System.Boolean), typeof(BaseUniversalItemType)); 

        /// <summary>
        /// Items and ItemTypes are declared readonly, unlike most of the other descriptors, so
        /// these two fields cannot be pointed at a different registration after type
        /// initialization.
        /// </summary>
        public static readonly ObjectProperty ItemsProperty =  ObjectProperty.Register("Items", typeof(ObjectCollection<BaseUniversalItem>), typeof(BaseUniversalItemType)); 

        public static readonly ObjectProperty ItemTypesProperty =  ObjectProperty.Register("ItemTypes", typeof(ObjectCollection<BaseUniversalItemType>), typeof(BaseUniversalItemType)); 

        public static ObjectProperty ViewFieldsProperty =  ObjectProperty.Register("ViewFields", typeof(ObjectCollection<BaseUniversalItemTypeViewField>), typeof(BaseUniversalItemType)); 

        /// <summary>
        /// Security uses the longer Register overload: no extra options, and a default value
        /// produced by ObjectBaseSecurity.GetDefaultValue with ObjectAccessControlType.Inherit,
        /// which is what the property holds until another value is stored.
        /// </summary>
        public static ObjectProperty SecurityProperty =  ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(BaseUniversalItemType), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Inherit)); 



        /// <summary>
        /// Name свойства.
        /// </summary>
        public System.String Name
        {
            get
            {
                // The explicit cast means a stored value of a different type fails here with an
                // InvalidCastException rather than being converted.
                return ((System.String)(GetValue(BaseUniversalItemType.NameProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.NameProperty, value);
            }
        }

        /// <summary>
        /// Description свойства.
        /// </summary>
        public System.String Description
        {
            get
            {
                return ((System.String)(GetValue(BaseUniversalItemType.DescriptionProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.DescriptionProperty, value);
            }
        }

        /// <summary>
        /// NotAvailable свойства.
        /// </summary>
        public System.Boolean NotAvailable
        {
            get
            {
                return ((System.Boolean)(GetValue(BaseUniversalItemType.NotAvailableProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.NotAvailableProperty, value);
            }
        }

        /// <summary>
        /// Locked свойства.
        /// </summary>
        public System.Boolean Locked
        {
            get
            {
                return ((System.Boolean)(GetValue(BaseUniversalItemType.LockedProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.LockedProperty, value);
            }
        }

        /// <summary>
        /// ItemKind свойства.
        /// </summary>
        public KindsCardKind ItemKind
        {
            get
            {
                return ((KindsCardKind)(GetValue(BaseUniversalItemType.ItemKindProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.ItemKindProperty, value);
            }
        }

        /// <summary>
        /// UseOrder свойства.
        /// </summary>
        public System.Boolean UseOrder
        {
            get
            {
                return ((System.Boolean)(GetValue(BaseUniversalItemType.UseOrderProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.UseOrderProperty, value);
            }
        }

        /// <summary>
        /// UserSettings свойства.
        /// </summary>
        public System.String UserSettings
        {
            get
            {
                return ((System.String)(GetValue(BaseUniversalItemType.UserSettingsProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.UserSettingsProperty, value);
            }
        }

        /// <summary>
        /// ItemKindSpecified свойства.
        /// </summary>
        public System.Boolean ItemKindSpecified
        {
            get
            {
                return ((System.Boolean)(GetValue(BaseUniversalItemType.ItemKindSpecifiedProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemType.ItemKindSpecifiedProperty, value);
            }
        }


        /// <summary>
        /// Items свойства.
        /// </summary>
        public ObjectCollection<BaseUniversalItem> Items
        {
            // There is no setter, so items are added or removed through the collection this getter
            // returns.
            get
            {
                return ((ObjectCollection<BaseUniversalItem>)(GetValue(BaseUniversalItemType.ItemsProperty)));
                
            }
        }

        /// <summary>
        /// ItemTypes свойства.
        /// </summary>
        public ObjectCollection<BaseUniversalItemType> ItemTypes
        {
            // Child item types are held in a collection of this same class, which is how nested
            // levels of types are built.
            get
            {
                return ((ObjectCollection<BaseUniversalItemType>)(GetValue(BaseUniversalItemType.ItemTypesProperty)));
                
            }
        }

        /// <summary>
        /// ViewFields свойства.
        /// </summary>
        public ObjectCollection<BaseUniversalItemTypeViewField> ViewFields
        {
            get
            {
                return ((ObjectCollection<BaseUniversalItemTypeViewField>)(GetValue(BaseUniversalItemType.ViewFieldsProperty)));
                
            }
            // Unlike Items and ItemTypes, ViewFields can be replaced as a whole collection, not
            // only edited in place.
            set
            {
                SetValue(BaseUniversalItemType.ViewFieldsProperty, value);
            }
        }

        /// <summary>
        /// ParentItemType свойства.
        /// </summary>
        public BaseUniversalItemType ParentItemType
        {
            get
            {
                // The parent is not a registered property; it is found on each call through
                // ObjectHelper.GetParent for the enclosing BaseUniversalItemType.
                return ObjectHelper.GetParent<BaseUniversalItemType>(this);
            }
        }

        /// <summary>
        /// Secirity свойства.
        /// </summary>
        public ObjectBaseSecurity Security
        {
            get
            {
                // Read-only: the security object is changed through its own members, and unless
                // something else was stored it is the default set in the descriptor registration.
                return ((ObjectBaseSecurity)(GetValue(BaseUniversalItemType.SecurityProperty)));
            }
        }
        #endregion
    }
}
