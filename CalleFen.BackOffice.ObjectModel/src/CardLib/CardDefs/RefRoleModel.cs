using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
namespace CalleFen.BackOffice.CardLib.CardDefs
{
    /// <summary>
    /// Holds the section and field aliases of the role model directory card as compile-time
    /// strings. Callers must be rebuilt to pick up a changed alias value.
    /// </summary>
    public static class RefRoleModel
    {
        /// <summary>
        /// Alias для группы карточек "RefRoleModel"
        /// </summary>
        public const string Alias = "RefRoleModel";
        /// <summary>
        /// The card type identifier is read at run time and must match the stored card type. A
        /// malformed string fails the whole type initialization.
        /// </summary>
        public static readonly Guid ID = new Guid("7984f2ce-9345-4c59-b66b-7125dd9195a1");

        /// <summary>
        /// Группа карточек "CardKindRoleSettings"
        /// Настройки ролей для вида карточки
        /// </summary>
        public static class CardKindRoleSettings
        {
            /// <summary>
            /// Alias группы карточек "CardKindRoleSettings"
            /// </summary>
            public const string Alias = "CardKindRoleSettings";
            /// <summary>
            /// Section identifier for role settings per card kind. Kind and CommonRolesContainer
            /// are FastGuid references.
            /// </summary>
            public static readonly Guid ID = new Guid("e71930e3-f799-40c6-891f-ce824273a101");
            /// <summary>
            /// 
            /// Алиас поля "Kind"
            /// Тип FastGuid
            ///
            /// Вид карточки
            /// </summary>
            public const string Kind = "Kind";
            /// <summary>
            /// 
            /// Алиас поля "CommonRolesContainer"
            /// Тип FastGuid
            ///
            /// Контейнер общих ролей
            /// </summary>
            public const string CommonRolesContainer = "CommonRolesContainer";
        }
        /// <summary>
        /// Группа карточек "Roles"
        /// Роли
        /// </summary>
        public static class Roles
        {
            /// <summary>
            /// Alias группы карточек "Roles"
            /// </summary>
            public const string Alias = "Roles";
            /// <summary>
            /// Section identifier for roles.
            /// </summary>
            public static readonly Guid ID = new Guid("1c088782-c467-4fb0-b988-d5c5235500a1");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Наименование роли
            /// </summary>
            public const string Name = "Name";
        }
        /// <summary>
        /// Группа карточек "ConditionGroups"
        /// Группы условий выполнения
        /// </summary>
        public static class ConditionGroups
        {
            /// <summary>
            /// Alias группы карточек "ConditionGroups"
            /// </summary>
            public const string Alias = "ConditionGroups";
            /// <summary>
            /// Section identifier for condition groups. Operation is an Int32 code that tells how
            /// the conditions in a group are checked.
            /// </summary>
            public static readonly Guid ID = new Guid("9be0deaf-da5a-441b-a796-28e01d025361");
            /// <summary>
            /// 
            /// Алиас поля "Operation"
            /// Тип Int32
            ///
            /// Операция проверки
            /// </summary>
            public const string Operation = "Operation";
        }
        /// <summary>
        /// Группа карточек "Conditions"
        /// Условия выполнения
        /// </summary>
        public static class Conditions
        {
            /// <summary>
            /// Alias группы карточек "Conditions"
            /// </summary>
            public const string Alias = "Conditions";
            /// <summary>
            /// Section identifier for conditions. Parameter and Operation are FastCode9 codes, and
            /// the Value-prefixed fields hold the compared value in a column that fits its kind.
            /// ValueDate is stored as FastMoney, not DateTime.
            /// </summary>
            public static readonly Guid ID = new Guid("f86b5616-6899-418a-b82f-ee278dd83817");
            /// <summary>
            /// 
            /// Алиас поля "Parameter"
            /// Тип FastCode9
            ///
            /// Проверяемый параметр
            /// </summary>
            public const string Parameter = "Parameter";
            /// <summary>
            /// 
            /// Алиас поля "Operation"
            /// Тип FastCode9
            ///
            /// Операция проверки
            /// </summary>
            public const string Operation = "Operation";
            /// <summary>
            /// 
            /// Алиас поля "ValueFieldAlias"
            /// Тип строка
            ///
            /// Алиас поля карточки
            /// </summary>
            public const string ValueFieldAlias = "ValueFieldAlias";
            /// <summary>
            /// 
            /// Алиас поля "ValueReferenceField"
            /// Тип строка
            ///
            /// Алиас поля карточки
            /// </summary>
            public const string ValueReferenceField = "ValueReferenceField";
            /// <summary>
            /// 
            /// Алиас поля "ValueReferenceSectionID"
            /// Тип Int32
            ///
            /// Вкладка карточки
            /// </summary>
            public const string ValueReferenceSectionID = "ValueReferenceSectionID";
            /// <summary>
            /// 
            /// Алиас поля "ValuePosition"
            /// Тип FastGuid
            ///
            /// Должность
            /// </summary>
            public const string ValuePosition = "ValuePosition";
            /// <summary>
            /// 
            /// Алиас поля "ValueGroup"
            /// Тип FastGuid
            ///
            /// Контейнер групп
            /// </summary>
            public const string ValueGroup = "ValueGroup";
            /// <summary>
            /// 
            /// Алиас поля "ValueDate"
            /// Тип FastMoney
            ///
            /// Дата
            /// </summary>
            public const string ValueDate = "ValueDate";
            /// <summary>
            /// 
            /// Алиас поля "ValueDayOfWeek"
            /// Тип Int32
            ///
            /// День недели
            /// </summary>
            public const string ValueDayOfWeek = "ValueDayOfWeek";
            /// <summary>
            /// 
            /// Алиас поля "ValueDayWorkStatus"
            /// Тип Int32
            ///
            /// Статус рабочего дня
            /// </summary>
            public const string ValueDayWorkStatus = "ValueDayWorkStatus";
            /// <summary>
            /// 
            /// Алиас поля "ValueTimeWorkStatus"
            /// Тип Int32
            ///
            /// Статус рабочего времени
            /// </summary>
            public const string ValueTimeWorkStatus = "ValueTimeWorkStatus";
            /// <summary>
            /// 
            /// Алиас поля "ValueBusinessCalendar"
            /// Тип FastGuid
            ///
            /// Бизнес календарь
            /// </summary>
            public const string ValueBusinessCalendar = "ValueBusinessCalendar";
            /// <summary>
            /// 
            /// Алиас поля "ValueSectionID"
            /// Тип Int32
            ///
            /// Вкладка карточки
            /// </summary>
            public const string ValueSectionID = "ValueSectionID";
            /// <summary>
            /// 
            /// Алиас поля "ValueDepartment"
            /// Тип FastGuid
            ///
            /// Подразделение
            /// </summary>
            public const string ValueDepartment = "ValueDepartment";
            /// <summary>
            /// 
            /// Алиас поля "ParameterCustom"
            /// Тип FastGuid
            ///
            /// Пользовательский параметр
            /// </summary>
            public const string ParameterCustom = "ParameterCustom";
            /// <summary>
            /// 
            /// Алиас поля "OperationCustom"
            /// Тип FastGuid
            ///
            /// Пользовательская операция
            /// </summary>
            public const string OperationCustom = "OperationCustom";
            /// <summary>
            /// 
            /// Алиас поля "ValueCustom"
            /// Тип FastGuid
            ///
            /// Пользовательские параметры
            /// </summary>
            public const string ValueCustom = "ValueCustom";
            /// <summary>
            /// 
            /// Алиас поля "ValueBoolean"
            /// Тип bool
            ///
            /// логическое значение
            /// </summary>
            public const string ValueBoolean = "ValueBoolean";
            /// <summary>
            /// 
            /// Алиас поля "ValueString"
            /// Тип строка
            ///
            /// строковое значение
            /// </summary>
            public const string ValueString = "ValueString";
            /// <summary>
            /// 
            /// Алиас поля "ValueId"
            /// Тип FastGuid
            ///
            /// GUID
            /// </summary>
            public const string ValueId = "ValueId";
            /// <summary>
            /// 
            /// Алиас поля "ValueNumber"
            /// Тип Int32
            ///
            /// число
            /// </summary>
            public const string ValueNumber = "ValueNumber";
            /// <summary>
            /// 
            /// Алиас поля "ValueReferenceCardTypeID"
            /// Тип FastGuid
            ///
            /// карточка
            /// </summary>
            public const string ValueReferenceCardTypeID = "ValueReferenceCardTypeID";
            /// <summary>
            /// 
            /// Алиас поля "ValueDescription"
            /// Тип Текст
            ///
            /// описание действия
            /// </summary>
            public const string ValueDescription = "ValueDescription";
            /// <summary>
            /// 
            /// Алиас поля "ValueStoredProcedure"
            /// Тип строка
            ///
            /// Хранимая процедура
            /// </summary>
            public const string ValueStoredProcedure = "ValueStoredProcedure";
        }
        /// <summary>
        /// Группа карточек "Links"
        /// Связи
        /// </summary>
        public static class Links
        {
            /// <summary>
            /// Alias группы карточек "Links"
            /// </summary>
            public const string Alias = "Links";
            /// <summary>
            /// Section identifier for links. Each row ties together State, Operation, Role and
            /// Status references, all stored as FastGuid.
            /// </summary>
            public static readonly Guid ID = new Guid("e8a7312b-a972-498e-aaf2-2744d85df180");
            /// <summary>
            /// 
            /// Алиас поля "State"
            /// Тип FastGuid
            ///
            /// Состояние
            /// </summary>
            public const string State = "State";
            /// <summary>
            /// 
            /// Алиас поля "Operation"
            /// Тип FastGuid
            ///
            /// Операция
            /// </summary>
            public const string Operation = "Operation";
            /// <summary>
            /// 
            /// Алиас поля "Role"
            /// Тип FastGuid
            ///
            /// Роль
            /// </summary>
            public const string Role = "Role";
            /// <summary>
            /// 
            /// Алиас поля "Status"
            /// Тип FastGuid
            ///
            /// Статус
            /// </summary>
            public const string Status = "Status";
        }
        /// <summary>
        /// Группа карточек "CustomParameters"
        /// Пользовательские параметры
        /// </summary>
        public static class CustomParameters
        {
            /// <summary>
            /// Alias группы карточек "CustomParameters"
            /// </summary>
            public const string Alias = "CustomParameters";
            /// <summary>
            /// Section identifier for custom parameters. A parameter refers either to a Script or
            /// to an assembly and class name pair.
            /// </summary>
            public static readonly Guid ID = new Guid("357369e0-f183-46e9-8a9f-9a5666c320f2");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Наименование
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Type"
            /// Тип FastCode5
            ///
            /// Тип
            /// </summary>
            public const string Type = "Type";
            /// <summary>
            /// 
            /// Алиас поля "Script"
            /// Тип FastGuid
            ///
            /// Скрипт
            /// </summary>
            public const string Script = "Script";
            /// <summary>
            /// 
            /// Алиас поля "AssemblyName"
            /// Тип строка
            ///
            /// Скрипт .Net
            /// </summary>
            public const string AssemblyName = "AssemblyName";
            /// <summary>
            /// 
            /// Алиас поля "ClassName"
            /// Тип строка
            ///
            /// Класс .Net
            /// </summary>
            public const string ClassName = "ClassName";
        }
        /// <summary>
        /// Группа карточек "CustomOperations"
        /// Пользовательские операции
        /// </summary>
        public static class CustomOperations
        {
            /// <summary>
            /// Alias группы карточек "CustomOperations"
            /// </summary>
            public const string Alias = "CustomOperations";
            /// <summary>
            /// Section identifier for custom operations. ValueReferenceCardTypeId and
            /// ValueReferenceSectionId are stored as strings, not as Guid or Int32.
            /// </summary>
            public static readonly Guid ID = new Guid("a7604b0d-8400-4103-8f36-e819d475e0dd");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Наименование
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "OperationAlias"
            /// Тип FastCode9
            ///
            /// Алиас
            /// </summary>
            public const string OperationAlias = "OperationAlias";
            /// <summary>
            /// 
            /// Алиас поля "Script"
            /// Тип FastGuid
            ///
            /// Скрипт
            /// </summary>
            public const string Script = "Script";
            /// <summary>
            /// 
            /// Алиас поля "AssemblyName"
            /// Тип строка
            ///
            /// Скрипт .Net
            /// </summary>
            public const string AssemblyName = "AssemblyName";
            /// <summary>
            /// 
            /// Алиас поля "ClassName"
            /// Тип строка
            ///
            /// Класс .Net
            /// </summary>
            public const string ClassName = "ClassName";
            /// <summary>
            /// 
            /// Алиас поля "ValueType"
            /// Тип FastCode5
            ///
            /// Тип возвращаемого параметра
            /// </summary>
            public const string ValueType = "ValueType";
            /// <summary>
            /// 
            /// Алиас поля "ValueReferenceCardTypeId"
            /// Тип строка
            ///
            /// Алиас TypeID карточки значения
            /// </summary>
            public const string ValueReferenceCardTypeId = "ValueReferenceCardTypeId";
            /// <summary>
            /// 
            /// Алиас поля "ValueReferenceSectionId"
            /// Тип строка
            ///
            /// ID секции
            /// </summary>
            public const string ValueReferenceSectionId = "ValueReferenceSectionId";
            /// <summary>
            /// 
            /// Алиас поля "ValueCustomAssemblyName"
            /// Тип строка
            ///
            /// Имя dll возвращаемых параметров
            /// </summary>
            public const string ValueCustomAssemblyName = "ValueCustomAssemblyName";
            /// <summary>
            /// 
            /// Алиас поля "ValueCustomClassName"
            /// Тип строка
            ///
            /// Имя класса возвращаемых параметров
            /// </summary>
            public const string ValueCustomClassName = "ValueCustomClassName";
            /// <summary>
            /// 
            /// Алиас поля "Parameter"
            /// Тип FastCode9
            ///
            /// Вх. параметр
            /// </summary>
            public const string Parameter = "Parameter";
            /// <summary>
            /// 
            /// Алиас поля "CustomParameter"
            /// Тип FastGuid
            ///
            /// Пользовательский параметр
            /// </summary>
            public const string CustomParameter = "CustomParameter";
        }
    }
}
