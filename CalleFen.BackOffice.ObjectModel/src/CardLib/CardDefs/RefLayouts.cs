/*
 * Collects aliases and Guid identifiers for RefLayouts and its eight sections: kind settings,
 * layouts, localizations, property bindings, column and layout attributes, and a design tree with
 * its node layouts. Each section pairs an Alias equal to its class name with field-name constants
 * whose values match their identifiers, plus a Guid ID. The field constants are const, so callers
 * compile their values in and must be rebuilt when a value changes, while the readonly IDs are
 * read at run time.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class RefLayouts
	{
		public const string Alias = "RefLayouts";
		/// <summary>
		/// Written as System.Guid because no nested class here is named System; adding one would
		/// make this qualifier resolve to that class and stop compiling.
		/// </summary>
		public static readonly System.Guid ID = new System.Guid("B87B6FEC-E092-4D37-ABB2-C13E2000B6E3");

		#region CardKindSettings sub-class
		public static class CardKindSettings
		{
			public const string Alias = "CardKindSettings";
			public const string CardKindID = "CardKindID";
			/// <summary>
			/// The part before the underscore is Kind, not CardKindID, so code that builds this
			/// name from CardKindID plus a suffix would not match it.
			/// </summary>
			public const string Kind_Name = "Kind_Name";
			public static readonly System.Guid ID = new System.Guid("98A20701-26AA-4C50-AF47-72A97F174E6E");
		}
		#endregion
		#region Layouts sub-class
		public static class Layouts
		{
			public const string Alias = "Layouts";
			public const string ToolbarLayout = "ToolbarLayout";
			public const string RibbonLayout = "RibbonLayout";
			public const string Name = "Name";
			public const string Layout = "Layout";
			public const string ControlWidth = "ControlWidth";
			public const string ControlHeight = "ControlHeight";
			public const string MinimumWidth = "MinimumWidth";
			public const string MinimumHeight = "MinimumHeight";
			public const string UseDefaultTabOrder = "UseDefaultTabOrder";
			public const string HideMenu = "HideMenu";
			public const string HideToolBar = "HideToolBar";
			public const string SurveyListInfo = "SurveyListInfo";
			/// <summary>
			/// LayoutFileID and RibbonLayoutFileID sit beside ToolbarLayout and RibbonLayout, but
			/// the toolbar one is not named ToolbarLayoutFileID, so these names do not follow one
			/// pattern.
			/// </summary>
			public const string LayoutFileID = "LayoutFileID";
			public const string RibbonLayoutFileID = "RibbonLayoutFileID";
			public const string NoReuse = "NoReuse";
			public static readonly System.Guid ID = new System.Guid("EAD185D5-D2F4-4F86-8EA5-FEBF2198466D");
		}
		#endregion
		#region Localizations sub-class
		public static class Localizations
		{
			public const string Alias = "Localizations";
			public const string LocaleID = "LocaleID";
			public const string LocalizationXml = "LocalizationXml";
			public const string Default = "Default";
			public static readonly System.Guid ID = new System.Guid("E94A0184-2D21-4D2F-A843-98D61543E214");
		}
		#endregion
		#region Properties sub-class
		public static class Properties
		{
			public const string Alias = "Properties";
			public const string PropertyName = "PropertyName";
			public const string PropertyType = "PropertyType";
			public const string EditOperation = "EditOperation";
			public const string ItemType = "ItemType";
			public const string DefaultValue = "DefaultValue";
			public const string TabIndex = "TabIndex";
			public const string ToolTip = "ToolTip";
			public const string TabStop = "TabStop";
			/// <summary>
			/// Spelled SectionID with a capital D, unlike the SectionId constants in RefStaff, so a
			/// case-sensitive comparison treats them as different strings.
			/// </summary>
			public const string SectionID = "SectionID";
			public const string FieldAlias = "FieldAlias";
			public const string LinkField = "LinkField";
			public const string LinkProperty = "LinkProperty";
			public static readonly System.Guid ID = new System.Guid("2DF979C9-BB33-4029-A0E1-BC2E26D4F23A");
		}
		#endregion
		#region ColumnAttributes sub-class
		public static class ColumnAttributes
		{
			public const string Alias = "ColumnAttributes";
			public const string Caption = "Caption";
			public const string SortDirection = "SortDirection";
			public const string SortIndex = "SortIndex";
			/// <summary>
			/// ColumnAttributes shares MinimumWidth with Layouts and ReadOnly with
			/// LayoutAttributes; the string values are equal, so only the section Alias or ID tells
			/// which section a field belongs to.
			/// </summary>
			public const string MinimumWidth = "MinimumWidth";
			public const string Width = "Width";
			public const string MaximumWidth = "MaximumWidth";
			public const string VisibleIndex = "VisibleIndex";
			public const string FieldAlias = "FieldAlias";
			public const string ColumnName = "ColumnName";
			public const string LinkField = "LinkField";
			public const string LinkColumn = "LinkColumn";
			public const string LinkSection = "LinkSection";
			public const string ReadOnly = "ReadOnly";
			public const string LinkParentField = "LinkParentField";
			public static readonly System.Guid ID = new System.Guid("9D071639-FC79-444E-AC6C-4A567C16088E");
		}
		#endregion
		#region LayoutAttributes sub-class
		public static class LayoutAttributes
		{
			public const string Alias = "LayoutAttributes";
			public const string TabIndex = "TabIndex";
			public const string TabStop = "TabStop";
			public const string Font = "Font";
			public const string FontColor = "FontColor";
			public const string LabelFont = "LabelFont";
			public const string LabelFontColor = "LabelFontColor";
			public const string Visibility = "Visibility";
			public const string Required = "Required";
			public const string ReadOnly = "ReadOnly";
			public const string LayoutID = "LayoutID";
			public const string BackgroundColor = "BackgroundColor";
			public const string ShowBorder = "ShowBorder";
			public const string ShowBorderInReadOnlyMode = "ShowBorderInReadOnlyMode";
			public static readonly System.Guid ID = new System.Guid("CECDC3AE-1F82-476D-AA3D-CBB108DD1B31");
		}
		#endregion
		#region DesignTree sub-class
		public static class DesignTree
		{
			public const string Alias = "DesignTree";
			public const string NodeType = "NodeType";
			public const string NodeKind = "NodeKind";
			/// <summary>
			/// Of the three underscore names here, only NodeKind_Name repeats its neighbour in
			/// full; Role_Name and State_DefaultName drop the Node prefix of NodeRole and
			/// NodeState, so none of them can be built by one concatenation rule.
			/// </summary>
			public const string NodeKind_Name = "NodeKind_Name";
			public const string NodeRole = "NodeRole";
			public const string Role_Name = "Role_Name";
			public const string NodeState = "NodeState";
			public const string State_DefaultName = "State_DefaultName";
			public const string Priority = "Priority";
			public static readonly System.Guid ID = new System.Guid("ED2DE66F-D873-4175-904C-968D6FCD6C7C");
		}
		#endregion
		#region NodeLayouts sub-class
		public static class NodeLayouts
		{
			public const string Alias = "NodeLayouts";
			/// <summary>
			/// Same LayoutID string as in LayoutAttributes and same Priority string as in
			/// DesignTree; the constants are separate but equal in value.
			/// </summary>
			public const string LayoutID = "LayoutID";
			public const string Priority = "Priority";
			public static readonly System.Guid ID = new System.Guid("82A3346F-D0CA-43DA-8E3F-59FE2A7C895D");
		}
		#endregion
	}
}
