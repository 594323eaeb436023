/*
 * Keeps the card-layout configuration for each card kind: the settings objects in the Layouts
 * technical card, their layouts, custom properties, and design trees. A design tree is a kind node
 * with state and role child nodes, and each node holds prioritized layout references. Most lookups
 * first map a kind to its preferred layout kind through IKindService, then match settings by the
 * object-ref Id from Context. Editing methods renumber priorities after each change: node layouts
 * run 0..n-1, and child trees are numbered states first, then roles. Layout selection for a card
 * walks the state nodes, role nodes and kind node of that tree in priority order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Drawing;

using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.CardLib.CardDefs;

// ReSharper disable once CheckNamespace
namespace CalleFen.BackOffice.ObjectModel.Services
{
    /// <summary>
    /// Has no state of its own apart from the event list; every reference to Layouts, Kinds or
    /// States is fetched from Context when it is used.
    /// </summary>
    internal sealed class LayoutService : ContextService, ILayoutService
    {
        #region Fields

        /// <summary>
        /// Default size of a new blank layout, in the units stored in ControlWidth and
        /// ControlHeight.
        /// </summary>
        private const int DefaultCardWidth = 640;
        private const int DefaultCardHeight = 480;

        /// <summary>
        /// Holds the subscribers of this service's events, keyed by the private objects in
        /// ClassEvents.
        /// </summary>
        private EventHandlerList eventList;

        /// <summary>
        /// Sorts custom properties so that linked ones come before unlinked ones and ties are
        /// ordered by name; GetCustomProperties uses it for non-table properties.
        /// </summary>
        private sealed class LayoutsPropertyComparer : IComparer<LayoutsProperty>
        {
            int IComparer<LayoutsProperty>.Compare(LayoutsProperty item, LayoutsProperty other)
            {
                // A property counts as linked only when both LinkField and LinkProperty are set,
                // and as unlinked only when both are empty. A property with just one of the two
                // set takes neither branch and is compared by name.
                if (String.IsNullOrEmpty(item.LinkField) && item.LinkProperty == null && !String.IsNullOrEmpty(other.LinkField) && other.LinkProperty != null)
                    return 1;
                if (!String.IsNullOrEmpty(item.LinkField) && item.LinkProperty != null && String.IsNullOrEmpty(other.LinkField) && other.LinkProperty == null)
                    return -1;
                // A null name on either side makes the pair compare as equal, so such properties
                // keep no fixed place among names.
                if (item.Name == null || other.Name == null)
                    return 0;
                return item.Name.CompareTo(other.Name);
            }

            /// <summary>
            /// A single shared instance is enough because the comparer holds no state.
            /// </summary>
            public static readonly LayoutsPropertyComparer Instance = new LayoutsPropertyComparer();
        }

        #endregion

        /// <summary>
        /// The event list must exist before anyone subscribes, so it is created here.
        /// </summary>
        public LayoutService()
        {
            eventList = new EventHandlerList();
        }

        #region Events

        /// <summary>
        /// Each object here is a unique key for one event in eventList.
        /// </summary>
        private static class ClassEvents
        {
            public static readonly object LayoutSaving = new object();
        }

        /// <summary>
        /// Handlers are stored in eventList under the LayoutSaving key rather than in a
        /// field-backed delegate.
        /// </summary>
        public event EventHandler<EventArgs> LayoutSaving
        {
            add { eventList.AddHandler(ClassEvents.LayoutSaving, value); }
            remove { eventList.RemoveHandler(ClassEvents.LayoutSaving, value); }
        }

        /// <summary>
        /// Calls the combined handler for the key synchronously on the caller's thread. When nobody
        /// has subscribed it does nothing.
        /// </summary>
        private void OnLayoutSaving(EventArgs e)
        {
            var handler = (EventHandler<EventArgs>)eventList[ClassEvents.LayoutSaving];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        // техническая карточка Шаблоны карточек
        public Layouts Layouts 
        {
            // Fetched from Context on each access, so callers that read it repeatedly get whatever
            // Context holds at that moment. It can be null, which several methods check for.
            get { return Context.GetObject<Layouts>(RefLayouts.ID); }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Card kind and card type catalogue; GetKindsCardType searches it.
        /// </summary>
        private Kinds Kinds
        {
            get { return Context.GetObject<Kinds>(RefKinds.ID); }
        }

        /// <summary>
        /// State dictionary that holds the per-kind state settings and operations.
        /// </summary>
        private StatesDictionary States
        {
            get { return Context.GetObject<StatesDictionary>(RefStates.ID); }
        }
        private RoleModel RoleModel
        {
            get { return Context.GetObject<RoleModel>(RefRoleModel.ID); }
        }

        /// <summary>
        /// Resolved on each use; it maps a card kind to the kind whose layouts it actually uses.
        /// </summary>
        private IKindService KindService
        {
            get { return Context.GetService<IKindService>(); }
        }

        private enum CardKindPreference
        {
            Layout,
            StatesAndRoles
        }

        #endregion

        #region ILayoutService Members

        /// <summary>
        /// Создаются дефолтные макеты, при createDefaultLayout == true
        /// </summary>
        public LayoutsCardKindSettings CreateCardKindSettings(KindsCardKind cardKind, bool createDefaultLayout = true)
        {
            // Without the Layouts card there is nowhere to store settings, so the method returns
            // null and does not create a detached object.
            if (Layouts != null)
            {
                var result = new LayoutsCardKindSettings { CardKind = cardKind };

                // The default layout is built before the settings are added to Layouts, and it is
                // also linked into a new kind-level design tree.
                if (createDefaultLayout)
                {
                    CreateLayout(result, createDesignTree: true);
                }

                // The settings become visible to GetCardKindSettings only after this Add.
                Layouts.CardKindSettings.Add(result);
                return result;
            }
            return null;

        }

        /// <summary>
        /// Adds a blank 640×480 layout with the first free default name. It can also append the
        /// layout as the last entry of the kind's design tree, creating that tree if needed.
        /// </summary>
        public LayoutsLayout CreateLayout(LayoutsCardKindSettings settings, bool createDesignTree = true)
        {
            // Layouts can be added only to kinds that use their own layouts or their own settings.
            if (!settings.CardKind.UseOwnLayouts && !settings.CardKind.UseOwnSettings)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }

            // GetDefaultLayoutName must run before the new layout is added, so its name is checked
            // against the existing layouts only.
            var result = new LayoutsLayout
            {
                Name = GetDefaultLayoutName(settings),
                ControlHeight = DefaultCardHeight,
                ControlWidth = DefaultCardWidth
            };
            settings.LayoutItems.Add(result);
            // GetDesignTree looks the tree up through the preferred layout kind of
            // settings.CardKind, so it can find a tree that already exists.
            if (createDesignTree) 
            {
                // создание дерева дизайна
                var node = GetDesignTree(settings.CardKind);
                // When there is no kind-level tree yet, one is created and registered as a
                // top-level tree of these settings.
                if (node == null)
                {
                    node = new LayoutsDesignTree { NodeType = LayoutsDesignTreeType.Kind, NodeKind = settings.CardKind };
                    settings.DesignTrees.Add(node);
                }
                // Priority equals the current count, so the new entry goes last. For example, with
                // entries 0 and 1 already present it gets 2.
                node.NodeLayouts.Add(new LayoutsNodeLayout { Layout = result, Priority = node.NodeLayouts.Count });
            }
            return result;
        }

        /// <summary>
        /// Makes a copy of baseLayout with a fresh default name. The copy gets the base layout's
        /// size, menu and toolbar flags, XML definitions, per-property attributes and
        /// localizations.
        /// </summary>
        public LayoutsLayout CreateLayout(LayoutsCardKindSettings settings, LayoutsLayout baseLayout, bool createDesignTree = true)
        {
            if (!settings.CardKind.UseOwnLayouts && !settings.CardKind.UseOwnSettings)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }

            // The new layout and the base layout are both attached to the current UserSession and
            // Context before any of their properties are read or written.
            var result = new LayoutsLayout();
            result.SetSession(Context.GetService<UserSession>());
            result.SetContext(Context);

            baseLayout.SetSession(Context.GetService<UserSession>());
            baseLayout.SetContext(Context);

            result.Name = GetDefaultLayoutName(settings);
            result.ControlHeight = baseLayout.ControlHeight;
            result.ControlWidth = baseLayout.ControlWidth;
            result.HideMenu = baseLayout.HideMenu;
            result.HideToolbar = baseLayout.HideToolbar;
            result.MinimumHeight = baseLayout.MinimumHeight;
            result.MinimumWidth = baseLayout.MinimumWidth;
            result.UseDefaultTabOrder = baseLayout.UseDefaultTabOrder;
            result.LayoutXml = baseLayout.LayoutXml;
            result.RibbonLayoutXml = baseLayout.RibbonLayoutXml;
            result.ToolbarLayoutXml = baseLayout.ToolbarLayoutXml;

            // For each property, the base layout's attributes are snapshotted with ToList before
            // new ones are added to the same LayoutAttributes collection. Without the snapshot the
            // method would modify a collection it is still enumerating.
            foreach (var property in settings.Properties)
            {
                // Добавление атрибутов для макета

                var sourceAttributes = property.LayoutAttributes.Where(item => item.Layout == baseLayout).ToList();
                var attributes = new List<LayoutsLayoutAttribute>();

                foreach (var attribute in sourceAttributes)
                {
                    var item = new LayoutsLayoutAttribute();
                    item.BackgroundColor = attribute.BackgroundColor;
                    item.TabIndex = attribute.TabIndex;
                    item.TabStop = attribute.TabStop;
                    item.Font = attribute.Font;
                    item.FontColor = attribute.FontColor;
                    item.LabelFont = attribute.LabelFont;
                    item.LabelFontColor = attribute.LabelFontColor;
                    item.Layout = result;
                    item.ReadOnly = attribute.ReadOnly;
                    item.Required = attribute.Required;
                    item.ShowBorder = attribute.ShowBorder;
                    item.ShowBorderInReadOnlyMode = attribute.ShowBorderInReadOnlyMode;
                    item.Visibility = attribute.Visibility;

                    attributes.Add(item);
                }

                // Only properties that had attributes for the base layout get new entries; other
                // properties stay without attributes for the copy.
                if (attributes.Count > 0)
                {
                    property.LayoutAttributes.AddRange(attributes);
                }
            }

            // The copy is registered in the settings before it is placed in the design tree, in
            // the same way as the blank-layout overload.
            settings.LayoutItems.Add(result);

            // Same design-tree step as the other CreateLayout: find or create the kind-level tree,
            // then append the copy with the next priority.
            if (createDesignTree)
            {
                // создание дерева дизайна
                var node = GetDesignTree(settings.CardKind);
                if (node == null)
                {
                    node = new LayoutsDesignTree { NodeType = LayoutsDesignTreeType.Kind, NodeKind = settings.CardKind };
                    settings.DesignTrees.Add(node);
                }
                node.NodeLayouts.Add(new LayoutsNodeLayout { Layout = result, Priority = node.NodeLayouts.Count });
            }

            // Each localization is copied as a new object, so the copy and the base layout do not
            // share LayoutsLocalization instances.
            foreach (var localization in baseLayout.Localizations)
            {
                var item = new LayoutsLocalization();

                item.Default = localization.Default;
                item.LocaleId = localization.LocaleId;
                item.LocalizationXml = localization.LocalizationXml;

                result.Localizations.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Raises LayoutSaving for all current subscribers. It must be called before a save so that
        /// handlers can act first.
        /// </summary>
        public void NotifyBeforeSaveLayout()
        {
            OnLayoutSaving(EventArgs.Empty);
        }
        // создает запись о пользовательских даных карточки
        public LayoutsProperty CreateLayoutsProperty(LayoutsCardKindSettings settings)
        {
            // The new property is added to the settings with all fields at their defaults; the
            // caller fills it in.
            var result = new LayoutsProperty();
            settings.Properties.Add(result);
            return result;
        }

        /// <summary>
        /// Adds an empty column entry to the table property's ColumnAttributes. The settings
        /// argument is not read.
        /// </summary>
        public LayoutsColumnAttribute CreateTableColumn(LayoutsCardKindSettings settings, LayoutsProperty tableProperty)
        {
            var result = new LayoutsColumnAttribute();
            tableProperty.ColumnAttributes.Add(result);
            return result;
        }

        /// <summary>
        /// Settings are matched by the object-ref Id of the kind, not by reference, so a different
        /// instance that stands for the same kind still matches. A null kind or a missing Layouts
        /// card returns null.
        /// </summary>
        public LayoutsCardKindSettings GetCardKindSettings(KindsCardKind cardKind)
        {
            LayoutsCardKindSettings result = null;

            if (cardKind != null)
            {
                Guid cardKindId = Context.GetObjectRef(cardKind).Id;
                result = Layouts != null ? Layouts.CardKindSettings.FirstOrDefault(item => item.CardKind != null && Context.GetObjectRef(item.CardKind).Id == cardKindId) : null;
            }

            return result;
        }

        // ищет шаблоны карточек
        public IList<LayoutsLayout> GetLayouts(KindsCardKind cardKind)
        {
            // Layouts come from the preferred layout kind, so a kind that borrows another kind's
            // layouts gets that kind's list.
            var preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
            var settings = GetCardKindSettings(preferredCardKind);

            if (settings != null)
            {
                var session = Context.GetService<UserSession>();

                // Each layout is attached to the current session and context before it is handed
                // out.
                foreach (var layoutItem in settings.LayoutItems)
                {
                    layoutItem.SetSession(session);
                    layoutItem.SetContext(Context);
                }

                // Returns the settings' own LayoutItems collection rather than a copy. When no
                // settings exist, a new empty list is returned.
                return settings.LayoutItems;
            }
            return new List<LayoutsLayout>();
        }

        /// <summary>
        /// Returns the card type whose root kind is the given kind, or whose kind hierarchy
        /// contains it at any depth. The card types are scanned in order. It returns null when
        /// nothing matches or Kinds is missing.
        /// </summary>
        public KindsCardType GetKindsCardType(Guid cardKindId)
        {
            var result = new List<KindsCardKind>();

            if (Kinds != null)
                foreach (var item in Kinds.CardTypes)
                {
                    // Root kinds are compared by reference with the instance that Context returns
                    // for the Id.
                    if (item.RootKind == Context.GetObject<KindsCardKind>(cardKindId))
                        return item;

                    // The result list is used only as a flag: after the recursive search, any
                    // entry means this card type contains the kind.
                    FindCardKind(item.Kinds, cardKindId, result);

                    if (result.Count > 0)
                        return item;
                }
            return null;
        }

        public KindsCardType GetKindsCardType(KindsCardKind cardKind)
        {
            return GetKindsCardType(Context.GetObjectRef(cardKind).Id);
        }

        /// <summary>
        /// Returns the first name that is neither taken by a property of the kind's settings nor in
        /// reservedNames.
        /// </summary>
        public string GetFreePropertyName(KindsCardKind cardKind, LayoutsPropertyItem itemType, string defaultName, List<string> reservedNames)
        {
            // The starting candidate is defaultName. When defaultName is empty, the resource
            // pattern for the item type formatted with 1 is used instead.
            string result = String.IsNullOrEmpty(defaultName)? string.Format(GetItemDefaultName(itemType), 1) : defaultName;
            LayoutsCardKindSettings cardKindSettings = GetCardKindSettings(cardKind);

            var nameSuffix = 1;
            // There is no upper bound; the loop ends only when a free name is found.
            while (true)
            {
                if (CheckFreeName(cardKindSettings, result, reservedNames))
                    return result;

                // Candidates continue from suffix 1 upward. With defaultName "Field" taken,
                // "Field" is tried first, then the pattern with 1, then with 2, and so on.
                result = string.Format(GetItemDefaultName(itemType), nameSuffix);
                nameSuffix++;
            }
        }

        /// <summary>
        /// Returns the properties of the preferred layout kind whose Item is Layout. It returns
        /// either the table properties or all the other properties, never both.
        /// </summary>
        public ReadOnlyCollection<LayoutsProperty> GetCustomProperties(KindsCardKind cardKind, bool getTables)
        {
            var result = new List<LayoutsProperty>();

            // A null kind gives an empty collection before IKindService is called.
            if (cardKind == null)
                return result.AsReadOnly();
            
            KindsCardKind preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
            var settings = GetCardKindSettings(preferredCardKind);

            if (settings != null)
            {
                // The filter is copied into a new list, so sorting it does not reorder
                // settings.Properties.
                result = getTables ? new List<LayoutsProperty>(settings.Properties.Where(item => item.PropertyType == LayoutsPropertyType.Table && item.Item == LayoutsPropertyItem.Layout)) : new List<LayoutsProperty>(settings.Properties.Where(item => item.PropertyType != LayoutsPropertyType.Table && item.Item == LayoutsPropertyItem.Layout));
                if (!getTables)
                {
                    // Only non-table properties are sorted: linked first, then by name. Tables
                    // keep the order they have in the settings.
                    result.Sort(LayoutsPropertyComparer.Instance);
                }
            }
            return result.AsReadOnly();
        }

        public LayoutsLayoutAttribute GetLayoutAttribute(LayoutsProperty property, LayoutsLayout layout)
        {
            var result = property.LayoutAttributes.FirstOrDefault(item => item.Layout == layout);
            if (result == null)
            {
                result = new LayoutsLayoutAttribute { Layout = layout };
                property.LayoutAttributes.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Finds one property by name, case-insensitively, among the table properties or among the
        /// non-table ones. Spaces and underscores are treated as the same character.
        /// </summary>
        public LayoutsProperty GetCustomProperty(KindsCardKind cardKind, string propertyName, bool includeTables)
        {
            var result = new List<LayoutsProperty>();
            var preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
            LayoutsCardKindSettings settings = GetCardKindSettings(preferredCardKind);
            
            if (settings != null)
            {
                result = includeTables ? new List<LayoutsProperty>(settings.Properties.Where(item => item.PropertyType == LayoutsPropertyType.Table && item.Item == LayoutsPropertyItem.Layout)) : new List<LayoutsProperty>(settings.Properties.Where(item => item.PropertyType != LayoutsPropertyType.Table && item.Item == LayoutsPropertyItem.Layout));
                // While several names match exactly (ignoring case), the earliest one is removed.
                // Only the last of them stays in the working list; the settings themselves are not
                // changed.
                while (result.Count(item => string.Compare(item.Name, propertyName, StringComparison.OrdinalIgnoreCase) == 0) > 1)
                {
                    result.Remove(result.First(item => string.Compare(item.Name, propertyName, StringComparison.OrdinalIgnoreCase) == 0));
                }
                // SingleOrDefault throws when more than one property still matches after spaces
                // are mapped to underscores, for example "a b" and "a_b".
                return result.SingleOrDefault(item => item.Name != null && string.Compare(item.Name.Replace(' ', '_'), propertyName.Replace(' ', '_'), StringComparison.OrdinalIgnoreCase) == 0);
            }
            return null;
        }

        /// <summary>
        /// Returns the kind-level design tree of the preferred layout kind, or null when there are
        /// no Layouts, no kind, no preferred kind or no settings.
        /// </summary>
        public LayoutsDesignTree GetDesignTree(KindsCardKind cardKind)
        {
            if (Layouts != null && cardKind != null)
            {
                var preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
                if (preferredCardKind != null)
                {
                    // The kind's object-ref Id is used twice: first to find the settings, then to
                    // pick the top-level tree whose NodeKind has the same Id.
                    Guid kindId = Context.GetObjectRef(preferredCardKind).Id;
                    LayoutsCardKindSettings settings = Layouts.CardKindSettings.Where(s => s.CardKind != null).FirstOrDefault(item => item.CardKind != null && Context.GetObjectRef(item.CardKind).Id == kindId);
                    if (settings == null)
                        return null;
                    return settings.DesignTrees.Where(s => s.NodeKind != null).FirstOrDefault(item => item.NodeKind != null && Context.GetObjectRef(item.NodeKind).Id == kindId);
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first tree in the kind's settings that holds the given layout. The search runs
        /// depth-first, with each tree checked before its children.
        /// </summary>
        public LayoutsDesignTree GetAnyDesignTree(KindsCardKind cardKind, LayoutsLayout layout)
        {
            if (Layouts != null)
            {
                // Unlike GetCardKindSettings, this matches CardKind by reference and does not map
                // to the preferred layout kind.
                LayoutsCardKindSettings settings = Layouts.CardKindSettings.FirstOrDefault(item => item.CardKind == cardKind);
                if (settings != null)
                {
                    var result = new List<LayoutsDesignTree>();
                    // The search can collect several trees; only the first one in visiting order
                    // is returned.
                    FindDesignTree(result, settings.DesignTrees, layout);
                    return result.Count > 0 ? result[0] : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the ordered, duplicate-free list of layouts for a card in the given state with
        /// the given roles. The state's matching role nodes come first, then the state node, then
        /// the first matching kind-level role node. The kind node's own layouts are used only when
        /// nothing else was found.
        /// </summary>
        public IEnumerable<LayoutsLayout> GetAvailableLayouts(KindsCardKind cardKind, StatesState state, IEnumerable<RoleModelRole> roles)
        {
            if (cardKind == null)
                throw Error.ArgumentNull("cardKind");

            var preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
            // Roles are copied into a list so they can be counted and searched more than once;
            // null is treated as no roles.
            var rolesList = roles != null ? new List<RoleModelRole>(roles) : new List<RoleModelRole>();
            var result = new List<LayoutsLayout>();
            var node = GetDesignTree(preferredCardKind);

            if (node != null)
            {
                if (state != null)
                {
                    // Child nodes are matched to the state by reference; only the first matching
                    // state node is used.
                    var stateNode = node.ChildDesignTrees.Where(item => item.NodeState == state).FirstOrDefault();
                    if (stateNode != null)
                    {
                        // At state level, every role node whose role the user holds contributes,
                        // in node priority order, and each node's layouts are taken in their own
                        // priority order.
                        if (rolesList.Count > 0)
                        {
                            var rolesNodes = new List<LayoutsDesignTree>();
                            foreach (var researchNode in stateNode.ChildDesignTrees.Where(item => item.NodeRole != null))
                            {
                                if (rolesList.Contains(researchNode.NodeRole))
                                    rolesNodes.Add(researchNode);
                            }
                            // Role nodes without layouts are skipped, so they do not affect the
                            // order.
                            foreach (var operableRoleNode in rolesNodes.OrderBy(item => item.Priority).Where(item => item.NodeLayouts.Count > 0))
                            {
                                foreach (var layout in operableRoleNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(item => item.Layout))
                                {
                                    if (!result.Contains(layout))
                                        result.Add(layout);
                                }
                            }
                        }
                        // The state node's own layouts come after its role-specific ones.
                        foreach (var layout in stateNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(query => query.Layout))
                        {
                            if (!result.Contains(layout))
                                result.Add(layout);
                        }
                    }
                }

                // At kind level only the single highest-priority matching role node that has
                // layouts contributes, unlike the state level, where all of them do.
                if (rolesList.Count > 0)
                {
                    var childNodes = new List<LayoutsDesignTree>();
                    foreach (var childNode in node.ChildDesignTrees.Where(item => item.NodeRole != null))
                    {
                        if (rolesList.Contains(childNode.NodeRole))
                            childNodes.Add(childNode);
                    }
                    var operableNode = childNodes.OrderBy(item => item.Priority).Where(item => item.NodeLayouts.Count > 0).FirstOrDefault();
                    if (operableNode != null)
                    {
                        foreach (var layout in operableNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(item => item.Layout))
                        {
                            if (!result.Contains(layout))
                                result.Add(layout);
                        }
                    }
                }
                // The fallback to the kind node's layouts applies only when no state or role node
                // gave any layout.
                if (result.Count == 0 && node != null && node.NodeLayouts.Count > 0)
                    result.AddRange(node.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(query => query.Layout));
            }
            
            return result;
        }

        /// <summary>
        /// Selects layouts for a card. When at most one layout exists across all roles, that list
        /// is returned without looking up the user's roles. Otherwise the selection is narrowed to
        /// the roles that IAccessCheckingService reports for this card.
        /// </summary>
        public IEnumerable<LayoutsLayout> GetAvailableLayouts(BaseCard baseCard)
        {
            if (baseCard == null)
                throw new ArgumentNullException("baseCard");

            if (baseCard.SystemInfo != null && baseCard.SystemInfo.CardKind != null)
            {
                // The all-roles list is obtained through the ILayoutService registered in Context,
                // not by a direct call on this instance.
                var commonLayouts = new List<LayoutsLayout>(Context.GetService<ILayoutService>().GetAvailableLayoutsForAllRoles(baseCard));
                
                // With zero or one candidate, the user's roles cannot change the outcome, so that
                // lookup is skipped.
                if (commonLayouts.Count <= 1)
                {
                    return commonLayouts;
                }
                var layoutService = Context.GetService<ILayoutService>();
                var userRoles = new List<RoleModelRole>(Context.GetService<IAccessCheckingService>().GetUserRoles(baseCard));
                return new List<LayoutsLayout>(layoutService.GetAvailableLayouts(baseCard.SystemInfo.CardKind, baseCard.SystemInfo.State, userRoles));
            }
            return new List<LayoutsLayout>();
        }

        /// <summary>
        /// Collects every layout reachable for the card's kind and state, whatever the roles. It is
        /// used to decide whether a role-specific selection is needed at all.
        /// </summary>
        public IEnumerable<LayoutsLayout> GetAvailableLayoutsForAllRoles(BaseCard baseCard)
        {
            var preferredCardKind = KindService.GetPreferredCardKindByLayout(baseCard.SystemInfo.CardKind);
            var state = baseCard.SystemInfo.State;
            var node = GetDesignTree(preferredCardKind);
            var result = new List<LayoutsLayout>();

            if (node != null)
            {
                if (state != null)
                {
                    // Same state-level pass as the role-filtered overload, except that every role
                    // node counts, not only those of the user.
                    var stateNode = node.ChildDesignTrees.Where(item => item.NodeState == state).FirstOrDefault();
                    if (stateNode != null)
                    {
                        var childNodes = new List<LayoutsDesignTree>();
                        foreach (var researchNode in stateNode.ChildDesignTrees.Where(item => item.NodeRole != null))
                        {
                            childNodes.Add(researchNode);
                        }
                        foreach (var operableRoleNode in childNodes.OrderBy(item => item.Priority).Where(item => item.NodeLayouts.Count > 0))
                        {
                            foreach (var layout in operableRoleNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(item => item.Layout))
                            {
                                if (!result.Contains(layout))
                                    result.Add(layout);
                            }
                        }
                        foreach (var layout in stateNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(query => query.Layout))
                        {
                            if (!result.Contains(layout))
                                result.Add(layout);
                        }
                    }
                }
                var stateNeutralNodes = new List<LayoutsDesignTree>();
                foreach (var childNode in node.ChildDesignTrees.Where(item => item.NodeRole != null))
                {
                    stateNeutralNodes.Add(childNode);
                }
                // At kind level, only the highest-priority role node that has layouts contributes.
                var operableNode = stateNeutralNodes.OrderBy(item => item.Priority).Where(item => item.NodeLayouts.Count > 0).FirstOrDefault();
                if (operableNode != null)
                {
                    foreach (var layout in operableNode.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(item => item.Layout))
                    {
                        if (!result.Contains(layout))
                            result.Add(layout);
                    }
                }

                // The kind node's layouts are always appended here with AddRange, after the
                // Contains-checked entries collected above, and not only as a fallback.
                if (node != null && node.NodeLayouts.Count > 0)
                    result.AddRange(node.NodeLayouts.OrderBy(item => item.Priority).Where(item => item.Layout != null).Select(query => query.Layout));
            }

            return result;
        }

        /// <summary>
        /// Tells whether the layout has a neighbour one priority step lower in the tree. It throws
        /// for kinds that don't use their own layouts.
        /// </summary>
        public bool CanMoveUp(KindsCardKind cardKind, LayoutsDesignTree designTree, LayoutsLayout layout)
        {
            if (!cardKind.UseOwnLayouts)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }

            GetCardKindSettings(cardKind);

            // First throws when the layout is not in this tree, so callers must pass a layout the
            // tree holds.
            var nodeLayout = designTree.NodeLayouts.First(item => item.Layout == layout);

            // Relies on priorities being contiguous. With entries 0,1,2, the layout at 0 cannot
            // move up, while the one at 1 can.
            return designTree.NodeLayouts.FirstOrDefault(item => item.Priority == nodeLayout.Priority - 1) != null;
        }

        /// <summary>
        /// A node can move up only if a sibling of the same sort (role or state) has priority one
        /// lower. Top-level trees and nodes with neither a role nor a state always return false.
        /// </summary>
        public bool CanMoveUp(LayoutsDesignTree designTree)
        {
            if (designTree.ParentDesignTree != null)
            {
                // Only the priority is compared here; the role or state filter below makes sure
                // the neighbour is of the same sort.
                var sameLevelNodes = designTree.ParentDesignTree.ChildDesignTrees.Where(item => item.Priority == designTree.Priority - 1);
                if (designTree.NodeRole != null)
                {
                    return sameLevelNodes.FirstOrDefault(item => item.NodeRole != null) != null;
                }
                if (designTree.NodeState != null)
                {
                    return sameLevelNodes.FirstOrDefault(item => item.NodeState != null) != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of the layout CanMoveUp: true when an entry with priority one higher exists, with
        /// the same throw on an unknown layout.
        /// </summary>
        public bool CanMoveDown(KindsCardKind cardKind, LayoutsDesignTree designTree, LayoutsLayout layout)
        {
            if (!cardKind.UseOwnLayouts)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }

            GetCardKindSettings(cardKind);
            var nodeLayout = designTree.NodeLayouts.First(item => item.Layout == layout);
            return designTree.NodeLayouts.FirstOrDefault(item => item.Priority == nodeLayout.Priority + 1) != null;
        }
        
        /// <summary>
        /// Mirror of the tree CanMoveUp, looking for a same-sort sibling at priority + 1.
        /// </summary>
        public bool CanMoveDown(LayoutsDesignTree designTree)
        {
            if (designTree.ParentDesignTree != null)
            {
                var sameLevelNodes = designTree.ParentDesignTree.ChildDesignTrees.Where(item => item.Priority == designTree.Priority + 1);
                if (designTree.NodeRole != null)
                {
                    return sameLevelNodes.FirstOrDefault(item => item.NodeRole != null) != null;
                }
                if (designTree.NodeState != null)
                {
                    return sameLevelNodes.FirstOrDefault(item => item.NodeState != null) != null;
                }
            }
            return false;
        }

        public LayoutsDesignTree CreateDesignTree()
        {
            return new LayoutsDesignTree();
        }

        /// <summary>
        /// Creates a detached kind-level tree for the kind. The caller must add it to the settings'
        /// DesignTrees.
        /// </summary>
        public LayoutsDesignTree CreateDesignTree(KindsCardKind cardKind)
        {
            if (!cardKind.UseOwnLayouts && !cardKind.UseOwnSettings)
                throw new NotSupportedException("The specified card kind doesn't use own layouts or settings, so we can't create design tree");

            var result = CreateDesignTree();
            result.NodeType = LayoutsDesignTreeType.Kind;
            result.NodeKind = cardKind;
            return result;
        }

        public LayoutsNodeLayout CreateNodeLayout()
        {
            return new LayoutsNodeLayout();
        }
        
        /// <summary>
        /// Appends the layout and then renumbers every entry 0..n-1 in priority order. Because
        /// priorities may have gaps, the new entry does not always end last. With 0,2,5 it gets 3
        /// and ends third: the result is 0,1,2(new),3.
        /// </summary>
        public void AddLayoutToDesignTree(LayoutsDesignTree parentTree, LayoutsLayout layout)
        {
            // The starting priority is the count before the Add.
            parentTree.NodeLayouts.Add(new LayoutsNodeLayout { Layout = layout, Priority = parentTree.NodeLayouts.Count });
            // OrderBy is a stable sort, so entries with equal priorities keep their insertion
            // order when renumbered.
            List<LayoutsNodeLayout> allNodes = parentTree.NodeLayouts.OrderBy(item => item.Priority).ToList();
            for (int i = 0; i < allNodes.OrderBy(item => item.Priority).Count(); i++)
            {
                allNodes[i].Priority = i;
            }
        }

        /// <summary>
        /// Adds a role child under the tree and returns it. Its final priority comes from the
        /// renumbering, which puts all state children before all role children.
        /// </summary>
        public LayoutsDesignTree AddRoleToDesignTree(LayoutsDesignTree parentTree, RoleModelRole role)
        {
            // The starting priority is the index after the last role child, or after the last
            // state child when there are no roles. With states at indexes 0 and 1 and a role at
            // index 2, a new role starts at 3.
            var node = new LayoutsDesignTree
            {
                NodeRole = role,
                NodeType = LayoutsDesignTreeType.Role,
                Priority = GetAvailablePriority(parentTree, LayoutsDesignTreeType.Role)
            };
            parentTree.ChildDesignTrees.Add(node);
            // Renumbering fixes the sequence: states 0,1, then roles 2,3 in that example.
            SetPriorityOfDesignTrees(parentTree);

            return node;
        }

        /// <summary>
        /// Same as AddRoleToDesignTree, but for a state child. GetAvailablePriority still prefers
        /// the last role index, and the renumbering then moves states ahead of roles.
        /// </summary>
        public LayoutsDesignTree AddStateToDesignTree(LayoutsDesignTree parentTree, StatesState state)
        {
            var node = new LayoutsDesignTree
            {
                NodeState = state,
                NodeType = LayoutsDesignTreeType.State,
                Priority = GetAvailablePriority(parentTree, LayoutsDesignTreeType.State)
            };
            parentTree.ChildDesignTrees.Add(node);
            SetPriorityOfDesignTrees(parentTree);
            return node;
        }

        /// <summary>
        /// Removes the tree's entry for the layout and closes the gap. With 0,1,2, removing 1
        /// leaves 0,1. An unknown layout is ignored.
        /// </summary>
        public void RemoveLayoutFromDesignTree(LayoutsDesignTree designTree, LayoutsLayout layout)
        {
            var nodeLayout = designTree.NodeLayouts.FirstOrDefault(item => item.Layout == layout);
            if (nodeLayout != null)
            {
                designTree.NodeLayouts.Remove(nodeLayout);

                List<LayoutsNodeLayout> allNodes = designTree.NodeLayouts.OrderBy(item => item.Priority).ToList();
                for (int i = 0; i < allNodes.OrderBy(item => item.Priority).Count(); i++)
                {
                    allNodes[i].Priority = i;
                }
            }
        }

        /// <summary>
        /// A top-level tree is removed from the settings. A child tree is removed from its parent,
        /// and the siblings are renumbered. Neither case matching leaves everything unchanged.
        /// </summary>
        public void RemoveDesignTree(KindsCardKind cardKind, LayoutsDesignTree designTree)
        {
            if (!cardKind.UseOwnLayouts)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }
            var cardKindSetting = GetCardKindSettings(cardKind);
            // Top-level trees live in the settings' DesignTrees, not under a parent, so they are
            // checked first.
            if (cardKindSetting.DesignTrees.Contains(designTree))
            {
                cardKindSetting.DesignTrees.Remove(designTree);
                return;
            }
            if (designTree.ParentDesignTree != null)
            {
                designTree.ParentDesignTree.ChildDesignTrees.Remove(designTree);
                SetPriorityOfDesignTrees(designTree.ParentDesignTree);
            }
        }

        /// <summary>
        /// Removes the layout only from the kind's LayoutItems. Design-tree entries that refer to
        /// it are left as they are.
        /// </summary>
        public void RemoveLayout(KindsCardKind cardKind, LayoutsLayout layout)
        {
            if (!cardKind.UseOwnLayouts)
            {
                throw Error.NotSupported("The specified card kind doesn't use own layouts, so you can not add layout");
            }

            GetCardKindSettings(cardKind).LayoutItems.Remove(layout);
        }
        
        /// <summary>
        /// Returns false when the kind has no settings; otherwise returns the result of removing
        /// them from Layouts.
        /// </summary>
        public bool RemoveCardKindSettings(KindsCardKind cardKind)
        {
            var settings = GetCardKindSettings(cardKind);
            if (settings == null)
                return false;
            
            return Layouts.CardKindSettings.Remove(settings);
        }

        /// <summary>
        /// Swaps priorities with the same-sort sibling one step higher. With this node at 2 and the
        /// sibling at 3, the sibling moves to 2 and this node to 3.
        /// </summary>
        public void RaisePriority(LayoutsDesignTree designTree)
        {
            if (designTree.ParentDesignTree != null)
            {
                var sameLevelNodes = designTree.ParentDesignTree.ChildDesignTrees.Where(item => item.Priority == designTree.Priority + 1);
                var nodeWithPrevPriority = (designTree.NodeRole != null ? sameLevelNodes.FirstOrDefault(item => item.NodeRole != null) : sameLevelNodes.FirstOrDefault(item => item.NodeState != null));
                if (nodeWithPrevPriority != null)
                {
                    // The postfix decrement passes the sibling's old priority to this node and
                    // lowers the sibling by one, all in one statement.
                    designTree.Priority = nodeWithPrevPriority.Priority--;
                }
            }
        }

        /// <summary>
        /// Swaps with the same-sort sibling one step lower. With this node at 2 and the sibling at
        /// 1, the sibling becomes 2 and this node 1.
        /// </summary>
        public void LowerPriority(LayoutsDesignTree designTree)
        {
            if (designTree.ParentDesignTree != null)
            {
                var sameLevelNodes = designTree.ParentDesignTree.ChildDesignTrees.Where(item => item.Priority == designTree.Priority - 1);
                var nodeWithPrevPriority = (designTree.NodeRole != null ? sameLevelNodes.FirstOrDefault(item => item.NodeRole != null) : sameLevelNodes.FirstOrDefault(item => item.NodeState != null));
                if (nodeWithPrevPriority != null)
                {
                    // The postfix decrement gives the sibling this node's old value, then lowers
                    // this node by one.
                    nodeWithPrevPriority.Priority = designTree.Priority--;
                }
            }
        }

        /// <summary>
        /// Swaps the layout's entry with the entry one priority higher. With the entry at 0 and its
        /// neighbour at 1, they become 1 and 0. First throws if either entry is missing.
        /// </summary>
        public void RaisePriority(LayoutsDesignTree designTree, LayoutsLayout layout)
        {
            var currentLayout = designTree.NodeLayouts.First(item => item.Layout == layout);
            var nodeWithPrevPriority = designTree.NodeLayouts.First(item => item.Priority == currentLayout.Priority + 1);
            currentLayout.Priority = nodeWithPrevPriority.Priority--;
        }

        /// <summary>
        /// Swaps with the entry one priority lower; First throws when the layout is already at the
        /// lowest value.
        /// </summary>
        public void LowerPriority(LayoutsDesignTree designTree, LayoutsLayout layout)
        {
            var currentLayout = designTree.NodeLayouts.First(item => item.Layout == layout);
            var nodeWithPrevPriority = designTree.NodeLayouts.First(item => item.Priority == currentLayout.Priority - 1);
            nodeWithPrevPriority.Priority = currentLayout.Priority--;
        }

        /// <summary>
        /// Adds an edit-mode-only operation to the kind's state settings, creating those settings
        /// if needed. It returns null only when the States dictionary is missing.
        /// </summary>
        public StatesOperation CreateOperation(KindsCardKind cardKind, LayoutsProperty property, string name)
        {
            var settings = GetCardKindStateSettings(cardKind);
            if (settings != null)
            {
                // An empty or null name falls back to a unique name built from the property name.
                var result = new StatesOperation { DefaultName = !string.IsNullOrEmpty(name) ? name : GetDefaultOperationName(settings, cardKind, property), EditModeOnly = true };
                settings.Operations.Add(result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Get-or-create: a missing settings entry for the kind is created and stored in States.
        /// </summary>
        public StatesCardKindStateSetting GetCardKindStateSettings(KindsCardKind cardKind)
        {
            if (States != null)
            {
                // Kinds are matched by reference. SingleOrDefault throws if two settings entries
                // point to the same kind.
                var settings = States.CardKindStateSettings.SingleOrDefault(item => item.Kind == cardKind);
                if (settings == null)
                {
                    settings = new StatesCardKindStateSetting { Kind = cardKind };
                    States.CardKindStateSettings.Add(settings);
                }
                return settings;
            }
            return null;
        }

        /// <summary>
        /// Lists the properties of the preferred layout kind that link to the given property,
        /// compared by reference.
        /// </summary>
        public ReadOnlyCollection<LayoutsProperty> GetLinkedProperties(KindsCardKind cardKind, LayoutsProperty property)
        {
            KindsCardKind preferredCardKind = KindService.GetPreferredCardKindByLayout(cardKind);
            var settings = GetCardKindSettings(preferredCardKind);
            
            if (settings == null)
            {
                return new List<LayoutsProperty>().AsReadOnly();
            }
            // A new list is built, so the read-only result does not change when the settings
            // change later.
            return new List<LayoutsProperty>(settings.Properties.Where(item => item.LinkProperty == property)).AsReadOnly();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Finds a starting priority for a new role or state child from the positions of the
        /// existing children, not from their stored Priority values.
        /// </summary>
        private static int GetAvailablePriority(LayoutsDesignTree parentTree, LayoutsDesignTreeType treeType)
        {
            var roleItem = -1;
            var stateItem = -1;

            // Only role and state nodes get a computed value; any other type gets 0.
            if (treeType != LayoutsDesignTreeType.Role && treeType != LayoutsDesignTreeType.State)
            {
                return 0;
            }
            
            // The loop records the last index of each sort; a later child overwrites the value
            // from an earlier one.
            for (int i = 0; i < parentTree.ChildDesignTrees.Count; i++)
            {
                var child = parentTree.ChildDesignTrees[i];
                if (child.NodeType == LayoutsDesignTreeType.Role)
                {
                    roleItem = i;
                }
                if (child.NodeType == LayoutsDesignTreeType.State)
                {
                    stateItem = i;
                }
            }

            // The last role wins over the last state whatever is being added. Children typed
            // [State, Role, State] give 2 for either new sort.
            if (roleItem >= 0)
            {
                return roleItem + 1;
            }
            if (stateItem >= 0)
            {
                return stateItem + 1;
            }

            return 0;
        }

        /// <summary>
        /// A name is free when no property has exactly that name (ordinal, case-sensitive
        /// comparison) and it is not in reservedNames; a null list counts as empty.
        /// </summary>
        private static bool CheckFreeName(LayoutsCardKindSettings settings, string name, List<string> reservedNames)
        {
            return settings.Properties.FirstOrDefault(item => string.CompareOrdinal(item.Name, name) == 0) == null && (reservedNames == null || !reservedNames.Contains(name));
        }

        /// <summary>
        /// Returns the name pattern for the item type; GetFreePropertyName fills its numeric
        /// placeholder.
        /// </summary>
        private static string GetItemDefaultName(LayoutsPropertyItem itemType)
        {
            switch (itemType)
            {
                case LayoutsPropertyItem.Layout:
                    return Resources.LayoutsPropertyItem_DefaultPropertyName;

                case LayoutsPropertyItem.Toolbar:
                    return Resources.LayoutsPropertyItem_DefaultToolbarItemName;

                // Any other item type gives an empty pattern, so every formatted candidate is
                // empty too.
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Builds an operation name from the property name. On a clash it appends 2, 3 and so on:
        /// if "X" and "X2" are both taken, the result is "X3".
        /// </summary>
        private static string GetDefaultOperationName(StatesCardKindStateSetting settings, KindsCardKind cardKind, LayoutsProperty property)
        {
            var i = 1;
            var result = string.Format(Resources.StateOperationName_OperationDefaultName, property.Name);

            // ElementAt keeps the check working on any enumerable operations collection.
            for (int j = 0; j < settings.Operations.Count(); j++)
            {
                if (string.Compare(settings.Operations.ElementAt(j).LocalizedName, result) == 0)
                {
                    result = string.Format(Resources.StateOperationName_OperationDefaultName, property.Name) + ++i;
                    // Setting j to -1 restarts the scan after each clash, so every new candidate
                    // is checked against all operations, not just the later ones.
                    j = -1;
                }
            }
            return result;
        }

        private static LayoutsPropertyType GetPropertyType(Type systemType)
        {
            if (systemType.Equals(typeof(string)))
                return LayoutsPropertyType.String;
            if (systemType.Equals(typeof(bool)))
                return LayoutsPropertyType.Boolean;
            if (systemType.Equals(typeof(float)))
                return LayoutsPropertyType.Float;
            if (systemType.Equals(typeof(int)))
                return LayoutsPropertyType.Integer;
            if (systemType.Equals(typeof(DateTime)))
                return LayoutsPropertyType.DateTime;

            return LayoutsPropertyType.String;
        }

        /// <summary>
        /// Depth-first search for the kind with the Id, adding it to result. The caller only tests
        /// whether result is non-empty.
        /// </summary>
        private void FindCardKind(IEnumerable<KindsCardKind> kinds, Guid cardKindId, List<KindsCardKind> result)
        {
            foreach (var kind in kinds)
            {
                if (cardKindId == Context.GetObjectRef(kind).Id)
                {
                    result.Add(kind);
                    // Once the kind is found at one level, the remaining siblings there are
                    // skipped.
                    break;
                }
                FindCardKind(kind.Kinds, cardKindId, result);
            }
        }

        /// <summary>
        /// Returns the smallest number from 1 up whose formatted default name no layout in the
        /// settings uses. With names 1 and 2 taken it returns 3.
        /// </summary>
        private static string GetDefaultLayoutName(LayoutsCardKindSettings settings)
        {
            var i = 1;
            while (true)
            {
                var result = string.Format(Resources.Layout_DefaultLayoutName, i);
                // Layouts without a name are ignored, and the comparison is ordinal and
                // case-sensitive.
                if (settings.LayoutItems.FirstOrDefault(item => !String.IsNullOrEmpty(item.Name) && string.CompareOrdinal(item.Name, result) == 0) == null)
                {
                    return result;
                }
                i++;
            }
        }

        // ищет дизайн шаблоны
        private static void FindDesignTree(List<LayoutsDesignTree> result, IEnumerable<LayoutsDesignTree> trees, LayoutsLayout layout)
        {
            // Pre-order search: each tree is checked before its children are searched.
            foreach (var tree in trees)
            {
                if (tree.NodeLayouts.FirstOrDefault(item => item.Layout == layout) != null)
                {
                    // A holding tree counts only if it is a kind node, or a role or state node
                    // that actually has its role or state set.
                    if (tree.NodeType == LayoutsDesignTreeType.Kind ||
                        (tree.NodeType == LayoutsDesignTreeType.Role && tree.NodeRole != null) ||
                        (tree.NodeType == LayoutsDesignTreeType.State && tree.NodeState != null))
                    {
                        result.Add(tree);
                        break;
                    }
                }
                // The children are searched whether or not this tree matched, so several trees can
                // end up in the result.
                FindDesignTree(result, tree.ChildDesignTrees, layout);
            }
        }

        private static void FindDesignTree(List<LayoutsDesignTree> result, IEnumerable<LayoutsDesignTree> trees, StatesState state)
        {
            foreach (var tree in trees)
            {
                if (tree.NodeState == state)
                {
                    result.Add(tree);
                    break;
                }
                FindDesignTree(result, tree.ChildDesignTrees, state);
            }
        }

        /// <summary>
        /// Renumbers all children from 0: state nodes first, in their current priority order, then
        /// role nodes after them. Two states and one role become 0,1 and 2.
        /// </summary>
        private static void SetPriorityOfDesignTrees(LayoutsDesignTree parentTree)
        {
            var priority = 0;
            // OrderBy is stable, so children that share a priority keep their list order.
            foreach (var stateTree in parentTree.ChildDesignTrees.Where(item => item.NodeState != null).OrderBy(item => item.Priority))
            {
                parentTree.ChildDesignTrees.Single(item => item == stateTree).Priority = priority++;
            }
            // Role numbering continues from where the states stopped. Children with neither a role
            // nor a state keep their old priority.
            foreach (var roleTree in parentTree.ChildDesignTrees.Where(item => item.NodeRole != null).OrderBy(item => item.Priority))
            {
                parentTree.ChildDesignTrees.Single(item => item == roleTree).Priority = priority++;
            }
        }

        #endregion

    }
}
