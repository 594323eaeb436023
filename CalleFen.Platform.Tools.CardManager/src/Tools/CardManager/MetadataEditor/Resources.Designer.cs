namespace CalleFen.Platform.Tools.CardManager.MetadataEditor {
    /// <summary>
    ///   The strings of the card-library metadata editors (MetadataEditor/Resources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Tools.CardManager.MetadataEditor.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Opening the card library...
        /// </summary>
        internal static string Caption_OpeningLibrary {
            get {
                return ResourceManager.GetString("Caption_OpeningLibrary", resourceCulture);
            }
        }

        /// <summary>
        ///   Saving the card library...
        /// </summary>
        internal static string Caption_SavingLibrary {
            get {
                return ResourceManager.GetString("Caption_SavingLibrary", resourceCulture);
            }
        }

        /// <summary>
        ///   Card libraries (*.xml)|*.xml|All files (*.*)|*.*
        /// </summary>
        internal static string Res_LibraryFileFilter {
            get {
                return ResourceManager.GetString("Res_LibraryFileFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   AND
        /// </summary>
        internal static string Caption_And {
            get {
                return ResourceManager.GetString("Caption_And", resourceCulture);
            }
        }

        /// <summary>
        ///   OR
        /// </summary>
        internal static string Caption_Or {
            get {
                return ResourceManager.GetString("Caption_Or", resourceCulture);
            }
        }

        /// <summary>
        ///   Card
        /// </summary>
        internal static string Caption_CardEditor {
            get {
                return ResourceManager.GetString("Caption_CardEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Section
        /// </summary>
        internal static string Caption_SectionEditor {
            get {
                return ResourceManager.GetString("Caption_SectionEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Data item
        /// </summary>
        internal static string Caption_DataItemEditor {
            get {
                return ResourceManager.GetString("Caption_DataItemEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Char count:
        /// </summary>
        internal static string Caption_CharCount {
            get {
                return ResourceManager.GetString("Caption_CharCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Start position:
        /// </summary>
        internal static string Caption_StartPos {
            get {
                return ResourceManager.GetString("Caption_StartPos", resourceCulture);
            }
        }

        /// <summary>
        ///   Search string:
        /// </summary>
        internal static string Caption_SearchString {
            get {
                return ResourceManager.GetString("Caption_SearchString", resourceCulture);
            }
        }

        /// <summary>
        ///   Replace with:
        /// </summary>
        internal static string Caption_ReplaceWithString {
            get {
                return ResourceManager.GetString("Caption_ReplaceWithString", resourceCulture);
            }
        }

        /// <summary>
        ///   Switch
        /// </summary>
        internal static string Caption_ComputationPartSwitch {
            get {
                return ResourceManager.GetString("Caption_ComputationPartSwitch", resourceCulture);
            }
        }

        /// <summary>
        ///   Condition list
        /// </summary>
        internal static string Caption_ComputationPartConditionList {
            get {
                return ResourceManager.GetString("Caption_ComputationPartConditionList", resourceCulture);
            }
        }

        /// <summary>
        ///   Second
        /// </summary>
        internal static string Caption_DatePartSecond {
            get {
                return ResourceManager.GetString("Caption_DatePartSecond", resourceCulture);
            }
        }

        /// <summary>
        ///   Minute
        /// </summary>
        internal static string Caption_DatePartMinute {
            get {
                return ResourceManager.GetString("Caption_DatePartMinute", resourceCulture);
            }
        }

        /// <summary>
        ///   Hour
        /// </summary>
        internal static string Caption_DatePartHour {
            get {
                return ResourceManager.GetString("Caption_DatePartHour", resourceCulture);
            }
        }

        /// <summary>
        ///   Day of week
        /// </summary>
        internal static string Caption_DatePartWeekDay {
            get {
                return ResourceManager.GetString("Caption_DatePartWeekDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Week
        /// </summary>
        internal static string Caption_DatePartWeek {
            get {
                return ResourceManager.GetString("Caption_DatePartWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Day
        /// </summary>
        internal static string Caption_DatePartDay {
            get {
                return ResourceManager.GetString("Caption_DatePartDay", resourceCulture);
            }
        }

        /// <summary>
        ///   Month
        /// </summary>
        internal static string Caption_DatePartMonth {
            get {
                return ResourceManager.GetString("Caption_DatePartMonth", resourceCulture);
            }
        }

        /// <summary>
        ///   Quarter
        /// </summary>
        internal static string Caption_DatePartQuarter {
            get {
                return ResourceManager.GetString("Caption_DatePartQuarter", resourceCulture);
            }
        }

        /// <summary>
        ///   Year
        /// </summary>
        internal static string Caption_DatePartYear {
            get {
                return ResourceManager.GetString("Caption_DatePartYear", resourceCulture);
            }
        }

        /// <summary>
        ///   Date part:
        /// </summary>
        internal static string Caption_DatePartString {
            get {
                return ResourceManager.GetString("Caption_DatePartString", resourceCulture);
            }
        }

        /// <summary>
        ///   Number:
        /// </summary>
        internal static string Caption_DatePartNumber {
            get {
                return ResourceManager.GetString("Caption_DatePartNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   (none)
        /// </summary>
        internal static string Caption_FunctionNone {
            get {
                return ResourceManager.GetString("Caption_FunctionNone", resourceCulture);
            }
        }

        /// <summary>
        ///   LEFT
        /// </summary>
        internal static string Caption_FunctionLeft {
            get {
                return ResourceManager.GetString("Caption_FunctionLeft", resourceCulture);
            }
        }

        /// <summary>
        ///   RIGHT
        /// </summary>
        internal static string Caption_FunctionRight {
            get {
                return ResourceManager.GetString("Caption_FunctionRight", resourceCulture);
            }
        }

        /// <summary>
        ///   SUBSTRING
        /// </summary>
        internal static string Caption_FunctionSubstring {
            get {
                return ResourceManager.GetString("Caption_FunctionSubstring", resourceCulture);
            }
        }

        /// <summary>
        ///   REPLACE
        /// </summary>
        internal static string Caption_FunctionReplace {
            get {
                return ResourceManager.GetString("Caption_FunctionReplace", resourceCulture);
            }
        }

        /// <summary>
        ///   DATEADD
        /// </summary>
        internal static string Caption_FunctionDateAdd {
            get {
                return ResourceManager.GetString("Caption_FunctionDateAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   DATEPART
        /// </summary>
        internal static string Caption_FunctionDatePart {
            get {
                return ResourceManager.GetString("Caption_FunctionDatePart", resourceCulture);
            }
        }

        /// <summary>
        ///   GETDATE
        /// </summary>
        internal static string Caption_FunctionGetDate {
            get {
                return ResourceManager.GetString("Caption_FunctionGetDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Negate
        /// </summary>
        internal static string Caption_FunctionNegate {
            get {
                return ResourceManager.GetString("Caption_FunctionNegate", resourceCulture);
            }
        }

        /// <summary>
        ///   NewSection
        /// </summary>
        internal static string Caption_NewCardSection {
            get {
                return ResourceManager.GetString("Caption_NewCardSection", resourceCulture);
            }
        }

        /// <summary>
        ///   NewField
        /// </summary>
        internal static string Caption_NewSectionField {
            get {
                return ResourceManager.GetString("Caption_NewSectionField", resourceCulture);
            }
        }

        /// <summary>
        ///   Ascending
        /// </summary>
        internal static string Caption_SortingAsc {
            get {
                return ResourceManager.GetString("Caption_SortingAsc", resourceCulture);
            }
        }

        /// <summary>
        ///   Descending
        /// </summary>
        internal static string Caption_SortingDesc {
            get {
                return ResourceManager.GetString("Caption_SortingDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Always read
        /// </summary>
        internal static string CardFlag_AlwaysRead {
            get {
                return ResourceManager.GetString("CardFlag_AlwaysRead", resourceCulture);
            }
        }

        /// <summary>
        ///   Can be a template
        /// </summary>
        internal static string CardFlag_CanBeTemplate {
            get {
                return ResourceManager.GetString("CardFlag_CanBeTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Copyable
        /// </summary>
        internal static string CardFlag_Copyable {
            get {
                return ResourceManager.GetString("CardFlag_Copyable", resourceCulture);
            }
        }

        /// <summary>
        ///   Custom XML export
        /// </summary>
        internal static string CardFlag_CustomXmlExport {
            get {
                return ResourceManager.GetString("CardFlag_CustomXmlExport", resourceCulture);
            }
        }

        /// <summary>
        ///   Dictionary
        /// </summary>
        internal static string CardFlag_Dictionary {
            get {
                return ResourceManager.GetString("CardFlag_Dictionary", resourceCulture);
            }
        }

        /// <summary>
        ///   Folder card
        /// </summary>
        internal static string CardFlag_FolderCard {
            get {
                return ResourceManager.GetString("CardFlag_FolderCard", resourceCulture);
            }
        }

        /// <summary>
        ///   Items selectable
        /// </summary>
        internal static string CardFlag_ItemsSelectable {
            get {
                return ResourceManager.GetString("CardFlag_ItemsSelectable", resourceCulture);
            }
        }

        /// <summary>
        ///   No hard shortcuts
        /// </summary>
        internal static string CardFlag_NoHardShortcuts {
            get {
                return ResourceManager.GetString("CardFlag_NoHardShortcuts", resourceCulture);
            }
        }

        /// <summary>
        ///   No lock on open
        /// </summary>
        internal static string CardFlag_NoLockOnOpen {
            get {
                return ResourceManager.GetString("CardFlag_NoLockOnOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-archivable
        /// </summary>
        internal static string CardFlag_NonArchivable {
            get {
                return ResourceManager.GetString("CardFlag_NonArchivable", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-creatable
        /// </summary>
        internal static string CardFlag_NonCreatable {
            get {
                return ResourceManager.GetString("CardFlag_NonCreatable", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-deletable
        /// </summary>
        internal static string CardFlag_NonDeletable {
            get {
                return ResourceManager.GetString("CardFlag_NonDeletable", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-replicable
        /// </summary>
        internal static string CardFlag_NonReplicable {
            get {
                return ResourceManager.GetString("CardFlag_NonReplicable", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-searchable
        /// </summary>
        internal static string CardFlag_NonSearchable {
            get {
                return ResourceManager.GetString("CardFlag_NonSearchable", resourceCulture);
            }
        }

        /// <summary>
        ///   Non-viewable
        /// </summary>
        internal static string CardFlag_NonViewable {
            get {
                return ResourceManager.GetString("CardFlag_NonViewable", resourceCulture);
            }
        }

        /// <summary>
        ///   Replicate templates only
        /// </summary>
        internal static string CardFlag_ReplicateTemplatesOnly {
            get {
                return ResourceManager.GetString("CardFlag_ReplicateTemplatesOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Show linked
        /// </summary>
        internal static string CardFlag_ShowLinked {
            get {
                return ResourceManager.GetString("CardFlag_ShowLinked", resourceCulture);
            }
        }

        /// <summary>
        ///   Securable
        /// </summary>
        internal static string CardFlag_SimpleSecurity {
            get {
                return ResourceManager.GetString("CardFlag_SimpleSecurity", resourceCulture);
            }
        }

        /// <summary>
        ///   UI extension
        /// </summary>
        internal static string CardFlag_UIExtention {
            get {
                return ResourceManager.GetString("CardFlag_UIExtention", resourceCulture);
            }
        }

        /// <summary>
        ///   Select a section field
        /// </summary>
        internal static string Caption_SectionTreeDialog {
            get {
                return ResourceManager.GetString("Caption_SectionTreeDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   Constraint
        /// </summary>
        internal static string Caption_EditConstraintDialog {
            get {
                return ResourceManager.GetString("Caption_EditConstraintDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   Display fields
        /// </summary>
        internal static string Caption_EditDisplayFieldsDialog {
            get {
                return ResourceManager.GetString("Caption_EditDisplayFieldsDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   Sort fields
        /// </summary>
        internal static string Caption_EditSortFieldsDialog {
            get {
                return ResourceManager.GetString("Caption_EditSortFieldsDialog", resourceCulture);
            }
        }

        /// <summary>
        ///   OK
        /// </summary>
        internal static string Caption_OK {
            get {
                return ResourceManager.GetString("Caption_OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Cancel
        /// </summary>
        internal static string Caption_Cancel {
            get {
                return ResourceManager.GetString("Caption_Cancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Type:
        /// </summary>
        internal static string Caption_ConstraintType {
            get {
                return ResourceManager.GetString("Caption_ConstraintType", resourceCulture);
            }
        }

        /// <summary>
        ///   Fields:
        /// </summary>
        internal static string Caption_ConstraintFields {
            get {
                return ResourceManager.GetString("Caption_ConstraintFields", resourceCulture);
            }
        }

        /// <summary>
        ///   Allow nulls
        /// </summary>
        internal static string Caption_AllowNulls {
            get {
                return ResourceManager.GetString("Caption_AllowNulls", resourceCulture);
            }
        }

        /// <summary>
        ///   Field
        /// </summary>
        internal static string Caption_Field {
            get {
                return ResourceManager.GetString("Caption_Field", resourceCulture);
            }
        }

        /// <summary>
        ///   Order
        /// </summary>
        internal static string Caption_Order {
            get {
                return ResourceManager.GetString("Caption_Order", resourceCulture);
            }
        }

        /// <summary>
        ///   Format string:
        /// </summary>
        internal static string Caption_FormatString {
            get {
                return ResourceManager.GetString("Caption_FormatString", resourceCulture);
            }
        }

        /// <summary>
        ///   Ascending / descending
        /// </summary>
        internal static string Caption_ToggleOrder {
            get {
                return ResourceManager.GetString("Caption_ToggleOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   The card library alias must not be empty.
        /// </summary>
        internal static string ErrCardLibAlias {
            get {
                return ResourceManager.GetString("ErrCardLibAlias", resourceCulture);
            }
        }

        /// <summary>
        ///   '{0}' is not a valid name: a name starts with a letter or '_' and holds letters, digits, '_', '-' and '.'.
        /// </summary>
        internal static string Error_InvalidName {
            get {
                return ResourceManager.GetString("Error_InvalidName", resourceCulture);
            }
        }

        /// <summary>
        ///   The name '{0}' is already in use.
        /// </summary>
        internal static string Error_DuplicateName {
            get {
                return ResourceManager.GetString("Error_DuplicateName", resourceCulture);
            }
        }

        /// <summary>
        ///   Unknown constraint type: {0}.
        /// </summary>
        internal static string Error_InvalidConstraintType {
            get {
                return ResourceManager.GetString("Error_InvalidConstraintType", resourceCulture);
            }
        }

        /// <summary>
        ///   Select the fields of the constraint.
        /// </summary>
        internal static string Error_NoConstraintFields {
            get {
                return ResourceManager.GetString("Error_NoConstraintFields", resourceCulture);
            }
        }

        /// <summary>
        ///   Choose the section field, or enter the constant, of the data item.
        /// </summary>
        internal static string Error_DataItemSource {
            get {
                return ResourceManager.GetString("Error_DataItemSource", resourceCulture);
            }
        }
    }
}
