namespace CalleFen.BackOffice.Helpers
{
    using CalleFen.BackOffice.CardLib.CardDefs;
    using CalleFen.BackOffice.ObjectModel;
    using CalleFen.Platform.ObjectManager;
    using CalleFen.Platform.ObjectModel;
    using System;

    /// <summary>
    /// Server ids come from system fields of the staff dictionary row. An empty employee id, a
    /// missing row or a missing field gives Guid.Empty.
    /// </summary>
    internal static class ReplicationHelper
    {
        #region Constants.Private

        private const string ServerIdSessionProperty = "ServerID";
        private const string OwnServerIdSystemField = "OwnServerID";
        private const string ChangeServerIdSystemField = "ChangeServerID";

        #endregion

        #region Methods.Public

        /// <summary>
        /// Получает идентификатор сервера, на котором был создан сотрудник
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="employeeId">Идентификатор сотрудника</param>
        /// <returns>Идентификатор сервера</returns>
        public static Guid GetOwnServerID(UserSession session, Guid employeeId)
        {
            Guid result = Guid.Empty;
            if (employeeId == Guid.Empty)
            {
                return result;
            }

            // The dictionary is read outside the try, so a failure here propagates to the caller.
            CardData data = session.CardManager.GetDictionaryData(RefStaff.ID, false);
            try
            {
                RowData employeeData = data.Sections[RefStaff.Employees.ID].GetRow(employeeId);
                if (employeeData != null)
                {
                    Guid? serverId = employeeData.GetGuid(OwnServerIdSystemField);
                    result = serverId ?? Guid.Empty;
                }
            }
            catch
            {
                return Guid.Empty;
            }

            return result;
        }

        /// <summary>
        /// Получает идентификатор сервера, на котором был создан сотрудник
        /// </summary>
        /// <param name="context">Контекст объекта</param>
        /// <param name="employyee">Объект сотрудника</param>
        /// <returns>Идентификатор сервера</returns>
        public static Guid GetOwnServerID(ObjectContext context, StaffEmployee employyee)
        {
            Guid employeeId = context.GetObjectRef<StaffEmployee>(employyee).Id;
            return GetOwnServerID(context.GetService<UserSession>(), employeeId);
        }

        /// <summary>
        /// Получает идентификатор сервера, на котором в последний раз был изменен сотрудник
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="employeeId">Идентификатор сотрудника</param>
        /// <returns>Идентификатор сервера</returns>
        public static Guid GetChangeServerID(UserSession session, Guid employeeId)
        {
            Guid result = Guid.Empty;
            if (employeeId == Guid.Empty)
            {
                return result;
            }

            var data = session.CardManager.GetDictionaryData(RefStaff.ID, false);
            try
            {
                RowData employeeData = data.Sections[RefStaff.Employees.ID].GetRow(employeeId);
                if (employeeData != null)
                {
                    Guid? serverId = employeeData.GetGuid(ChangeServerIdSystemField);
                    result = serverId ?? Guid.Empty;
                }
            }
            catch (Exception)
            {
                return Guid.Empty;
            }

            return result;
        }

        /// <summary>
        /// Получает идентификатор сервера, на котором в последний раз был изменен сотрудник
        /// </summary>
        /// <param name="context">Контекст объекта</param>
        /// <param name="employyee">Объект сотрудника</param>
        /// <returns>Идентификатор сервера</returns>
        public static Guid GetChangeServerID(ObjectContext context, StaffEmployee employyee)
        {
            Guid employeeId = context.GetObjectRef<StaffEmployee>(employyee).Id;
            return GetChangeServerID(context.GetService<UserSession>(), employeeId);
        }

        /// <summary>
        /// Получает текущий идентификатор сервера
        /// </summary>
        /// <param name="userSession">Сессия</param>
        /// <returns>Идентификатор сервера</returns>
        public static Guid GetCurrentServerID(UserSession userSession)
        {
            Guid result = Guid.Empty;

            // Accepts the session property as either a Guid or a parsable string; anything else
            // gives Guid.Empty.
            if (userSession.Properties.Contains(ServerIdSessionProperty))
            {
                SessionProperty serverProperty = userSession.Properties[ServerIdSessionProperty];
                if (serverProperty != null)
                {
                    result = GetGuid(serverProperty.Value);
                }
            }

            return result;
        }

        #endregion

        #region Methods.Private

        /// <summary>
        /// Приводит значение объекта к типу Guid
        /// </summary>
        /// <param name="value">Исходный объект</param>
        /// <returns>Корректное значение типа Guid в случае успеха, иначе Guid.Empty</returns>
        private static Guid GetGuid(object value)
        {
            if (value is Guid)
            {
                return (Guid)value;
            }

            Guid guidResult;
            if (value is string && Guid.TryParse((string)value, out guidResult))
            {
                return guidResult;
            }

            return Guid.Empty;
        }

        #endregion
    }
}
