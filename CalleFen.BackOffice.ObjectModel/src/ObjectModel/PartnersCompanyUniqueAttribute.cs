/*
 * Persistent object describing one uniqueness rule for partner companies: an Operation value and
 * the collection of fields it applies to. Both properties are registered once in the static
 * constructor and stored through the base class's GetValue/SetValue. Operation is registered with
 * explicit options and an extra numeric argument, while Fields uses the default registration.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersCompanyUniqueAttribute : ObjectBase
    {
        public static ObjectProperty OperationProperty;
        public static ObjectProperty FieldsProperty;

        static PartnersCompanyUniqueAttribute()
        {
            OperationProperty = ObjectProperty.Register("Operation", typeof(PartnersCompanyUniqueAttributesOperation), typeof(PartnersCompanyUniqueAttribute), CalleFen.Platform.ObjectModel.ObjectPropertyOptions.None, 1);
            FieldsProperty = ObjectProperty.Register("Fields", typeof(ObjectCollection<PartnersCompanyUniqueAttributesField>), typeof(PartnersCompanyUniqueAttribute));
        }
        /// <summary>
        /// Both constructors are internal, so instances are created inside this assembly, either
        /// empty or from stored ObjectInitializationData.
        /// </summary>
        internal PartnersCompanyUniqueAttribute()
        {
        }
        internal PartnersCompanyUniqueAttribute(ObjectInitializationData data)
          : base(data)
        {
        }
        public PartnersCompanyUniqueAttributesOperation Operation
        {
            get
            {
                return (PartnersCompanyUniqueAttributesOperation)GetValue(OperationProperty);
            }
            set
            {
                SetValue(OperationProperty, value);
            }
        }
        public ObjectCollection<PartnersCompanyUniqueAttributesField> Fields
        {
            get
            {
                return (ObjectCollection<PartnersCompanyUniqueAttributesField>)GetValue(FieldsProperty);
            }
            set
            {
                SetValue(FieldsProperty, value);
            }
        }
    }
}
