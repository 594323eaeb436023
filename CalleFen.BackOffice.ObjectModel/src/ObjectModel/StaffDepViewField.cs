using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;

using CalleFen.BackOffice.Xml.Schemas;

namespace CalleFen.BackOffice.ObjectModel  {
    /// <summary>
    /// Функциональный класс, соответствующий объекту OwaStaffDepViewField.
    /// Представляет поле представления в отделе/виде
    /// </summary>
    public class StaffDepViewField : ObjectBase, IGridViewField {

        /// <summary>
        /// Порядок отображения поля
        /// </summary>
        public static ObjectProperty OrderProperty;
        /// <summary>
        /// Имя поля
        /// </summary>
        public static ObjectProperty FieldNameProperty;
        /// <summary>
        /// При расчете группы учитывать только первую букву
        /// </summary>
        public static ObjectProperty FirstLetterOnlyProperty;
        /// <summary>
        /// Идентификатор видов
        /// </summary>
        public static ObjectProperty SectionIdProperty;
        
        /// <summary>
        /// Статический конструктор
        /// </summary>
        static StaffDepViewField() {
            // The names and types registered here must match the casts in the property getters
            // below. An Int32 registered for Order cannot be read back under a different numeric
            // type.
            OrderProperty = ObjectProperty.Register("Order", typeof(System.Int32), typeof(StaffDepViewField));
            FieldNameProperty = ObjectProperty.Register("FieldName", typeof(System.String), typeof(StaffDepViewField));
            FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(System.Boolean), typeof(StaffDepViewField));
            // Registered as Guid, a value type. The SectionId getter unboxes it, so the stored
            // value must not be null.
            SectionIdProperty = ObjectProperty.Register("SectionId", typeof(System.Guid), typeof(StaffDepViewField));
        }

        /// <summary>
        /// Internal, so instances are created only inside this assembly, for example by the object
        /// manager.
        /// </summary>
        internal StaffDepViewField() {
        }

        /// <summary>
        /// Passes initialization data to ObjectBase, which is used when the object is loaded with
        /// existing values.
        /// </summary>
        internal StaffDepViewField(ObjectInitializationData data)
            : base(data) {
        }

        /// <summary>
        /// Порядок отображения поля
        /// </summary>
        public System.Int32 Order {
            get {
                return (System.Int32)GetValue(OrderProperty);
            }
            set {
                SetValue(OrderProperty, value);
            }
        }
        
        /// <summary>
        /// Имя поля
        /// </summary>
        public System.String FieldName {
            get {
                return (System.String)GetValue(FieldNameProperty);
            }
            set {
                SetValue(FieldNameProperty, value);
            }
        }
        
        /// <summary>
        /// При расчете группы учитывать только первую букву
        /// </summary>
        public System.Boolean FirstLetterOnly {
            get {
                // Unboxing cast to bool, which relies on the value registered as Boolean never
                // being null.
                return (System.Boolean)GetValue(FirstLetterOnlyProperty);
            }
            set {
                SetValue(FirstLetterOnlyProperty, value);
            }
        }
        
        /// <summary>
        /// Идентификатор видов
        /// </summary>
        public System.Guid SectionId {
            get {
                return (System.Guid)GetValue(SectionIdProperty);
            }
            set {
                SetValue(SectionIdProperty, value);
            }
        }
        
        /// <summary>
        /// Returns the parent unit of the current object.
        /// </summary>
        /// <returns>The current object's parent unit.</returns>
        public ObjectBase Owner {
            get {
                // The lookup is typed to StaffUnit, but the result is exposed as ObjectBase.
                // Callers must cast it to reach unit members.
                return ObjectHelper.GetParent<StaffUnit>(this);
            }
        }
    }
}
