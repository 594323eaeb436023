/*
 * Manages layouts per card kind: card kind settings, layouts (optionally derived from a base
 * layout), custom properties, table columns and design trees that place layouts under roles and
 * states. Design trees carry a priority order that callers can query with CanMoveUp and
 * CanMoveDown and change with RaisePriority and LowerPriority. Available layouts can be asked for
 * by kind, state and roles, or straight from a card.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with layouts, layout trees and custom properties.</summary>
	public interface ILayoutService
	{
		/// <summary>
		/// Handlers get plain EventArgs, so the event carries no layout; a handler has to read
		/// whatever it needs from Layouts or elsewhere.
		/// </summary>
		event EventHandler<EventArgs> LayoutSaving;

		Layouts Layouts { get; }

		/// <summary>
		/// The true default is compiled into each caller, so changing it here does not affect built
		/// callers until they are recompiled; the same holds for createDesignTree below.
		/// </summary>
		LayoutsCardKindSettings CreateCardKindSettings(KindsCardKind cardKind, bool createDefaultLayout = true);

		LayoutsLayout CreateLayout(LayoutsCardKindSettings settings, bool createDesignTree = true);

		/// <summary>
		/// Same as the overload above, but starts from baseLayout.
		/// </summary>
		LayoutsLayout CreateLayout(LayoutsCardKindSettings settings, LayoutsLayout baseLayout, bool createDesignTree = true);

		void NotifyBeforeSaveLayout();

		LayoutsProperty CreateLayoutsProperty(LayoutsCardKindSettings settings);

		LayoutsColumnAttribute CreateTableColumn(LayoutsCardKindSettings settings, LayoutsProperty tableProperty);

		LayoutsCardKindSettings GetCardKindSettings(KindsCardKind cardKind);

		IList<LayoutsLayout> GetLayouts(KindsCardKind cardKind);

		KindsCardType GetKindsCardType(Guid cardKindId);

		KindsCardType GetKindsCardType(KindsCardKind cardKind);

		/// <summary>
		/// Takes the kind, the item type, a default name and a caller-supplied List of reserved
		/// names, and returns a single name string.
		/// </summary>
		string GetFreePropertyName(
							KindsCardKind cardKind, LayoutsPropertyItem itemType, string defaultName, List<string> reservedNames);

		/// <summary>
		/// The flag here is getTables, while GetCustomProperty below calls its table switch
		/// includeTables.
		/// </summary>
		ReadOnlyCollection<LayoutsProperty> GetCustomProperties(KindsCardKind cardKind, bool getTables);

		LayoutsLayoutAttribute GetLayoutAttribute(LayoutsProperty property, LayoutsLayout layout);

		LayoutsProperty GetCustomProperty(KindsCardKind cardKind, string propertyName, bool includeTables);

		LayoutsDesignTree GetDesignTree(KindsCardKind cardKind);

		/// <summary>
		/// Unlike GetDesignTree, which takes only the kind, this also takes a layout.
		/// </summary>
		LayoutsDesignTree GetAnyDesignTree(KindsCardKind cardKind, LayoutsLayout layout);

		IEnumerable<LayoutsLayout> GetAvailableLayouts(
			KindsCardKind cardKind, StatesState state, IEnumerable<RoleModelRole> roles);

		IEnumerable<LayoutsLayout> GetAvailableLayouts(BaseCard baseCard);

		/// <summary>
		/// Same BaseCard argument as GetAvailableLayouts above, with no role filter in the
		/// signature.
		/// </summary>
		IEnumerable<LayoutsLayout> GetAvailableLayoutsForAllRoles(BaseCard baseCard);

		bool CanMoveUp(KindsCardKind cardKind, LayoutsDesignTree designTree, LayoutsLayout layout);

		/// <summary>
		/// The one-argument CanMoveUp and CanMoveDown take the same design tree as the one-argument
		/// RaisePriority and LowerPriority; the three-argument forms add the card kind and layout.
		/// </summary>
		bool CanMoveUp(LayoutsDesignTree designTree);

		bool CanMoveDown(KindsCardKind cardKind, LayoutsDesignTree designTree, LayoutsLayout layout);

		bool CanMoveDown(LayoutsDesignTree designTree);

		LayoutsDesignTree CreateDesignTree();

		LayoutsDesignTree CreateDesignTree(KindsCardKind cardKind);

		LayoutsNodeLayout CreateNodeLayout();

		void AddLayoutToDesignTree(LayoutsDesignTree parentTree, LayoutsLayout layout);

		LayoutsDesignTree AddRoleToDesignTree(LayoutsDesignTree parentTree, RoleModelRole role);

		LayoutsDesignTree AddStateToDesignTree(LayoutsDesignTree parentTree, StatesState state);

		void RemoveLayoutFromDesignTree(LayoutsDesignTree designTree, LayoutsLayout layout);

		void RemoveDesignTree(KindsCardKind cardKind, LayoutsDesignTree designTree);

		void RemoveLayout(KindsCardKind cardKind, LayoutsLayout layout);

		/// <summary>
		/// Returns a bool, unlike the void RemoveLayout and RemoveDesignTree above.
		/// </summary>
		bool RemoveCardKindSettings(KindsCardKind cardKind);

		void RaisePriority(LayoutsDesignTree designTree);

		void LowerPriority(LayoutsDesignTree designTree);

		void RaisePriority(LayoutsDesignTree designTree, LayoutsLayout layout);

		void LowerPriority(LayoutsDesignTree designTree, LayoutsLayout layout);

		StatesOperation CreateOperation(KindsCardKind cardKind, LayoutsProperty property, string name);

		StatesCardKindStateSetting GetCardKindStateSettings(KindsCardKind cardKind);

		/// <summary>
		/// Results come back read-only, so callers cannot add or remove items through the returned
		/// collection.
		/// </summary>
		ReadOnlyCollection<LayoutsProperty> GetLinkedProperties(
			KindsCardKind cardKind, LayoutsProperty property);
	}
}
