using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using CalleFen.Platform.SystemCards.ObjectModel;

using CalleFen.BackOffice.ObjectModel.Services.Entities;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    /// <summary>
    /// Предоставляет методы для работы с блоком "Задание на разработку" типовых решений.
    /// </summary>
    public interface ISurveyService
    {
        /// <summary>
        /// Создает блок "Задание на разработку" для текущей карточки.
        /// </summary>
        SurveyList CreateSurveyList();

        /// <summary>
        /// Добавляет новый опрос в коллекцию опросов текущей карточки.
        /// </summary>
        SurveyListSurvey AddSurvey(SurveyList surveyList, string name);

        /// <summary>
        /// Ищет в текущем виртуальном состоянии опрос или создает новый.
        /// </summary>
        SurveyListSurvey FindOrCreateSurvey(SurveyList surveyList, string name);

        /// <summary>
        /// Находит опрос в текущем виртуальном состоянии.
        /// </summary>
        SurveyListSurvey FindSurvey(SurveyList surveyList, string name);

        /// <summary>
        /// Добавляет новый вопрос в опрос.
        /// </summary>
        SurveyListSurveyQuestion AddQuestion(SurveyListSurvey baseCardSurvey, string name, string text, SurveyListSurveyQuestionDataType dataType);

        /// <summary>
        /// Ищет вопрос в текущем виртуальном состоянии опроса, а если не находит - создает его.
        /// </summary>
        SurveyListSurveyQuestion FindOrCreateQuestion(SurveyListSurvey baseCardSurvey, string name, string text, SurveyListSurveyQuestionDataType dataType);

        /// <summary>
        /// Находит вопрос в текущем виртуальном состоянии опроса.
        /// </summary>
        SurveyListSurveyQuestion FindQuestion(SurveyListSurvey baseCardSurvey, string name);

        /// <summary>
        /// Добавить перечислимое значение для вопроса.
        /// </summary>
        SurveyListSurveyQuestionEnumValue AddQuestionEnumValue(SurveyListSurveyQuestion question, int value, string displayValue);

        /// <summary>
        /// Добавляет ответ для опроса указанного состояния карточки от указанного сотрудника на указанную дату.
        /// </summary>
        SurveyListSurveyAnswer AddAnswer(SurveyListSurvey baseCardSurvey, StaffEmployee respondent, StatesState cardState, DateTime date);
        
        /// <summary>
        /// Вручную создает ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssue AddAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question);
        
        /// <summary>
        /// Ищет или создает ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssue FindOrCreateAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question);

        /// <summary>
        /// Ищет ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssue FindAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question);

        /// <summary>
        /// Добавляет значение типа "Да/Нет" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueBooleanValue(SurveyListSurveyAnswerIssue issue, bool value);

        /// <summary>
        /// Добавляет значение типа "Карточка" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueCardReferenceValue(SurveyListSurveyAnswerIssue issue, Guid value);

        /// <summary>
        /// Добавляет значение типа "Дата" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueDateTimeValue(SurveyListSurveyAnswerIssue issue, DateTime value);

        /// <summary>
        /// Добавляет значение типа "Подразделение" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueDepartmentValue(SurveyListSurveyAnswerIssue issue, StaffUnit value);

        /// <summary>
        /// Добавляет значение типа "Число" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueDoubleValue(SurveyListSurveyAnswerIssue issue, double value);

        /// <summary>
        /// Добавляет значение типа "Сотрудник" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueEmployeeValue(SurveyListSurveyAnswerIssue issue, StaffEmployee value);

        /// <summary>
        /// Добавляет значения типа "Сотрудники" в ответ на вопрос.
        /// </summary>
        IEnumerable<SurveyListSurveyAnswerIssueValue> AddIssueEmployeesValue(SurveyListSurveyAnswerIssue issue, IEnumerable<Guid> value);

        /// <summary>
        /// Добавляет значение типа "Список" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueEnumValue(SurveyListSurveyAnswerIssue issue, SurveyListSurveyQuestionEnumValue value);
        
        /// <summary>
        /// Добавляет значения типа "Папка" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueFolderValue(SurveyListSurveyAnswerIssue issue, FoldersFolder value);

        /// <summary>
        /// Добавляет значения типа "Рабочая группа" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueGroupValue(SurveyListSurveyAnswerIssue issue, StaffGroup value);

        /// <summary>
        /// Добавляет значения типа "Изображение" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueImageValue(SurveyListSurveyAnswerIssue issue, Guid value);

        /// <summary>
        /// Добавляет значения типа "Целое число" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueIntegerValue(SurveyListSurveyAnswerIssue issue, int value);

        /// <summary>
        /// Добавляет значения типа "Номер документа" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueNumeratorValue(SurveyListSurveyAnswerIssue issue, string number, Guid numericPartId);

        /// <summary>
        /// Добавляет значения типа "Действие" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueOperationValue(SurveyListSurveyAnswerIssue issue, StatesOperation value);

        /// <summary>
        /// Добавляет значения типа "Компания" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssuePartnerCompanyValue(SurveyListSurveyAnswerIssue issue, PartnersCompany value);

        /// <summary>
        /// Добавляет значения типа "Сотрудник" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssuePartnerEmployeeValue(SurveyListSurveyAnswerIssue issue, PartnersEmployee value);

        /// <summary>
        /// Добавляет значения типа "Роль" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueRoleModelRoleValue(SurveyListSurveyAnswerIssue issue, RoleModelRole value);

        /// <summary>
        /// Добавляет значения типа "Состояние" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueStateValue(SurveyListSurveyAnswerIssue issue, StatesState value);

        /// <summary>
        /// Добавляет значения типа "Категория" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueCategoryValue(SurveyListSurveyAnswerIssue issue, CategoriesCategory value);

        /// <summary>
        /// Добавляет значения типа "Универсальный справочник" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueBaseUniversalItemValue(SurveyListSurveyAnswerIssue issue, BaseUniversalItem value);

        /// <summary>
        /// Добавляет значения типа "Текстовая строка" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueStringValue(SurveyListSurveyAnswerIssue issue, string value);

        /// <summary>
        /// Добавляет значения типа "Варианты" в ответ на вопрос.
        /// </summary>
        SurveyListSurveyAnswerIssueValue AddIssueVariantValue(SurveyListSurveyAnswerIssue issue, object value);

        /// <summary>
        /// Возвращает значение ответа на вопрос вида "Задать вопрос опросом со множественной выборкой".
        /// При типе вопроса, отличном от вышеуказаного, значение будет представлять собой единичный элемент последовательности.
        /// При ошибке в данных значение будет возращено как ошибочное.
        /// </summary>
        IEnumerable<object> GetIssueValue(SurveyListSurveyQuestionDataType dataType, IEnumerable<SurveyListSurveyAnswerIssueValue> issueValues);

        /// <summary>
        /// Возвращает значение ответа на вопрос.
        /// При ошибке в данных значение будет возращено как ошибочное.
        /// </summary>
        object GetIssueValue(SurveyListSurveyQuestionDataType dataType, SurveyListSurveyAnswerIssueValue issueValue);

        /// <summary>
        /// Создает блок "Подписи и шифровки" для текущей карточки.
        /// </summary>
        SignatureList CreateSignatureList();

        /// <summary>
        /// Добавляет новую подпись для опроса и ответа в коллекцию подписей текущей карточки.
        /// </summary>
        BaseCardSignature AddSignature(SurveyListSurvey survey, SurveyListSurveyAnswer answer, X509Certificate2 certificate);

        /// <summary>
        /// Проверяет подпись под ответом текущего состояния карточки выбранным сертификатом.
        /// </summary>
        BaseCardSignatureVerification VerifySignature(SurveyListSurveyAnswer answer, X509Certificate2 certificate);

        /// <summary>
        /// Вычисляет хеш на основе содержимого ответа.
        /// </summary>
        byte[] GetAnswerHash(SurveyListSurveyAnswer answer);
    }
}
