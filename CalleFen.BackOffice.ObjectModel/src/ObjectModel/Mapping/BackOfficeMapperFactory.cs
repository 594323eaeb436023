/*
 * Builds the back-office registry that pairs each object-model type with the mapper type that
 * binds it to card data, and passes the given ObjectContext to the ObjectMapperFactory base. The
 * constructor is one long, ordered run of RegisterObjectMapper calls, broken four times by
 * InitializeStaticFields. Each of those calls builds a throwaway instance of BaseCard, Document,
 * Task or TaskGroup, so that type's static initialization has run before the registrations that
 * follow it. Mappers such as the calendar ones keep a static ObjectMap built in their static
 * constructor. Their maps name card and section IDs that tie a parent's collections to the mappers
 * of the child rows.
 */
using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Sealed, so the registrations cannot be extended by a subclass; a new object type and its
	/// mapper have to be added to the constructor below.
	/// </summary>
	public sealed class BackOfficeMapperFactory : ObjectMapperFactory
	{
		/// <summary>
		/// All the work happens in the constructor, so each new factory repeats every registration
		/// against its own context, and the calls below run only after the base constructor has
		/// finished with that context.
		/// </summary>
		public BackOfficeMapperFactory( ObjectContext context ) : base( context )
		{
			// Runs BaseCard's static initialization, and one of its parameterless constructors,
			// before any mapper is registered; an exception thrown there ends the construction of
			// the factory.
			InitializeStaticFields( typeof( BaseCard ) );

			// Each call takes the object type first and its mapper type second. Because the mapper
			// is named explicitly, a mapper whose name does not follow its object type, such as
			// the ones paired with StaffGroupItem or StatesDictionary below, is still the one used
			// for that type.
			RegisterObjectMapper( typeof( BaseCard ), typeof( BaseCardMapper ) );
			RegisterObjectMapper( typeof( BaseCardSystemInfo ), typeof( BaseCardSystemInfoMapper ) );
			RegisterObjectMapper( typeof( BaseCardNumber ), typeof( BaseCardNumberMapper ) );
			RegisterObjectMapper( typeof( BaseCardProcess ), typeof( BaseCardProcessMapper ) );
			RegisterObjectMapper( typeof( BaseCardSectionRow ), typeof( BaseCardSectionRowMapper ) );
			RegisterObjectMapper( typeof( BaseUniversal ), typeof( BaseUniversalMapper ) );
			RegisterObjectMapper( typeof( BaseUniversalItem ), typeof( BaseUniversalItemMapper ) );
			RegisterObjectMapper( typeof( BaseUniversalItemCard ), typeof( BaseUniversalItemCardMapper ) );
			RegisterObjectMapper( typeof( BaseUniversalItemCardMainInfo ), typeof( BaseUniversalItemCardMainInfoMapper ) );
			RegisterObjectMapper( typeof( BaseUniversalItemType ), typeof( BaseUniversalItemTypeMapper ) );
			RegisterObjectMapper( typeof( BaseUniversalItemTypeViewField ), typeof( BaseUniversalItemTypeViewFieldMapper ) );
			RegisterObjectMapper( typeof( Layouts ), typeof( LayoutsMapper ) );
			RegisterObjectMapper( typeof( LayoutsCardKindSettings ), typeof( LayoutsCardKindSettingsMapper ) );
			RegisterObjectMapper( typeof( LayoutsColumnAttribute ), typeof( LayoutsColumnAttributeMapper ) );
			RegisterObjectMapper( typeof( LayoutsDesignTree ), typeof( LayoutsDesignTreeMapper ) );
			RegisterObjectMapper( typeof( LayoutsLayoutAttribute ), typeof( LayoutsLayoutAttributeMapper ) );
			RegisterObjectMapper( typeof( LayoutsLayout ), typeof( LayoutsLayoutMapper ) );
			RegisterObjectMapper( typeof( LayoutsProperty ), typeof( LayoutsPropertyMapper ) );
			RegisterObjectMapper( typeof( LayoutsNodeLayout ), typeof( LayoutsNodeLayoutMapper ) );
			RegisterObjectMapper( typeof( LayoutsLocalization ), typeof( LayoutsLocalizationMapper ) );
			RegisterObjectMapper( typeof( NumerationRules ), typeof( NumerationRulesMapper ) );
			RegisterObjectMapper( typeof( NumerationRulesNumerator ), typeof( NumerationRulesNumeratorMapper ) );
			RegisterObjectMapper( typeof( NumerationRulesRule ), typeof( NumerationRulesRuleMapper ) );
			RegisterObjectMapper( typeof( NumerationRulesRuleItem ), typeof( NumerationRulesRuleItemMapper ) );
			RegisterObjectMapper( typeof( NumerationRulesRuleItemCondition ), typeof( NumerationRulesRuleItemConditionMapper ) );
			// The Partners types are registered apart from the Staff types further down even where
			// the names match, such as PartnersPosition and StaffPosition, and each of them gets
			// its own mapper class.
			RegisterObjectMapper( typeof( Partners ), typeof( PartnersMapper ) );
			RegisterObjectMapper( typeof( PartnersCompany ), typeof( PartnersCompanyMapper ) );
			RegisterObjectMapper( typeof( PartnersEmployee ), typeof( PartnersEmployeeMapper ) );
			RegisterObjectMapper( typeof( PartnersEmployeesFormat ), typeof( PartnersEmployeesFormatMapper ) );
			RegisterObjectMapper( typeof( PartnersGroup ), typeof( PartnersGroupMapper ) );
			RegisterObjectMapper( typeof( PartnersGroupGroup ), typeof( PartnersGroupGroupMapper ) );
			RegisterObjectMapper( typeof( PartnersAddresse ), typeof( PartnersAddresseMapper ) );
			RegisterObjectMapper( typeof( PartnersAllDepViewField ), typeof( PartnersAllDepViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersAllGrpViewField ), typeof( PartnersAllGrpViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersAllEmplViewField ), typeof( PartnersAllEmplViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersBankAccount ), typeof( PartnersBankAccountMapper ) );
			RegisterObjectMapper( typeof( PartnersChEnumValue ), typeof( PartnersChEnumValueMapper ) );
			RegisterObjectMapper( typeof( PartnersChProperty ), typeof( PartnersChPropertyMapper ) );
			RegisterObjectMapper( typeof( PartnersChSelectedValue ), typeof( PartnersChSelectedValueMapper ) );
			RegisterObjectMapper( typeof( PartnersCode ), typeof( PartnersCodeMapper ) );
			RegisterObjectMapper( typeof( PartnersContact ), typeof( PartnersContactMapper ) );
			RegisterObjectMapper( typeof( PartnersDepViewField ), typeof( PartnersDepViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersEmplViewField ), typeof( PartnersEmplViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersGrpViewField ), typeof( PartnersGrpViewFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersEnumValue ), typeof( PartnersEnumValueMapper ) );
			RegisterObjectMapper( typeof( PartnersNameCase ), typeof( PartnersNameCaseMapper ) );
			RegisterObjectMapper( typeof( PartnersOrgType ), typeof( PartnersOrgTypeMapper ) );
			RegisterObjectMapper( typeof( PartnersPosition ), typeof( PartnersPositionMapper ) );
			RegisterObjectMapper( typeof( PartnersProperty ), typeof( PartnersPropertyMapper ) );
			RegisterObjectMapper( typeof( PartnersSelectedValue ), typeof( PartnersSelectedValueMapper ) );
			RegisterObjectMapper( typeof( PartnersTabSection ), typeof( PartnersTabSectionMapper ) );
			RegisterObjectMapper( typeof( PartnersTitle ), typeof( PartnersTitleMapper ) );
			RegisterObjectMapper( typeof( PartnersUserSetting ), typeof( PartnersUserSettingMapper ) );
			RegisterObjectMapper( typeof( PartnersCompanyUniqueAttribute ), typeof( PartnersCompanyUniqueAttributeMapper ) );
			RegisterObjectMapper( typeof( PartnersCompanyUniqueAttributesField ), typeof( PartnersCompanyUniqueAttributesFieldMapper ) );
			RegisterObjectMapper( typeof( PartnersDepartmentCard ), typeof( PartnersDepartmentCardMapper ) );
			RegisterObjectMapper( typeof( PartnersDepartmentCardMainInfo ), typeof( PartnersDepartmentCardMainInfoMapper ) );
			RegisterObjectMapper( typeof( PartnersEmployeeCard ), typeof( PartnersEmployeeCardMapper ) );
			RegisterObjectMapper( typeof( PartnersEmployeeCardMainInfo ), typeof( PartnersEmployeeCardMainInfoMapper ) );
			// The Staff types start here and run to StaffRoleFolder, apart from StaffGrpViewField
			// and StaffAllGrpViewField, which sit among the Task-era registrations further down.
			RegisterObjectMapper( typeof( Staff ), typeof( StaffMapper ) );
			RegisterObjectMapper( typeof( StaffUnit ), typeof( StaffUnitMapper ) );
			RegisterObjectMapper( typeof( StaffSelectedValue ), typeof( StaffSelectedValueMapper ) );
			RegisterObjectMapper( typeof( StaffRole ), typeof( StaffRoleMapper ) );
			RegisterObjectMapper( typeof( StaffProperty ), typeof( StaffPropertyMapper ) );
			RegisterObjectMapper( typeof( StaffPosition ), typeof( StaffPositionMapper ) );
			RegisterObjectMapper( typeof( StaffPicture ), typeof( StaffPictureMapper ) );
			RegisterObjectMapper( typeof( StaffNameCase ), typeof( StaffNameCaseMapper ) );
			// StaffGroupItem is paired with StaffGroupMapper, while StaffGroup itself is paired
			// with StaffAlternateHierarchyMapper below. A change meant for one of these types must
			// go to the mapper named here, not to the one its name suggests.
			RegisterObjectMapper( typeof( StaffGroupItem ), typeof( StaffGroupMapper ) );
			RegisterObjectMapper( typeof( StaffEnumValue ), typeof( StaffEnumValueMapper ) );
			RegisterObjectMapper( typeof( StaffEmplViewField ), typeof( StaffEmplViewFieldMapper ) );
			RegisterObjectMapper( typeof( StaffEmployeesFormat ), typeof( StaffEmployeesFormatMapper ) );
			RegisterObjectMapper( typeof( StaffEmployee ), typeof( StaffEmployeeMapper ) );
			RegisterObjectMapper( typeof( StaffDepViewField ), typeof( StaffDepViewFieldMapper ) );
			RegisterObjectMapper( typeof( StaffDeputy ), typeof( StaffDeputyMapper ) );
			RegisterObjectMapper( typeof( StaffContain ), typeof( StaffContainMapper ) );
			RegisterObjectMapper( typeof( StaffChSelectedValue ), typeof( StaffChSelectedValueMapper ) );
			RegisterObjectMapper( typeof( StaffChProperty ), typeof( StaffChPropertyMapper ) );
			RegisterObjectMapper( typeof( StaffChEnumValue ), typeof( StaffChEnumValueMapper ) );
			// StaffGroup maps through StaffAlternateHierarchyMapper; check the StaffGroupItem
			// pairing above before editing either one.
			RegisterObjectMapper( typeof( StaffGroup ), typeof( StaffAlternateHierarchyMapper ) );
			RegisterObjectMapper( typeof( StaffAllEmplViewField ), typeof( StaffAllEmplViewFieldMapper ) );
			RegisterObjectMapper( typeof( StaffAllDepViewField ), typeof( StaffAllDepViewFieldMapper ) );
			RegisterObjectMapper( typeof( StaffADsMapping ), typeof( StaffADsMappingMapper ) );
			RegisterObjectMapper( typeof( StaffUserSetting ), typeof( StaffUserSettingMapper ) );
			RegisterObjectMapper( typeof( StaffAddresse ), typeof( StaffAddresseMapper ) );
			RegisterObjectMapper( typeof( StaffGroupFolder ), typeof( StaffGroupFolderMapper ) );
			RegisterObjectMapper( typeof( StaffRoleFolder ), typeof( StaffRoleFolderMapper ) );
			RegisterObjectMapper( typeof( Scripting ), typeof( ScriptingMapper ) );
			RegisterObjectMapper( typeof( ScriptingScript ), typeof( ScriptingScriptMapper ) );
			RegisterObjectMapper( typeof( ScriptingAssembly ), typeof( ScriptingAssemblyMapper ) );
			RegisterObjectMapper( typeof( ScriptingScriptCode ), typeof( ScriptingScriptCodeMapper ) );
			// The calendar card forms a tree. CalendarMapper's map holds MainInfo, DefaultWorkTime
			// and Years collections, CalendarYearMapper adds Days, and CalendarDayMapper adds
			// WorkTime, with each row type registered here. For example, Calendar.YearsProperty
			// names CardCalendar.Years.ID, which is the ObjectTypeId that CalendarYearMapper's map
			// carries.
			RegisterObjectMapper( typeof( Calendar ), typeof( CalendarMapper ) );
			RegisterObjectMapper( typeof( CalendarMainInfo ), typeof( CalendarMainInfoMapper ) );
			RegisterObjectMapper( typeof( CalendarYear ), typeof( CalendarYearMapper ) );
			RegisterObjectMapper( typeof( CalendarDay ), typeof( CalendarDayMapper ) );
			RegisterObjectMapper( typeof( CalendarWorkTime ), typeof( CalendarWorkTimeMapper ) );
			RegisterObjectMapper( typeof( CalendarDefaultWorkTime ), typeof( CalendarDefaultWorkTimeMapper ) );
			RegisterObjectMapper( typeof( Categories ), typeof( CategoriesMapper ) );
			RegisterObjectMapper( typeof( CategoriesMain ), typeof( CategoriesMainMapper ) );
			RegisterObjectMapper( typeof( CategoriesCategory ), typeof( CategoriesCategoryMapper ) );
			RegisterObjectMapper( typeof( CategoriesLinkedCategory ), typeof( CategoriesLinkedCategoryMapper ) );
			RegisterObjectMapper( typeof( CategoryList ), typeof( CategoryListMapper ) );
			RegisterObjectMapper( typeof( CategoryListCategory ), typeof( CategoryListCategoryMapper ) );
			// DepartmentCard and EmployeeCard are separate types from PartnersDepartmentCard and
			// PartnersEmployeeCard above, and each of the four has its own mapper.
			RegisterObjectMapper( typeof( DepartmentCard ), typeof( DepartmentCardMapper ) );
			RegisterObjectMapper( typeof( DepartmentCardMainInfo ), typeof( DepartmentCardMainInfoMapper ) );
			RegisterObjectMapper( typeof( EmployeeCard ), typeof( EmployeeCardMapper ) );
			RegisterObjectMapper( typeof( EmployeeCardMainInfo ), typeof( EmployeeCardMainInfoMapper ) );
			RegisterObjectMapper( typeof( SurveyList ), typeof( SurveyListMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurvey ), typeof( SurveyListSurveyMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurveyAnswer ), typeof( SurveyListSurveyAnswerMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurveyQuestion ), typeof( SurveyListSurveyQuestionMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurveyQuestionEnumValue ), typeof( SurveyListSurveyQuestionEnumValueMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurveyAnswerIssue ), typeof( SurveyListSurveyAnswerIssueMapper ) );
			RegisterObjectMapper( typeof( SurveyListSurveyAnswerIssueValue ), typeof( SurveyListSurveyAnswerIssueValueMapper ) );
			RegisterObjectMapper( typeof( RoleModel ), typeof( RoleModelMapper ) );
			RegisterObjectMapper( typeof( RoleModelCardKindRoleSetting ), typeof( RoleModelCardKindRoleSettingMapper ) );
			RegisterObjectMapper( typeof( RoleModelRole ), typeof( RoleModelRoleMapper ) );
			RegisterObjectMapper( typeof( RoleModelLink ), typeof( RoleModelLinkMapper ) );
			RegisterObjectMapper( typeof( RoleModelCustomParameter ), typeof( RoleModelCustomParameterMapper ) );
			RegisterObjectMapper( typeof( RoleModelCustomOperation ), typeof( RoleModelCustomOperationMapper ) );
			// RoleModelRoleConditionGroup maps through RoleModelConditionGroupMapper, a mapper
			// name without the Role part.
			RegisterObjectMapper( typeof( RoleModelRoleConditionGroup ), typeof( RoleModelConditionGroupMapper ) );
			RegisterObjectMapper( typeof( RoleModelRoleCondition ), typeof( RoleModelRoleConditionMapper ) );
			// StatesDictionary is paired with StatesMapper. The Dictionary suffix is likewise
			// dropped from the mapper name for LinksDictionary and ServersDictionary below.
			RegisterObjectMapper( typeof( StatesDictionary ), typeof( StatesMapper ) );
			RegisterObjectMapper( typeof( StatesCardKindStateSetting ), typeof( StatesCardKindStateSettingMapper ) );
			RegisterObjectMapper( typeof( StatesState ), typeof( StatesStateMapper ) );
			RegisterObjectMapper( typeof( StatesOperation ), typeof( StatesOperationMapper ) );
			RegisterObjectMapper( typeof( StatesStateMachineBranch ), typeof( StatesStateMachineBranchMapper ) );
			RegisterObjectMapper( typeof( StatesStateName ), typeof( StatesStateNameMapper ) );
			RegisterObjectMapper( typeof( StatesOperationName ), typeof( StatesOperationNameMapper ) );
			RegisterObjectMapper( typeof( StatesOperationDescription ), typeof( StatesOperationDescriptionMapper ) );
			RegisterObjectMapper( typeof( StatesStateMachineLayout ), typeof( StatesStateMachineLayoutMapper ) );
			RegisterObjectMapper( typeof( Kinds ), typeof( KindsMapper ) );
			RegisterObjectMapper( typeof( KindsCardKind ), typeof( KindsCardKindMapper ) );
			RegisterObjectMapper( typeof( KindsCardType ), typeof( KindsCardTypeMapper ) );
			RegisterObjectMapper( typeof( KindsCardProcess ), typeof( KindsCardProcessMapper ) );
			// KindsCardProcessBranch is paired with KindsCardProcessStateBranchMapper, a mapper
			// name with an extra State part.
			RegisterObjectMapper( typeof( KindsCardProcessBranch ), typeof( KindsCardProcessStateBranchMapper ) );
			RegisterObjectMapper( typeof( KindsCardProcessVariable ), typeof( KindsCardProcessVariableMapper ) );
			RegisterObjectMapper( typeof( KindsCardProcessOperation ), typeof( KindsCardProcessOperationMapper ) );
			RegisterObjectMapper( typeof( KindsCardExtension ), typeof( KindsCardExtensionMapper ) );
			RegisterObjectMapper( typeof( KindsCardExtendedSetting ), typeof( KindsCardExtendedSettingMapper ) );
			RegisterObjectMapper( typeof( KindsCardExtendedSettingGroup ), typeof( KindsCardExtendedSettingGroupMapper ) );
			RegisterObjectMapper( typeof( KindsCardExtendedSettingGroupSetting ), typeof( KindsCardExtendedSettingGroupSettingMapper ) );
			RegisterObjectMapper( typeof( KindsCardCreationSetting ), typeof( KindsCardCreationSettingMapper ) );
			// Document's static initialization runs here, after every registration above and
			// before Document's own three.
			InitializeStaticFields( typeof( Document ) );

			RegisterObjectMapper( typeof( Document ), typeof( DocumentMapper ) );
			RegisterObjectMapper( typeof( DocumentMainInfo ), typeof( DocumentMainInfoMapper ) );
			RegisterObjectMapper( typeof( DocumentFile ), typeof( DocumentFileMapper ) );
			// Same step for Task. Only System is imported, not System.Threading.Tasks or
			// System.Globalization, so Task and Calendar name the object-model types; importing
			// either namespace could make those names ambiguous.
			InitializeStaticFields( typeof( Task ) );

			// From here to ReferenceList the list mixes Task types with signature, Staff
			// view-field, link and reference types. All of these registrations run after Task's
			// static initialization.
			RegisterObjectMapper( typeof( Task ), typeof( TaskMapper ) );
			RegisterObjectMapper( typeof( TaskMainInfo ), typeof( TaskMainInfoMapper ) );
			RegisterObjectMapper( typeof( TaskSelectedPerformer ), typeof( TaskSelectedPerformerMapper ) );
			RegisterObjectMapper( typeof( TaskPerformer ), typeof( TaskPerformerMapper ) );
			RegisterObjectMapper( typeof( TaskCurrentPerformer ), typeof( TaskCurrentPerformerMapper ) );
			RegisterObjectMapper( typeof( TaskDelegate ), typeof( TaskDelegateMapper ) );
			RegisterObjectMapper( typeof( TaskDelegatedPerformer ), typeof( TaskDelegatedPerformerMapper ) );
			RegisterObjectMapper( typeof( TaskDelegatedTo ), typeof( TaskDelegatedToMapper ) );
			RegisterObjectMapper( typeof( TaskActualDelegate ), typeof( TaskActualDelegateMapper ) );
			RegisterObjectMapper( typeof( TaskComment ), typeof( TaskCommentMapper ) );
			RegisterObjectMapper( typeof( TaskPreset ), typeof( TaskPresetMapper ) );
			RegisterObjectMapper( typeof( TaskPresetMainLinkType ), typeof( TaskPresetMainLinkTypeMapper ) );
			RegisterObjectMapper( typeof( TaskPresetAttachmentLinkType ), typeof( TaskPresetAttachmentLinkTypeMapper ) );
			RegisterObjectMapper( typeof( TaskPresetReportLinkType ), typeof( TaskPresetReportLinkTypeMapper ) );
			RegisterObjectMapper( typeof( TaskPresetDelegate ), typeof( TaskPresetDelegateMapper ) );
			RegisterObjectMapper( typeof( TaskPresetChildCopyField ), typeof( TaskPresetChildCopyFieldMapper ) );
			RegisterObjectMapper( typeof( TaskPresetCompletion ), typeof( TaskPresetCompletionMapper ) );
			RegisterObjectMapper( typeof( TaskPresetChildKind ), typeof( TaskPresetChildKindMapper ) );
			RegisterObjectMapper( typeof( TaskPresetChildKindSetting ), typeof( TaskPresetChildKindSettingMapper ) );
			RegisterObjectMapper( typeof( TaskPresetGroupChildKind ), typeof( TaskPresetGroupChildKindMapper ) );
			RegisterObjectMapper( typeof( TaskPresetGroupChildKindSetting ), typeof( TaskPresetGroupChildKindSettingMapper ) );
			RegisterObjectMapper( typeof( TaskPresetRouting ), typeof( TaskPresetRoutingMapper ) );
			RegisterObjectMapper( typeof( TaskCompletionOption ), typeof( TaskCompletionOptionMapper ) );
			RegisterObjectMapper( typeof( TaskCompletionOptionAdditionalField ), typeof( TaskCompletionOptionAdditionalFieldMapper ) );
			RegisterObjectMapper( typeof( TaskRoutingPreset ), typeof( TaskRoutingPresetMapper ) );
			RegisterObjectMapper( typeof( TaskList ), typeof( TaskListMapper ) );
			RegisterObjectMapper( typeof( TaskListTask ), typeof( TaskListTaskMapper ) );
			RegisterObjectMapper( typeof( TaskListTaskGroup ), typeof( TaskListTaskGroupMapper ) );
			RegisterObjectMapper( typeof( SignatureList ), typeof( SignatureListMapper ) );
			RegisterObjectMapper( typeof( BaseCardSignature ), typeof( BaseCardSignatureMapper ) );
			RegisterObjectMapper( typeof( BaseCardSignaturePart ), typeof( BaseCardSignaturePartMapper ) );
			RegisterObjectMapper( typeof( SignatureLabelsDictionary ), typeof( SignatureLabelsDictionaryMapper ) );
			RegisterObjectMapper( typeof( SignatureLabel ), typeof( SignatureLabelMapper ) );
			RegisterObjectMapper( typeof( SignatureLabelName ), typeof( SignatureLabelNameMapper ) );
			// These two Staff view-field types sit here rather than with the other Staff types.
			// Their place in the list does not change which mapper each type gets, since every
			// pair is explicit.
			RegisterObjectMapper( typeof( StaffGrpViewField ), typeof( StaffGrpViewFieldMapper ) );
			RegisterObjectMapper( typeof( StaffAllGrpViewField ), typeof( StaffAllGrpViewFieldMapper ) );
			RegisterObjectMapper( typeof( LinksDictionary ), typeof( LinksMapper ) );
			RegisterObjectMapper( typeof( LinksLinkType ), typeof( LinksLinkTypeMapper ) );
			RegisterObjectMapper( typeof( ReferenceList ), typeof( ReferenceListMapper ) );
			RegisterObjectMapper( typeof( ReferenceListReference ), typeof( ReferenceListReferenceMapper ) );
			// TaskGroup is the last type initialized this way, just before its own registrations
			// and the Servers ones.
			InitializeStaticFields( typeof( TaskGroup ) );

			RegisterObjectMapper( typeof( TaskGroup ), typeof( TaskGroupMapper ) );
			RegisterObjectMapper( typeof( TaskGroupMainInfo ), typeof( TaskGroupMainInfoMapper ) );
			RegisterObjectMapper( typeof( TaskGroupSelectedPerformer ), typeof( TaskGroupSelectedPerformerMapper ) );
			RegisterObjectMapper( typeof( TaskGroupPresets ), typeof( TaskGroupPresetsMapper ) );
			RegisterObjectMapper( typeof( TaskGroupPresetsDelegate ), typeof( TaskGroupPresetsDelegateMapper ) );
			// ServersDictionary goes to ServersMapper, and ServerCard, the last registration, has
			// its own mapper separate from the dictionary's.
			RegisterObjectMapper( typeof( ServersDictionary ), typeof( ServersMapper ) );
			RegisterObjectMapper( typeof( ServersMainInfo ), typeof( ServersMainInfoMapper ) );
			RegisterObjectMapper( typeof( ServersServer ), typeof( ServersServerMapper ) );
			RegisterObjectMapper( typeof( ServerCard ), typeof( ServerCardMapper ) );
		}

		/// <summary>
		/// Forces the type initialization of objectType by building an instance through reflection
		/// and discarding it. Static constructors and static field initializers run only the first
		/// time a type is used in the application domain, but the instance constructor runs on
		/// every call, so each new factory builds one more instance of each of the four types.
		/// </summary>
		private void InitializeStaticFields( Type objectType )
		{
			// Null arguments select a parameterless constructor, and NonPublic lets a private or
			// protected one be used. A type without such a constructor makes this throw
			// MissingMethodException, and an exception inside the constructor surfaces wrapped in
			// TargetInvocationException. With no arguments to convert, the CurrentCulture argument
			// has nothing to act on.
			Activator.CreateInstance( objectType,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.CreateInstance,
				null, null, System.Globalization.CultureInfo.CurrentCulture );
		}
	}
}
