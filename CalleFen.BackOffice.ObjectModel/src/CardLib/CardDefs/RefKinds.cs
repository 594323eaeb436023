/*
 * Names the sections and fields of the card kinds reference, in the layout shared by the card
 * definition classes. RefKinds gives the Alias and Guid ID of the reference, and each nested
 * static class gives a section's Alias, ID and field strings. Several sections key their rows by
 * fields whose names end in Id, such as CardTypeId, TemplateId, VariableId, StateBranchId,
 * OperationId and ExtensionId. There is no method and no state beyond the constants and the IDs
 * initialized once.
 */
using System;
using System.Xml.Linq;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Виды карточек
	/// </summary>
	public static class RefKinds
	{
		public const string Alias = "RefKinds";
		/// <summary>
		/// 0xA123 is 41251, above 32767, so this call binds to the Guid overload with unsigned
		/// parts. The ID is set when RefKinds' static initialization runs, independently of the
		/// nested classes.
		/// </summary>
		public static readonly Guid ID = new Guid(0x8F704E7D, 0xA123, 0x4917, 0x94, 0xB4, 0xF3, 0xB8, 0x51, 0xF1, 0x93, 0xB2);
		
		/// <summary>
		/// Типы карточек
		/// </summary>
		public static class CardTypes
		{
			public const string Alias = "CardTypes";
			public const string CardTypeId = "CardTypeId";
			public const string HelpURL = "HelpURL";
			public const string HelpTopic = "HelpTopic";
			public static readonly Guid ID = new Guid(0x66F5522D, 0x79FA, 0x49A5, 0x81, 0x05, 0x47, 0x85, 0x84, 0x1F, 0xB0, 0x26);
		}
		
		/// <summary>
		/// Параметры вида
		/// </summary>
		public static class CardKinds
		{
			/// <summary>
			/// UseOwnLayouts, UseOwnSettings and UseOwnExtendedSettings are three separate fields.
			/// UseOwnSettings also appears in CardTaskGroup.Presets under a different section ID.
			/// </summary>
			public const string Alias = "CardKinds";
			public const string Name = "Name";
			public const string UseOwnLayouts = "UseOwnLayouts";
			public const string UseOwnSettings = "UseOwnSettings";
			public const string NotAvailable = "NotAvailable";
			public const string NotCreatable = "NotCreatable";
			public const string Script = "Script";
			public const string ScriptProtect = "ScriptProtect";
			public const string UseOwnExtendedSettings = "UseOwnExtendedSettings";
			public const string Digest = "Digest";
			public const string UniqueAttributesSearchQuery = "UniqueAttributesSearchQuery";
			public static readonly Guid ID = new Guid(0xC7BA000C, 0x6203, 0x4D7F, 0x8C, 0x6B, 0x5C, 0xB6, 0xF1, 0xE6, 0xF8, 0x51);
		}
		
		/// <summary>
		/// Шаблоны рабочих процессов
		/// </summary>
		public static class Processes
		{
			/// <summary>
			/// The Alias Processes is the same string as the Processes sections of CardReconcile,
			/// CardTask and CardTaskGroup, but the fields here differ. Code that recognises a
			/// section by its Alias alone could confuse them; the ID is distinct.
			/// </summary>
			public const string Alias = "Processes";
			public const string TemplateId = "TemplateId";
			public const string Description = "Description";
			public const string Name = "Name";
			public const string Image = "Image";
			public const string AllowView = "AllowView";
			public const string NoError = "NoError";
			public const string Policy = "Policy";
			public const string Limit = "Limit";
			public const string Operation = "Operation";
			public static readonly Guid ID = new Guid(0xFF977158, 0x5035, 0x4494, 0xAA, 0xD2, 0x9F, 0xD0, 0xC7, 0x08, 0xA7, 0xEC);
		}
		
		/// <summary>
		/// Настройки переменных
		/// </summary>
		public static class Variables
		{
			public const string Alias = "Variables";
			public const string VariableId = "VariableId";
			public const string Required = "Required";
			public const string Sync = "Sync";
			/// <summary>
			/// FieldName and SectionId repeat strings from CardTask.ChildCopyFieldsPresets and
			/// CardTask.AdditionalFields respectively.
			/// </summary>
			public const string FieldName = "FieldName";
			public const string SectionId = "SectionId";
			public static readonly Guid ID = new Guid(0xD292ECF3, 0xFE02, 0x42BA, 0xB3, 0x72, 0x70, 0xA8, 0x0C, 0x5D, 0x5E, 0x22);
		}
		
		/// <summary>
		/// Ветки маршрута
		/// </summary>
		public static class ProcessStateBranches
		{
			public const string Alias = "ProcessStateBranches";
			public const string StateBranchId = "StateBranchId";
			public static readonly Guid ID = new Guid(0x3F841197, 0x267D, 0x4D5A, 0xAE, 0x0E, 0x58, 0x9A, 0x0E, 0x8D, 0x92, 0x69);
		}
		
		/// <summary>
		/// Операции рабочего процесса
		/// </summary>
		public static class ProcessOperations
		{
			public const string Alias = "ProcessOperations";
			public const string OperationId = "OperationId";
			public static readonly Guid ID = new Guid(0xE7E045E7, 0x2BBE, 0x4B4A, 0xB1, 0x52, 0xF8, 0x9F, 0xBC, 0xA9, 0xDA, 0xF9);
		}
		
		/// <summary>
		/// Расширенные настройки
		/// </summary>
		public static class ExtendedSettings
		{
			public const string Alias = "ExtendedSettings";
			public const string ExtensionId = "ExtensionId";
			public static readonly Guid ID = new Guid(0x361B635D, 0x3538, 0x4C46, 0xB6, 0x43, 0x8D, 0xD5, 0x2D, 0x7C, 0x77, 0x15);
		}
		
		/// <summary>
		/// Группы настроек
		/// </summary>
		public static class SettingGroups
		{
			public const string Alias = "SettingGroups";
			public const string Name = "Name";
			public static readonly Guid ID = new Guid(0x93CA8DCA, 0xDC68, 0x44C7, 0x92, 0x17, 0x63, 0xB3, 0xED, 0x78, 0x26, 0x32);
		}
		
		/// <summary>
		/// Настройки
		/// </summary>
		public static class Settings
		{
			/// <summary>
			/// Rows in this section offer several value fields (Value, CardRef, FileRef, Image,
			/// Unitext) beside Type. These constants only name those columns. The Alias Settings is
			/// also used by CardReconcile.Settings, with other fields and a different ID.
			/// </summary>
			public const string Alias = "Settings";
			public const string Type = "Type";
			public const string Value = "Value";
			public const string Name = "Name";
			public const string CardRef = "CardRef";
			public const string FileRef = "FileRef";
			public const string Image = "Image";
			public const string Unitext = "Unitext";
			public const string ClearWhenCopy = "ClearWhenCopy";
			public static readonly Guid ID = new Guid(0x3A66BB80, 0x7BE0, 0x4284, 0xA3, 0x04, 0x1F, 0x94, 0xF6, 0x8A, 0x9D, 0xC7);
		}
		
		/// <summary>
		/// Настройки создания
		/// </summary>
		public static class CreationSettings
		{
			/// <summary>
			/// TemplateId and Operation are also field strings of the Processes section above, and
			/// Mode is also a field of CardReconcile.Settings.
			/// </summary>
			public const string Alias = "CreationSettings";
			public const string Mode = "Mode";
			public const string ModeName = "ModeName";
			public const string CreatorKind = "CreatorKind";
			public const string UseCreatorKind = "UseCreatorKind";
			public const string WithAllChildren = "WithAllChildren";
			public const string Link = "Link";
			public const string Location = "Location";
			public const string Folder = "Folder";
			public const string ShowDialog = "ShowDialog";
			public const string TemplateId = "TemplateId";
			public const string Operation = "Operation";
			public const string ShowCommand = "ShowCommand";
			public static readonly Guid ID = new Guid(0xFEECB31D, 0x186E, 0x4334, 0xAF, 0x17, 0x35, 0x8E, 0x6A, 0xD7, 0x69, 0x9B);
		}
		
		/// <summary>
		/// Расширения
		/// </summary>
		public static class Extensions
		{
			/// <summary>
			/// Name is a field string of six sections in RefKinds (CardKinds, Processes,
			/// SettingGroups, Settings, Extensions and this one), so it identifies a column only
			/// together with the section's Alias or ID.
			/// </summary>
			public const string Alias = "Extensions";
			public const string TypeName = "TypeName";
			public const string Name = "Name";
			public const string Enabled = "Enabled";
			public static readonly Guid ID = new Guid(0x55DB861C, 0x6CFB, 0x4A73, 0xBD, 0x6E, 0x4B, 0xB6, 0x2F, 0xC7, 0x4B, 0x71);
		}
	}
}
