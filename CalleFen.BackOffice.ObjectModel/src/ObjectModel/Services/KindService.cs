using System;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using System.Linq;
using CalleFen.Platform.Data.Metadata;


namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Manages the kinds dictionary: card types, kinds, processes, creation settings, extensions
	/// and row locks on kinds and types.
	/// </summary>
	internal sealed class KindService : ContextService, IKindService
	{
        #region Public Properties

        /// <summary>
        /// Получить иноформацию о видах карточек.
        /// </summary>
        public Kinds KindsDictionary
        {
            get { return Context.GetObject<Kinds>(RefKinds.ID); }
        }

        #endregion
        #region Private Properties
        /// <summary>
        /// Сервис метаданных карточек и разделов.
        /// </summary>
        private IMetadataProvider MetadataService
        {
            // Returns null when there is no context. Throws when there is a context but no
            // metadata provider is registered.
            get
            {
                if (Context != null)
                {
                    IMetadataProvider metadataService = Context.GetService<IMetadataProvider>();
                    if (metadataService == null)
                    {
                        throw ServiceError.ServiceNotAvailable("IMetadataService");
                    }
                    return metadataService;
                }
                return null;
            }
        }

        /// <summary>
        /// Сервис состояний.
        /// </summary>
        private IStateService StateService
        {
            get { return Context.GetService<IStateService>(); }
        }

        /// <summary>
        /// Сервис ролевой модели.
        /// </summary>
        private IRoleModelService RoleModelService
        {
            get { return Context.GetService<IRoleModelService>(); }
        }

        private UserSession Session
        {
            get { return Context.GetService<UserSession>(); }
        }

        private CardData RefKindsData
        {
            get { return Session.CardManager.GetDictionaryData(RefKinds.ID); }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="cardtypeId">Ссылка на тип карточек.</param>
        /// <param name="digest">Digest (должен быть определён на клиенте).</param>
        /// <returns> Возвращает ссылку на созданный вид карточек.</returns>
        public KindsCardType AddCardType(Guid cardtypeId, string digest)
        {
            return AddCardType(cardtypeId);
        }

        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="cardtypeId">Ссылка на тип карточек.</param>
        /// <returns> Возвращает ссылку на созданный вид карточек.</returns>
        public KindsCardType AddCardType(Guid cardtypeId)
        {
            // An empty id is rejected as if it were a null argument.
            if (cardtypeId == Guid.Empty)
            {
                throw Error.ArgumentNull("cardtypeId");
            }

            KindsCardType kct = new KindsCardType
            {
                CardTypeId = cardtypeId
            };

            // No duplicate check is made, so adding the same type id twice creates two entries.
            KindsDictionary.CardTypes.Add(kct);
            return kct;
        }

        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="cardType">Вид карточек, для которого нужно добавить новый.</param>
        /// <returns>Возвращает ссылку на созданный вид карточек.</returns>
        public KindsCardKind AddCardKind(KindsCardType cardType)
        {
            if (cardType == null)
            {
                throw Error.ArgumentNull("cardType");
            }

            // A root kind gets the resource-formatted default name with the first number not used
            // anywhere in the type's tree.
            return AddCardKind(cardType.Kinds, GetDefaultCardKindName(cardType, null));
        }
        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="parentKind">Вид карточек, для которого нужно добавить новый.</param>
        /// <returns> Возвращает ссылку на созданный вид карточек.</returns>
        public KindsCardKind AddCardKind(KindsCardKind parentKind)
        {
            if (parentKind == null)
            {
                throw Error.ArgumentNull("parentKind");
            }

            // A child kind gets the parent's name with a number appended, for example "Letter1",
            // and then "Letter2" if "Letter1" is taken anywhere in the type's tree.
            return AddCardKind(parentKind.Kinds, GetDefaultCardKindName(parentKind.KindsCardType, parentKind));
        }

        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="cardKinds">Коллекция видов карточек.</param>
        /// <param name="name">Название вида карточек.</param>
        /// <returns> Возвращает ссылку на созданный вид карточек.</returns>       
        public KindsCardKind AddCardKind(ObjectCollection<KindsCardKind> cardKinds, string name)
        {
            if (cardKinds == null)
            {
                throw Error.ArgumentNull("cardKinds");
            }

            // The name is not validated here and may be null or a duplicate.
            KindsCardKind cardKind = new KindsCardKind { Name = name };

            // Добавляем вид карточек в коллекцию.
            cardKinds.Add(cardKind);

            return cardKind;
        }

        /// <summary>
        /// Добавить вид карточек.
        /// </summary>
        /// <param name="parentKind">Родительский вид карточек</param>
        /// <param name="name">Название вида карточек.</param>
        /// <returns> Возвращает ссылку на созданный вид карточек.</returns>
        public KindsCardKind AddCardKind(KindsCardKind parentKind, string name)
        {
            if (parentKind == null)
            {
                throw Error.ArgumentNull("parentKind");
            }

            // Добавляем вид карточек в коллекцию.
            KindsCardKind cardKind = AddCardKind(parentKind.Kinds, name);

            return cardKind;
        }

        /// <summary>
        /// Добавляет группу расширенных настроек.
        /// </summary>
        /// <param name="groups">Коллекция групп расширенных настроек.</param>
        /// <returns>Возвращает добавленную группу расширенных настроек.</returns>
        public KindsCardExtendedSettingGroup AddExtendedSettingGroup(KindsCardExtendedSettingGroupCollection groups)
        {
            if (groups == null)
            {
                throw Error.ArgumentNull("groups");
            }

            // A braced GUID string is used as the name, so every new group gets a unique name.
            KindsCardExtendedSettingGroup group = new KindsCardExtendedSettingGroup { Name = Guid.NewGuid().ToString("B") };
            groups.Add(group);

            return group;
        }


        /// <summary>
        /// Extensions are added enabled. No duplicate check is made on the type or extension name.
        /// </summary>
        public KindsCardExtension AddExtension(string typeName, string extensionName)
        {
            var extension = new KindsCardExtension
            {
                TypeName = typeName,
                Name = extensionName,
                Enabled = true
            };

            KindsDictionary.Extensions.Add(extension);
            return extension;
        }

        public void RemoveExtension(KindsCardExtension extension)
        {
            if (extension == null)
            {
                throw Error.ArgumentNull("extension");
            }

            // Removing an extension that is not in the dictionary does nothing.
            if (KindsDictionary.Extensions.Contains(extension))
            {
                KindsDictionary.Extensions.Remove(extension);
            }
        }

        /// <summary>
        /// Добавить в коллекцию процессов вида карточек процесс согласования.
        /// </summary>
        /// <param name="cardKind">Вид карточек, для которого создаются настройки.</param>
        /// <param name="templateId">Идентификатор шаблона процесса согласования.</param>
        /// <param name="name">Имя процесса, которое отображается на вкладке "Процессы".</param>
        /// <returns>Настройка для процесса, которую нужно заполнить и добавить в соответствующие секции вида.</returns>
        public KindsCardProcess AddProcessSettings(KindsCardKind cardKind, Guid templateId, string name)
        {
            if (cardKind == null)
            {
                throw Error.ArgumentNull("cardKind");
            }

            // An empty template id is rejected. A null name is accepted.
            if (templateId == Guid.Empty)
            {
                throw Error.ArgumentNull("templateId");
            }

            KindsCardProcess process = new KindsCardProcess
            {
                TemplateId = templateId,
                Name = name
            };

            cardKind.Processes.Add(process);
            return process;
        }

        /// <summary>
        /// Добавляет операцию для условного запуска процесса.
        /// </summary>
        /// <param name="process">Настройки запуска процесса.</param>
        /// <param name="operation">Добавляемая операция.</param>
        /// <returns>Добавленная операция.</returns>
        public KindsCardProcessOperation AddProcessOperation(KindsCardProcess process, StatesOperation operation)
        {
            if (process == null)
            {
                throw Error.ArgumentNull("process");
            }

            if (operation == null)
            {
                throw Error.ArgumentNull("operation");
            }

            KindsCardProcessOperation item = new KindsCardProcessOperation
            {
                Operation = operation
            };

            process.Operations.Add(item);
            return item;
        }

        /// <summary>
        /// Добавить описание переменной для передачи в процесс.
        /// </summary>
        /// <param name="process">Вид карточек.</param>
        /// <param name="variableId">Уникальный идентификатор переменной.</param>
        /// <param name="sectionId">Карточная секция, в которой располагается поле.</param>
        /// <param name="fieldName">Кодовое имя поля на карточной секции.</param>
        /// <param name="required">Переменная обязательна или нет.</param>
        /// <param name="sync">Методика синхронизации значения переменной перед запуском процесса с карточкой.</param>
        /// <returns>Добавленное описание переменной.</returns>
        public KindsCardProcessVariable AddProcessVariable(
            KindsCardProcess process,
            Guid variableId,
            Guid sectionId,
            string fieldName,
            bool required,
            KindsCardProcessVariableSync sync)
        {
            if (process == null)
            {
                throw Error.ArgumentNull("process");
            }

            if (variableId == Guid.Empty)
            {
                throw Error.ArgumentNull("variableId");
            }

            if (sectionId == Guid.Empty)
            {
                throw Error.ArgumentNull("sectionId");
            }

            // Only null is rejected. An empty field name is allowed.
            if (fieldName == null)
            {
                throw Error.ArgumentNull("fieldName");
            }

            KindsCardProcessVariable item = new KindsCardProcessVariable
            {
                Variable = variableId,
                SectionId = sectionId,
                FieldName = fieldName,
                Required = required,
                Sync = sync
            };

            process.Variables.Add(item);
            return item;
        }

        /// <summary>
        /// Добавить в коллекцию настроек запуска процессов вида карточек описание ветви машины состояний, при
        /// выполнении которой запускается процесс.
        /// </summary>
        /// <param name="process">Процесс.</param>
        /// <param name="branch">Ветвь маины состояний, по которой можно запускать процесс.</param>
        /// <returns>Возвращает добавленное описание ветви машины состояний.</returns>
        public KindsCardProcessBranch AddProcessStateBranch(KindsCardProcess process, StatesStateMachineBranch branch)
        {
            if (process == null)
            {
                throw Error.ArgumentNull("process");
            }

            if (branch == null)
            {
                throw Error.ArgumentNull("branch");
            }

            KindsCardProcessBranch cardKindProcessBranch = new KindsCardProcessBranch
            {
                StateBranch = branch,
            };

            process.Branches.Add(cardKindProcessBranch);

            return cardKindProcessBranch;
        }

        /// <summary>
        /// Вернуть описание вида карточек по указанному идентификатору.
        /// </summary>
        /// <param name="cardTypeId">Идентификатору вида карточек.</param>
        /// <returns>Возвращает описание вида карточек.</returns>
        public KindsCardType GetCardType(Guid cardTypeId)
        {
           return KindsDictionary.CardTypes.FirstOrDefault(item => item.CardTypeId == cardTypeId);
        }

        /// <summary>
        /// Возвращает предпочтительный (привязанный) вид карточек, например, вида 1.1.1 (не переопределяющий настройки)
        /// будет связан с ближайшим видом 1.1, а тот с видом 1, имеющим настройки.
        /// Если при таком поиске не оказалось вида с настройками, то он будет равен указанному.
        /// </summary>
        /// <param name="cardKind">Вид карточек, к котрому ищем привязку.</param>
        /// <returns>Возвращает наиболее близкий вид с настройками.</returns>
        public KindsCardKind GetPreferredCardKind(KindsCardKind cardKind)
        {
            // Walks up the parent chain to the nearest kind with UseOwnSettings. For 1.1.1 → 1.1 →
            // 1, where only 1 has own settings, the result is 1. If no kind in the chain has own
            // settings, the input kind is returned. Null input returns null.
            KindsCardKind result = null;
            if (cardKind != null)
            {
                if (cardKind.UseOwnSettings)
                {
                    result = cardKind;
                }
                else
                {
                    result = cardKind.ParentCardKind;
                    while ((result != null) && !result.UseOwnSettings)
                    {
                        result = result.ParentCardKind;
                    }
                }
            }
            return result ?? cardKind;
        }

        /// <summary>
        /// Возвращает предпочтительный (привязанный) вид карточек, например, вида 1.1.1 (не переопределяющий настройки)
        /// будет связан с ближайшим видом 1.1, а тот с видом 1, имеющим настройки.
        /// Если при таком поиске не оказалось вида с настройками, то он будет равен указанному.
        /// </summary>
        /// <param name="cardKind">Вид карточек, к котрому ищем привязку.</param>
        /// <returns>Возвращает наиболее близкий вид с настройками.</returns>
        public KindsCardKind GetPreferredCardKindByLayout(KindsCardKind cardKind)
        {
            // Unlike the sibling lookups, this one throws on null.
            if (cardKind == null)
            {
                throw Error.ArgumentNull("cardKind");
            }

            KindsCardKind result = null;

            // A kind stops the walk if it has either its own layouts or its own settings, because
            // own settings also cover the layout.
            if (cardKind.UseOwnLayouts || cardKind.UseOwnSettings)
            {
                result = cardKind;
            }
            else
            {
                result = cardKind.ParentCardKind;
                while ((result != null)
                    && !result.UseOwnLayouts
                    && !result.UseOwnSettings)
                {
                    result = result.ParentCardKind;
                }
            }

            return result ?? cardKind;
        }

        /// <summary>
        /// Возвращает предпочтительный (привязанный) вид карточек, например, вида 1.1.1 (не переопределяющий расширенные
        /// настройки) будет связан с ближайшим видом 1.1, а тот с видом 1, имеющим расширенные настройки.
        /// Если при таком поиске не оказалось вида с расширенными настройками, то он будет равен указанному.
        /// </summary>
        /// <param name="cardKind">Вид карточек, к котрому ищем привязку.</param>
        /// <returns>Возвращает наиболее близкий вид с расширенными настройками.</returns>
        public KindsCardKind GetPreferredCardKindByExtendedSettings(KindsCardKind cardKind)
        {
            KindsCardKind result = null;

            if (cardKind != null)
            {
                if (cardKind.UseOwnExtendedSettings)
                {
                    result = cardKind;
                }
                else
                {
                    result = cardKind.ParentCardKind;
                    while ((result != null) && !result.UseOwnExtendedSettings)
                    {
                        result = result.ParentCardKind;
                    }
                }
            }

            return result ?? cardKind;
        }

        /// <summary>
        /// Удаляет вид карточек.
        /// </summary>
        /// <param name="cardKind">Вид карточек.</param>
        public void RemoveCardKind(KindsCardKind cardKind)
        {
            // Deletion goes through the context. Nothing here checks child kinds or locks first.
            Context.DeleteObject(cardKind);
        }

        /// <summary>
        /// Добавляет настройку возможности создания карточки данного вида другими видами и при определённых условиях.
        /// </summary>
        /// <param name="cardKind">Вид карточек, возможность создания которого добавляется.</param>
        /// <param name="modeId">Уникальный идентификатор способа создания карточки.</param>
        /// <param name="displayName">Имя команды создания в интерфейсе пользователя.</param>
        /// <param name="creatorKind">Вид карточек-источников создания.</param>
        /// <param name="withAllChildren">Можно создавать карточку данного вида из карточки любых дочерних видов (иначе только указанного).</param>
        /// <param name="operation">Операция машины состояний, при выполнении которой доступно создание на основе её.</param>
        /// <returns>Добавленная настройка создания карточек данного вида.</returns>
        public KindsCardCreationSetting AddCreationSettings(KindsCardKind cardKind, Guid modeId, string displayName, KindsCardKind creatorKind, bool withAllChildren, StatesOperation operation)
        {
            if (cardKind == null)
            {
                throw Error.ArgumentNull("cardKind");
            }

            if (modeId == Guid.Empty)
            {
                throw Error.ArgumentNull("modeId");
            }

            if (string.IsNullOrEmpty(displayName))
            {
                throw Error.ArgumentNull("displayName");
            }

            // Для вида-источника добавляем необходимые ветви состояний.
            if (creatorKind != null && operation != null)
            {
                // Вид состояний.
                StatesCardKindStateSetting stateKindSetting = StateService.GetOrCreatePreferredCardKindSetting(creatorKind);
                foreach (StatesState state in stateKindSetting.States)
                {
                    if (stateKindSetting.StateMachineBranches.FirstOrDefault(item => item.StartState == state && item.EndState == null && item.Operation == operation) == null)
                    {
                        StateService.AddBranch(stateKindSetting, state, null, operation);
                    }
                }
            }

            // Конфигурация самого создания.
            KindsCardCreationSetting creationSetting = new KindsCardCreationSetting
            {
                Mode = modeId,
                ModeName = displayName,
                CreatorKind = creatorKind,
                UseCreatorKind = creatorKind != null || (creatorKind == null && withAllChildren),
                WithAllChildren = withAllChildren, 
                Operation = operation
            };

            cardKind.CreationSettings.Add(creationSetting);

            return creationSetting;
        }

        /// <summary>
        /// Удаляет настройку создания карточек и все связанные изменения ролей и состояния.
        /// </summary>
        /// <param name="cardKind">Вид карточек.</param>
        /// <param name="setting">Настройка создания карточек.</param>
        public void RemoveCreationSettings(KindsCardKind cardKind, KindsCardCreationSetting setting)
        {
            if (cardKind == null)
            {
                throw Error.ArgumentNull("cardKind");
            }

            if (setting == null)
            {
                throw Error.ArgumentNull("setting");
            }

            // Удаляем настройку.
            cardKind.CreationSettings.Remove(setting);

            // Удаляем изменения состояний и ролей.
            if (setting.Operation != null)
            {
                // The settings are looked up through the creator kind that received the branches
                // in AddCreationSettings, or through the kind being edited when there is none.
                KindsCardKind stateKind = setting.CreatorKind ?? cardKind;
                StatesCardKindStateSetting stateKindSetting = StateService.GetOrCreatePreferredCardKindSetting(stateKind);
                if (stateKindSetting != null)
                {
                    stateKindSetting.Operations.Remove(setting.Operation);
                    // Matches are copied into a list first, because removing items from the
                    // collection while it is being enumerated would break the enumeration.
                    foreach (StatesStateMachineBranch branch in new List<StatesStateMachineBranch>(StateService.GetStateMachineBranches(stateKind).Where(item => item.Operation == setting.Operation)))
                    {
                        stateKindSetting.StateMachineBranches.Remove(branch);
                    }
                }
                RoleModelCardKindRoleSetting roleKindSetting = RoleModelService.GetOrCreatePreferredCardKindSetting(cardKind);
                if (roleKindSetting != null)
                {
                    foreach (RoleModelLink link in new List<RoleModelLink>(roleKindSetting.Links.Where(item => item.Operation == setting.Operation)))
                    {
                        roleKindSetting.Links.Remove(link);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает описание расположения карточки по умолчанию.
        /// </summary>
        /// <param name="location"> Положение карточки по умолчанию.</param>
        /// <returns>Возвращает описание расположения карточки по умолчанию.</returns>
        public string GetCardDefaultLocationDescription(KindsCardCreationSettingLocation location)
        {
            string result = string.Empty;
            switch (location)
            {
                case (KindsCardCreationSettingLocation.None):
                    result = Resources.KindService_DefaultCardLocationNone;
                    break;
                case KindsCardCreationSettingLocation.CurrentFolder:
                    result = Resources.KindService_DefaultCardLocationCurrentFolder;
                    break;
                case KindsCardCreationSettingLocation.InitialCardFolder:
                    result = Resources.KindService_DefaultCardLocationInitialCardFolder;
                    break;
                case KindsCardCreationSettingLocation.PersonalFolder:
                    result = Resources.KindService_DefaultCardLocationPersonalFolder;
                    break;
                case KindsCardCreationSettingLocation.Custom:
                    result = Resources.KindService_DefaultCardLocationCustom;
                    break;
                // Any value not listed falls back to its enum name.
                default:
                    result = location.ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Помещает вид карточек на редактирование.
        /// </summary>
        /// <param name="cardKind">Вид карточек.</param>
        public void LockCardKind(KindsCardKind cardKind)
        {
            // Kind locks are placed as permanent, while card type locks are not.
            LockRowData(RefKinds.CardKinds.ID, cardKind.GetObjectId(), true);
        }

        /// <summary>
        /// Снимает вид карточки с редактирования.
        /// </summary>
        /// <param name="cardKind">Вид карточек.</param>
        public void UnlockCardKind(KindsCardKind cardKind)
        {
            UnlockRowData(RefKinds.CardKinds.ID, cardKind.GetObjectId(), false);
        }

        /// <summary>
        /// Снимает вид карточки с редактирования.
        /// </summary>
        /// <param name="cardKind">Вид карточек.</param>
        /// <param name="force">Снять блокировку вне зависимости от того, кто её проставил.</param>
        public void UnlockCardKind(KindsCardKind cardKind, bool force)
        {
            UnlockRowData(RefKinds.CardKinds.ID, cardKind.GetObjectId(), force);
        }

        public ObjectLockInfo GetCardKindLockInfo(KindsCardKind cardKind)
        {
            return Context.GetObjectLockInfo(cardKind);
        }

        /// <summary>
        /// Помещает тип карточек на редактирование.
        /// </summary>
        /// <param name="cardType">Тип карточек.</param>
        public void LockCardType(KindsCardType cardType)
        {
            LockRowData(RefKinds.CardTypes.ID, cardType.GetObjectId(), false);
        }

        /// <summary>
        /// Снимает тип карточек с редактирования.
        /// </summary>
        /// <param name="cardType">Тип карточек.</param>
        public void UnlockCardType(KindsCardType cardType)
        {
            UnlockRowData(RefKinds.CardTypes.ID, cardType.GetObjectId(), false);
        }

        /// <summary>
        /// Снимает тип карточек с редактирования.
        /// </summary>
        /// <param name="cardType">Тип карточек.</param>
        /// <param name="force">Снять блокировку вне зависимости от того, кто её проставил.</param>
        public void UnlockCardType(KindsCardType cardType, bool force)
        {
            UnlockRowData(RefKinds.CardTypes.ID, cardType.GetObjectId(), force);
        }

        public ObjectLockInfo GetCardTypeLockInfo(KindsCardType cardType)
        {
            return Context.GetObjectLockInfo(cardType);
        }
        /// <summary>
        /// Возвращает информацию о заблокированных видах карточек.
        /// </summary>
        public List<KindLockInfo> GetLockedKindsInfo()
        {
            List<KindLockInfo> kindsInfoList = new List<KindLockInfo>();
            var report = Session.ReportManager.Reports[GetLockedKindsInfoReportId];
            // Throws if the session has no AccountName property.
            var accountName = Session.Properties["AccountName"].Value.ToString();

            foreach (var item in report.GetData())
            {
                var kindInfo = new KindLockInfo
                {
                    ResourceId = item.GetGuid("ResourceID") ?? Guid.Empty,
                    AccountName = item.GetString("AccountName"),
                    UserId = item.GetGuid("UserID") ?? Guid.Empty,
                    EmployeeId = item.GetGuid("EmployeeID") ?? Guid.Empty,
                    LockType = item.GetBoolean("LockType") ?? false,
                    SessionId = item.GetGuid("SessionID") ?? Guid.Empty
                };

                // Account names are compared without regard to case, matching how UnlockRowData
                // compares the lock owner.
                bool isSameAccount = string.Equals(kindInfo.AccountName, accountName, StringComparison.OrdinalIgnoreCase);

                // An empty session id marks a lock left from a session that has ended. The lock is
                // then classed only by whether the account matches. A different live session is
                // classed as SessionIsDifferent even when the account is the same.
                if (kindInfo.SessionId == this.Session.Id && isSameAccount)
                {
                    kindInfo.Status = ObjectLockStatus.SessionIsTheSame;
                }
                else if (kindInfo.SessionId == Guid.Empty && isSameAccount)
                {
                    kindInfo.Status = ObjectLockStatus.OutdatedSessionIsTheSame;
                }
                else if (kindInfo.SessionId == Guid.Empty && !isSameAccount)
                {
                    kindInfo.Status = ObjectLockStatus.AccountIsDifferent;
                }
                else
                {
                    kindInfo.Status = ObjectLockStatus.SessionIsDifferent;
                }

                kindsInfoList.Add(kindInfo);
            }

            return kindsInfoList;
        }

        #endregion

        #region Private methods

        private static string GetDefaultCardKindName(KindsCardType rootCardType, KindsCardKind parentKind)
        {
            // Counts up from 1 until the name is not found anywhere in the type's whole tree. The
            // loop always ends, because the tree is finite.
            var num = 1;
            while (true)
            {
                var name = parentKind != null
                    ? parentKind.Name + num.ToString()
                    : string.Format(Resources.KindService_DefaultCardKindName, num);
                List<KindsCardKind> result = new List<KindsCardKind>();
                CheckCardKindName(result, rootCardType.Kinds, name);
                if (result.Count == 0)
                {
                    return name;
                }
                num++;
            }

        }
        /// <summary>
        /// Depth-first search of the tree that stops at the first ordinal match. Only whether
        /// result is empty matters to the caller.
        /// </summary>
        private static void CheckCardKindName(List<KindsCardKind> result, IEnumerable<KindsCardKind> kinds, string name)
        {
            foreach (KindsCardKind kind in kinds)
            {
                if (string.CompareOrdinal(kind.Name, name) == 0)
                {
                    result.Add(kind);
                    return;
                }
                CheckCardKindName(result, kind.Kinds, name);
            }
        }

        private void LockRowData(Guid sectionId, Guid rowId, bool permanent)
        {
            var rowData = this.RefKindsData.Sections[sectionId].GetRow(rowId);
            // Locks held by the current user, including one held from another process, are treated
            // as already in place, so calling this again is harmless.
            if (rowData.LockStatus == LockStatus.CurrentUserLocked || rowData.LockStatus == LockStatus.CurrentUserLockedByOtherProcess)
            {
                return;
            }
            // A lock held by someone else is never overridden here.
            if (rowData.LockStatus == LockStatus.Locked || rowData.LockStatus == LockStatus.FullLocked)
            {
                throw Error.InvalidOperation(Resources.ObjectLocked, rowData.LockOwner);
            }
            rowData.PlaceLock(permanent);
        }
        private void UnlockRowData(Guid sectionId, Guid rowId, bool force)
        {
            var rowData = this.RefKindsData.Sections[sectionId].GetRow(rowId);
            var lockStatus = rowData.LockStatus;
            // Unlocking a row that is not locked does nothing.
            if (lockStatus == LockStatus.NotLocked)
            {
                return;
            }
            // A plain Locked status also counts as our own lock when the owner matches the context
            // account, ignoring case.
            if (lockStatus == LockStatus.CurrentUserLocked || lockStatus == LockStatus.CurrentUserLockedByOtherProcess ||
                (lockStatus == LockStatus.Locked && string.Equals(rowData.LockOwner, this.Context.UserAccount, StringComparison.OrdinalIgnoreCase)))
            {
                rowData.RemoveLock();
                return;
            }
            // A lock held by another user is only broken when force is set; otherwise this throws
            // with the owner's name.
            if (force)
            {
                rowData.ForceUnlock();
                return;
            }
            throw Error.InvalidOperation(Resources.ObjectLocked, rowData.LockOwner);
        }

        #endregion

        #region Fields and properties

        private static Guid GetLockedKindsInfoReportId = new Guid("005BA1BD-82D3-4684-987B-57448A3EEFDD"); 

        #endregion
    }
}
