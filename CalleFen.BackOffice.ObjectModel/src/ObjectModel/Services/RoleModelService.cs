/*
 * Reads and edits one role model object, fetched from the context by a fixed id. The model holds
 * role settings per card kind, one container of common roles, roles with nested condition groups,
 * and links that give a status to each role, state and operation. Most kind-based lookups first
 * map the kind through the kind service's preferred kind, so several kinds can share one settings
 * entry. The common-roles container is created and saved on first need, and several methods
 * trigger that as a side effect. Other methods build localized text for condition values, validate
 * role conditions, and combine link statuses into one operation status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using System.Globalization;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// The service has no fields of its own. Every property and lookup goes back to the context, so
	/// each public method sees the model's state at the time of the call.
	/// </summary>
	internal class RoleModelService : ContextService, IRoleModelService
	{
		#region Properties

		/// <summary>
		/// Read from the context on each access. All settings, custom operations and custom
		/// parameters changed below belong to this one object.
		/// </summary>
		public RoleModel RolesDictionary { get { return Context.GetObject<RoleModel>(RefRoleModel.ID); } }

		/// <summary>
		/// Resolved from the context on each use. It maps a kind to its preferred kind, which the
		/// kind-based lookups in this class rely on.
		/// </summary>
		private IKindService KindService { get { return Context.GetService<IKindService>(); } }

		#endregion

		#region Public methods

		/// <summary>
		/// Looks up the preferred kind first, so asking for a kind that maps to another kind
		/// returns or creates that other kind's entry. The new entry is only added to the model's
		/// collection. Unlike the common container, it is not passed to SaveObject here.
		/// </summary>
		public RoleModelCardKindRoleSetting GetOrCreatePreferredCardKindSetting(KindsCardKind cardKind)
		{
			KindsCardKind preferedKind = KindService.GetPreferredCardKind(cardKind);
			RoleModelCardKindRoleSetting settings = GetKindRoleSettings(preferedKind);

			if (settings == null)
				settings = CreateKindRoleSettings(preferedKind);

			return settings;
		}

		public RoleModelCardKindRoleSetting GetKindRoleSettings(KindsCardKind cardKind)
		{
			// Exact match on the given kind with no preferred-kind mapping. Returns null when
			// there is no entry, and the first entry when there are several. The common container
			// has Kind = null, so a null argument can match it.
			return RolesDictionary.CardKindRoleSettings.FirstOrDefault(item => item.Kind == cardKind);
		}

		/// <summary>
		/// Read-only counterpart of GetOrCreatePreferredCardKindSetting: it returns null instead of
		/// creating an entry.
		/// </summary>
		public RoleModelCardKindRoleSetting GetPreferredCardKindSetting(KindsCardKind cardKind)
		{
			KindsCardKind preferedKind = KindService.GetPreferredCardKind(cardKind);

			return GetKindRoleSettings(preferedKind);
		}

		/// <summary>
		/// Does not check for an existing entry. Calling it twice for one kind adds two entries,
		/// and the lookups above then return only the first. Callers check first, as
		/// GetOrCreatePreferredCardKindSetting does.
		/// </summary>
		public RoleModelCardKindRoleSetting CreateKindRoleSettings(KindsCardKind cardKind)
		{
			RoleModelCardKindRoleSetting setting = new RoleModelCardKindRoleSetting() { Kind = cardKind };
			RolesDictionary.CardKindRoleSettings.Add(setting);
			return setting;
		}

		/// <summary>
		/// kindRoleSettings must already be in the model, with a non-null Kind. GetDefaultName
		/// reads the kind's Name and finds the entry with Single.
		/// </summary>
		public RoleModelRole CreateRole(RoleModelCardKindRoleSetting kindRoleSettings)
		{
			if (kindRoleSettings == null)
			{
				throw Error.ArgumentNull(nameof(kindRoleSettings));
			}

			RoleModelRole role = new RoleModelRole();
			// The name is chosen before the role is added, so the new role never clashes with its
			// own name.
			role.Name = GetDefaultName(kindRoleSettings.Kind);

			// The same new group becomes the role's root and is also passed to AddConditionGroup.
			// Validate and GetConditionsByCardType start their walks from ConditionGroup, so this
			// root must be set.
			RoleModelRoleConditionGroup rootConditionGroup = new RoleModelRoleConditionGroup();
			role.ConditionGroup = rootConditionGroup;
			role.AddConditionGroup(rootConditionGroup);
			kindRoleSettings.Roles.Add(role);
			return role;
		}

		public void DeleteRole(RoleModelRole role)
		{
			if (role == null)
			{
				throw Error.ArgumentNull(nameof(role));
			}

			if (role.IsCommon)
			{
				// Calling this may create and save the common container even though a role is only
				// being deleted. A role that is not in the container is ignored, with no error.
				RoleModelCardKindRoleSetting settings = FindKindCommonRoleSettings();
				if (settings.Roles.Contains(role))
				{
					settings.Roles.Remove(role);
				}
			}
			else
			{
				// Non-common roles are removed from whichever settings entry owns them. If there
				// is no owner, or the owner does not list the role, nothing happens.
				RoleModelCardKindRoleSetting kindSettins = ObjectHelper.GetParent<RoleModelCardKindRoleSetting>(role);
				if (kindSettins != null && kindSettins.Roles.Contains(role))
				{
					kindSettins.Roles.Remove(role);
				}
			}
		}

		/// <summary>
		/// Returns a new list with the kind's own roles first and the common roles after them.
		/// Changing the list leaves the settings collections as they are. A kind with no settings
		/// gets only the common roles.
		/// </summary>
		public IList<RoleModelRole> GetRoles(KindsCardKind cardKind)
		{
			List<RoleModelRole> result = new List<RoleModelRole>();
			KindsCardKind preferedKind = KindService.GetPreferredCardKind(cardKind);

			RoleModelCardKindRoleSetting currentKindSettings = GetKindRoleSettings(preferedKind);
			if (currentKindSettings != null)
			{
				result.AddRange(currentKindSettings.Roles);
			}

			// Also creates and saves the common container if it is missing, so even a read through
			// GetRoles can write to the model.
			RoleModelCardKindRoleSetting commonKindSettings = FindKindCommonRoleSettings();
			result.AddRange(commonKindSettings.Roles);

			return result;
		}

		public RoleModelCardKindRoleSetting FindKindCommonRoleSettings()
		{
			// SingleOrDefault throws if more than one entry is flagged as the common container.
			// The code below keeps that count at one by creating the container only when none
			// exists.
			RoleModelCardKindRoleSetting commonKindSettings = RolesDictionary.CardKindRoleSettings.SingleOrDefault(item => item.CommonRolesContainer);
			if (commonKindSettings == null)
			{
				// The container has no kind. A null Kind together with the CommonRolesContainer
				// flag is what marks it.
				commonKindSettings = new RoleModelCardKindRoleSetting() { Kind = null, CommonRolesContainer = true };
				RolesDictionary.CardKindRoleSettings.Add(commonKindSettings);
				// Saved right away, unlike kind entries made by CreateKindRoleSettings, so later
				// calls find the same container.
				this.Context.SaveObject(commonKindSettings);
			}
			return commonKindSettings;
		}

		/// <summary>
		/// The group is only appended to role.ConditionGroups, and role.ConditionGroup is left as
		/// it is.
		/// </summary>
		public RoleModelRoleConditionGroup AddRootConditionGroup(RoleModelRole role)
		{
			if (role == null)
			{
				throw Error.ArgumentNull(nameof(role));
			}

			RoleModelRoleConditionGroup result = new RoleModelRoleConditionGroup();
			role.ConditionGroups.Add(result);
			return result;
		}

		/// <summary>
		/// Builds nested trees: the new group becomes a child of the given group, and Validate and
		/// AppendConditionGroupConditions walk into it recursively.
		/// </summary>
		public RoleModelRoleConditionGroup AddConditionGroup(RoleModelRoleConditionGroup parentConditionGroup)
		{
			if (parentConditionGroup == null)
			{
				throw Error.ArgumentNull(nameof(parentConditionGroup));
			}

			RoleModelRoleConditionGroup result = new RoleModelRoleConditionGroup();
			parentConditionGroup.ConditionGroups.Add(result);
			return result;
		}

		/// <summary>
		/// The new condition gets default Parameter, Operation and Value. ValidateRoles reports it
		/// until a value is set that matches its operation (see CheckConditionValue).
		/// </summary>
		public RoleModelRoleCondition AddCondition(RoleModelRoleConditionGroup conditionGroup)
		{
			if (conditionGroup == null)
			{
				throw Error.ArgumentNull(nameof(conditionGroup));
			}

			RoleModelRoleCondition result = new RoleModelRoleCondition();
			conditionGroup.Conditions.Add(result);
			return result;
		}

		/// <summary>
		/// Not attached to anything. The caller stores it as a condition's Value. When IsField is
		/// false, GetStaffValueDescription shows just StoredProcedure for it.
		/// </summary>
		public RoleModelCardField CreateCardField(string storedProcedure)
		{
			return new RoleModelCardField { StoredProcedure = storedProcedure };
		}

		/// <summary>
		/// Names a section field and, optionally, a field in a referenced section.
		/// GetStaffValueDescription follows the reference to build text such as section, field,
		/// reference section and reference field joined by dots.
		/// </summary>
		public RoleModelCardField CreateCardField(Guid sectionId, string fieldAlias, Guid? refSectionId, string refFieldAlias)
		{
			return new RoleModelCardField { SectionId = sectionId, FieldAlias = fieldAlias, ReferenceSectionId = refSectionId, ReferenceFieldAlias = refFieldAlias };
		}

		/// <summary>
		/// Used as the value of a Today condition. GetDateValueDescription loads the calendar by
		/// BusinessCalendarId to print its name.
		/// </summary>
		public RoleModelConditionDayWorkStatus CreateDayWorkStatus(RoleModelConditionValueDayWorkStatus status, Guid businessCalendarId)
		{
			return new RoleModelConditionDayWorkStatus { Status = status, BusinessCalendarId = businessCalendarId };
		}

		/// <summary>
		/// Used as the value of a Now condition. GetTimeValueDescription loads the calendar by
		/// BusinessCalendarId.
		/// </summary>
		public RoleModelConditionTimeWorkStatus CreateTimeWorkStatus(RoleModelConditionValueTimeWorkStatus status, Guid businessCalendarId)
		{
			return new RoleModelConditionTimeWorkStatus { Status = status, BusinessCalendarId = businessCalendarId };
		}

		/// <summary>
		/// Appended to the model-wide list without checking for an existing name or alias.
		/// </summary>
		public RoleModelCustomOperation AddCustomOperation(string name, string alias)
		{
			RoleModelCustomOperation operation = new RoleModelCustomOperation() { Name = name, OperationAlias = alias };
			RolesDictionary.CustomOperations.Add(operation);
			return operation;
		}

		/// <summary>
		/// Appended to the model-wide list without checking for an existing name.
		/// </summary>
		public RoleModelCustomParameter AddCustomParameter(string name, RoleModelCustomParameterType paramType)
		{
			RoleModelCustomParameter parameter = new RoleModelCustomParameter() { Name = name, Type = paramType };
			RolesDictionary.CustomParameters.Add(parameter);
			return parameter;
		}

		/// <summary>
		/// Works as an upsert on the operation, role and state triple within one settings entry.
		/// Repeated calls for the same triple only change the status. This keeps at most one link
		/// per triple, which the ToDictionary in GetOperationStatus needs.
		/// </summary>
		public RoleModelLink AddLink(RoleModelCardKindRoleSetting roleSetting, StatesOperation operation, RoleModelRole role, StatesState state, RoleModelOperationStatus newLinkStatus)
		{
			RoleModelLink link = roleSetting.Links.FirstOrDefault(l => l.Operation == operation && l.Role == role && l.State == state);
			if (link != null)
			{
				link.Status = newLinkStatus;
			}
			else
			{
				link = new RoleModelLink { Operation = operation, Role = role, State = state, Status = newLinkStatus };
				roleSetting.Links.Add(link);
			}

			return link;
		}

		/// <summary>
		/// Перемещает роль на уровень общих
		/// </summary>
		/// <param name="role">Роль, которую надо перенести</param>
		public void MakeRoleCommon(RoleModelRole role)
		{
			if (role == null)
				throw Error.ArgumentNull(nameof(role));

			// The result is discarded. The call only throws InvalidOperationException unless
			// exactly one settings entry holds the role. A role already in the common container
			// passes this check.
			RolesDictionary.CardKindRoleSettings.Single(item => item.Roles.Contains(role));
			RoleModelCardKindRoleSetting commonSettings = FindKindCommonRoleSettings();
			// The move goes through the context rather than by editing the two Roles collections
			// directly.
			this.Context.MoveObject(role, commonSettings.Roles);
		}

		/// <summary>
		/// Перемещает роль на уровень видов карточек
		/// </summary>
		/// <param name="role">Роль, которую надо перенести</param>
		/// <param name="cardKind">Вид карточки, на уровень которого надо перенести роль</param>
		public void MakeRoleNotCommon(RoleModelRole role, KindsCardKind cardKind)
		{
			if (role == null)
				throw Error.ArgumentNull(nameof(role));

			if (cardKind == null)
				throw Error.ArgumentNull(nameof(cardKind));

			// Uses the preferred kind and creates its entry if needed, so the role lands where
			// GetRoles and GetOperationStatus will look for it.
			RoleModelCardKindRoleSetting settings = GetOrCreatePreferredCardKindSetting(cardKind);
			// The result is unused. The call only makes sure the common container exists, creating
			// and saving it if needed, before the move.
			FindKindCommonRoleSettings();
			this.Context.MoveObject(role, settings.Roles);
		}

		/// <summary>
		/// Возвращает описание заданных значений в соответствии с параметром условия
		/// </summary>
		/// <param name="condition">Условие, ззначения для которого необходимо получить</param>
		/// <returns>Описание значения условия для локали текущего культурного стандарта</returns>
		public string GetConditionValueDescription(RoleModelRoleCondition condition)
		{
			// Gives an empty string when Value is null or the parameter is not listed below, for
			// example Everyone or Field.
			string result = string.Empty;

			if (condition.Value != null)
			{
				switch (condition.Parameter)
				{
					//сотрудники и должности
					case RoleModelRoleConditionParameter.SubordinatesAll:
					case RoleModelRoleConditionParameter.SubordinatesPermDeputy:
					case RoleModelRoleConditionParameter.SubordinatesTempDeputy:
					case RoleModelRoleConditionParameter.Deputized:
					case RoleModelRoleConditionParameter.Deputy:
					case RoleModelRoleConditionParameter.DeputyForSign:
					case RoleModelRoleConditionParameter.FirstActiveDeputy:
					case RoleModelRoleConditionParameter.FirstActiveDeputyByPerf:
					case RoleModelRoleConditionParameter.FirstActiveDeputyBySignature:
					case RoleModelRoleConditionParameter.FirstActiveDeputyOfTheResponsiblePerformer:
					case RoleModelRoleConditionParameter.FirstActivePermanentDeputy:
					case RoleModelRoleConditionParameter.FirstActiveTempDeputy:
					case RoleModelRoleConditionParameter.I:
					case RoleModelRoleConditionParameter.InactiveMeIsFirstActive:
					case RoleModelRoleConditionParameter.Manager:
					case RoleModelRoleConditionParameter.MeIsFirstPermanent:
					case RoleModelRoleConditionParameter.Subordinates:
						// For staff parameters the text depends on the operation, not the
						// parameter. See GetStaffValueDescription.
						result = GetStaffValueDescription(condition);
						break;
					//даты
					case RoleModelRoleConditionParameter.Today:
						// A Today value may be a DateTime, a DayOfWeek or a working-day status,
						// and each is formatted differently.
						result = GetDateValueDescription(condition.Value);
						break;
					//время
					case RoleModelRoleConditionParameter.Now:
						result = GetTimeValueDescription(condition.Value);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Возвращает описание значения типа DateTime и его производных с учетом культурных стандартов текущего потока
		/// </summary>
		/// <param name="value">Объект типа DateTime или производный тип, который необходимо получить его строковое представление</param>
		public string GetDateValueDescription(object value)
		{
			if (value is DateTime)
			{
				// "D" is the long date pattern of the thread's current culture.
				return ((DateTime)value).ToString("D");
			}
			if (value is DayOfWeek)
			{
				return GetDayOfWeekDescription((DayOfWeek)value);
			}
			if (value is RoleModelConditionDayWorkStatus)
			{
				var dayMode = value as RoleModelConditionDayWorkStatus;
				var descr = new StringBuilder();
				// The result is the status text, a slash, then the calendar's name. The calendar
				// must exist, because its MainInfo is read without a null check.
				Calendar calendar = Context.GetObject<Calendar>(dayMode.BusinessCalendarId);
				descr.Append(GetDayStatusDescription(dayMode.Status));
				descr.Append("/");
				descr.Append(calendar.MainInfo.Name);
				return descr.ToString();
			}
			// Any other value type gives an empty string.
			return string.Empty;
		}

		/// <summary>
		/// Возвращает описание значения типа DateTime и его производных в контексте времени с учетом культурных стандартов текущего потока
		/// </summary>
		/// <param name="value">Объект типа DateTime или производный тип, который необходимо получить его строковое представление</param>
		public string GetTimeValueDescription(object value)
		{
			if (value is DateTime)
			{
				// "t" is the short time pattern of the current culture, so only hours and minutes
				// appear.
				return ((DateTime)value).ToString("t");
			}
			if (value is RoleModelConditionTimeWorkStatus)
			{
				var timeMode = value as RoleModelConditionTimeWorkStatus;
				var descr = new StringBuilder();
				// Same "status/calendar" layout as the working-day case above.
				Calendar calendar = Context.GetObject<Calendar>(timeMode.BusinessCalendarId);
				descr.Append(GetTimeStatusDescription(timeMode.Status));
				descr.Append("/");
				descr.Append(calendar.MainInfo.Name);
				return descr.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Возвращает название дня недели для заданного дня в соответствии с культурным стандартом текущего потока.
		/// </summary>
		/// <param name="dayOfWeek">День недели, для которого необходимо получить его локализованное имя.</param>
		public string GetDayOfWeekDescription(DayOfWeek dayOfWeek)
		{
			// DayOfWeek runs from Sunday = 0 to Saturday = 6, the same order as DayNames, so the
			// cast gives the right index. ToTitleCase capitalizes names that a culture stores in
			// lower case.
			return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)dayOfWeek]);
		}

		/// <summary>
		/// Возвращает строку с описанием типа рабочего дня в соответствии с культурным стандартом текущего потока
		/// </summary>
		/// <param name="dayType">Тип рабочего дня, для которого надо получить описание</param>
		public string GetDayStatusDescription(RoleModelConditionValueDayWorkStatus dayType)
		{
			string result = string.Empty;
			switch (dayType)
			{
				case RoleModelConditionValueDayWorkStatus.Workday:
					result = Resources.RoleModelService_ConditionValueDateWork;
					break;
				case RoleModelConditionValueDayWorkStatus.Holiday:
					result = Resources.RoleModelService_ConditionValueDateNotWork;
					break;
				default:
					// Values other than the two known ones fall back to the enum member name.
					result = dayType.ToString();
					break;
			}
			return result;
		}

		/// <summary>
		/// Возвращает строку с описанием типа рабочего времени в соответствии с культурным стандартом текущего потока
		/// </summary>
		/// <param name="timeType">Тип рабочего времени, для которого надо получить описание</param>
		public string GetTimeStatusDescription(RoleModelConditionValueTimeWorkStatus timeType)
		{
			string result = string.Empty;
			// There is no default branch, so any other value gives an empty string, unlike the
			// day-status version, which falls back to the enum name.
			switch (timeType)
			{
				case RoleModelConditionValueTimeWorkStatus.WorkTime:
					result = Resources.RoleModelService_ConditionValueTimeWork;
					break;
				case RoleModelConditionValueTimeWorkStatus.FreeTime:
					result = Resources.RoleModelService_ConditionValueTimeNotWork;
					break;
			}
			return result;
		}

		/// <summary>
		/// Возвращает список связей для карточки из моделей ролей
		/// </summary>
		/// <param name="cardId">Идентификатор карточки</param>
		/// <returns>Список связей для карточки из моделей ролей</returns>
		public IEnumerable<RoleModelLink> GetLinks(Guid cardId)
		{
			// Loads the card and delegates to the overload that takes a card.
			BaseCard card = Context.GetObject<BaseCard>(cardId);
			return GetLinks(card);
		}

		/// <summary>
		/// Возвращает список связей для карточки из моделей ролей
		/// </summary>
		/// <param name="card">Карточка, для которой необходимо получить связи</param>
		/// <returns>Список связей для карточки из моделей ролей</returns>
		public IEnumerable<RoleModelLink> GetLinks(BaseCard card)
		{
			RoleModel model = Context.GetObject<RoleModel>(RefRoleModel.ID);
			// Same preferred-kind lookup as GetPreferredCardKindSetting, but done inline on a
			// model fetched here.
			KindsCardKind cardKind = KindService.GetPreferredCardKind(card.SystemInfo.CardKind);
			RoleModelCardKindRoleSetting roleSetting = model.CardKindRoleSettings.FirstOrDefault(item => item.Kind == cardKind);
			// A kind with no settings gives an empty array instead of null or an exception.
			// GetOperationStatus throws in that case.
			return roleSetting == null ? new RoleModelLink[0] : roleSetting.Links;
		}

		/// <summary>
		/// Удаляет настройки ролей для указанного вида карточки.
		/// </summary>
		/// <param name="cardKind">Вид карточки, для которого необходимо удалить настройки.</param>
		/// <returns>True, если удаление прошло успешно, иначе - False.</returns>
		public bool RemoveCardKindRoleSetting(KindsCardKind cardKind)
		{
			// Uses the exact kind with no preferred-kind mapping. It gives false when no entry
			// exists or Remove fails. Only the first matching entry is removed.
			RoleModelCardKindRoleSetting roleSetting = GetKindRoleSettings(cardKind);
			return (roleSetting != null && RolesDictionary.CardKindRoleSettings.Remove(roleSetting));

		}

		/// <summary>
		/// Получает статус связи между переданными ролями, состоянием и операцией для заданного вида карточек.
		/// Используется один из следующих правил:
		/// Если хотя бы один из переданных ролей запрещен выполнение - статус – запрет;
		/// Если хотя бы один из ролей разрешен, а у остальных - не определено выполнение - статус – разрешен;
		/// Во всех остальных случаях статус – не определен.
		/// </summary>
		/// <param name="kind">Вид карточки, для которого необходимо получить значения.</param>
		/// <param name="roles">Перечень ролей, для которых необходимо получить значения.</param>
		/// <param name="state">Состояние, для которого необходимо получить значения.</param>
		/// <param name="operation">Операция, для которой необходимо получить значения.</param>
		public RoleModelOperationStatus GetOperationStatus(KindsCardKind kind, IEnumerable<RoleModelRole> roles, StatesState state, StatesOperation operation)
		{
			if (state == null) throw ServiceError.ArgumentNull(nameof(state));
			if (operation == null) throw ServiceError.ArgumentNull(nameof(operation));

			// примечания: в случае, если нет связей - возвращает не определено
			// в случае, если для операции и состояния нет связей для роли, та не учитывается
			RoleModelOperationStatus result = RoleModelOperationStatus.NotAllowed;
			RoleModelCardKindRoleSetting kindRoleSettings = GetPreferredCardKindSetting(kind);
			if (kindRoleSettings == null)
			{
				// Unlike GetLinks, a kind with no settings is an error here.
				throw ServiceError.SettingsForKindAreNull();
			}
			//получение списка связей с заданной операцией и состоянием
			Dictionary<RoleModelRole, RoleModelLink> roleLinks = kindRoleSettings.Links.Where(link => link.Operation == operation && link.State == state).Where(link => link.Role != null && link.State != null && link.Operation != null).ToDictionary(link => link.Role);

			// Example: roles A (no link), B (Allowed) and C (Denied). A leaves the result at
			// NotAllowed, B sets it to Allowed, and C returns Denied at once. Without C the result
			// is Allowed. An empty sequence gives NotAllowed.
			foreach (RoleModelRole role in roles)
			{
				//список связей, содержащих текущее состояние, операцию и роль
				RoleModelOperationStatus status = GetOperationStatus(role, roleLinks);
				if (status == RoleModelOperationStatus.Denied)
				{
					return RoleModelOperationStatus.Denied;
				}
				else if (status == RoleModelOperationStatus.Allowed)
				{
					result = RoleModelOperationStatus.Allowed;
				}
			}

			return result;
		}

		/// <summary>
		/// Возвращает уникальные условия для заданного типа карточки
		/// </summary>
		/// <param name="cardTypeId">Тип карточки, для которого надо получить условия.</param>
		public IEnumerable<RoleModelRoleCondition> GetConditionsByCardType(Guid cardTypeId)
		{
			// Collects conditions from every settings entry whose kind belongs to the card type.
			// The common container has a null Kind, so it is skipped. Roles without a root group
			// are skipped too.
			var kindService = Context.GetService<IKindService>();
			var cardType = kindService.GetCardType(cardTypeId);
			List<RoleModelRoleCondition> allConditions = new List<RoleModelRoleCondition>();
			foreach (var setting in RolesDictionary.CardKindRoleSettings.Where(setting => setting != null && setting.Kind != null && setting.Kind.KindsCardType == cardType))
			{
				foreach (var role in setting.Roles.Where(_role => _role != null && _role.ConditionGroup != null))
				{
					// The walk is depth-first. Duplicates are not removed.
					AppendConditionGroupConditions(role.ConditionGroup, ref allConditions);
				}
			}

			return allConditions;
		}

		/// <summary>
		/// Проверка ролей заданного вида карточки. 
		/// </summary>
		/// <param name="kind">Вид карточки, для которого необходимо выполнить проверку ролей.</param>
		/// <param name="reasons">Перечень ошибок, информация о которых будет содержаться в модели ролей.</param>
		/// <returns>Результат выполнения проверки ролей.</returns>
		public bool ValidateRoles(KindsCardKind kind, out IList<string> reasons)
		{
			// Checks the kind's own roles and the common roles, as GetRoles returns them. It does
			// not stop at the first failure, so reasons can hold one message per bad condition.
			var allRoles = GetRoles(kind);
			// Success creates a new instance on each access, so every call starts with an empty
			// list and Ok set to true.
			ValidationResult result = ValidationResult.Success;
			foreach (var role in allRoles)
				Validate(role, result);
			reasons = result.Reasons;
			return result.Ok;
		}

		#endregion

		#region Private methods

		private void Validate(RoleModelRole role, ValidationResult result)
		{
			// The role's ConditionGroup must be non-null. CreateRole always sets it.
			Validate(role, role.ConditionGroup, result);
		}

		/// <summary>
		/// Checks the group's own conditions before recursing into its subgroups, so messages
		/// follow the tree's depth-first order.
		/// </summary>
		private void Validate(RoleModelRole role, RoleModelRoleConditionGroup roleModelRoleConditionGroup, ValidationResult result)
		{
			foreach (var condition in roleModelRoleConditionGroup.Conditions)
			{
				Validate(role, condition, result);
			}
			foreach (var group in roleModelRoleConditionGroup.ConditionGroups)
			{
				Validate(role, group, result);
			}
		}

		private void Validate(RoleModelRole role, RoleModelRoleCondition condition, ValidationResult result)
		{
			// Everyone conditions need no value and are valid for any role, so both checks are
			// skipped.
			if (condition.Parameter == RoleModelRoleConditionParameter.Everyone)
				return;

			if (!CheckConditionValue(condition))
			{
				// The message fills the resource template with the role name and localized
				// parameter and operation text. At most one message per condition is added,
				// because each failing check returns.
				var message = string.Format(CultureInfo.InvariantCulture, Resources.RoleModel_Err_ConditionValueNotSet,
					role.Name,
					GetParameterDescription(condition.Parameter),
					GetOperationDescription(condition.Operation));
				result.AddError(message);
				return;
			}

			if (!CheckCommonRoleCondition(role, condition))
			{
				var message = string.Format(CultureInfo.InvariantCulture, Resources.RoleModel_Err_CommonRoleSettings,
					role.Name,
					GetParameterDescription(condition.Parameter),
					GetOperationDescription(condition.Operation));
				result.AddError(message);
				return;
			}
		}

		/// <summary>
		/// Gives the localized parameter name, and the enum member name for anything not listed.
		/// </summary>
		public static string GetParameterDescription(RoleModelRoleConditionParameter parameter)
		{
			string result = string.Empty;
			switch (parameter)
			{
				case RoleModelRoleConditionParameter.I: result = Resources.RoleModel_ConditionParameterI; break;
				case RoleModelRoleConditionParameter.Manager: result = Resources.RoleModel_ConditionParameterManager; break;
				case RoleModelRoleConditionParameter.Subordinates: result = Resources.RoleModel_ConditionParameterSubordinates; break;
				case RoleModelRoleConditionParameter.SubordinatesAll: result = Resources.RoleModel_ConditionParameterSubordinatesAll; break;
				case RoleModelRoleConditionParameter.SubordinatesTempDeputy: result = Resources.RoleModel_ConditionParameterSubordinatesTempDeputies; break;
				case RoleModelRoleConditionParameter.SubordinatesPermDeputy: result = Resources.RoleModel_ConditionParameterSubordinatesPermDeputies; break;
				case RoleModelRoleConditionParameter.Deputy: result = Resources.RoleModel_ConditionParameterDeputy; break;
				case RoleModelRoleConditionParameter.Deputized: result = Resources.RoleModel_ConditionParameterDeputized; break;
				case RoleModelRoleConditionParameter.Today: result = Resources.RoleModel_ConditionParameterToday; break;
				case RoleModelRoleConditionParameter.Now: result = Resources.RoleModel_ConditionParameterNow; break;
				case RoleModelRoleConditionParameter.Everyone: result = Resources.RoleModel_Res_RoleEveryone; break;
				case RoleModelRoleConditionParameter.FirstActiveDeputy: result = Resources.RoleModel_FirstActiveDeputy; break;
				case RoleModelRoleConditionParameter.FirstActivePermanentDeputy: result = Resources.RoleModel_FirstActivePermanentDeputy; break;
				case RoleModelRoleConditionParameter.FirstActiveTempDeputy: result = Resources.RoleModel_FirstActiveTempDeputy; break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyByPerf: result = Resources.RoleModel_FirstActiveDeputyByPerf; break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyOfTheResponsiblePerformer: result = Resources.RoleModel_FirstActiveDeputyOfTheResponsiblePerformer; break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyBySignature: result = Resources.RoleModel_FirstActiveDeputyBySignature; break;
				case RoleModelRoleConditionParameter.InactiveMeIsFirstActive: result = Resources.RoleModel_InactiveMeIsFirstActive; break;
				case RoleModelRoleConditionParameter.MeIsFirstPermanent: result = Resources.RoleModel_MeIsFirstPermanent; break;
				case RoleModelRoleConditionParameter.Field: result = Resources.RoleModel_Field; break;
				case RoleModelRoleConditionParameter.DeputyForSign: result = Resources.RoleModel_DeputyForSign; break;
				default: result = parameter.ToString(); break;
			}
			return result;
		}

		/// <summary>
		/// Same pattern for operations, also falling back to the enum member name.
		/// </summary>
		public static string GetOperationDescription(RoleModelRoleConditionOperation operation)
		{
			string result = string.Empty;
			switch (operation)
			{
				case RoleModelRoleConditionOperation.Equals: result = Resources.RoleModel_ConditionOperationEquals; break;
				case RoleModelRoleConditionOperation.Greater: result = Resources.RoleModel_ConditionOperationGreater; break;
				case RoleModelRoleConditionOperation.GreaterOrEquals: result = Resources.RoleModel_ConditionOperationGreaterOrEquals; break;
				case RoleModelRoleConditionOperation.Less: result = Resources.RoleModel_ConditionOperationLess; break;
				case RoleModelRoleConditionOperation.LessOrEquals: result = Resources.RoleModel_ConditionOperationLessOrEquals; break;
				case RoleModelRoleConditionOperation.NotEquals: result = Resources.RoleModel_ConditionOperationNotEquals; break;
				case RoleModelRoleConditionOperation.IsManager: result = Resources.RoleModel_ConditionOperationIsManager; break;
				case RoleModelRoleConditionOperation.HoldsPosition: result = Resources.RoleModel_ConditionOperationHoldsPosition; break;
				case RoleModelRoleConditionOperation.SameDepartment: result = Resources.RoleModel_ConditionOperationSameDepartment; break;
				case RoleModelRoleConditionOperation.InGroup: result = Resources.RoleModel_ConditionOperationInGroup; break;
				case RoleModelRoleConditionOperation.NotInGroup: result = Resources.RoleModel_ConditionOperationNotInGroup; break;
				case RoleModelRoleConditionOperation.InDepartment: result = Resources.RoleModel_ConditionOperationInDepartment; break;
				case RoleModelRoleConditionOperation.NotInDepartment: result = Resources.RoleModel_ConditionOperationNotInDepartment; break;
				case RoleModelRoleConditionOperation.Contains: result = Resources.RoleModel_ConditionOperationContains; break;
				case RoleModelRoleConditionOperation.StartsWith: result = Resources.RoleModel_ConditionOperationStartsWith; break;
				case RoleModelRoleConditionOperation.InGroupFromCardField:
					result = Resources.RoleModelService_ConditionOperationInGroupFromCardField;
					break;
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
					result = Resources.RoleModelService_ConditionOperationInDepartmentFromCardField;
					break;
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
					result = Resources.RoleModelService_ConditionOperationInDepartmentFromCardFieldShallow;
					break;
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
					result = Resources.RoleModelService_ConditionOperationInGroupFromCardFieldShallow;
					break;
				default: result = operation.ToString(); break;
			}
			return result;
		}

		private bool CheckConditionValue(RoleModelRoleCondition condition)
		{
			// IsManager is valid only with a null Value. ValueIsNull and ValueIsNotNull are valid
			// with or without a value, through the first or the second clause. Every other
			// operation needs a non-null Value.
			return ((condition.Operation == RoleModelRoleConditionOperation.IsManager ||
						condition.Operation == RoleModelRoleConditionOperation.ValueIsNotNull ||
						condition.Operation == RoleModelRoleConditionOperation.ValueIsNull)
					  && condition.Value == null)
					  || (condition.Operation != RoleModelRoleConditionOperation.IsManager && condition.Value != null);
		}

		private bool CheckCommonRoleCondition(RoleModelRole role, RoleModelRoleCondition condition)
		{
			// Non-common roles always pass this check.
			if (role.IsCommon)
			{
				// условия типа "поле карточки" не поддерживаются для общих ролей
				if (condition.Parameter == RoleModelRoleConditionParameter.Field)
					return false;

				// Only these eight staff parameters are checked. Parameters such as
				// FirstActiveDeputy, DeputyForSign, Today or Now pass for common roles with any
				// operation.
				switch (condition.Parameter)
				{
					case RoleModelRoleConditionParameter.I:
					case RoleModelRoleConditionParameter.Manager:
					case RoleModelRoleConditionParameter.Subordinates:
					case RoleModelRoleConditionParameter.SubordinatesAll:
					case RoleModelRoleConditionParameter.SubordinatesTempDeputy:
					case RoleModelRoleConditionParameter.SubordinatesPermDeputy:
					case RoleModelRoleConditionParameter.Deputy:
					case RoleModelRoleConditionParameter.Deputized:
						switch (condition.Operation)
						{
							// поскольку для общих ролей использование условий типа "сотрудник" неприменимо - его фильтруем как недопустимое
							case RoleModelRoleConditionOperation.Equals:
							case RoleModelRoleConditionOperation.NotEquals:
							case RoleModelRoleConditionOperation.SameDepartment:
							case RoleModelRoleConditionOperation.InGroupFromCardField:
							case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
							case RoleModelRoleConditionOperation.InDepartmentFromCardField:
							case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
								// These are the operations that GetStaffValueDescription treats as
								// reading a card field. A common role has no single card kind to
								// take that field from.
								return false;
						}
						break;
				}
			}
			return true;
		}

		private string GetDefaultName(KindsCardKind cardKind)
		{
			var name = cardKind.Name;
			// Single throws unless exactly one settings entry has this kind, so the entry must
			// exist before a role can be named.
			IEnumerable<RoleModelRole> roles = RolesDictionary.CardKindRoleSettings.Single(item => item.Kind == cardKind).Roles;

			var i = 1; // это счетчик
			// string.Format uses the current culture here, unlike the invariant formatting in
			// Validate.
			var result = string.Format(Resources.RoleModelService_TemplateDynamicRoleName, name, i);
			// Example: if roles named by the template with 1 and 2 exist, in any order, each clash
			// moves the counter up and restarts the scan. The loop ends with 3. The comparison is
			// ordinal and ignores case.
			for (var j = 0; j < roles.Count(); j++)
			{
				var role = roles.ElementAt(j);
				if (string.Compare(role.Name, result, StringComparison.OrdinalIgnoreCase) == 0)
				{
					result = string.Format(Resources.RoleModelService_TemplateDynamicRoleName, name, ++i);
					// Set to -1 so the loop's j++ restarts the scan at index 0. A role already
					// passed may match the new candidate.
					j = -1;
				}
			}
			return result;
		}

		private string GetStaffValueDescription(RoleModelRoleCondition condition)
		{
			object value = condition.Value;
			switch (condition.Operation)
			{
				// значения поля карточки
				case RoleModelRoleConditionOperation.Equals:
				case RoleModelRoleConditionOperation.NotEquals:
				case RoleModelRoleConditionOperation.SameDepartment:
				case RoleModelRoleConditionOperation.InGroupFromCardField:
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
					// For these operations Value must be a RoleModelCardField. Any other type
					// makes this cast throw InvalidCastException.
					RoleModelCardField cardField = (RoleModelCardField)condition.Value;
					if (!cardField.IsField)
					{
						return cardField.StoredProcedure;
					}

					IMetadataProvider metadata = Context.GetService<IMetadataProvider>();
					// The metadata provider is required to resolve section and field names.
					// Without it an exception is thrown.
					if (metadata == null)
						throw ServiceError.ServiceNotAvailable("IMetadataService");
					CardSection section = metadata.GetSection(cardField.SectionId);
					if (section == null)
					{
						// Falls back to searching every card's sections when the direct lookup
						// fails, and stops at the first match.
						foreach (Card card in metadata.Cards)
						{
							section = card.Sections.FirstOrDefault(item => item.Id == cardField.SectionId);
							if (section != null)
								break;
						}
					}
					// Field names are matched with case-sensitive invariant comparison.
					SectionField field = section != null ? section.Fields.FirstOrDefault(item => string.Compare(item.Name, cardField.FieldAlias, false, CultureInfo.InvariantCulture) == 0) : null;

					var refSectionName = string.Empty;
					var refFieldName = string.Empty;

					// The reference part is built only when the base field was resolved. So a
					// missing section or field also leaves out the reference names.
					if (cardField.ReferenceSectionId.HasValue && field != null)
					{
						var cardType = field.LinkedCardTypeId;
						CardSection refSection = metadata.GetSection(cardField.ReferenceSectionId.Value);
						// Uses the display name for the current culture, and falls back to the
						// section's Name when that is blank.
						refSectionName = refSection.DisplayName.GetLocalization(CultureInfo.CurrentCulture);
						if (string.IsNullOrWhiteSpace(refSectionName))
							refSectionName = refSection.Name;

						// Single throws unless exactly one field in the reference section has the
						// alias.
						if (cardType != Guid.Empty && !string.IsNullOrEmpty(cardField.ReferenceFieldAlias))
						{
							SectionField fieldReference = refSection.Fields.Single(item => string.Compare(item.Name, cardField.ReferenceFieldAlias, false, CultureInfo.InvariantCulture) == 0);
							if (!string.IsNullOrEmpty(refSectionName))
							{
								refFieldName = fieldReference.DisplayName.GetLocalization(CultureInfo.CurrentCulture);
								if (string.IsNullOrWhiteSpace(refFieldName))
									refFieldName = fieldReference.Name;
							}
							else
							{
								//Выводим название ссылочное поле
								SectionField LinkedField = metadata.GetSection(field.LinkedSectionId).Fields.Single(item => string.Compare(item.Name, cardField.ReferenceFieldAlias, false, CultureInfo.InvariantCulture) == 0);
								refFieldName = LinkedField.DisplayName.GetLocalization(CultureInfo.CurrentCulture);
								if (string.IsNullOrWhiteSpace(refFieldName))
									refFieldName = LinkedField.Name;
							}
						}
					}
					StringBuilder descr = new StringBuilder();
					// When the section is not found, the section and field prefix is omitted.
					// When the section exists but the alias did not match, only the section is shown.
					if (section != null)
					{
						descr.Append(GetDisplayString(section));
						if (field != null)
						{
							descr.Append(".");
							descr.Append(GetDisplayString(field));
						}
					}
					if (!string.IsNullOrEmpty(refSectionName))
					{
						descr.Append(".");
						descr.Append(refSectionName);
					}
					if (!string.IsNullOrEmpty(refFieldName))
					{
						descr.Append(".");
						descr.Append(refFieldName);
					}
					return descr.ToString();

				// значения типа "сотрудник"
				case RoleModelRoleConditionOperation.HoldsPosition:
					{
						// For the lookup operations Value must be a boxed Guid. A missing object
						// gives an empty string.
						StaffPosition position = Context.GetObject<StaffPosition>((Guid)value);
						if (position == null)
							return string.Empty;
						return position.Name;
					}
				case RoleModelRoleConditionOperation.InGroup:
				case RoleModelRoleConditionOperation.NotInGroup:
					{
						StaffGroup group = Context.GetObject<StaffGroup>((Guid)value);
						if (group == null)
							return string.Empty;
						return group.Name;
					}
				case RoleModelRoleConditionOperation.InDepartment:
				case RoleModelRoleConditionOperation.NotInDepartment:
					{
						var unit = Context.GetObject<StaffUnit>((Guid)value);
						if (unit == null)
							return string.Empty;
						return unit.Name;
					}
			}
			// Operations not listed, such as Greater or Contains, give an empty string.
			return string.Empty;
		}

		private RoleModelOperationStatus GetOperationStatus(RoleModelRole role, Dictionary<RoleModelRole, RoleModelLink> roleLinks)
		{
			// A role with no link for this state and operation counts as NotAllowed.
			// GetOperationStatus does not treat that as Allowed or Denied.
			if (roleLinks == null || roleLinks.Count() == 0) return RoleModelOperationStatus.NotAllowed;
			if (roleLinks.ContainsKey(role) == false) return RoleModelOperationStatus.NotAllowed;
			return roleLinks[role].Status;
		}

		/// <summary>
		/// Example: a root with c1 and subgroup g, where g holds c2 and a subgroup holding c3,
		/// gives c1, c2, c3. Each group's own conditions come before its children.
		/// </summary>
		private void AppendConditionGroupConditions(RoleModelRoleConditionGroup group, ref List<RoleModelRoleCondition> currentSet)
		{
			if (group.Conditions.Count != 0)
			{
				currentSet.AddRange(group.Conditions);
			}
			if (group.ConditionGroups.Count != 0)
			{
				foreach (RoleModelRoleConditionGroup conditionGroup in group.ConditionGroups)
				{
					AppendConditionGroupConditions(conditionGroup, ref currentSet);
				}
			}
		}

		/// <summary>
		/// Prefers the localized display name for the UI culture and falls back to Name when none
		/// is found or it is empty.
		/// </summary>
		private static string GetDisplayString(CardNamedObject cardObject)
		{
			if (cardObject == null)
			{
				throw Error.ArgumentNull(nameof(cardObject));
			}
			if (cardObject.DisplayName != null)
			{
				string displayString = GetDisplayString(cardObject.DisplayName);
				if (!string.IsNullOrEmpty(displayString))
				{
					return displayString;
				}
			}
			return cardObject.Name;
		}
		/// <summary>
		/// For each stored localization in enumeration order, walks from CurrentUICulture up
		/// through its parents to the invariant culture. The first stored key found in that chain
		/// decides: non-empty text is returned, empty text ends the search with an empty string. So
		/// if both ru and ru-RU exist, whichever is enumerated first wins.
		/// </summary>
		private static string GetDisplayString(LocalizedString localizedString)
		{
			var dict = localizedString.GetLocalizations();
			if (dict != null)
			{
				bool done = false;
				foreach (var pair in dict)
				{
					// This uses CurrentUICulture, while GetStaffValueDescription's own lookups use
					// CurrentCulture.
					CultureInfo culture = CultureInfo.CurrentUICulture;
					do
					{
						if (pair.Key.Equals(culture))
						{
							var displayName = localizedString.GetLocalization(culture);
							if (!string.IsNullOrEmpty(displayName))
							{
								return displayName;
							}
							else
							{
								done = true;
								break;
							}
						}
						culture = culture.Parent;
					} while (!culture.Equals(CultureInfo.InvariantCulture));
					if (done)
					{
						break;
					}
				}
			}
			return string.Empty;
		}

		#endregion

		#region Service class

		/// <summary>
		/// Starts with Ok = true. The first AddError sets it to false for good. Reasons exposes the
		/// list itself, and ValidateRoles passes it to the caller.
		/// </summary>
		private class ValidationResult
		{
			readonly List<string> reasons;
			bool ok;

			private ValidationResult(bool ok)
			{
				this.reasons = new List<string>();
				this.ok = ok;
			}

			/// <summary>
			/// Each access builds a new instance. Callers must keep one reference, as ValidateRoles
			/// does, or errors added to it are lost.
			/// </summary>
			public static ValidationResult Success => new ValidationResult(true);

			public bool Ok => ok;

			public List<string> Reasons => reasons;

			public void AddError(string reason)
			{
				this.ok = false;
				this.reasons.Add(reason);
			}
		}
		#endregion
	}
}
