using System;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Поле свойств документа.
    /// </summary>
    public sealed class BaseCardPropertyField
    {
        private readonly string fieldAlias;
        private readonly string linkField;
        private readonly string linkParentField;
        private readonly Guid linkSection;
        private readonly string linkAlias;

        internal BaseCardPropertyField(string fieldAlias, string linkField, string linkParentField, Guid linkSection, string linkAlias)
        {
            // Only the alias is required. The link values may be null.
            if (fieldAlias == null)
                throw Error.ArgumentNull("fieldAlias");

            this.fieldAlias = fieldAlias;
            this.linkField = linkField;
            this.linkParentField = linkParentField;
            this.linkSection = linkSection;
            this.linkAlias = linkAlias;
        }

        /// <summary>
        /// Constructor for a plain field that has no multi-link dictionary: the strings are empty
        /// and the section is Guid.Empty.
        /// </summary>
        internal BaseCardPropertyField(string fieldAlias) : this(fieldAlias, string.Empty, string.Empty, Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Псевдоним поля.
        /// </summary>
        public string Alias => fieldAlias;

        /// <summary>
        /// Псевдоним поля во вложенном справочнике, который будет использоваться в мультиссылочном справочнике.
        /// </summary>
        public string LinkField => linkField;

        /// <summary>
        /// Псевдоним поля родителя во вложенном мультиссылочном справочнике.
        /// </summary>
        public string LinkParentField => linkParentField;

        /// <summary>
        /// Идентификатор секции вложенного мультиссылочного справочника.
        /// </summary>
        public Guid LinkSection => linkSection;

        /// <summary>
        /// Псевдоним поля мультиссылочного справочника, который будет отображаться при выборе элемента.
        /// </summary>
        public string LinkAlias => linkAlias;
    }
}
