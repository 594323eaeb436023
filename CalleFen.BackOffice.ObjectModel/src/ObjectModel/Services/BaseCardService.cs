using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;

using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.SystemCards.ObjectModel;

using CalleFen.Workflow.Objects;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.DigitalSignature.HashSignature;
using CalleFen.BackOffice.DigitalSignature.CadesBesSignature;
using CalleFen.BackOffice.DigitalSignature.CadesTSignature;
using CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    internal sealed class BaseCardService : ContextService, IBaseCardService
    {
        /// <summary>
        /// Part type that marks the signature over the operation's object id;
        /// IsSignaturePartOperation and VerifySignature look for it.
        /// </summary>
        private static readonly Guid OperationSignaturePartType = new Guid("465BC5F7-0668-4f5f-860F-39265D13AAC0");
        
        private Library workflowLibrary;

        private EventHandlerList eventList = new EventHandlerList();

        #region Constructors

        public BaseCardService()
        {
        }

        #endregion

        #region Properties

        private UserSession Session
        {
            get { return Context.GetService<UserSession>(); }
        }

        private Library WorkflowLibrary
        {
            get
            {
                if (this.workflowLibrary == null)
                {
                    // The library is created lazily once per service instance and then reused with
                    // the same session.
                    this.workflowLibrary = new Library(Session, 1, 1, false);
                }

                return this.workflowLibrary;
            }
        }

        private IKindService KindService
        {
            get { return Context.GetService<IKindService>(); }
        }

        private IStateService StateService
        {
            get { return Context.GetService<IStateService>(); }
        }

        private IStaffService StaffService
        {
            get { return Context.GetService<IStaffService>(); }
        }

        private ILayoutService LayoutService
        {
            get { return Context.GetService<ILayoutService>(); }
        }

        private ILogService LogService
        {
            get { return Context.GetService<ILogService>(); }
        }

        private StaffEmployee CurrentEmployee
        {
            get { return StaffService.GetCurrentEmployee(); }
        }

        #endregion

        #region Event handling

        private static class ClassEvents
        {
            public static object OnBeforeBusinessProcessStart = new object();
            public static object OnResolveProcessVariableBindedElement = new object();
            public static object OnBusinessProcessVariableInitialized = new object();
        }

        public event EventHandler<BusinessProcessCancelEventArgs> BeforeBusinessProcessStart
        {
            add { eventList.AddHandler(ClassEvents.OnBeforeBusinessProcessStart, value); }
            remove { eventList.RemoveHandler(ClassEvents.OnBeforeBusinessProcessStart, value); }
        }

        /// <summary>
        /// Returns false only when a handler set Cancel; with no handlers the start goes ahead.
        /// </summary>
        private bool OnBeforeBusinessProcessStart(BusinessProcessCancelEventArgs args)
        {
            EventHandler<BusinessProcessCancelEventArgs> handler =
                (EventHandler<BusinessProcessCancelEventArgs>)eventList[ClassEvents.OnBeforeBusinessProcessStart];

            if (handler != null)
            {
                handler(this, args);
            }

            return !args.Cancel;
        }

        public event EventHandler<BusinessProcessVariableEventArgs> ResolveProcessVariableBindedElement
        {
            add { eventList.AddHandler(ClassEvents.OnResolveProcessVariableBindedElement, value); }
            remove { eventList.RemoveHandler(ClassEvents.OnResolveProcessVariableBindedElement, value); }
        }

        protected void OnResolveProcessVariableBindedElement(BusinessProcessVariableEventArgs args)
        {
            EventHandler<BusinessProcessVariableEventArgs> handler =
                (EventHandler<BusinessProcessVariableEventArgs>)eventList[ClassEvents.OnResolveProcessVariableBindedElement];

            if (handler != null)
            {
                handler(this, args);
            }
        }

        public event EventHandler<BusinessProcessVariableEventArgs> BusinessProcessVariableInitialized
        {
            add { eventList.AddHandler(ClassEvents.OnBusinessProcessVariableInitialized, value); }
            remove { eventList.RemoveHandler(ClassEvents.OnBusinessProcessVariableInitialized, value); }
        }

        protected void OnBusinessProcessVariableInitialized(BusinessProcessVariableEventArgs args)
        {
            EventHandler<BusinessProcessVariableEventArgs> handler =
                (EventHandler<BusinessProcessVariableEventArgs>)eventList[ClassEvents.OnBusinessProcessVariableInitialized];

            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion

        #region IBaseCardService Members

        public void InitializeSystemInfo(BaseCard baseCard, KindsCardKind cardKind)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (baseCard.SystemInfo != null)
            {
                if (baseCard.SystemInfo.CardKind == null)
                {
                    // The caller's kind wins, else the card type's root kind; a kind already set
                    // is never replaced.
                    baseCard.SystemInfo.CardKind = cardKind ?? GetDefaultCardKind(baseCard);

                    if (baseCard.SystemInfo.CardKind == null)
                    {
                        throw ServiceError.InvalidOperation(Resources.BaseCardService_CardSubtypesNotConfigured);
                    }
                }

                if (baseCard.SystemInfo.CardKind != null)
                {
                    StatesCardKindStateSetting setting = StateService.GetPreferredCardKindSetting(baseCard.SystemInfo.CardKind);

                    if (setting != null)
                    {
                        // A setting that has states but no first state is a configuration error. A
                        // setting with no states leaves State as it is.
                        if (setting.FirstState == null && setting.States.Count > 0)
                        {
                            throw ServiceError.InvalidOperation(Resources.BaseCardService_FirstStateNotConfigured);
                        }

                        if (baseCard.SystemInfo.State == null)
                        {
                            baseCard.SystemInfo.State = setting.FirstState;
                        }
                    }
                }
            }
        }

        public string GenerateDigest(BaseCard baseCard, IXmlExportable cardData, string defaultDigest)
        {
            if (baseCard == null)
            {
                throw ServiceError.ArgumentNull("baseCard");
            }

            if (cardData == null)
            {
                throw ServiceError.ArgumentNull("cardData");
            }

            string digest = defaultDigest;

            // Dictionary cards and cards without a kind keep the default digest.
            if ((baseCard.CardType.CardFlags & CardFlags.Dictionary) != CardFlags.Dictionary &&
                baseCard.SystemInfo != null &&
                baseCard.SystemInfo.CardKind != null)
            {
                KindsCardKind kind = KindService.GetPreferredCardKindByLayout(baseCard.SystemInfo.CardKind);

                if (!string.IsNullOrEmpty(kind.Digest))
                {
                    try
                    {
                        System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();

                        // The kind's digest expression is put into an XSLT template taken from
                        // resources; its contents shape the output.
                        using (StringReader sreader = new StringReader(string.Format(Resources.BaseCardService_DigestXsltTransform, kind.Digest)))
                        using (System.Xml.XmlReader transformReader = System.Xml.XmlReader.Create(sreader))
                        {
                            transform.Load(transformReader);
                        }

                        using (MemoryStream stream = new MemoryStream())
                        {
                            cardData.SaveXml(stream);
                            stream.Position = 0;

                            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream))
                            {
                                StringBuilder digestValue = new StringBuilder();

                                // ConformanceLevel.Auto lets the transform write text fragments,
                                // not only a whole document.
                                using (System.Xml.XmlWriter writer =
                                    System.Xml.XmlWriter.Create(digestValue,
                                    new System.Xml.XmlWriterSettings()
                                    {
                                        Encoding = Encoding.Unicode,
                                        ConformanceLevel = System.Xml.ConformanceLevel.Auto
                                    }))
                                {
                                    transform.Transform(reader, writer);
                                }

                                digest = digestValue.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(digest))
                        {
                            // Undoes the writer's entity escaping so the digest reads as plain
                            // text; "&amp;" is replaced first.
                            digest = digest.Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex);
                    }
                }
            }

            return digest;
        }

        public System.Drawing.Image GetCardTypeIcon(KindsCardKind cardKind)
        {
            if (cardKind == null)
            {
                throw ServiceError.ArgumentNull("cardKind");
            }

            return GetCardTypeIcon(cardKind.KindsCardType.CardTypeId);
        }

        public System.Drawing.Image GetCardTypeIcon(Guid cardTypeId)
        {
            // Guid.Empty is rejected as if it were a null argument.
            if (cardTypeId == Guid.Empty)
            {
                throw ServiceError.ArgumentNull("cardTypeId");
            }

            var card = Context.GetService<IMetadataProvider>().GetCard(cardTypeId);

            if (card != null && card.Icon != null)
            {
                // The stored icon is read at 16x16 and copied into a new Bitmap.
                return new System.Drawing.Bitmap(new System.Drawing.Icon(new MemoryStream(card.Icon), new System.Drawing.Size(16, 16)).ToBitmap());
            }

            return null;
        }

        public BaseCardSectionRow GetBaseCardSectionRow(BaseCard card, CardSection section)
        {
            if (card == null)
            {
                throw Error.ArgumentNull("card");
            }

            if (section == null)
            {
                throw Error.ArgumentNull("section");
            }

            Stack<Guid> sections = new Stack<Guid>();

            // The stack is built from the leaf section up to the root, so popping walks it
            // top-down.
            while (section != null)
            {
                sections.Push(section.Id);
                section = section.GetParent<CardSection>();
            }

            return GetBaseCardSectionRow(card, sections);
        }

        public BaseCardSectionRow GetBaseCardSectionRow(BaseCard card, Stack<Guid> sections)
        {
            if (card == null)
            {
                throw Error.ArgumentNull("card");
            }

            if (sections == null)
            {
                throw Error.ArgumentNull("sections");
            }

            // A copy is used so the caller's stack is not emptied by Pop.
            Stack<Guid> processingSections = new Stack<Guid>(sections);
            BaseCardSectionRow result = null;

            if (processingSections.Count > 0)
            {
                IList section = card.GetSection(processingSections.Pop());

                if (section != null && section.Count > 0)
                {
                    result = section[0] as BaseCardSectionRow;
                    
                    if (result != null)
                    {
                        // Always takes the first row at each level. A missing or empty nested
                        // section leaves the last row found, so the result can be a row from a
                        // higher level.
                        while (processingSections.Count > 0)
                        {
                            section = result.GetSection(processingSections.Pop());
                            
                            if (section != null && section.Count > 0)
                            {
                                result = section[0] as BaseCardSectionRow;
                            }
                        }
                    }
                }
            }

            return result;
        }

        public IEnumerable<BaseCardSectionRow> GetBaseCardSectionRows(BaseCard card, CardSection section)
        {
            if (card == null)
            {
                throw Error.ArgumentNull("card");
            }

            if (section == null)
            {
                throw Error.ArgumentNull("section");
            }

            Stack<Guid> sections = new Stack<Guid>();

            while (section != null)
            {
                sections.Push(section.Id);
                section = section.GetParent<CardSection>();
            }

            return GetBaseCardSectionRows(card, sections);
        }

        public IEnumerable<BaseCardSectionRow> GetBaseCardSectionRows(BaseCard card, Stack<Guid> sections)
        {
            if (card == null)
            {
                throw Error.ArgumentNull("card");
            }

            if (sections == null)
            {
                throw Error.ArgumentNull("sections");
            }

            List<BaseCardSectionRow> result = new List<BaseCardSectionRow>();
            Stack<Guid> processingSections = new Stack<Guid>(sections);
            BaseCardSectionRow currentRow = null;

            if (processingSections.Count > 0)
            {
                IList section = card.GetSection(processingSections.Pop());

                if (section != null && section.Count > 0)
                {
                    // With a single level, every row of the top section is returned.
                    if (processingSections.Count == 0)
                    {
                        foreach (BaseCardSectionRow r in section)
                        {
                            result.Add(r);
                        }
                    }
                    else
                    {
                        currentRow = section[0] as BaseCardSectionRow;

                        if (currentRow != null)
                        {
                            while (processingSections.Count > 0)
                            {
                                section = currentRow.GetSection(processingSections.Pop());
                                
                                if (section != null && section.Count > 0)
                                {
                                    // Intermediate levels follow the first row; only the last
                                    // level returns all its rows.
                                    if (processingSections.Count > 0)
                                    {
                                        currentRow = section[0] as BaseCardSectionRow;
                                    }
                                    else
                                    {
                                        foreach (BaseCardSectionRow r in section)
                                        {
                                            result.Add(r);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public IEnumerable<Guid> FindCardsByUniqueAttributes(Guid cardKindId, SearchParametersInfo searchParametersInfo)
        {
            return Context.GetService<IServerExtensionProxyService>().FindCardsByUniqueAttributes(cardKindId, searchParametersInfo);
        }

        public IEnumerable<KindsCardProcess> GetBusinessProcessesToStart(BaseCard baseCard)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            List<KindsCardProcess> result = new List<KindsCardProcess>();

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes)
                {
                    // Settings with several policy flags appear in every matching list.
                    if ((processSettings.Policy & KindsCardProcessPolicy.Command) == KindsCardProcessPolicy.Command)
                    {
                        result.Add(processSettings);
                    }
                }
            }

            return result;
        }

        public IEnumerable<KindsCardProcess> GetBusinessProcessesToStart(BaseCard baseCard, StatesOperation operation)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (operation == null)
            {
                throw Error.ArgumentNull("operation");
            }

            List<KindsCardProcess> result = new List<KindsCardProcess>();

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes)
                {
                    if ((processSettings.Policy & KindsCardProcessPolicy.StateOperation) == KindsCardProcessPolicy.StateOperation)
                    {
                        if (processSettings.Operations.Any(op => op.Operation == operation))
                        {
                            result.Add(processSettings);
                        }
                    }
                }
            }

            return result;
        }

        public IEnumerable<KindsCardProcess> GetBusinessProcessesToStart(BaseCard baseCard, StatesStateMachineBranch branch)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (branch == null)
            {
                throw Error.ArgumentNull("branch");
            }

            List<KindsCardProcess> result = new List<KindsCardProcess>();

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes)
                {
                    if ((processSettings.Policy & KindsCardProcessPolicy.StateBranch) == KindsCardProcessPolicy.StateBranch)
                    {
                        if (processSettings.Branches.Any(br => br.StateBranch == branch))
                        {
                            result.Add(processSettings);
                        }
                    }
                }
            }

            return result;
        }

        public IEnumerable<KindsCardProcess> GetBusinessProcessesToStop(BaseCard baseCard)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            List<KindsCardProcess> result = new List<KindsCardProcess>();

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes)
                {
                    if (HasActiveBusinessProcessInstances(baseCard, processSettings))
                    {
                        result.Add(processSettings);
                    }
                }
            }

            return result;
        }

        public IEnumerable<KindsCardProcess> GetBusinessProcessesToView(BaseCard baseCard)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            List<KindsCardProcess> result = new List<KindsCardProcess>();

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes)
                {
                    // Count on the list loads every instance only to test that one exists.
                    if (processSettings.AllowView && GetAllBusinessProcessInstances(baseCard, processSettings).Count() > 0)
                    {
                        result.Add(processSettings);
                    }
                }
            }

            return result;
        }

        public IEnumerable<Process> GetAllBusinessProcessInstances(BaseCard baseCard, KindsCardProcess kindsCardProcess)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (kindsCardProcess == null)
            {
                throw Error.ArgumentNull("kindsCardProcess");
            }

            List<Process> result = new List<Process>();

            foreach (BaseCardProcess bcp in baseCard.Processes.Where(item => item.ProcessKind == kindsCardProcess))
            {
                // Only process cards in the Normal state are loaded; process rows in other states
                // are skipped silently.
                if (Session.CardManager.GetCardState(bcp.ProcessId) == ObjectState.Normal)
                {
                    try
                    {
                        result.Add(WorkflowLibrary.GetProcess(bcp.ProcessId));
                    }
                    catch (StorageServerException ex)
                    {
                        // Error code 1802 is traced and skipped so that one unreadable process
                        // does not hide the rest; any other storage error is rethrown.
                        if (ex.ErrorCode == 1802)
                        {
                            System.Diagnostics.Trace.WriteLine(ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        public IEnumerable<Process> GetActiveBusinessProcessInstances(BaseCard baseCard, KindsCardProcess kindsCardProcess)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (kindsCardProcess == null)
            {
                throw Error.ArgumentNull("kindsCardProcess");
            }

            List<Process> result = new List<Process>();

            foreach (BaseCardProcess bcp in baseCard.Processes.Where(item => item.ProcessKind == kindsCardProcess))
            {
                if (Session.CardManager.GetCardState(bcp.ProcessId) == ObjectState.Normal)
                {
                    try
                    {
                        Process process = WorkflowLibrary.GetProcess(bcp.ProcessId);

                        if (process.State == ProcessStateEnum.Active)
                        {
                            result.Add(process);
                        }
                    }
                    catch (StorageServerException ex)
                    {
                        if (ex.ErrorCode == 1802)
                        {
                            System.Diagnostics.Trace.WriteLine(ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        public BaseCardProcess AddBusinessProcess(BaseCard baseCard, Guid processId, KindsCardProcess kindProcessSettings)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (processId == Guid.Empty)
            {
                throw Error.ArgumentNull("processId");
            }

            BaseCardProcess bcProcess = new BaseCardProcess();
            bcProcess.ProcessId = processId;
            bcProcess.ProcessKind = kindProcessSettings;
            baseCard.Processes.Add(bcProcess);
            return bcProcess;
        }

        public bool CanStartBusinessProcess(BaseCard baseCard, KindsCardProcess processSettings, out string errorMessage)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (processSettings == null)
            {
                throw ServiceError.ArgumentNull("processSettings");
            }

            errorMessage = string.Empty;

            if (processSettings.Operation == null)
            {
                errorMessage = Resources.BaseCardService_BusinessProcessOperationNotExists;
                return false;
            }

            if (!StateService.IsOperationAllowedFull(processSettings.Operation, baseCard))
            {
                errorMessage = Resources.BaseCardService_BusinessProcessNotEnoughRightToStart;
                return false;
            }

            if (!CheckMaxBusinessProcessInstances(baseCard, processSettings))
            {
                errorMessage = Resources.BaseCardService_BusinessProcessExceedeMaxInstancesCount;
                return false;
            }

            bool templateExists = false;

            try
            {
                // Any exception while reading the template card is treated as "template does not
                // exist".
                Session.CardManager.GetCardData(processSettings.TemplateId, false);
                templateExists = true;
            }
            // we do not care the real exception - most likely template card doesn't exist
            catch
            {
            }

            if (!templateExists)
            {
                errorMessage = string.Format(Resources.BaseCardService_BusinessProcessTemplateInvalid, processSettings.Name, baseCard.CardType.DisplayName.ToString());
                return false;
            }

            return true;
        }

        public IEnumerable<StartBusinessProcessErrorInfo> CanStartBusinessProcesses(BaseCard baseCard,
            IEnumerable<KindsCardProcess> kindsCardProcesses)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (kindsCardProcesses == null)
            {
                throw ServiceError.ArgumentNull("kindsCardProcesses");
            }

            List<StartBusinessProcessErrorInfo> result = new List<StartBusinessProcessErrorInfo>();

            foreach (var processSettings in kindsCardProcesses)
            {
                result.Add(CanStartBusinessProcess(baseCard, processSettings));
            }

            return result;
        }

        public StartBusinessProcessErrorInfo CanStartBusinessProcess(BaseCard baseCard, KindsCardProcess processSettings)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (processSettings == null)
            {
                throw ServiceError.ArgumentNull("processSettings");
            }

            BusinessProcessErrorType errorType = BusinessProcessErrorType.None;

            if (processSettings.Operation == null)
            {
                errorType = BusinessProcessErrorType.OperationNotSet;
            }
            else if (StateService.IsOperationAllowedFull(processSettings.Operation, baseCard))
            {
                if (!CheckMaxBusinessProcessInstances(baseCard, processSettings))
                {
                    errorType = BusinessProcessErrorType.TooMuchInstances;
                }
                else if (Session.CardManager.GetCardState(processSettings.TemplateId) != ObjectState.Normal)
                {
                    errorType = BusinessProcessErrorType.TemplateNotExists;
                }
            }
            else
            {
                errorType = BusinessProcessErrorType.OperationNotAllowed;
            }

            return new StartBusinessProcessErrorInfo(baseCard.CardType, processSettings, errorType);
        }

        public Process StartBusinessProcess(BaseCard baseCard, KindsCardProcess kindsCardProcess)
        {
            return StartBusinessProcess(baseCard, kindsCardProcess, KindsCardProcessPolicy.Command);
        }

        public Process StartBusinessProcess(BaseCard baseCard, KindsCardProcess kindsCardProcess, KindsCardProcessPolicy policy)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (kindsCardProcess == null)
            {
                throw Error.ArgumentNull("kindsCardProcess");
            }

            Process process = null;

            try
            {
                Process templateProcess = null;

                try
                {
                    templateProcess = WorkflowLibrary.GetProcess(kindsCardProcess.TemplateId, false);
                }
                catch
                {
                }

                // Each check throws InvalidOperationException with a readable message rather than
                // returning false; only a missing template makes this return a null process
                // quietly.
                if (templateProcess != null &&
                    CheckBusinessProcessInitialDocumentVariable(templateProcess, baseCard.CardType.Id) &&
                    CheckBusinessProcessDocumentTypes(baseCard, templateProcess) &&
                    CheckBusinessProcessVariables(baseCard, kindsCardProcess, templateProcess))
                {
                    process = WorkflowLibrary.CreateCopy(kindsCardProcess.TemplateId);
                    process.BeginUpdate();

                    try
                    {
                        process.InitialDocument = baseCard.GetObjectId().ToString("B");
                        process.TemplateProcess = kindsCardProcess.TemplateId;

                        // Only processes that erase themselves after finishing are recorded on the
                        // card. Processes that stay are not added here, so
                        // CheckMaxBusinessProcessInstances does not count them toward the limit.
                        if (process.AfterFinishBehavior == ProcessAfterFinishBehaviourEnum.Erase)
                        {
                            AddBusinessProcess(baseCard, process.ID, kindsCardProcess);
                        }

                        InitializeBusinessProcessVariables(baseCard, kindsCardProcess, process);
                        // Card data is read by the new process id, so this must run after
                        // CreateCopy and inside the update so that the initial document variable
                        // is saved by EndUpdate.
                        InitializeBusinessProcessCardVariable(baseCard.GetObjectId(), process, Session.CardManager.GetCardData(process.ID, false));
                        process.EndUpdate();
                    }
                    catch
                    {
                        // The update is cancelled on any failure, but a row already added by
                        // AddBusinessProcess stays on the card.
                        process.CancelUpdate();
                        throw;
                    }

                    // With no current employee, or when a handler cancels, the process is created
                    // and returned but never started and nothing is logged.
                    if (CurrentEmployee != null && OnBeforeBusinessProcessStart(new BusinessProcessCancelEventArgs(process)))
                    {
                        process.Start(CurrentEmployee.AccountName, WorkflowLibrary.Dictionary, templateProcess.ExecutionMode, true);

                        // write log item LogStartProcess
                        LogItemDetailsCollection details = new LogItemDetailsCollection();
                        details.Add(LocalizationManager.GetLibraryId(), "LogStartProcess", new string[] { process.Name, GetBusinessProcessPolicyLocalizedName(policy) });
                        LogService.AddLogMessage(baseCard, kindsCardProcess.Operation, details);
                    }
                }
            }
            catch (StorageServerException sex)
            {
                // The connection's error details are attached to the exception under its own type
                // as the key before it is rethrown.
                sex.Data.Add(sex.GetType(), Session.Connection.ErrorInfo);
                throw;
            }

            return process;
        }

        public void StopBusinessProcess(BaseCard baseCard, Process processInstance)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (processInstance == null)
            {
                throw Error.ArgumentNull("processInstance");
            }

            if (CurrentEmployee != null)
            {
                processInstance.Stop(CurrentEmployee.AccountName);

                // write log item LogStopProcess
                LogItemDetailsCollection details = new LogItemDetailsCollection();
                details.Add(LocalizationManager.GetLibraryId(), "LogStopProcess", new string[] { processInstance.Name });
                LogService.AddLogMessage(baseCard, BaseCard.StopProcessOperation, details, true);
            }
        }

        public void UpdateBusinessProcessActiveInstancesVariables(BaseCard baseCard)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes.Cast<KindsCardProcess>())
                {
                    if (processSettings.Variables != null)
                    {
                        if (processSettings.Variables.Any(x => x.Sync == KindsCardProcessVariableSync.ToProcessMultiTimes))
                        {
                            foreach (Process processInstance in GetActiveBusinessProcessInstances(baseCard, processSettings))
                            {
                                foreach (KindsCardProcessVariable processVariable in processSettings.Variables.Cast<KindsCardProcessVariable>())
                                {
                                    if (processVariable.Sync == KindsCardProcessVariableSync.ToProcessMultiTimes &&
                                        processInstance.Variables.ContainsKey(processVariable.Variable))
                                    {
                                        SectionField variableField = GetVariableField(processVariable);

                                        if (variableField != null)
                                        {
                                            Variable variable = processInstance.Variables[processVariable.Variable];

                                            if (!variable.IsMultipleValued)
                                            {
                                                BaseCardSectionRow parentSection = GetBaseCardSectionRow(baseCard,
                                                    variableField.GetParent<CardSection>());
                                                if (parentSection != null && parentSection[variableField.Name] != null)
                                                {
                                                    SetBusinessProcessVariableValue(variable, parentSection[variableField.Name], processInstance);
                                                }
                                            }
                                            else
                                            {
                                                InitBusinessProcessCollectionVariable(baseCard, variableField, variable);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void UpdateBusinessProcessActiveInstancesProperties(BaseCard baseCard)
        {
            if (baseCard == null)
            {
                throw Error.ArgumentNull("baseCard");
            }

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                foreach (KindsCardProcess processSettings in KindService.GetPreferredCardKind(baseCard.SystemInfo.CardKind).Processes.Cast<KindsCardProcess>())
                {
                    if (processSettings.Variables != null)
                    {
                        if (processSettings.Variables.Any(x => x.Sync == KindsCardProcessVariableSync.FromProcess))
                        {
                            foreach (Process processInstance in GetActiveBusinessProcessInstances(baseCard, processSettings))
                            {
                                foreach (KindsCardProcessVariable processVariable in processSettings.Variables.Cast<KindsCardProcessVariable>())
                                {
                                    if (processVariable.Sync == KindsCardProcessVariableSync.FromProcess &&
                                        processInstance.Variables.ContainsKey(processVariable.Variable))
                                    {
                                        SectionField variableField = GetVariableField(processVariable);

                                        if (variableField != null)
                                        {
                                            Variable variable = processInstance.Variables[processVariable.Variable];

                                            if (!variable.IsMultipleValued)
                                            {
                                                BaseCardSectionRow parentSection = GetBaseCardSectionRow(baseCard,
                                                    variableField.GetParent<CardSection>());
                                                if (parentSection != null)
                                                {
                                                    parentSection[variableField.Name] = variable.Value;
                                                }
                                            }
                                            else
                                            {
                                                InitCardPropertiesFromCollectionVariable(baseCard,
                                                    variableField, variable, processVariable);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SendMailNotification(IEnumerable<MailNotificationInfo> mailNotificationInfos)
        {
            if (mailNotificationInfos == null)
            {
                throw Error.ArgumentNull("mailNotificationInfos");
            }

            if (mailNotificationInfos.Count() == 0)
            {
                return;
            }

            Process templateProcess = WorkflowLibrary.GetProcess(BusinessProcessConstants.SendMailNotificationsProcessTemplateId);

            if (templateProcess == null)
            {
                templateProcess = GetSendMailNotificationsProcessTemplateFromSettings();
            }

            if (templateProcess != null)
            {
                // The process is created only when every listed variable exists. The names are
                // matched ignoring case, and a missing one makes the call do nothing.
                if (ValidateBusinessProcessVariables(templateProcess, new[] { "EmailAddressCollection", "EmailAddress", "EmailAddressCollectionPart", "ThemeCollection", "Theme", 
                    "BodyCollection", "Body" , "CanSendMailNotification", "Index"}))
                {
                    Process process = WorkflowLibrary.CreateProcess(templateProcess);
                    List<string> recipients = new List<string>();
                    List<string> themeInfos = new List<string>();
                    List<string> bodyInfos = new List<string>();

                    foreach (MailNotificationInfo mailInfo in mailNotificationInfos)
                    {
                        // Each recipient after splitting on ';' gets its own theme and body entry,
                        // so the three lists stay index-aligned. Empty parts from a trailing ';'
                        // are kept as recipients.
                        foreach (string recipient in mailInfo.Email.Split(';'))
                        {
                            recipients.Add(recipient);
                            themeInfos.Add(mailInfo.Theme);
                            bodyInfos.Add(mailInfo.Body);
                        }
                    }

                    InitializeBusinessProcessVariables(process, new Dictionary<string, object>()
                    {
                        { "EmailAddressCollection", recipients },
                        { "ThemeCollection", themeInfos},
                        { "BodyCollection", bodyInfos},
                        { "CanSendMailNotification", true}
                    });

                    // This call assumes a current employee exists and does not check it.
                    process.Start(CurrentEmployee.AccountName, WorkflowLibrary.Dictionary, ExecutionModeEnum.Imitating, true);
                }
            }
        }

        public void InitializeBusinessProcessVariables(Process process, Dictionary<string, object> variablesKeyValuePairs)
        {
            if (process == null)
            {
                throw Error.ArgumentNull("process");
            }

            if (variablesKeyValuePairs == null)
            {
                throw Error.ArgumentNull("variablesKeyValuePairs");
            }

            foreach (var variableInfo in variablesKeyValuePairs)
            {
                Variable variable = this.GetBusinessProcessVariableByName(process, variableInfo.Key);

                if (variable != null)
                {
                    if (variable.IsMultipleValued)
                    {
                        variable.Values.Clear();
                        // A value that is not an IEnumerable<object>, such as a bare string or a
                        // value-type list, leaves the collection cleared and empty.
                        IEnumerable<object> values = variableInfo.Value as IEnumerable<object>;

                        if (values != null)
                        {
                            // Count and ElementAt re-enumerate the source on each pass; identities
                            // run 0..n-1 in enumeration order.
                            for (int i = 0; i < values.Count(); i++)
                            {
                                object value = values.ElementAt(i);
                                VariableValue processVariableValue = variable.Values.AddNew();
                                processVariableValue.Identity = i;
                                processVariableValue.Value = value;
                            }
                        }
                    }
                    else
                    {
                        variable.Value = variableInfo.Value;
                    }
                }
            }
        }

        #endregion

        #region Private methods

        private SectionField GetVariableField(KindsCardProcessVariable processVariable)
        {
            if (processVariable.SectionId != Guid.Empty)
            {
                return Context.GetService<IMetadataProvider>().GetSection(processVariable.SectionId).FindField(processVariable.FieldName);
            }

            return null;
        }

        #endregion

        #region Private methods

        private bool CheckMaxBusinessProcessInstances(BaseCard baseCard, KindsCardProcess processSettings)
        {
            if (processSettings.Limit == 0)
            {
                return true;
            }

            // A limit of 0 means unlimited. For example, a limit of 2 with two rows of this kind
            // already recorded blocks a third.
            return baseCard.Processes.Where(item => item.ProcessKind == processSettings).Count() < processSettings.Limit;
        }

        private bool HasActiveBusinessProcessInstances(BaseCard baseCard, KindsCardProcess processSettings)
        {
            foreach (BaseCardProcess bcp in baseCard.Processes.Where(item => item.ProcessKind == processSettings))
            {
                if (Session.CardManager.GetCardState(bcp.ProcessId) == ObjectState.Normal)
                {
                    try
                    {
                        if (WorkflowLibrary.GetProcess(bcp.ProcessId).State == ProcessStateEnum.Active)
                        {
                            return true;
                        }
                    }
                    catch (StorageServerException ex)
                    {
                        if (ex.ErrorCode == 1802)
                        {
                            System.Diagnostics.Trace.WriteLine(ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            return false;
        }

        private bool CheckBusinessProcessDocumentTypes(BaseCard baseCard, Process templateProcess)
        {
            if (templateProcess.DocTypes.Count == 0)
            {
                throw Error.InvalidOperation(string.Format(Resources.BaseCardService_DocumentTypeNotSet, templateProcess.Name));
            }

            if (!templateProcess.DocTypes.Values.Cast<DocType>().Any(item => item.TypeID == baseCard.CardType.Id))
            {
                throw Error.InvalidOperation(string.Format(Resources.BaseCardService_DocumentTypeWrongSet, templateProcess.Name));
            }

            return true;
        }

        private bool CheckBusinessProcessVariables(BaseCard baseCard,
                                                   KindsCardProcess kindsCardProcess,
                                                   Process templateProcess)
        {
            bool checkResult = true;
            StringBuilder messages = new StringBuilder();

            if (kindsCardProcess.Variables != null)
            {
                foreach (KindsCardProcessVariable processVariable in kindsCardProcess.Variables)
                {
                    if (templateProcess.Variables.ContainsKey(processVariable.Variable) && processVariable.Required)
                    {
                        SectionField variableField = GetVariableField(processVariable);

                        if (variableField != null)
                        {
                            BaseCardSectionRow parentSection = GetBaseCardSectionRow(baseCard, variableField.GetParent<CardSection>());
                            
                            // A required value counts as empty when it is null, an empty string,
                            // or prints as the all-zero Guid in "D" format.
                            if (parentSection != null &&
                                parentSection[variableField.Name] != null &&
                                !string.IsNullOrEmpty(parentSection[variableField.Name].ToString()) &&
                                string.CompareOrdinal(parentSection[variableField.Name].ToString(), Guid.Empty.ToString()) != 0)
                            {
                                continue;
                            }

                            // Label lookup order: a layout property bound outside tables, then one
                            // inside tables, then the field's display name, and last the raw field
                            // name.
                            string labelText = ResolveBindedControlLabelText(baseCard, processVariable.SectionId, processVariable.FieldName, false);

                            if (string.IsNullOrEmpty(labelText))
                            {
                                labelText = ResolveBindedControlLabelText(baseCard, processVariable.SectionId, processVariable.FieldName, true);

                                if (string.IsNullOrEmpty(labelText))
                                {
                                    if (variableField.DisplayName != null && !string.IsNullOrEmpty(variableField.DisplayName.ToString()))
                                    {
                                        labelText = variableField.DisplayName.ToString();
                                    }
                                    else
                                    {
                                        labelText = variableField.Name;
                                    }
                                }
                            }

                            messages.AppendLine(labelText);
                            checkResult = false;
                        }
                    }
                }
            }

            // Every missing required field is collected first, so the message lists all of them,
            // one per line.
            if (!checkResult)
            {
                throw Error.InvalidOperation(string.Format(Resources.BaseCardService_RequiredPropertyEmpty, messages.ToString(), kindsCardProcess.Name));
            }

            return checkResult;
        }

        private bool CheckBusinessProcessInitialDocumentVariable(Process templateProcess, Guid initialDocumentCardTypeId)
        {
            bool checkResult = false;

            // The template is read as card data to find which variable holds the initial document.
            // The variable must belong to this gate, have type 0 and a subtype equal to the card
            // type id in upper-case "B" form.
            Guid? initialDocVariableId = Session.CardManager.GetCardData(templateProcess.ID, false).Sections[BusinessProcessConstants.ProcessMainInfo].
                FirstRow.GetGuid("InitialDocumentVariableID");

            if (initialDocVariableId != null && templateProcess.Variables.ContainsKey(initialDocVariableId.Value))
            {
                Variable var = templateProcess.Variables[initialDocVariableId.Value];

                if (var.GateID == BusinessProcessConstants.CalleFenGateId &&
                    var.TypeID == 0 &&
                    var.SubTypeID == initialDocumentCardTypeId.ToString("B").ToUpperInvariant())
                {
                    checkResult = true;
                }
            }

            if (!checkResult)
            {
                throw Error.InvalidOperation(string.Format(Resources.BaseCardService_InitialDocumentVariableNotSet, templateProcess.Name));
            }

            return checkResult;
        }

        private string ResolveBindedControlLabelText(BaseCard baseCard, Guid sectionId, string fieldAlias, bool getTables)
        {
            string labelText = string.Empty;
            LayoutsProperty layoutProperty = this.LayoutService.GetCustomProperties(baseCard.SystemInfo.CardKind, getTables)
                .FirstOrDefault(item => item.SectionId == sectionId && string.CompareOrdinal(item.FieldAlias, fieldAlias) == 0);

            if (layoutProperty != null)
            {
                BusinessProcessVariableEventArgs e = new BusinessProcessVariableEventArgs(layoutProperty);
                this.OnResolveProcessVariableBindedElement(e);
                labelText = e.LayoutElementLabelText;
            }

            return labelText;
        }

        private void InitializeBusinessProcessVariables(BaseCard baseCard, KindsCardProcess kindsCardProcess, Process process)
        {
            if (kindsCardProcess.Variables != null)
            {
                foreach (KindsCardProcessVariable processVariable in kindsCardProcess.Variables)
                {
                    if (process.Variables.ContainsKey(processVariable.Variable))
                    {
                        if (processVariable.SectionId != Guid.Empty)
                        {
                            SectionField variableField = GetVariableField(processVariable);

                            if (processVariable.Sync == KindsCardProcessVariableSync.ToProcessOneTime)
                            {
                                if (variableField != null)
                                {
                                    Variable variable = process.Variables[processVariable.Variable];

                                    if (!variable.IsMultipleValued)
                                    {
                                        BaseCardSectionRow parentSection = GetBaseCardSectionRow(baseCard, variableField.GetParent<CardSection>());

                                        if (parentSection != null)
                                        {
                                            object variableValue = null;

                                            if (variableField.FieldType == CalleFen.Platform.Data.Metadata.CardModel.FieldType.RefCardId)
                                            {
                                                string id1 = variableField.LinkedCardTypeId.ToString("B");
                                                string id2 = variableField.LinkedSectionId.ToString("B");
                                                // An unreadable or missing value turns into
                                                // Guid.Empty, so the id still has a fixed width of
                                                // 38 characters.
                                                string id3 = GetGuid(parentSection[variableField.Name]).ToString("B");

                                                // References into the staff units, employees and
                                                // roles sections are passed as the bare braced row
                                                // id; any other reference becomes card type id,
                                                // section id and row id joined, each in "B" format,
                                                // 114 characters in all.
                                                if (variableField.LinkedCardTypeId == RefStaff.ID &&
                                                    (variableField.LinkedSectionId == RefStaff.Units.ID ||
                                                     variableField.LinkedSectionId == RefStaff.Employees.ID ||
                                                     variableField.LinkedSectionId == RefStaff.Roles.ID))
                                                {
                                                    variableValue = id3;
                                                }
                                                else
                                                {
                                                    variableValue = id1 + id2 + id3;
                                                }
                                            }
                                            else
                                            {
                                                variableValue = parentSection[variableField.Name];
                                            }

                                            variable.Value = variableValue;

                                            SetVariableDisplayValue(parentSection, variableField, variable);
                                        }
                                    }
                                    else
                                    {
                                        InitBusinessProcessCollectionVariable(baseCard, variableField, variable);
                                    }
                                }
                            }
                            else if (processVariable.Sync == KindsCardProcessVariableSync.FromProcess)
                            {
                                Variable variable = process.Variables[processVariable.Variable];
                                SectionField variableField2 = GetVariableField(processVariable);

                                if (variableField2 != null)
                                {
                                    if (!variable.IsMultipleValued)
                                    {
                                        BaseCardSectionRow parentSection = GetBaseCardSectionRow(baseCard, variableField2.GetParent<CardSection>());

                                        if (parentSection != null)
                                        {
                                            parentSection[variableField2.Name] = variable.Value;
                                            LayoutsProperty lp = this.LayoutService.GetCustomProperties(baseCard.SystemInfo.CardKind, false).FirstOrDefault(item => item.SectionId == processVariable.SectionId && string.CompareOrdinal(item.FieldAlias, processVariable.FieldName) == 0);

                                            if (lp != null)
                                            {
                                                this.OnBusinessProcessVariableInitialized(new BusinessProcessVariableEventArgs(lp));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        InitCardPropertiesFromCollectionVariable(baseCard, variableField2,
                                            variable, processVariable);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void InitCardPropertiesFromCollectionVariable(BaseCard baseCard, SectionField variableField,
            Variable variable, KindsCardProcessVariable processVariable)
        {
            // The whole table section is cleared and rebuilt with one row per collection value,
            // holding only the bound field.
            IList parentSection = baseCard.GetSection(variableField.GetParent<CardSection>().Id);
            parentSection.Clear();

            foreach (VariableValue variableValue in variable.Values.Values)
            {
                BaseCardSectionRow row = new BaseCardSectionRow();
                parentSection.Add(row);
                row[variableField.Name] = variableValue.Value;
            }

            var layoutProperty =
            this.LayoutService
            .GetCustomProperties(baseCard.SystemInfo.CardKind, true)
            .FirstOrDefault(
                item => item.SectionId == processVariable.SectionId && 
                        string.CompareOrdinal(item.FieldAlias, processVariable.FieldName) == 0);

            if (layoutProperty != null)
            {
                OnBusinessProcessVariableInitialized(new BusinessProcessVariableEventArgs(layoutProperty));
            }
        }

        private void InitBusinessProcessCollectionVariable(BaseCard baseCard, SectionField variableField, Variable variable)
        {
            // The collection is rebuilt from every row of the section, with identity equal to the
            // row index. A row whose field is null gives a null value.
            IList parentSection = baseCard.GetSection(variableField.GetParent<CardSection>().Id);
            variable.Values.Clear();

            for (int i = 0; i < parentSection.Count; i++)
            {
                BaseCardSectionRow row = parentSection[i] as BaseCardSectionRow;
                VariableValue variableValue = variable.Values.AddNew();
                variableValue.Identity = i;
                variableValue.Value = row[variableField.Name]?.ToString();
            }
        }

        private void SetVariableDisplayValue(BaseCardSectionRow variableBaseCardRow, SectionField variableField, Variable variable)
        {
            CardData dictionary = null;

            // Display strings are used only for linked dictionary card types. Other values show
            // their raw text, and a failure to load the dictionary falls back silently.
            if (variableField.LinkedCardTypeId != Guid.Empty && Session.CardManager.CardTypes.Contains(variableField.LinkedCardTypeId) &&
                ((Session.CardManager.CardTypes[variableField.LinkedCardTypeId].Flags & CalleFen.Platform.ObjectManager.Metadata.CardTypeFlags.Dictionary) == CalleFen.Platform.ObjectManager.Metadata.CardTypeFlags.Dictionary))
            {
                try
                {
                    dictionary = Session.CardManager.GetDictionaryData(variableField.LinkedCardTypeId, false);
                }
                catch
                {
                }
            }

            if (dictionary != null)
            {
                if (dictionary.Sections.Contains(variableField.LinkedSectionId))
                {
                    SectionData sectionData = dictionary.Sections[variableField.LinkedSectionId];
                    object value = variableBaseCardRow[variableField.Name];

                    if (value != null)
                    {
                        string displayValue = value.ToString();
                        
                        // if linked card type field contains reference value add display string
                        try
                        {
                            // The value is looked up as a dictionary row. If that fails, the raw
                            // text is kept, and finally always assigns the display value.
                            Guid id = GetGuid(value);
                            RowData dictRow = sectionData.GetRow(id);

                            if (!string.IsNullOrEmpty(dictRow.DisplayString))
                            {
                                displayValue = dictRow.DisplayString;
                            }
                        }
                        catch (Exception) // simple string
                        {
                        }
                        finally
                        {
                            variable.DisplayValue = displayValue;
                        }
                    }
                }
            }
            else
            {
                object value = variableBaseCardRow[variableField.Name];

                if (value != null)
                {
                    variable.DisplayValue = value.ToString();
                }
            }
        }

        private void InitializeBusinessProcessCardVariable(Guid cardId, Process process, CardData processData)
        {
            Guid? initialDocVariableId = processData.Sections[BusinessProcessConstants.ProcessMainInfo].
                FirstRow.GetGuid("InitialDocumentVariableID");

            if (initialDocVariableId != null && process.Variables.ContainsKey(initialDocVariableId.Value))
            {
                Variable var = process.Variables[initialDocVariableId.Value];

                // The subtype is not checked here; CheckBusinessProcessInitialDocumentVariable has
                // already checked it on the template.
                if (var.GateID == BusinessProcessConstants.CalleFenGateId && var.TypeID == 0)
                {
                    string id = cardId.ToString("B");
                    var.Value = id;
                    var.DisplayValue = id;
                }
            }
        }

        private void SetBusinessProcessVariableValue(Variable variable, object newValue, Process processInstance)
        {
            // Retries the assignment up to seven times in total (i = 0..5 plus the first failed
            // call), each failure sleeping 100 ms, so about 0.7 s at worst. The process is flagged
            // ready to run even when every attempt failed.
            for (int i = 0; !TrySetBusinessProcessVariable(variable, newValue) && i <= 5; i++)
            {
            }

            processInstance.ReadyToRun = true;
        }

        /// <summary>
        /// Any exception from the assignment counts as a transient failure. A multi-valued variable
        /// is never assigned and reports success at once.
        /// </summary>
        private bool TrySetBusinessProcessVariable(Variable variable, object variableValue)
        {
            try
            {
                if (!variable.IsMultipleValued)
                {
                    variable.Value = variableValue;
                }

                return true;
            }
            catch (Exception)
            {
                System.Threading.Thread.Sleep(100);
                return false;
            }
        }

        private string GetBusinessProcessPolicyLocalizedName(KindsCardProcessPolicy policy)
        {
            switch (policy)
            {
                case KindsCardProcessPolicy.Command:
                    return Resources.BaseCardService_BusinessProcessPolicyCommand;
                case KindsCardProcessPolicy.StateBranch:
                    return Resources.BaseCardService_BusinessProcessPolicyStateBranch;
                case KindsCardProcessPolicy.StateOperation:
                    return Resources.BaseCardService_BusinessProcessPolicyStateOperation;
                default:
                    return policy.ToString();
            }
        }

        private Process GetSendMailNotificationsProcessTemplateFromSettings()
        {
            return null;
        }

        private bool ValidateBusinessProcessVariables(Process process, IEnumerable<string> variables)
        {
            bool result = true;

            foreach (var variableName in variables)
            {
                if (this.GetBusinessProcessVariableByName(process, variableName) == null)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private Variable GetBusinessProcessVariableByName(Process process, string name)
        {
            Variable result = null;

            var enumerator = process.Variables.GetEnumerator();

            // Enumeration also stops at the first null entry, so variables after it are never
            // searched.
            while (enumerator.MoveNext() && enumerator.Current != null)
            {
                Variable variable = ((DictionaryEntry)enumerator.Current).Value as Variable;

                if (variable != null && variable.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    result = variable;
                    break;
                }
            }

            return result;
        }

        #endregion

        #region Not implemented members

        public void AddCategory(BaseCard baseCard, CategoriesCategory category)
        {
            throw Error.NotImplemented();
        }

        public void RemoveCategory(BaseCard baseCard, CategoriesCategory category)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, string filePath)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, string filePath, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, string filePath, LinksLinkType linkType, KindsCardKind kind)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, Stream fileStream)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, Stream fileStream, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddFile(BaseCard baseCard, Stream fileStream, LinksLinkType linkType, KindsCardKind kind)
        {
            throw Error.NotImplemented();
        }

        public void AddFiles(BaseCard baseCard, string[] filePaths)
        {
            throw Error.NotImplemented();
        }

        public void AddFiles(BaseCard baseCard, string[] filePaths, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddFiles(BaseCard baseCard, string[] filePaths, LinksLinkType linkType, KindsCardKind kind)
        {
            throw Error.NotImplemented();
        }

        public void AddCard(BaseCard baseCard, Guid cardId)
        {
            throw Error.NotImplemented();
        }

        public void AddCard(BaseCard baseCard, Guid cardId, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddCards(BaseCard baseCard, Guid[] cardIds)
        {
            throw Error.NotImplemented();
        }

        public void AddCards(BaseCard baseCard, Guid[] cardIds, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddFolder(BaseCard baseCard, FoldersFolder folder)
        {
            throw Error.NotImplemented();
        }

        public void AddFolder(BaseCard baseCard, FoldersFolder folder, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddFolder(BaseCard baseCard, FoldersFolder[] folders)
        {
            throw Error.NotImplemented();
        }

        public void AddFolder(BaseCard baseCard, FoldersFolder[] folders, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        public void AddHyperlink(BaseCard baseCard, string url, string description)
        {
            throw Error.NotImplemented();
        }

        public void AddHyperlink(BaseCard baseCard, string url, string description, LinksLinkType linkType)
        {
            throw Error.NotImplemented();
        }

        #endregion
        #region Signatures

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription, StatesState cardState)
        {
            return AddSignature(signatureList, certificate, cardDescription, cardState, DigitalSignatureKind.Auto, false);
        }

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription, StatesState cardState,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            return AddSignature(signatureList, certificate, cardDescription, cardState, null, signatureKind, skipOCSPCheck);
        }

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription, StatesState cardState,
            SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation)
        {
            return AddSignature(signatureList, certificate, cardDescription, cardState, label, signFrom, signFromConfirmation, DigitalSignatureKind.Auto, false);
        }

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription, StatesState cardState,
            SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            // The label fields are set after AddSignature, so they are not covered by the
            // operation signature computed inside it.
            BaseCardSignature baseCardSignature = AddSignature(signatureList, certificate, cardDescription, cardState, null, signatureKind, skipOCSPCheck);

            if (baseCardSignature != null)
            {
                baseCardSignature.Label = label;
                baseCardSignature.SignedFrom = signFrom;
                baseCardSignature.SignedFromConfirmation = signFromConfirmation;
            }

            return baseCardSignature;
        }

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription,
                                              StatesState cardState, StatesOperation operation)
        {
            return AddSignature(signatureList, certificate, cardDescription, cardState, operation, DigitalSignatureKind.Auto, false);
        }

        public BaseCardSignature AddSignature(SignatureList signatureList, X509Certificate2 certificate, string cardDescription,
                                              StatesState cardState, StatesOperation operation, 
                                              DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            if (signatureList == null)
            {
                throw Error.ArgumentNull("signatureList");
            }

            BaseCardSignature signature = new BaseCardSignature();
            SessionProperty serverTimeProperty = Session.Properties["ServerTime"];
            // Server time from the session is preferred; local time is the fallback.
            signature.TimeStamp = serverTimeProperty != null && serverTimeProperty.Value is DateTime ? (DateTime)serverTimeProperty.Value : DateTime.Now;
            signature.Signer = StaffService.GetCurrentEmployee();
            // Only a certificate with a private key records its thumbprint. Otherwise Certificate
            // stays null, which later code treats as an unsigned, label-only signature.
            signature.Certificate = certificate != null && certificate.HasPrivateKey ? certificate.Thumbprint : null;
            signature.State = cardState;
            signature.Operation = operation;
            signatureList.Signatures.Add(signature);

            // Without an operation the signature is added with no parts and no cryptographic data.
            if (operation != null)
            {
                ComputeOperationSignature(signature, operation, certificate, cardDescription, signatureKind, skipOCSPCheck);
            }

            return signature;
        }

        public void CopySignatures(SignatureList sourceSignatureList, SignatureList destinationSignatureList)
        {
            if (sourceSignatureList == null)
            {
                throw Error.ArgumentNull("sourceSignatureList");
            }

            if (destinationSignatureList == null)
            {
                throw Error.ArgumentNull("destinationSignatureList");
            }

            CopySignatures(sourceSignatureList.Signatures, destinationSignatureList);
        }

        /// <summary>
        /// Each part's crypto data is stored again as a new object, so removing one copy leaves
        /// the other intact.
        /// </summary>
        public void CopySignatures(IEnumerable<BaseCardSignature> sourceSignatures, SignatureList destinationSignatureList)
        {
            foreach (BaseCardSignature sourceSignature in sourceSignatures)
            {
                // Copy signature

                BaseCardSignature newSignature = new BaseCardSignature
                {
                    Signer = sourceSignature.Signer,
                    Operation = sourceSignature.Operation,
                    State = sourceSignature.State,
                    TimeStamp = sourceSignature.TimeStamp,
                    SignatureType = sourceSignature.SignatureType,
                    Certificate = sourceSignature.Certificate,
                    SignedFrom = sourceSignature.SignedFrom,
                    SignedFromConfirmation = sourceSignature.SignedFromConfirmation
                };

                destinationSignatureList.Signatures.Add(newSignature);

                foreach (BaseCardSignaturePart sourceSignaturePart in sourceSignature.Parts)
                {
                    BaseCardSignaturePart newSignaturePart = new BaseCardSignaturePart
                    {
                        Description = sourceSignaturePart.Description,
                        Type = sourceSignaturePart.Type,
                        Object = sourceSignaturePart.Object,
                        Signature = Session.AccessManager.StoreSignature(Guid.NewGuid(), Context.GetObjectRef(destinationSignatureList).Id,
                            GetSignaturePartData(sourceSignaturePart), sourceSignature.Certificate,
                            Context.GetObjectRef(sourceSignature.Signer).Id, sourceSignaturePart.Description),
                        File = sourceSignaturePart.File,
                        FileVersion = sourceSignaturePart.FileVersion,
                        SignatureType = sourceSignaturePart.SignatureType,
                        ExpireDate = sourceSignaturePart.ExpireDate,
                        Status = sourceSignaturePart.Status
                    };

                    newSignature.Parts.Add(newSignaturePart);
                }
            }
        }

        public void RemoveSignature(SignatureList signatureList, BaseCardSignature signature)
        {
            if (signatureList == null)
            {
                throw Error.ArgumentNull("signatureList");
            }

            if (signature == null)
            {
                throw Error.ArgumentNull("signature");
            }

            // Each removal deletes the stored crypto object and detaches the part, so index 0 is
            // always the next remaining part.
            while (signature.Parts.Count > 0)
            {
                RemoveSignaturePart(signature.Parts[0]);
            }

            signatureList.Signatures.Remove(signature);
        }

        public void RemoveSignaturePart(BaseCardSignaturePart signaturePart)
        {
            if (signaturePart == null)
            {
                throw Error.ArgumentNull("signaturePart");
            }

            Session.AccessManager.DeleteCryptObject(signaturePart.Signature);
            signaturePart.GetParent<BaseCardSignature>().Parts.Remove(signaturePart);
        }

        public BaseCardSignature AddSignaturePart(BaseCardSignature signature, Guid typeId, byte[] signatureData,
            string description, Guid fileId, Guid fileVersionId, BaseCard partObject)
        {
            return AddSignaturePart(signature, typeId, signatureData, description, fileId, fileVersionId, partObject,
                null, BaseCardSignaturePartStatus.Unknown);
        }

        public BaseCardSignature AddSignaturePart(BaseCardSignature signature, Guid typeId, byte[] signatureData,
                                                  string description, Guid fileId, Guid fileVersionId, 
                                                  BaseCard partObject, DateTime? expireDate, 
                                                  BaseCardSignaturePartStatus status)
        {
            if (signature == null)
            {
                throw Error.ArgumentNull("signature");
            }

            if (signatureData == null)
            {
                throw Error.ArgumentNull("signatureData");
            }

            // When partObject is null, the card two parents above the signature is used as the
            // signed object. If there is none, a fresh random id is used, which later content
            // lookups cannot resolve.
            BaseCard parentCard = partObject ?? this.GetBaseCardBySignature(signature);
            Guid objectId = parentCard == null ? Guid.NewGuid() : Context.GetObjectRef(parentCard).Id;
            Guid parentCardId = Guid.Empty;

            if (partObject != null)
            {
                parentCardId = Context.GetObjectRef(partObject).Id;
            }
            else if (signature != null)
            {
                BaseCard signatureCard = signature.GetParent<BaseCard>();
                parentCardId = signatureCard == null ? Guid.Empty : Context.GetObjectRef(signatureCard).Id;
            }

            Guid dataId = Session.AccessManager.StoreSignature(Guid.NewGuid(), parentCardId, signatureData, signature.Certificate,
                Context.GetObjectRef(signature.Signer).Id, description);

            BaseCardSignaturePart part = new BaseCardSignaturePart
            {
                Description = description,
                File = fileId,
                FileVersion = fileVersionId,
                Type = typeId,
                Object = objectId,
                Signature = dataId,
                ExpireDate = expireDate,
                Status = status
            };

            signature.Parts.Add(part);

            // The expiry date is filled from a check of the part only when the caller gave none
            // and the signature has a certificate; check failures are traced and ignored.
            if (!part.ExpireDate.HasValue && !(string.IsNullOrEmpty(signature.Certificate)))
            {
                try
                {
                    Stream cs = this.GetSignaturePartContentStream(part);
                    X509Certificate2 cert = this.ExtractCertificate(part);
                    CheckSignaturePartResult result = SignatureHelper.CheckSignaturePart(
                        this.Context, part, cs, cert, this.Session);

                    part.ExpireDate = result.ExpireDate;
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.TraceError(exc.ToString());
                }
            }

            return signature;
        }
        
        public Stream GetSignaturePartContentStream(BaseCardSignaturePart part)
        {
            // Documents and tasks use their own services; any other card needs a file reference,
            // otherwise null is returned.
            if (part.Object == Guid.Empty)
            {
                throw new Exception("Invalid BaseCardSignaturePart. No reference to signed object");
            }

            CardData cardData = Session.CardManager.GetCardData(part.Object, false);
            Stream readStream = null;

            if (cardData.Type.Id == CardDocument.ID)
            {
                Document document = Context.GetObject<Document>(part.Object);
                readStream = Context.GetService<IDocumentService>().GetSignaturePartContentStream(document, part);
            }
            else if (cardData.Type.Id == CardTask.ID)
            {
                ITaskService taskService = Context.GetService<ITaskService>();
                Task task = Context.GetObject<Task>(part.Object);
                readStream = taskService.GetSignaturePartContentStream(task, part);
            }
            else if(part.File != Guid.Empty)
            {
                readStream = this.GetFileStream(part.File, part.FileVersion);
            }

            return readStream;
        }

        private Stream GetFileStream(Guid fileCardId, Guid versionId)
        {
            VersionedFileCard file = (VersionedFileCard)Session.CardManager.GetCard(fileCardId);
            IVersionedFileCardService versionedFileCardService = Context.GetService<IVersionedFileCardService>();
            // Download returns a local path, which is opened read-only; the caller owns and
            // disposes the stream.
            return System.IO.File.OpenRead(versionId == Guid.Empty ? versionedFileCardService.Download(file) : versionedFileCardService.Download(file, versionId));
        }

        public byte[] GetSignaturePartData(BaseCardSignaturePart singaturePart)
        {
            if (singaturePart == null)
            {
                throw Error.ArgumentNull("singaturePart");
            }

            return Session.AccessManager.GetCryptObject(singaturePart.Signature);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate)
        {
            return ComputeSignature(contentStream, certificate, DigitalSignatureKind.Auto, false);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            return ComputeSignature(contentStream, certificate, null, signatureKind, skipOCSPCheck);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes)
        {
            return ComputeSignature(contentStream, certificate, signedAttributes, DigitalSignatureKind.Auto, false);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            return ComputeSignature(contentStream, certificate, signedAttributes, true, signatureKind, skipOCSPCheck);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes, bool detached)
        {
            return ComputeSignature(contentStream, certificate, signedAttributes, detached, DigitalSignatureKind.Auto, false);
        }

        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes, bool detached,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            // A null certificate is allowed only for Auto and HashSignature, which then fall back
            // to a hash signature.
            if (certificate == null && signatureKind != DigitalSignatureKind.Auto && signatureKind != DigitalSignatureKind.HashSignature)
            {
                throw Error.ArgumentNull("certificate");
            }

            if (contentStream == null)
            {
                throw Error.ArgumentNull("contentStream");
            }

            if (signedAttributes == null)
            {
                // An empty array stands for no signed attributes, so the X-Long dictionary below
                // is empty too.
                signedAttributes = new Pkcs9AttributeObject[0];
            }

            // The stream is rewound, so callers may pass a stream that was already read.
            contentStream.Position = 0;
            ISignatureData signatureData;
            IOcspService ocspService = Context.FindService<IOcspService>();
            ITspService tspService = Context.FindService<ITspService>();
            ICustomSignatureServices customSignatureServicesService = Context.FindService<ICustomSignatureServices>();
            
            // The OCSP pre-check runs only for an explicitly chosen CAdES-BES or CAdES-T kind;
            // Auto does its own check below, HashSignature has no certificate to verify, and the
            // X-Long kind is left to its custom services.
            if (!skipOCSPCheck && signatureKind != DigitalSignatureKind.Auto && 
                signatureKind != DigitalSignatureKind.HashSignature &&
                signatureKind != DigitalSignatureKind.CadesXLongType1Signature)
            {
                if (ocspService == null)
                {
                    throw new InvalidOperationException("OCSP service unavailable");
                }

                ocspService.Verify(certificate);
            }

            switch (signatureKind)
            {
                case DigitalSignatureKind.Auto:
                    return this.ComputeSignature(contentStream, certificate, signedAttributes, detached, skipOCSPCheck);

                case DigitalSignatureKind.HashSignature:
                    signatureData = new HashSignatureData
                    {
                        Content = contentStream
                    };
                    break;

                case DigitalSignatureKind.CadesBesSignature:
                    signatureData = new CadesBesSignatureData
                    {
                        Certificate = certificate,
                        Content = contentStream,
                        SignedAttributes = signedAttributes,
                        Detached = detached
                    };
                    break;

                case DigitalSignatureKind.CadesTSignature:
                    if (tspService == null)
                    {
                        throw new InvalidOperationException("TSP service unavailable");
                    }

                    signatureData = new CadesTSignatureData
                    {
                        Certificate = certificate,
                        TspService = tspService,
                        Content = contentStream,
                        SignedAttributes = signedAttributes,
                        Detached = detached
                    };
                    break;

                case DigitalSignatureKind.CadesXLongType1Signature:
                    if (customSignatureServicesService == null)
                    {
                        throw new InvalidOperationException("ICustomSignatureServices unavailable");
                    }

                    signatureData = new CadesXLongType1SignatureData
                    {
                        Certificate = certificate,
                        Attributes =
                            signedAttributes.ToDictionary(
                                item => item.Oid.Value,
                                item => item.RawData),
                        Content = contentStream,
                        TsaAddress = Context.GetService<ISettingsCardService>().GetSetting<string>(
                            "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "TspServiceAddress"),
                        CustomSignatureServices = customSignatureServicesService,
                        Detached = detached
                    };
                    break;

                default:
                    throw new ArgumentException("Unsupported signature type", "signatureType");
            }

            return Context.GetService<IDigitalSignatureService>().Sign(signatureData);
        }

        /// <summary>
        /// Auto path: picks the strongest signature the available services allow. Working custom
        /// services give X-Long Type 1, else a TSP service gives CAdES-T, else CAdES-BES; a null
        /// certificate always gives a plain hash signature.
        /// </summary>
        private byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes, bool detached, bool skipOCSPCheck)
        {
            contentStream.Position = 0;
            ISignatureData signatureData;

            if (certificate != null)
            {
                string reason;
                ICustomSignatureServices customSignatureServicesService = Context.FindService<ICustomSignatureServices>();
                bool customSignatureServicesServiceIsOK = customSignatureServicesService != null && customSignatureServicesService.IsInWorkingState(out reason);
                IOcspService ocspService = Context.FindService<IOcspService>();

                // OCSP is checked here only when the custom services cannot sign, because the
                // X-Long path is not preceded by this check.
                if (!customSignatureServicesServiceIsOK && ocspService != null && !skipOCSPCheck)
                {
                    ocspService.Verify(certificate);
                }

                ITspService tspService = Context.FindService<ITspService>();

                if (customSignatureServicesServiceIsOK)
                {
                    signatureData = new CadesXLongType1SignatureData
                    {
                        Certificate = certificate,
                        Attributes =
                            signedAttributes.ToDictionary(
                                item => item.Oid.Value,
                                item => item.RawData),
                        Content = contentStream,
                        TsaAddress = Context.GetService<ISettingsCardService>().GetSetting<string>("CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "TspServiceAddress"),
                        CustomSignatureServices = customSignatureServicesService,
                        Detached = detached
                    };
                }
                else if (tspService != null)
                {
                    signatureData = new CadesTSignatureData
                    {
                        Certificate = certificate,
                        TspService = tspService,
                        Content = contentStream,
                        SignedAttributes = signedAttributes,
                        Detached = detached
                    };
                }
                else
                {
                    signatureData = new CadesBesSignatureData
                    {
                        Certificate = certificate,
                        Content = contentStream,
                        SignedAttributes = signedAttributes,
                        Detached = detached
                    };
                }
            }
            else
            {
                signatureData = new HashSignatureData
                {
                    Content = contentStream
                };
            }

            // Unlike the public overload, this uses FindService, so a missing signature service
            // surfaces as a null reference rather than a service lookup error.
            return Context.FindService<IDigitalSignatureService>().Sign(signatureData);
        }

        [Obsolete("Use method without byte[] encodedMessage parameter.")]
        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes, byte[] encodedMessage)
        {
            return ComputeSignature(contentStream, certificate, signedAttributes, encodedMessage, true);
        }

        [Obsolete("Use method without byte[] encodedMessage parameter.")]
        public byte[] ComputeSignature(Stream contentStream, X509Certificate2 certificate, Pkcs9AttributeObject[] signedAttributes, byte[] encodedMessage, bool detached)
        {
            return ComputeSignature(contentStream, certificate, signedAttributes, detached);
        }

        public BaseCardSignatureVerification VerifySignature(BaseCardSignature signature, IDictionary<BaseCardSignaturePart, Stream> contentStreams, X509Certificate2 certificate)
        {
            if (signature == null)
            {
                throw Error.ArgumentNull("signature");
            }

            BaseCardSignatureVerification result = new BaseCardSignatureVerification(signature.TimeStamp);

            // A null certificate skips the thumbprint comparison and counts as valid.
            result.IsValidCertificate = certificate == null || certificate.Thumbprint == signature.Certificate;

            BaseCardSignaturePart operationSignaturePart = signature.Parts.FirstOrDefault(p => p.Type == OperationSignaturePartType);

            if (operationSignaturePart != null)
            {
                CheckSignaturePartResult operationResult =
                    SignatureHelper.CheckSignaturePart(Context,
                    operationSignaturePart, GetOperationStream(signature.Operation),
                    certificate, Session);

                result.Results.Add(operationSignaturePart, operationResult.Result);

                if (operationResult.IsExpiredCertificate)
                {
                    result.MarkCertificateExpired();
                }

                if (operationResult.IsRevokedCertificate)
                {
                    result.MarkCertificateRevoked(operationResult.ClrEntryDate);
                }
            }

            // The operation part is checked once; a stream given for it in contentStreams is
            // skipped because its result is already recorded.
            foreach (BaseCardSignaturePart part in contentStreams.Keys)
            {
                if (!result.Results.ContainsKey(part))
                {
                    CheckSignaturePartResult partResult =
                        SignatureHelper.CheckSignaturePart(Context,
                        part, contentStreams[part],
                        certificate, Session);

                    result.Results.Add(part, partResult.Result);

                    if (partResult.IsExpiredCertificate)
                    {
                        result.MarkCertificateExpired();
                    }

                    if (partResult.IsRevokedCertificate)
                    {
                        result.MarkCertificateRevoked(partResult.ClrEntryDate);
                    }
                }
            }

            return result;
        }

        public X509Certificate2 ExtractCertificate(BaseCardSignaturePart signaturePart)
        {
            try
            {
                SignedCms signedCms = new SignedCms();
                signedCms.Decode(this.GetSignaturePartData(signaturePart));
                return SignerInfoWithDateTime.GetLastSignerInfo(signedCms).Certificate;
            }
            catch (CryptographicException ex)
            {
                // This HRESULT means the message holds no expected signer data, so the part
                // carries no certificate and null is returned.
                if (Marshal.GetHRForException(ex) == -2146889726) // The cryptography message does not contain an expected value.
                {
                    return null;
                }

                throw;
            }
        }

        public SignatureLabel GetSignatureLabel(BaseCardSignature signature)
        {
            if (signature == null)
            {
                throw ServiceError.ArgumentNull("signature");
            }

            SignatureLabel label = null;
            
            // Hash-only signatures keep their label on the record; certificate signatures take it
            // from the first part whose signed attributes resolve to a label.
            if (signature.Certificate == null)
            {
                label = signature.Label;
            }
            else
            {
                foreach (BaseCardSignaturePart signaturePart in signature.Parts)
                {
                    try
                    {
                        SignedCms signedCms = new SignedCms();
                        signedCms.Decode(this.GetSignaturePartData(signaturePart));
                        Pkcs9SignatureLabel pkcs9SignatureLabel = SignatureHelper.GetSignerAttribute<Pkcs9SignatureLabel>(SignerInfoWithDateTime.GetLastSignerInfo(signedCms).SignedAttributes);

                        if (pkcs9SignatureLabel != null)
                        {
                            label = Context.GetObject<SignatureLabel>(pkcs9SignatureLabel.LabelId);

                            if (label != null)
                            {
                                break;
                            }
                        }
                    }
                    catch (CryptographicException ex)
                    {
                        if (Marshal.GetHRForException(ex) != -2146889726) // The cryptography message does not contain an expected value.
                        {
                            throw;
                        }
                    }
                }
            }

            return label;
        }

        public bool IsSignaturePartOperation(BaseCardSignaturePart part)
        {
            if (part == null)
            {
                throw ServiceError.ArgumentNull("partAttribute");
            }

            return part.Type == OperationSignaturePartType;
        }

        #region Private methods

        private void ComputeOperationSignature(BaseCardSignature signature, StatesOperation operation, 
            X509Certificate2 certificate, string cardDescription, DigitalSignatureKind signatureKind,
            bool skipOCSPCheck)
        {
            using (Stream stream = GetOperationStream(operation))
            {
                byte[] val = ComputeSignature(stream, certificate, signatureKind, skipOCSPCheck);
                AddSignaturePart(signature, OperationSignaturePartType, val,
                    string.Format(Resources.BaseCardService_OperationSignature,
                          operation.LocalizedName, cardDescription),
                    Guid.Empty, Guid.Empty, null, certificate?.NotAfter, BaseCardSignaturePartStatus.Valid);
            }
        }

        private Stream GetOperationStream(StatesOperation operation)
        {
            // The operation's object id is serialized with BinaryFormatter. The signed bytes
            // depend on that format, so signing and verifying must produce the same stream.
            MemoryStream result = new MemoryStream();
            BinaryFormatter binf = new BinaryFormatter();
            binf.Serialize(result, Context.GetObjectRef(operation).Id);
            result.Position = 0;
            return result;
        }

        private BaseCard GetBaseCardBySignature(BaseCardSignature signature)
        {
            // The signature's parent is the signature list; the card that owns the list is one
            // level higher.
            BaseCard card = signature.GetParent<BaseCard>();

            if (card != null)
            {
                card = card.GetParent<BaseCard>();
            }

            return card;
        }

        #endregion

        #endregion

        #region Helpers

        private KindsCardKind GetDefaultCardKind(BaseCard baseCard)
        {
            KindsCardType cardType = KindService.GetCardType(baseCard.CardType.Id);

            if (cardType == null)
            {
                return null;
            }

            return cardType.RootKind;
        }

        private Guid GetGuid(object value)
        {
            if (value is Guid)
            {
                return (Guid)value;
            }
            else if (value is string && !string.IsNullOrEmpty((string)value))
            {
                try
                {
                    return new Guid((string)value);
                }
                catch
                {
                }
            }
            else if (value is ObjectBase)
            {
                try
                {
                    return Context.GetObjectRef(value as ObjectBase).Id;
                }
                catch
                {
                }
            }

            return Guid.Empty;
        }

        #endregion
        
        public DigitalSignatureKind BestAvailableSignatureKind(X509Certificate2 certificate, out bool ocspHasProblems)
        {
            // With no certificate only a hash signature is possible, and OCSP is reported as
            // having problems.
            if (certificate == null)
            {
                ocspHasProblems = true;
                return DigitalSignatureKind.HashSignature;
            }
            
            IDigitalSignatureService digitalSignatureService = Context.GetService<IDigitalSignatureService>();
            bool everythingIsFine = true;
            bool fine = true;
            IOcspService ocspService = Context.FindService<IOcspService>();
            
            string reason = string.Empty;
            
            if (ocspService == null)
            {
                fine = false;
            }
            else
            {
                if (!ocspService.IsCertificateSupported(certificate, out reason))
                {
                    fine = false;
                    System.Diagnostics.Trace.WriteLine(reason);
                }
            }
            
            ITspService tspService = Context.FindService<ITspService>();
            string tspReason = string.Empty;
            
            if (tspService == null)
            {
                everythingIsFine = false;
            }
            else
            {
                if (!tspService.IsInWorkingState(out tspReason))
                {
                    everythingIsFine = false;
                    System.Diagnostics.Trace.WriteLine(tspReason);
                }
                else if (string.IsNullOrEmpty(digitalSignatureService.TspServiceAddress))
                {
                    everythingIsFine = false;
                    System.Diagnostics.Trace.WriteLine("TSP address not set");
                }
            }
            
            ICustomSignatureServices customSignatureServices = Context.FindService<ICustomSignatureServices>();
            
            ocspHasProblems = !fine;
            string customReason;

            // A TSP address and working custom services give X-Long Type 1 no matter what OCSP
            // reports; the outcome of the OCSP check is only returned to the caller.
            if (!string.IsNullOrEmpty(digitalSignatureService.TspServiceAddress) &&
                customSignatureServices != null && customSignatureServices.IsInWorkingState(out customReason))
            {
                return DigitalSignatureKind.CadesXLongType1Signature;
            }
            
            if (everythingIsFine)
            {
                return DigitalSignatureKind.CadesTSignature;
            }
            
            return DigitalSignatureKind.CadesBesSignature;
        }

        public DigitalSignatureKind SignatureKindRequiredBySystemSettings(X509Certificate2 certificate, out bool ocspRequired)
        {
            if (certificate == null)
            {
                ocspRequired = false;
                
                return DigitalSignatureKind.HashSignature;
            }
            
            ISettingsCardService settingsService = Context.GetService<ISettingsCardService>();
            
            string tspAssemblyName = settingsService.GetSetting<string>("CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "TspAssemblyName");
            string ocspAssemblyName = settingsService.GetSetting<string>("CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension", "CryptSettings", "OcspAssemblyName");
            
            DigitalSignatureKind result;

            // The TSP setting decides first: no TSP gives CAdES-BES even when OCSP is configured;
            // both settings together give X-Long Type 1.
            if (string.IsNullOrEmpty(tspAssemblyName))
            {
                result = DigitalSignatureKind.CadesBesSignature;
            }
            else if(string.IsNullOrEmpty(ocspAssemblyName))
            {
                result = DigitalSignatureKind.CadesTSignature;
            }
            else
            {
                result = DigitalSignatureKind.CadesXLongType1Signature;
            }

            ocspRequired = !string.IsNullOrEmpty(ocspAssemblyName);

            return result;
        }

        public SignatureInfo GetPartSignatureInfo(BaseCardSignaturePart signaturePart, Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            if (signaturePart == null)
            {
                throw new ArgumentNullException("signaturePart");
            }

            string thumrialPrint = signaturePart.GetParent<BaseCardSignature>().Certificate;

            if (certificate != null)
            {
                // The comparison is case-sensitive and culture-aware, so thumbprints differing
                // only in letter case are rejected.
                if (string.Compare(thumrialPrint, certificate.Thumbprint) != 0)
                {
                    throw new Exception(Resources.BaseCardService_CertificateNotMatched);
                }
            }
            else if (!string.IsNullOrEmpty(thumrialPrint))
            {
                certificate = this.ExtractCertificate(signaturePart);
            }

            IDigitalSignatureService digitalSignatureService = Context.GetService<IDigitalSignatureService>();
            SignatureRawData rawData = SignatureHelper.GetSignatureRawData(Context, signaturePart, contentStream, certificate);
            SignatureInfo signatureInfo = digitalSignatureService.GetSignatureInfo(rawData);

            if (signatureInfo != null)
            {
                // A stored expiry date overrides the one reported by the signature service.
                if (signaturePart.ExpireDate != null)
                {
                    signatureInfo = new SignatureInfo(signatureInfo.Type, signaturePart.ExpireDate.Value,
                        signatureInfo.Certificate, signatureInfo.Timestamps);
                }
            }

            return signatureInfo;
        }
    }
}
