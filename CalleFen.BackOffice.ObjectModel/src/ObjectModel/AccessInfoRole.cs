using System;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Информация о роли.
    /// </summary>
    public sealed class AccessInfoRole
    {
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public AccessInfoRole()
        {

        }

        /// <summary>
        /// Идентификатор роли.
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// Only the role identifier is copied between the schema object and this object model.
        /// </summary>
        internal void Load(Role roleInfo)
        {
            if(roleInfo == null)
                throw Error.ArgumentNull("roleInfo");

            RoleId = roleInfo.ID;
        }

        internal Role Save()
        {
            return new Role { ID = RoleId };
        }
    }
}
