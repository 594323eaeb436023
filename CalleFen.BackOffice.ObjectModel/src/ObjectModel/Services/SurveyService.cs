using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Служба опросов.
	/// </summary>
	internal class SurveyService : ContextService, ISurveyService
	{
		#region Доступ к другим сервисам

		private IBaseCardService BaseCardService { get { return Context.GetService<IBaseCardService>(); } }
		private IDocumentService DocumentService { get { return Context.GetService<IDocumentService>(); } }
		private ISettingsService SettingsService { get { return Context.GetService<ISettingsService>(); } }
		private IStaffService StaffService { get { return Context.GetService<IStaffService>(); } }

		#endregion

		#region Работа со списком опроса и его объектами

		/// <summary>
		///  Создать список опроса.
		/// </summary>
		/// <returns>Новый список опроса.</returns>
		public SurveyList CreateSurveyList()
		{
			var surveyList = new SurveyList();
			Context.AddObject(surveyList);
			return surveyList;
		}

		/// <summary>
		///  Добавить список опроса.
		/// </summary>
		/// <param name="surveyList">Список опроса.</param>
		/// <param name="name">Имя.</param>
		/// <returns>Новый опроса.</returns>
		public SurveyListSurvey AddSurvey(SurveyList surveyList, string name)
		{
			if (surveyList == null)
				throw Error.ArgumentNull("surveyListCard");

			var survey = new SurveyListSurvey
			{
				Name = name
			};

			surveyList.Surveys.Add(survey);
			return survey;
		}

		/// <summary>
		///  Найти список опроса.
		/// </summary>
		/// <param name="surveyList">Список опроса.</param>
		/// <param name="name">Имя.</param>
		/// <returns>Найденный список опроса.</returns>
		public SurveyListSurvey FindOrCreateSurvey(SurveyList surveyList, string name)
		{
			SurveyListSurvey survey = FindSurvey(surveyList, name);
			if (survey == null)
				survey = AddSurvey(surveyList, name);

			return survey;
		}

		/// <summary>
		///  Найти список опроса.
		/// </summary>
		/// <param name="surveyList">Список опроса.</param>
		/// <param name="name">Имя.</param>
		/// <returns>Найденный список опроса.</returns>
		public SurveyListSurvey FindSurvey(SurveyList surveyList, string name)
		{
			if (surveyList == null)
				throw Error.ArgumentNull("surveyListCard");

			return surveyList.Surveys.SingleOrDefault(item => String.Compare(item.Name, name, false, System.Globalization.CultureInfo.InvariantCulture) == 0);
		}

		/// <summary>
		///  Добавить вопрос.
		/// </summary>
		/// <param name="baseCardSurvey">Опрос.</param>
		/// <param name="name">Имя.</param>
		/// <param name="text">Текст.</param>
		/// <param name="dataType">Тип данных.</param>
		/// <returns>Новый вопрос.</returns>
		public SurveyListSurveyQuestion AddQuestion(SurveyListSurvey baseCardSurvey, string name, string text, SurveyListSurveyQuestionDataType dataType)
		{
			if (baseCardSurvey == null)
				throw Error.ArgumentNull("baseCardSurvey");

			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			var question = new SurveyListSurveyQuestion
			{
				Name = name,
				Text = text,
				DataType = dataType
			};
			baseCardSurvey.Questions.Add(question);

			return question;
		}

		/// <summary>
		///  Найти вопрос.
		/// </summary>
		/// <param name="baseCardSurvey">Опрос.</param>
		/// <param name="name">Имя.</param>
		/// <param name="text">Текст.</param>
		/// <param name="dataType">Тип данных.</param>
		/// <returns>Найденный вопрос.</returns>
		public SurveyListSurveyQuestion FindOrCreateQuestion(SurveyListSurvey baseCardSurvey, string name, string text, SurveyListSurveyQuestionDataType dataType)
		{
			SurveyListSurveyQuestion question = FindQuestion(baseCardSurvey, name);
			if (question == null)
				question = AddQuestion(baseCardSurvey, name, text, dataType);

			return question;
		}

		/// <summary>
		///  Найти вопрос.
		/// </summary>
		/// <param name="baseCardSurvey">Опрос.</param>
		/// <param name="name">Имя.</param>
		/// <returns>Найденный вопрос.</returns>
		public SurveyListSurveyQuestion FindQuestion(SurveyListSurvey baseCardSurvey, string name)
		{
			if (baseCardSurvey == null)
				throw Error.ArgumentNull("baseCardSurvey");

			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			return baseCardSurvey.Questions.SingleOrDefault(item => String.CompareOrdinal(item.Name, name) == 0);
		}

		/// <summary>
		///  Добавить возможное значение вопроса с типом Enum.
		/// </summary>
		/// <param name="question">Вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <param name="displayValue">Отображаемое значение.</param>
		/// <returns>Новое возможное значение вопроса с типом Enum.</returns>
		public SurveyListSurveyQuestionEnumValue AddQuestionEnumValue(SurveyListSurveyQuestion question, int value, string displayValue)
		{
			if (question == null)
				throw Error.ArgumentNull("question");

			if (String.IsNullOrEmpty(displayValue))
				throw Error.ArgumentNull("displayValue");

			var enumValue = new SurveyListSurveyQuestionEnumValue
			{
				Value = value,
				DisplayValue = displayValue
			};

			question.EnumValues.Add(enumValue);
			return enumValue;
		}

		/// <summary>
		///  Добавить ответ.
		/// </summary>
		/// <param name="baseCardSurvey">Опрос.</param>
		/// <param name="respondent">Респондент.</param>
		/// <param name="cardState">Состояние карточки документа.</param>
		/// <param name="date">Время ответа.</param>
		/// <returns>Новый ответ.</returns>
		public SurveyListSurveyAnswer AddAnswer(SurveyListSurvey baseCardSurvey, StaffEmployee respondent, StatesState cardState, DateTime date)
		{
			if (baseCardSurvey == null)
				throw Error.ArgumentNull("baseCardSurvey");

			if (respondent == null)
				throw Error.ArgumentNull("respondent");

			var answer = new SurveyListSurveyAnswer
			{
				Respondent = respondent,
				BaseCardState = cardState,
				Date = date
			};

			baseCardSurvey.Answers.Add(answer);
			return answer;
		}

		/// <summary>
		///  Добавить дополнительную информацию к ответу на вопрос.
		/// </summary>
		/// <param name="answer">Ответ.</param>
		/// <param name="question">Вопрос.</param>
		/// <returns>Новая дополнительная информация к ответу на вопрос.</returns>
		public SurveyListSurveyAnswerIssue AddAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question)
		{
			if (answer == null)
				throw Error.ArgumentNull("answer");

			if (question == null)
				throw Error.ArgumentNull("question");

			var issue = new SurveyListSurveyAnswerIssue
			{
				Question = question
			};

			answer.Issues.Add(issue);
			return issue;
		}

		/// <summary>
		///  Найти дополнительную информацию к ответу на вопрос.
		/// </summary>
		/// <param name="answer">Ответ.</param>
		/// <param name="question">Вопрос.</param>
		/// <returns>Найденная дополнительная информация к ответу на вопрос.</returns>
		public SurveyListSurveyAnswerIssue FindOrCreateAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question)
		{
			SurveyListSurveyAnswerIssue answerIssue = FindAnswerIssue(answer, question);
			if (answerIssue == null)
				answerIssue = AddAnswerIssue(answer, question);

			return answerIssue;
		}

		/// <summary>
		///  Найти дополнительную информацию к ответу на вопрос.
		/// </summary>
		/// <param name="answer">Ответ.</param>
		/// <param name="question">Вопрос.</param>
		/// <returns>Найденная дополнительная информация к ответу на вопрос.</returns>
		public SurveyListSurveyAnswerIssue FindAnswerIssue(SurveyListSurveyAnswer answer, SurveyListSurveyQuestion question)
		{
			if (answer == null)
				throw Error.ArgumentNull("answer");

			if (question == null)
				throw Error.ArgumentNull("question");

			return answer.Issues.SingleOrDefault(item => item.Question == question);
		}

		/// <summary>
		///  Добавить значение для типа Boolean.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueBooleanValue(SurveyListSurveyAnswerIssue issue, bool value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Boolean = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа CardRef.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueCardReferenceValue(SurveyListSurveyAnswerIssue issue, Guid value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.CardRef = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа DateTime.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueDateTimeValue(SurveyListSurveyAnswerIssue issue, DateTime value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.DateTime = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Department.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueDepartmentValue(SurveyListSurveyAnswerIssue issue, StaffUnit value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Department = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Double.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueDoubleValue(SurveyListSurveyAnswerIssue issue, double value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Double = value;

			return result;
		}

		/// <summary>
		/// Добавить значение для типа Employee.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueEmployeeValue(SurveyListSurveyAnswerIssue issue, StaffEmployee value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Employee = value;

			return result;
		}

		/// <summary>
		/// Добавить значение для типа Employees.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="employeeIds">Массив Id Сотрудников.</param>
		/// <returns>Новое значение.</returns>
		public IEnumerable<SurveyListSurveyAnswerIssueValue> AddIssueEmployeesValue(SurveyListSurveyAnswerIssue issue, IEnumerable<Guid> employeeIds)
		{
			if (employeeIds != null)
			{
				if (employeeIds.Count() == 0)
				{
					SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
					result.Employee = null;
				}
				else
				{
					foreach (var employeeId in employeeIds)
					{
						SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
						result.Employee = this.StaffService.Get(employeeId);
					}
				}
			}

			return issue.Values;
		}

		/// <summary>
		///  Добавить значение для типа Enum.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueEnumValue(SurveyListSurveyAnswerIssue issue, SurveyListSurveyQuestionEnumValue value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Enum = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Folder.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueFolderValue(SurveyListSurveyAnswerIssue issue, FoldersFolder value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Folder = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Group.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueGroupValue(SurveyListSurveyAnswerIssue issue, StaffGroup value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Group = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Image.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueImageValue(SurveyListSurveyAnswerIssue issue, Guid value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Image = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Integer.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueIntegerValue(SurveyListSurveyAnswerIssue issue, int value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Integer = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Numerator.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="number">Число.</param>
		/// <param name="numericPartId">Идентификатор раздела нумератора, к которому относится значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueNumeratorValue(SurveyListSurveyAnswerIssue issue, string number, Guid numericPartId)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Number = number;
			result.NumericPart = numericPartId;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Operation.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueOperationValue(SurveyListSurveyAnswerIssue issue, StatesOperation value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Operation = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа PartnerCompany.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssuePartnerCompanyValue(SurveyListSurveyAnswerIssue issue, PartnersCompany value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.PartnerDepartment = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа PartnerEmployee.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssuePartnerEmployeeValue(SurveyListSurveyAnswerIssue issue, PartnersEmployee value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.PartnerEmployee = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа RoleModelRole.
        /// </summary>
        /// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
        /// <param name="value">Значение.</param>
        /// <returns>Новое значение.</returns>
        public SurveyListSurveyAnswerIssueValue AddIssueRoleModelRoleValue(SurveyListSurveyAnswerIssue issue, RoleModelRole value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.RoleModelRole = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа State.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueStateValue(SurveyListSurveyAnswerIssue issue, StatesState value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.State = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Category.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueCategoryValue(SurveyListSurveyAnswerIssue issue, CategoriesCategory value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Category = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа BaseUniversalItem.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueBaseUniversalItemValue(SurveyListSurveyAnswerIssue issue, BaseUniversalItem value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.BaseUniversalItem = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа String.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueStringValue(SurveyListSurveyAnswerIssue issue, string value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.String = value;

			return result;
		}

		/// <summary>
		///  Добавить значение для типа Variant.
		/// </summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <param name="value">Значение.</param>
		/// <returns>Новое значение.</returns>
		public SurveyListSurveyAnswerIssueValue AddIssueVariantValue(SurveyListSurveyAnswerIssue issue, object value)
		{
			SurveyListSurveyAnswerIssueValue result = CreateBaseCardValue(issue);
			result.Variant = value;

			return result;
		}

		/// <summary>
		///  Получить значение дополнительной информации к ответу на вопрос.
		/// </summary>
		/// <param name="issueValue">Значение дополнительной информации к ответу на вопрос.</param>
		/// <returns>Значение дополнительной информации к ответу на вопрос.</returns>
		public IEnumerable<object> GetIssueValue(SurveyListSurveyQuestionDataType dataType, IEnumerable<SurveyListSurveyAnswerIssueValue> issueValues)
		{
			List<object> result = new List<object>();

			foreach (SurveyListSurveyAnswerIssueValue issueValue in issueValues)
			{
				result.Add(GetIssueValue(dataType, issueValue));
			}

			return result;
		}

		/// <summary>
		///  Получить значение дополнительной информации к ответу на вопрос.
		/// </summary>
		/// <param name="issueValue">Значение дополнительной информации к ответу на вопрос.</param>
		/// <returns>Значение дополнительной информации к ответу на вопрос.</returns>
		public object GetIssueValue(SurveyListSurveyQuestionDataType dataType, SurveyListSurveyAnswerIssueValue issueValue)
		{
			switch (dataType)
			{
				case SurveyListSurveyQuestionDataType.Boolean:
					return issueValue.Boolean;
				case SurveyListSurveyQuestionDataType.CardRef:
					return issueValue.CardRef;
				case SurveyListSurveyQuestionDataType.Category:
					return GetObjectBaseId(issueValue.Category);
				case SurveyListSurveyQuestionDataType.DateTime:
				case SurveyListSurveyQuestionDataType.Date:
				case SurveyListSurveyQuestionDataType.Time:
					return issueValue.DateTime;
				case SurveyListSurveyQuestionDataType.Department:
					return GetObjectBaseId(issueValue.Department);
				case SurveyListSurveyQuestionDataType.Double:
					return issueValue.Double;
				case SurveyListSurveyQuestionDataType.Employee:
					return GetObjectBaseId(issueValue.Employee);
				case SurveyListSurveyQuestionDataType.Enum:
					return GetObjectBaseId(issueValue.Enum);
				case SurveyListSurveyQuestionDataType.Employees:
					return GetObjectBaseId(issueValue.Employee);
				case SurveyListSurveyQuestionDataType.Folder:
					return GetObjectBaseId(issueValue.Folder);
				case SurveyListSurveyQuestionDataType.Group:
					return GetObjectBaseId(issueValue.Group);
				case SurveyListSurveyQuestionDataType.Image:
					return issueValue.Image;
				case SurveyListSurveyQuestionDataType.Integer:
					return issueValue.Integer;
				case SurveyListSurveyQuestionDataType.Numerator:
					return issueValue.NumericPart;
				case SurveyListSurveyQuestionDataType.Operation:
					return GetObjectBaseId(issueValue.Operation);
				case SurveyListSurveyQuestionDataType.PartnerDepartment:
					return GetObjectBaseId(issueValue.PartnerDepartment);
				case SurveyListSurveyQuestionDataType.PartnerEmployee:
					return GetObjectBaseId(issueValue.PartnerEmployee);
				case SurveyListSurveyQuestionDataType.RoleModelRole:
					return GetObjectBaseId(issueValue.RoleModelRole);
				case SurveyListSurveyQuestionDataType.State:
					return GetObjectBaseId(issueValue.State);
				case SurveyListSurveyQuestionDataType.BaseUniversalItem:
					return GetObjectBaseId(issueValue.BaseUniversalItem);
				case SurveyListSurveyQuestionDataType.String:
					return issueValue.String;
				case SurveyListSurveyQuestionDataType.SetOfValues:
					if (issueValue.Variant == null)
						return string.Empty;

					if (!string.IsNullOrEmpty(issueValue.Variant.ToString()))
						return issueValue.Variant;

					return string.Empty;
				default:
					return issueValue.Variant;
			}
		}
		#endregion

		#region Работа со списком подписей и объектами подписи

		/// <summary>
		/// Создать список подписи.
		/// </summary>
		/// <returns>Новый список подписи.</returns>
		public SignatureList CreateSignatureList()
		{
			var SignatureList = new SignatureList();
			Context.AddObject(SignatureList);
			Context.SaveObject(SignatureList);
			return SignatureList;
		}

		#endregion

		#region Методы для электронного бюллетеня
		/// <summary>
		/// Добавить подпись.
		/// </summary>
		/// <remarks>
		/// Подпись вычисляется на основании частей подписи (не более одной части подписи каждого типа):<br/>
		/// - ответ на опрос, тип части подписи: <see cref="SurveyService.IssuesSignaturePartType"/>, описание части подписи: "Подпись ответа на опрос".
		/// </remarks>
		/// <param name="survey">Опрос.</param>
		/// <param name="answer">Ответ.</param>
		/// <param name="certificate">Сертификат.</param>
		/// <returns>Новая подпись.</returns>
		public BaseCardSignature AddSignature(SurveyListSurvey survey, SurveyListSurveyAnswer answer, X509Certificate2 certificate)
		{
			if (answer == null)
				throw Error.ArgumentNull("answer");

			if (survey.SignatureList == null)
				survey.SignatureList = CreateSignatureList();

			// добавление объекта подписи и расчет переменных подписи
			BaseCardSignature signature = BaseCardService.AddSignature(survey.SignatureList, certificate, null, null);

			// подпись ответа на опрос
			ComputeAnswerSignature(signature, certificate, answer.Issues);

			answer.Signature = signature;

			return signature;
		}

		/// <summary>
		/// Проверить подпись.
		/// </summary>
		/// <param name="answer">Ответ.</param>
		/// <param name="certificate">Сертификат.</param>
		/// <returns>Результат проверки подписи.</returns>
		public BaseCardSignatureVerification VerifySignature(SurveyListSurveyAnswer answer, X509Certificate2 certificate)
		{
			if (answer == null)
				throw Error.ArgumentNull("answer");

			var signatureVerificationData = new Dictionary<BaseCardSignaturePart, Stream>();
			foreach (BaseCardSignaturePart signaturePart in answer.Signature.Parts)
			{
				if ((signaturePart.Type == IssuesSignaturePartType) && (answer.Issues.Count > 0))
					signatureVerificationData.Add(signaturePart, GetAnswerStream(answer.Issues));
			}

			return BaseCardService.VerifySignature(answer.Signature, signatureVerificationData, certificate);
		}

		/// <summary>
		/// Получить хеш для ответа.
		/// </summary>
		/// <param name="answer">Ответ.</param>
		/// <returns>Массив байтов - хеш.</returns>
		public byte[] GetAnswerHash(SurveyListSurveyAnswer answer)
		{
			using (Stream answerStream = GetAnswerStream(answer.Issues))
			using (SHA512Managed SHA512 = new SHA512Managed())
			{
				return SHA512.ComputeHash(answerStream);
			}
		}

		#endregion

		#region Вспомогательные методы

		/// <summary> Создать значение дополнительной информации к ответу на вопрос.</summary>
		/// <param name="issue">Дополнительная информация к ответу на вопрос.</param>
		/// <returns>Значение дополнительной информации к ответу на вопрос.</returns>
		private SurveyListSurveyAnswerIssueValue CreateBaseCardValue(SurveyListSurveyAnswerIssue issue)
		{
			if (issue == null)
				throw Error.ArgumentNull("issue");

			var value = new SurveyListSurveyAnswerIssueValue();
			issue.Values.Add(value);
			return value;
		}

		private object GetObjectBaseId(ObjectBase objectBase)
		{
			if (objectBase == null)
				return System.Guid.Empty;

			return Context.GetObjectRef(objectBase).Id;
		}

		/// <summary>
		/// Дополнить вычисление подписи данными ответа на опрос
		/// </summary>
		/// <param name="signature">Объект подписи.</param>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="answerIssues">Части ответа.</param>
		private void ComputeAnswerSignature(BaseCardSignature signature, X509Certificate2 certificate, IEnumerable<SurveyListSurveyAnswerIssue> answerIssues)
		{
			using (Stream dataStream = GetAnswerStream(answerIssues))
			{
				if (dataStream.Length > 0)
				{
					byte[] computedSignature = BaseCardService.ComputeSignature(dataStream, certificate);
					BaseCardService.AddSignaturePart(signature, IssuesSignaturePartType, computedSignature, Resources.SurveyService_AnswerSignature, Guid.Empty, Guid.Empty, null);
				}
			}
		}

		/// <summary>
		/// Получить поток данных ответа на опрос.
		/// </summary>
		/// <param name="answerIssues">Части ответа.</param>
		/// <returns>Поток данных ответа на опрос.</returns>
		private Stream GetAnswerStream(IEnumerable<SurveyListSurveyAnswerIssue> answerIssues)
		{
			MemoryStream dataStream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();

			foreach (SurveyListSurveyAnswerIssue issue in answerIssues)
			{
				if (issue != null && issue.Values.Count > 0)
				{
					foreach (SurveyListSurveyAnswerIssueValue value in issue.Values)
					{
						object issueValue = GetIssueValue(issue.Question.DataType, value);
						if (issueValue != null)
							formatter.Serialize(dataStream, issueValue);
					}
				}
			}

			dataStream.Position = 0;
			return dataStream;
		}

		#endregion

		#region Поля класса

		private static readonly Guid IssuesSignaturePartType = new Guid("AD1C9D88-57F1-4b0d-BDAF-196404CEA363");

		#endregion
	}
}
