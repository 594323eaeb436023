/*
 * Describes one property entry as an ObjectBase whose state is kept in the platform's property
 * store instead of fields. Each static ObjectProperty is registered once against LayoutsProperty
 * with a name and a value type. Every instance property then reads through GetValue and, where a
 * setter exists, writes through SetValue using that descriptor. The two attribute collections have
 * getters only, so callers edit their contents in place. LinkProperty can refer to another
 * LayoutsProperty, and ToString uses Name as display text when one is set.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????? ?????????? ????? ????????
    /// </summary>
    public class LayoutsProperty : ObjectBase
    {
        #region Static properties
        /// <summary>
        /// ??????? "???"
        /// </summary>
        public static readonly ObjectProperty NameProperty =
            ObjectProperty.Register("Name", typeof(string), typeof(LayoutsProperty));
        /// <summary>
        /// ??? ????????
        /// </summary>
        public static readonly ObjectProperty PropertyTypeProperty =
            ObjectProperty.Register("PropertyType", typeof(LayoutsPropertyType), typeof(LayoutsProperty));
        /// <summary>
        /// ????????????? ????????
        /// </summary>
        public static readonly ObjectProperty EditOperationProperty =
            ObjectProperty.Register("EditOperation", typeof(StatesOperation), typeof(LayoutsProperty));
        /// <summary>
        /// ???????? ????????
        /// </summary>
        public static readonly ObjectProperty ItemTypeProperty =
            ObjectProperty.Register("ItemType", typeof(LayoutsPropertyItem), typeof(LayoutsProperty));
        /// <summary>
        /// ???????? "?????????? ????????? ?? ?????????"
        /// </summary>
        public static readonly ObjectProperty DefaultValueProperty =
            ObjectProperty.Register("DefaultValue", typeof(string), typeof(LayoutsProperty));
        /// <summary>
        /// ??????-????
        /// </summary>
        public static readonly ObjectProperty ToolTipProperty =
            ObjectProperty.Register("ToolTip", typeof(string), typeof(LayoutsProperty));
        /// <summary>
        /// ??????? "???? ??????"
        /// </summary>
        public static readonly ObjectProperty SectionIdProperty =
            ObjectProperty.Register("SectionId", typeof(Guid), typeof(LayoutsProperty));
        /// <summary>
        /// ??? ???? ? ??????? ??????????
        /// </summary>
        public static readonly ObjectProperty FieldAliasProperty =
            ObjectProperty.Register("FieldAlias", typeof(string), typeof(LayoutsProperty));
        /// <summary>
        /// ??????????? ???????? "??? ????????"
        /// </summary>
        public static readonly ObjectProperty ColumnAttributesProperty =
            ObjectProperty.Register("ColumnAttributes", typeof(ObjectCollection<LayoutsColumnAttribute>), typeof(LayoutsProperty));
        /// <summary>
        /// ??????? ?????????? ????????? ?? ?????????
        /// </summary>
        public static readonly ObjectProperty LayoutAttributesProperty =
            ObjectProperty.Register("LayoutAttributes", typeof(ObjectCollection<LayoutsLayoutAttribute>), typeof(LayoutsProperty));
        /// <summary>
        /// ?????????? ???? ?????????????
        /// </summary>
        public static readonly ObjectProperty LinkFieldProperty =
            ObjectProperty.Register("LinkField", typeof(string), typeof(LayoutsProperty));
        /// <summary>
        /// ?????????????? ???????? ? ??????? ?????????
        /// </summary>
        public static readonly ObjectProperty LinkPropertyProperty =
            ObjectProperty.Register("LinkProperty", typeof(LayoutsProperty), typeof(LayoutsProperty));
        #endregion

        #region Constructors
        /// <summary>
        /// Internal, so only code in this assembly creates these objects. This parameterless form
        /// starts an empty object; the overload below builds one from an ObjectInitializationData
        /// value.
        /// </summary>
        internal LayoutsProperty()
            : base()
        {
        }

        /// <summary>
        /// Passes the initialization data straight to ObjectBase. This class does no setup of its
        /// own, so any use of the data is left to the base constructor.
        /// </summary>
        internal LayoutsProperty(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region Name property
        /// <summary>
        /// ???????? "???"
        /// </summary>
        public string Name
        {
            // The cast assumes the stored value is a string, which is the type registered for
            // NameProperty. Keep the cast and the Register call in step when changing either.
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        #endregion

        #region PropertyType property
        /// <summary>
        /// ???????? "??? ????????"
        /// </summary>
        public LayoutsPropertyType PropertyType
        {
            // Direct cast to LayoutsPropertyType, the type given to Register for
            // PropertyTypeProperty.
            get { return (LayoutsPropertyType)GetValue(PropertyTypeProperty); }
            set { SetValue(PropertyTypeProperty, value); }
        }
        #endregion

        #region EditOperation property
        /// <summary>
        /// ???????? "?????????? ??????? ???????????????? ????????"
        /// </summary>
        public StatesOperation EditOperation
        {
            // Cast to StatesOperation, matching the type registered for EditOperationProperty.
            get { return (StatesOperation)GetValue(EditOperationProperty); }
            set { SetValue(EditOperationProperty, value); }
        }
        #endregion

        #region ItemType property
        /// <summary>
        /// ???????? "??? ????????"
        /// </summary>
        public LayoutsPropertyItem Item
        {
            // The CLR property is named Item, but its descriptor is ItemTypeProperty and the
            // registered name is "ItemType", not "Item".
            get { return (LayoutsPropertyItem)GetValue(ItemTypeProperty); }
            set { SetValue(ItemTypeProperty, value); }
        }
        #endregion

        #region DefaultValue property
        /// <summary>
        /// ???????? "?????????? ????????? ?? ?????????"
        /// </summary>
        public string DefaultValue
        {
            // Stored as a plain string like Name and ToolTip. This class does not parse or check
            // it against PropertyType.
            get { return (string)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }
        #endregion

        #region ToolTip property
        /// <summary>
        /// ???????? "??????-????"
        /// </summary>
        public string ToolTip
        {
            get { return (string)GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }
        #endregion

        #region SectionId property
        /// <summary>
        /// ???????? "GUID ?????"
        /// </summary>
        public Guid SectionId
        {
            // Guid is a value type, so this is an unboxing cast. If GetValue ever returned null
            // here, the cast would throw a NullReferenceException instead of producing a default
            // Guid.
            get { return (Guid)GetValue(SectionIdProperty); }
            set { SetValue(SectionIdProperty, value); }
        }
        #endregion

        #region FieldAlias property

        /// <summary>
        /// ???????? "??? ???? ? ??????? ??????????"
        /// </summary>
        public string FieldAlias
        {
            // Another string value stored and returned without any change in this class.
            get { return (string)GetValue(FieldAliasProperty); }
            set { SetValue(FieldAliasProperty, value); }
        }
        #endregion

        #region ColumnAttributes property
        /// <summary>
        /// ???????? "??????? ???????? "??? ????????""
        /// </summary>
        public ObjectCollection<LayoutsColumnAttribute> ColumnAttributes
        {
            // Getter only, so the collection object is not replaced through this class. Callers
            // add or remove LayoutsColumnAttribute entries on the returned collection instead.
            get { return (ObjectCollection<LayoutsColumnAttribute>)GetValue(ColumnAttributesProperty); }
        }
        #endregion

        #region LayoutAttributes property
        /// <summary>
        /// ???????? "??????? ?????????? ????????? ?? ?????????"
        /// </summary>
        public ObjectCollection<LayoutsLayoutAttribute> LayoutAttributes
        {
            // Same read-only pattern as ColumnAttributes, here for LayoutsLayoutAttribute entries.
            get { return (ObjectCollection<LayoutsLayoutAttribute>)GetValue(LayoutAttributesProperty); }
        }
        #endregion
        #region LinkField property
        /// <summary>
        /// ???????? "???? ?????? ????? ?????????? ????????"
        /// </summary>
        public string LinkField
        {
            // String value with a setter. It is independent of LinkProperty, and this class does
            // not keep the two consistent.
            get { return (string)GetValue(LinkFieldProperty); }
            set { SetValue(LinkFieldProperty, value); }
        }
        #endregion

        #region LinkProperty property
        /// <summary>
        /// ????????, ? ??????? ???????? ????
        /// </summary>
        public LayoutsProperty LinkProperty
        {
            // Holds another object of this same class, so properties can form chains through
            // LinkProperty. This setter does not stop a property from linking to itself, so code
            // that follows the links step by step has to detect repeats itself.
            get { return (LayoutsProperty)GetValue(LinkPropertyProperty); }
            set { SetValue(LinkPropertyProperty, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// ?????? ? ????????? ?????, ?? ??????? ???? ????????
        /// </summary>
        public override string ToString()
        {
            // String.IsNullOrEmpty treats both null and "" as missing, so an unnamed property
            // falls back to the base text. A Name made only of spaces still counts as present and
            // is returned as it is.
            if (!String.IsNullOrEmpty(this.Name))
            {
                // Example: a Name of "Title" makes ToString return "Title".
                return this.Name;
            }
            // When Name is null or "", the text comes from ObjectBase.ToString, whatever form that
            // base method produces.
            return base.ToString();
        }
    }
}
