namespace CalleFen.Platform {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Binding_DataMemberNode {
            get {
                return ResourceManager.GetString("Binding_DataMemberNode", resourceCulture);
            }
        }
        
        internal static string Binding_NoneNode {
            get {
                return ResourceManager.GetString("Binding_NoneNode", resourceCulture);
            }
        }
        
        internal static string Caption_SecurityEditorError {
            get {
                return ResourceManager.GetString("Caption_SecurityEditorError", resourceCulture);
            }
        }
        
        internal static string CardsTreeView_CardsRoot {
            get {
                return ResourceManager.GetString("CardsTreeView_CardsRoot", resourceCulture);
            }
        }
        
        internal static string Category_Behavior {
            get {
                return ResourceManager.GetString("Category_Behavior", resourceCulture);
            }
        }
        
        internal static string Category_Connection {
            get {
                return ResourceManager.GetString("Category_Connection", resourceCulture);
            }
        }
        
        internal static string Category_Data {
            get {
                return ResourceManager.GetString("Category_Data", resourceCulture);
            }
        }
        
        internal static string Category_Misc {
            get {
                return ResourceManager.GetString("Category_Misc", resourceCulture);
            }
        }
        
        internal static string Category_PropertyChanged {
            get {
                return ResourceManager.GetString("Category_PropertyChanged", resourceCulture);
            }
        }
        
        internal static string Category_PropertyChanging {
            get {
                return ResourceManager.GetString("Category_PropertyChanging", resourceCulture);
            }
        }
        
        internal static string Category_Security {
            get {
                return ResourceManager.GetString("Category_Security", resourceCulture);
            }
        }
        
        internal static string DataSource_EditSettings {
            get {
                return ResourceManager.GetString("DataSource_EditSettings", resourceCulture);
            }
        }
        
        internal static string DataSource_None {
            get {
                return ResourceManager.GetString("DataSource_None", resourceCulture);
            }
        }
        
        internal static string DataSource_PreviewData {
            get {
                return ResourceManager.GetString("DataSource_PreviewData", resourceCulture);
            }
        }
        
        internal static string Description_BoundChooseBox {
            get {
                return ResourceManager.GetString("Description_BoundChooseBox", resourceCulture);
            }
        }
        
        internal static string Description_BoundChooseBox_BindingSource {
            get {
                return ResourceManager.GetString("Description_BoundChooseBox_BindingSource", resourceCulture);
            }
        }
        
        internal static string Description_BoundChooseBox_DataMember {
            get {
                return ResourceManager.GetString("Description_BoundChooseBox_DataMember", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView {
            get {
                return ResourceManager.GetString("Description_BoundTreeView", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_BindingSource {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_BindingSource", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_DataMember {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_DataMember", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_FormatString {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_FormatString", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_RootNodeText {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_RootNodeText", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_TreeNodeAdded {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_TreeNodeAdded", resourceCulture);
            }
        }
        
        internal static string Description_BoundTreeView_ValueFormatting {
            get {
                return ResourceManager.GetString("Description_BoundTreeView_ValueFormatting", resourceCulture);
            }
        }
        
        internal static string Description_CardChooseBox {
            get {
                return ResourceManager.GetString("Description_CardChooseBox", resourceCulture);
            }
        }
        
        internal static string Description_CardDataDataSource {
            get {
                return ResourceManager.GetString("Description_CardDataDataSource", resourceCulture);
            }
        }
        
        internal static string Description_CardDataDataSource_CardTypeId {
            get {
                return ResourceManager.GetString("Description_CardDataDataSource_CardTypeId", resourceCulture);
            }
        }
        
        internal static string Description_CardDataDataSource_QueryString {
            get {
                return ResourceManager.GetString("Description_CardDataDataSource_QueryString", resourceCulture);
            }
        }
        
        internal static string Description_CardDataDataSource_SessionSource {
            get {
                return ResourceManager.GetString("Description_CardDataDataSource_SessionSource", resourceCulture);
            }
        }
        
        internal static string Description_CardType {
            get {
                return ResourceManager.GetString("Description_CardType", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_Caption {
            get {
                return ResourceManager.GetString("Description_ChooseBox_Caption", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_CommandMenuStrip {
            get {
                return ResourceManager.GetString("Description_ChooseBox_CommandMenuStrip", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_FormatString {
            get {
                return ResourceManager.GetString("Description_ChooseBox_FormatString", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_HideNotAvailable {
            get {
                return ResourceManager.GetString("Description_ChooseBox_HideNotAvailable", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_SearchDelimiter {
            get {
                return ResourceManager.GetString("Description_ChooseBox_SearchDelimiter", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_SearchSubstring {
            get {
                return ResourceManager.GetString("Description_ChooseBox_SearchSubstring", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_ValueChanged {
            get {
                return ResourceManager.GetString("Description_ChooseBox_ValueChanged", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBox_ValueFormatting {
            get {
                return ResourceManager.GetString("Description_ChooseBox_ValueFormatting", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBoxValueCard {
            get {
                return ResourceManager.GetString("Description_ChooseBoxValueCard", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBoxValueCardData {
            get {
                return ResourceManager.GetString("Description_ChooseBoxValueCardData", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBoxValueCustom {
            get {
                return ResourceManager.GetString("Description_ChooseBoxValueCustom", resourceCulture);
            }
        }
        
        internal static string Description_ChooseBoxValueFolder {
            get {
                return ResourceManager.GetString("Description_ChooseBoxValueFolder", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_AllowAutoProxy {
            get {
                return ResourceManager.GetString("Description_ConnectionString_AllowAutoProxy", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_BaseName {
            get {
                return ResourceManager.GetString("Description_ConnectionString_BaseName", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_CardPoolSize {
            get {
                return ResourceManager.GetString("Description_ConnectionString_CardPoolSize", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_Compression {
            get {
                return ResourceManager.GetString("Description_ConnectionString_Compression", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_ConnectAddress {
            get {
                return ResourceManager.GetString("Description_ConnectionString_ConnectAddress", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_FileBlockSize {
            get {
                return ResourceManager.GetString("Description_ConnectionString_FileBlockSize", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_HostName {
            get {
                return ResourceManager.GetString("Description_ConnectionString_HostName", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_IgnoreInvalidCert {
            get {
                return ResourceManager.GetString("Description_ConnectionString_IgnoreInvalidCert", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_LocaleId {
            get {
                return ResourceManager.GetString("Description_ConnectionString_LocaleId", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_MinCompressSize {
            get {
                return ResourceManager.GetString("Description_ConnectionString_MinCompressSize", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_Password {
            get {
                return ResourceManager.GetString("Description_ConnectionString_Password", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_PropxyBypass {
            get {
                return ResourceManager.GetString("Description_ConnectionString_PropxyBypass", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_ProxyBypass {
            get {
                return ResourceManager.GetString("Description_ConnectionString_ProxyBypass", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_TimeOut {
            get {
                return ResourceManager.GetString("Description_ConnectionString_TimeOut", resourceCulture);
            }
        }
        
        internal static string Description_ConnectionString_UserName {
            get {
                return ResourceManager.GetString("Description_ConnectionString_UserName", resourceCulture);
            }
        }
        
        internal static string Description_Folder {
            get {
                return ResourceManager.GetString("Description_Folder", resourceCulture);
            }
        }
        
        internal static string Description_FolderChooseBox {
            get {
                return ResourceManager.GetString("Description_FolderChooseBox", resourceCulture);
            }
        }
        
        internal static string Description_FolderChooseBox_AllowedFolderTypes {
            get {
                return ResourceManager.GetString("Description_FolderChooseBox_AllowedFolderTypes", resourceCulture);
            }
        }
        
        internal static string Description_FormatString {
            get {
                return ResourceManager.GetString("Description_FormatString", resourceCulture);
            }
        }
        
        internal static string Description_HtmlBrowser_CardIdFieldName {
            get {
                return ResourceManager.GetString("Description_HtmlBrowser_CardIdFieldName", resourceCulture);
            }
        }
        
        internal static string Description_HtmlBrowser_ContentType {
            get {
                return ResourceManager.GetString("Description_HtmlBrowser_ContentType", resourceCulture);
            }
        }
        
        internal static string Description_HtmlBrowser_CustomData {
            get {
                return ResourceManager.GetString("Description_HtmlBrowser_CustomData", resourceCulture);
            }
        }
        
        internal static string Description_HtmlBrowser_SectionTypeId {
            get {
                return ResourceManager.GetString("Description_HtmlBrowser_SectionTypeId", resourceCulture);
            }
        }
        
        internal static string Description_HtmlBrowser_XslTransform {
            get {
                return ResourceManager.GetString("Description_HtmlBrowser_XslTransform", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ItemId {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ItemId", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_SearchQuery {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_SearchQuery", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_SessionSource {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_SessionSource", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ShowArchived {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ShowArchived", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ShowHidden {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ShowHidden", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ViewId {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ViewId", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ViewQuery {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ViewQuery", resourceCulture);
            }
        }
        
        internal static string Description_InfoRowDataSource_ViewSourceType {
            get {
                return ResourceManager.GetString("Description_InfoRowDataSource_ViewSourceType", resourceCulture);
            }
        }
        
        internal static string Description_ProxyServer {
            get {
                return ResourceManager.GetString("Description_ProxyServer", resourceCulture);
            }
        }
        
        internal static string Description_RecycleBin {
            get {
                return ResourceManager.GetString("Description_RecycleBin", resourceCulture);
            }
        }
        
        internal static string Description_ReportDataSource {
            get {
                return ResourceManager.GetString("Description_ReportDataSource", resourceCulture);
            }
        }
        
        internal static string Description_ReportDataSource_Parameters {
            get {
                return ResourceManager.GetString("Description_ReportDataSource_Parameters", resourceCulture);
            }
        }
        
        internal static string Description_ReportDataSource_ReportId {
            get {
                return ResourceManager.GetString("Description_ReportDataSource_ReportId", resourceCulture);
            }
        }
        
        internal static string Description_ReportDataSource_SessionSource {
            get {
                return ResourceManager.GetString("Description_ReportDataSource_SessionSource", resourceCulture);
            }
        }
        
        internal static string Description_ReportParameter {
            get {
                return ResourceManager.GetString("Description_ReportParameter", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox {
            get {
                return ResourceManager.GetString("Description_RowChooseBox", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox_CardInstanceId {
            get {
                return ResourceManager.GetString("Description_RowChooseBox_CardInstanceId", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox_CardTypeId {
            get {
                return ResourceManager.GetString("Description_RowChooseBox_CardTypeId", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox_Filter {
            get {
                return ResourceManager.GetString("Description_RowChooseBox_Filter", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox_ParentRowId {
            get {
                return ResourceManager.GetString("Description_RowChooseBox_ParentRowId", resourceCulture);
            }
        }
        
        internal static string Description_RowChooseBox_SectionTypeId {
            get {
                return ResourceManager.GetString("Description_RowChooseBox_SectionTypeId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource {
            get {
                return ResourceManager.GetString("Description_RowDataSource", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_CardInstanceId {
            get {
                return ResourceManager.GetString("Description_RowDataSource_CardInstanceId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_CardTypeId {
            get {
                return ResourceManager.GetString("Description_RowDataSource_CardTypeId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_GetAllRows {
            get {
                return ResourceManager.GetString("Description_RowDataSource_GetAllRows", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_ParentRowId {
            get {
                return ResourceManager.GetString("Description_RowDataSource_ParentRowId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_ParentTreeRowId {
            get {
                return ResourceManager.GetString("Description_RowDataSource_ParentTreeRowId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_RelationBindingSource {
            get {
                return ResourceManager.GetString("Description_RowDataSource_RelationBindingSource", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_SearchQuery {
            get {
                return ResourceManager.GetString("Description_RowDataSource_SearchQuery", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_SectionTypeId {
            get {
                return ResourceManager.GetString("Description_RowDataSource_SectionTypeId", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_SessionSource {
            get {
                return ResourceManager.GetString("Description_RowDataSource_SessionSource", resourceCulture);
            }
        }
        
        internal static string Description_RowDataSource_UseRuntimeCard {
            get {
                return ResourceManager.GetString("Description_RowDataSource_UseRuntimeCard", resourceCulture);
            }
        }
        
        internal static string Description_Search {
            get {
                return ResourceManager.GetString("Description_Search", resourceCulture);
            }
        }
        
        internal static string Description_SelectDirectoryEntryDialog {
            get {
                return ResourceManager.GetString("Description_SelectDirectoryEntryDialog", resourceCulture);
            }
        }
        
        internal static string Description_SelectDirectoryEntryDialog_Multiselect {
            get {
                return ResourceManager.GetString("Description_SelectDirectoryEntryDialog_Multiselect", resourceCulture);
            }
        }
        
        internal static string Description_SelectDirectoryEntryDialog_SelectionScopes {
            get {
                return ResourceManager.GetString("Description_SelectDirectoryEntryDialog_SelectionScopes", resourceCulture);
            }
        }
        
        internal static string Description_SelectDirectoryEntryDialog_SelectionTypes {
            get {
                return ResourceManager.GetString("Description_SelectDirectoryEntryDialog_SelectionTypes", resourceCulture);
            }
        }
        
        internal static string Description_SelectDirectoryEntryDialog_TargetComputer {
            get {
                return ResourceManager.GetString("Description_SelectDirectoryEntryDialog_TargetComputer", resourceCulture);
            }
        }
        
        internal static string Description_SelectDomainDialog {
            get {
                return ResourceManager.GetString("Description_SelectDomainDialog", resourceCulture);
            }
        }
        
        internal static string Description_SelectDomainDialog_TargetComputer {
            get {
                return ResourceManager.GetString("Description_SelectDomainDialog_TargetComputer", resourceCulture);
            }
        }
        
        internal static string Description_SelectedIndexChanging {
            get {
                return ResourceManager.GetString("Description_SelectedIndexChanging", resourceCulture);
            }
        }
        
        internal static string Description_SelectIconDialog {
            get {
                return ResourceManager.GetString("Description_SelectIconDialog", resourceCulture);
            }
        }
        
        internal static string Description_SelectIconDialog_IconFile {
            get {
                return ResourceManager.GetString("Description_SelectIconDialog_IconFile", resourceCulture);
            }
        }
        
        internal static string Description_SelectIconDialog_IconIndex {
            get {
                return ResourceManager.GetString("Description_SelectIconDialog_IconIndex", resourceCulture);
            }
        }
        
        internal static string Description_SelectOrganizationalUnitDialog {
            get {
                return ResourceManager.GetString("Description_SelectOrganizationalUnitDialog", resourceCulture);
            }
        }
        
        internal static string Description_SessionSource {
            get {
                return ResourceManager.GetString("Description_SessionSource", resourceCulture);
            }
        }
        
        internal static string Description_SessionSource_ConnectionString {
            get {
                return ResourceManager.GetString("Description_SessionSource_ConnectionString", resourceCulture);
            }
        }
        
        internal static string Description_UseAsContainer {
            get {
                return ResourceManager.GetString("Description_UseAsContainer", resourceCulture);
            }
        }
        
        internal static string Description_UserAccountChooseBox {
            get {
                return ResourceManager.GetString("Description_UserAccountChooseBox", resourceCulture);
            }
        }
        
        internal static string Description_ValueSource {
            get {
                return ResourceManager.GetString("Description_ValueSource", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl {
            get {
                return ResourceManager.GetString("Description_WizardControl", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_BackButtonText {
            get {
                return ResourceManager.GetString("Description_WizardControl_BackButtonText", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_ButtonHeight {
            get {
                return ResourceManager.GetString("Description_WizardControl_ButtonHeight", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_ButtonWidth {
            get {
                return ResourceManager.GetString("Description_WizardControl_ButtonWidth", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_CancelButtonText {
            get {
                return ResourceManager.GetString("Description_WizardControl_CancelButtonText", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_FinishButtonText {
            get {
                return ResourceManager.GetString("Description_WizardControl_FinishButtonText", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_FlatStyle {
            get {
                return ResourceManager.GetString("Description_WizardControl_FlatStyle", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_HelpButtonText {
            get {
                return ResourceManager.GetString("Description_WizardControl_HelpButtonText", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_HelpButtonVisible {
            get {
                return ResourceManager.GetString("Description_WizardControl_HelpButtonVisible", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Description_WizardControl_HorizontalSpacing", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_NextButtonText {
            get {
                return ResourceManager.GetString("Description_WizardControl_NextButtonText", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_SelectedIndexChanged {
            get {
                return ResourceManager.GetString("Description_WizardControl_SelectedIndexChanged", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_VerticalSpacing {
            get {
                return ResourceManager.GetString("Description_WizardControl_VerticalSpacing", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_WizardCanceled {
            get {
                return ResourceManager.GetString("Description_WizardControl_WizardCanceled", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_WizardFinished {
            get {
                return ResourceManager.GetString("Description_WizardControl_WizardFinished", resourceCulture);
            }
        }
        
        internal static string Description_WizardControl_WizardPages {
            get {
                return ResourceManager.GetString("Description_WizardControl_WizardPages", resourceCulture);
            }
        }
        
        internal static string Desription_CardInstanceId {
            get {
                return ResourceManager.GetString("Desription_CardInstanceId", resourceCulture);
            }
        }
        
        internal static string EnumChooseBox_ArchiveState_Dearchived {
            get {
                return ResourceManager.GetString("EnumChooseBox_ArchiveState_Dearchived", resourceCulture);
            }
        }
        
        internal static string EnumChooseBox_ArchiveState_PrepareToArchive {
            get {
                return ResourceManager.GetString("EnumChooseBox_ArchiveState_PrepareToArchive", resourceCulture);
            }
        }
        
        internal static string EnumChooseBox_ArchiveState_PrepareToDearchive {
            get {
                return ResourceManager.GetString("EnumChooseBox_ArchiveState_PrepareToDearchive", resourceCulture);
            }
        }
        
        internal static string EnumChooseBox_ArchvieState_Archived {
            get {
                return ResourceManager.GetString("EnumChooseBox_ArchvieState_Archived", resourceCulture);
            }
        }
        
        internal static string Error_ADObjectNotFound {
            get {
                return ResourceManager.GetString("Error_ADObjectNotFound", resourceCulture);
            }
        }
        
        internal static string Error_ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("Error_ArgumentOutOfRange", resourceCulture);
            }
        }
        
        internal static string Error_CardDataSourceWizardForm_SpecifyCardType {
            get {
                return ResourceManager.GetString("Error_CardDataSourceWizardForm_SpecifyCardType", resourceCulture);
            }
        }
        
        internal static string Error_ChooseBox_NotInitializedProperly {
            get {
                return ResourceManager.GetString("Error_ChooseBox_NotInitializedProperly", resourceCulture);
            }
        }
        
        internal static string Error_DataSource_InvalidValue {
            get {
                return ResourceManager.GetString("Error_DataSource_InvalidValue", resourceCulture);
            }
        }
        
        internal static string Error_DataSource_SpecifySessionSource {
            get {
                return ResourceManager.GetString("Error_DataSource_SpecifySessionSource", resourceCulture);
            }
        }
        
        internal static string Error_EditMandatoryLabelPage_AccessDenied {
            get {
                return ResourceManager.GetString("Error_EditMandatoryLabelPage_AccessDenied", resourceCulture);
            }
        }
        
        internal static string Error_EditMandatoryLabelPage_InvalidSecurable {
            get {
                return ResourceManager.GetString("Error_EditMandatoryLabelPage_InvalidSecurable", resourceCulture);
            }
        }
        
        internal static string Error_EditMandatoryLabelPage_IvalidAce {
            get {
                return ResourceManager.GetString("Error_EditMandatoryLabelPage_IvalidAce", resourceCulture);
            }
        }
        
        internal static string Error_EditMandatoryLabelPage_NoAce {
            get {
                return ResourceManager.GetString("Error_EditMandatoryLabelPage_NoAce", resourceCulture);
            }
        }
        
        internal static string Error_HtmlBrowser_CardNotFound {
            get {
                return ResourceManager.GetString("Error_HtmlBrowser_CardNotFound", resourceCulture);
            }
        }
        
        internal static string Error_InvalidConnectionString {
            get {
                return ResourceManager.GetString("Error_InvalidConnectionString", resourceCulture);
            }
        }
        
        internal static string Error_InvalidIconFile {
            get {
                return ResourceManager.GetString("Error_InvalidIconFile", resourceCulture);
            }
        }
        
        internal static string Error_InvalidIconIndex {
            get {
                return ResourceManager.GetString("Error_InvalidIconIndex", resourceCulture);
            }
        }
        
        internal static string Error_InvalidSessionSource {
            get {
                return ResourceManager.GetString("Error_InvalidSessionSource", resourceCulture);
            }
        }
        
        internal static string Error_MissingService {
            get {
                return ResourceManager.GetString("Error_MissingService", resourceCulture);
            }
        }
        
        internal static string Error_RowDataSourceWizardForm_InvalidConnectionSettings {
            get {
                return ResourceManager.GetString("Error_RowDataSourceWizardForm_InvalidConnectionSettings", resourceCulture);
            }
        }
        
        internal static string Error_RowDataSourceWizardForm_InvalidDataSourceSettings {
            get {
                return ResourceManager.GetString("Error_RowDataSourceWizardForm_InvalidDataSourceSettings", resourceCulture);
            }
        }
        
        internal static string Error_RowDataSourceWizardForm_SpecifyCardId {
            get {
                return ResourceManager.GetString("Error_RowDataSourceWizardForm_SpecifyCardId", resourceCulture);
            }
        }
        
        internal static string Error_RowDataSourceWizardForm_SpecifyCardSection {
            get {
                return ResourceManager.GetString("Error_RowDataSourceWizardForm_SpecifyCardSection", resourceCulture);
            }
        }
        
        internal static string Error_SelectDirectoryEntryDialog_UnableToRetrieveObject {
            get {
                return ResourceManager.GetString("Error_SelectDirectoryEntryDialog_UnableToRetrieveObject", resourceCulture);
            }
        }
        
        internal static string Error_UnableToGetSecurity {
            get {
                return ResourceManager.GetString("Error_UnableToGetSecurity", resourceCulture);
            }
        }
        
        internal static string Error_UnableToSetSecurity {
            get {
                return ResourceManager.GetString("Error_UnableToSetSecurity", resourceCulture);
            }
        }
        
        internal static string FolderChooseBox_InvalidFolder {
            get {
                return ResourceManager.GetString("FolderChooseBox_InvalidFolder", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon Icon_Browse {
            get {
                object obj = ResourceManager.GetObject("Icon_Browse", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_CardLibrary {
            get {
                object obj = ResourceManager.GetObject("Icon_CardLibrary", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_CardSection {
            get {
                object obj = ResourceManager.GetObject("Icon_CardSection", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_CardsRoot {
            get {
                object obj = ResourceManager.GetObject("Icon_CardsRoot", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_CardType {
            get {
                object obj = ResourceManager.GetObject("Icon_CardType", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_Field {
            get {
                object obj = ResourceManager.GetObject("Icon_Field", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_None {
            get {
                object obj = ResourceManager.GetObject("Icon_None", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Icon_Session {
            get {
                object obj = ResourceManager.GetObject("Icon_Session", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Image_BackCommand {
            get {
                object obj = ResourceManager.GetObject("Image_BackCommand", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Image_ForwardCommand {
            get {
                object obj = ResourceManager.GetObject("Image_ForwardCommand", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Image_NavigationToolBackground {
            get {
                object obj = ResourceManager.GetObject("Image_NavigationToolBackground", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InfoRowDataSource_SelectFolder {
            get {
                return ResourceManager.GetString("InfoRowDataSource_SelectFolder", resourceCulture);
            }
        }
        
        internal static string Message_ChooseBox_ValueNotFound {
            get {
                return ResourceManager.GetString("Message_ChooseBox_ValueNotFound", resourceCulture);
            }
        }
        
        internal static string MessageBox_WarningCaption {
            get {
                return ResourceManager.GetString("MessageBox_WarningCaption", resourceCulture);
            }
        }
        
        internal static string Name_UseAsContainer {
            get {
                return ResourceManager.GetString("Name_UseAsContainer", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap parametersDialog_clearValue {
            get {
                object obj = ResourceManager.GetObject("parametersDialog_clearValue", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ReportDataSource_NoReports {
            get {
                return ResourceManager.GetString("ReportDataSource_NoReports", resourceCulture);
            }
        }
        
        internal static string ReportDataSource_Parameters {
            get {
                return ResourceManager.GetString("ReportDataSource_Parameters", resourceCulture);
            }
        }
        
        internal static string ReportDataSource_ReportInfo {
            get {
                return ResourceManager.GetString("ReportDataSource_ReportInfo", resourceCulture);
            }
        }
        
        internal static string ReportDataSource_SelectReport {
            get {
                return ResourceManager.GetString("ReportDataSource_SelectReport", resourceCulture);
            }
        }
        
        internal static string RowChooseBox_RowNotFound {
            get {
                return ResourceManager.GetString("RowChooseBox_RowNotFound", resourceCulture);
            }
        }
        
        internal static string RowDataSource_CardSelected {
            get {
                return ResourceManager.GetString("RowDataSource_CardSelected", resourceCulture);
            }
        }
        
        internal static string RowDataSource_CardTypeFilter {
            get {
                return ResourceManager.GetString("RowDataSource_CardTypeFilter", resourceCulture);
            }
        }
        
        internal static string RowDataSource_DictionarySelected {
            get {
                return ResourceManager.GetString("RowDataSource_DictionarySelected", resourceCulture);
            }
        }
        
        internal static string RowDataSource_SelectCard {
            get {
                return ResourceManager.GetString("RowDataSource_SelectCard", resourceCulture);
            }
        }
        
        internal static string SearchQueryPanel_CustomSearch {
            get {
                return ResourceManager.GetString("SearchQueryPanel_CustomSearch", resourceCulture);
            }
        }
        
        internal static string SearchQueryPanel_RootNodeSearches {
            get {
                return ResourceManager.GetString("SearchQueryPanel_RootNodeSearches", resourceCulture);
            }
        }
        
        internal static string SearchQueryPanel_RootNodeViews {
            get {
                return ResourceManager.GetString("SearchQueryPanel_RootNodeViews", resourceCulture);
            }
        }
        
        internal static string SelectOrganizationalUnitDialog_Caption {
            get {
                return ResourceManager.GetString("SelectOrganizationalUnitDialog_Caption", resourceCulture);
            }
        }
        
        internal static string SelectOrganizationalUnitDialog_Title {
            get {
                return ResourceManager.GetString("SelectOrganizationalUnitDialog_Title", resourceCulture);
            }
        }
        
        internal static string Status_ConnError {
            get {
                return ResourceManager.GetString("Status_ConnError", resourceCulture);
            }
        }
        
        internal static string Status_ConnSuccess {
            get {
                return ResourceManager.GetString("Status_ConnSuccess", resourceCulture);
            }
        }
        
        internal static string WizardControl_AddPage {
            get {
                return ResourceManager.GetString("WizardControl_AddPage", resourceCulture);
            }
        }
        
        internal static string WizardControl_RemovePage {
            get {
                return ResourceManager.GetString("WizardControl_RemovePage", resourceCulture);
            }
        }
    }
}
