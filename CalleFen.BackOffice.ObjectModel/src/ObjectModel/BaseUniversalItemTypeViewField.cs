/*
 * Describes one field shown in a view of a universal item type, keeping a field path, a linked
 * section id and a sort position through registered ObjectProperty descriptors. Only
 * ShortFieldName is computed; it takes the last segment of the path in FieldName.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search; 

namespace CalleFen.BackOffice.ObjectModel
{
    ///<summary>Представляет поле в представлении</summary> 
    public class BaseUniversalItemTypeViewField: ObjectBase
    {
        internal BaseUniversalItemTypeViewField()
        {
        }

        internal BaseUniversalItemTypeViewField(ObjectInitializationData data)
            : base(data)
        {
        }

        #region Properties

        public static ObjectProperty FieldNameProperty =  ObjectProperty.Register("FieldName", typeof(System.String), typeof(BaseUniversalItemTypeViewField)); 

        /// <summary>
        /// Holds a Guid; for a table-type field it carries the id of the linked table.
        /// </summary>
        public static ObjectProperty SectionFieldProperty =  ObjectProperty.Register("SectionField", typeof(System.Guid), typeof(BaseUniversalItemTypeViewField)); 

        public static readonly ObjectProperty OrderProperty =  ObjectProperty.Register("Order", typeof(System.Int32), typeof(BaseUniversalItemTypeViewField)); 



        /// <summary>
        /// FieldName свойства.
        /// </summary>
        public System.String FieldName
        {
            get
            {
                return ((System.String)(GetValue(BaseUniversalItemTypeViewField.FieldNameProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemTypeViewField.FieldNameProperty, value);
            }
        }

        /// <summary>
        /// ShortFieldName свойства - краткое имя поля.
        /// </summary>
        public System.String ShortFieldName
        {
            get
            {
                // Splits the path on '/'; a null FieldName makes this throw a
                // NullReferenceException.
                string[] path = FieldName.Split('/');
                // The last element is the short name: "A/B/C" gives "C", a name without '/' comes
                // back whole, and a trailing slash as in "A/B/" gives an empty string.
                return path[path.Length - 1];
            }
        }

        /// <summary>
        /// SectionField свойства.
        /// Для поля типа таблица в данном свойстве указывается ID таблицы, с которой связано поле.
        /// </summary>
        public System.Guid SectionField
        {
            get
            {
                return ((System.Guid)(GetValue(BaseUniversalItemTypeViewField.SectionFieldProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemTypeViewField.SectionFieldProperty, value);
            }
        }

        /// <summary>
        /// Order свойства.
        /// </summary>
        public System.Int32 Order
        {
            get
            {
                return ((System.Int32)(GetValue(BaseUniversalItemTypeViewField.OrderProperty)));
                
            }
            set
            {
                SetValue(BaseUniversalItemTypeViewField.OrderProperty, value);
            }
        }
        #endregion

    }
}
