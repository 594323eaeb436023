/*
 * Plain data holder for one localized name of a metadata element. It carries the element and
 * parent identifiers, the name text, a locale number and an enum value, all freely settable.
 */
using System;
using CalleFen.Platform.Data.Metadata;

namespace CalleFen.Platform.Data.Scripting.Database
{
    /// <summary>
    /// Хранит локализованное имя элемента метаданных.
    /// </summary>
    internal sealed class LocalizedName
    {
        public LocalizedName()
        {
        }

        public Guid ObjectId
        {
            get;
            set;
        }

        public Guid ParentId
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int LocaleId
        {
            get;
            set;
        }

        public int EnumValue
        {
            get;
            set;
        }
    }
}
