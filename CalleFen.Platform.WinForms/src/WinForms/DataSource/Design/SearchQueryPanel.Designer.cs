using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

using Resources = CalleFen.Platform.Resources;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    /// <summary>
    /// Панель, используемая для задания запроса к системной ИК SQLSearch.
    /// </summary>
    /// <remarks>Необходимо перед использованием вызвать метод Initialize.</remarks>
    internal class SearchQueryPanel : UserControl
    {
        #region Константы
        private static readonly Guid SavedSearchesCardTypeId = new Guid("05E4BE46-6304-42A7-A780-FD07F7541AF0");
        private static readonly Guid SavedViewsCardTypeId = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");
        #endregion

        #region Переменные
        private UserSession session;
        #endregion

        #region Свойства

        #region Query
        /// <summary>
        /// Получает текст запроса.
        /// </summary>
        [Browsable(false)]
        public string Query
        {
            get
            {
                return this.rtxtQuery.Text;
            }
        }
        #endregion

        #region Id
        /// <summary>
        /// Получает идентификатор запроса.
        /// </summary>
        [Browsable(false)]
        public Guid Id
        {
            get
            {
                DataItemTreeNode node = this.treeView.SelectedNode as DataItemTreeNode;
                return (node != null && !node.IsCustom) ? node.ItemId : Guid.Empty;
            }
        }
        #endregion

        #region SearchSavedViews
        public bool SearchSavedViews { get; set; }
        #endregion

        #endregion

        #region Конструкторы
        public SearchQueryPanel()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Методы

        #region Initialize
        /// <summary>
        /// Инициализирует панель.
        /// </summary>
        /// <param name="session">Сессия, которая должна быть задана в источнике данных.</param>
        public void Initialize(UserSession session)
        {
            this.session = session;
            if (this.treeView.Nodes.Count == 0)
                this.PopulateItems();
        }
        #endregion

        #region Reset
        /// <summary>
        /// Очищает дерево запросов.
        /// </summary>
        public void Reset()
        {
            this.treeView.Nodes.Clear();
        }
        #endregion

        #region PopulateItems
        private void PopulateItems()
        {
            this.treeView.BeginUpdate();

            try
            {
                this.treeView.Nodes.Clear();
                TreeNode rootSearchNode = new TreeNode();

                if (this.SearchSavedViews)
                {
                    rootSearchNode.Nodes.AddRange(this.GetSavedViews());
                    rootSearchNode.Text = Resources.SearchQueryPanel_RootNodeViews;
                }
                else
                {
                    rootSearchNode.Nodes.AddRange(this.GetSavedSearches());
                    rootSearchNode.Text = Resources.SearchQueryPanel_RootNodeSearches;
                }
                var customNode = new DataItemTreeNode(Resources.SearchQueryPanel_CustomSearch, Guid.Empty);
                rootSearchNode.Nodes.Add(customNode);
                this.treeView.Nodes.Add(rootSearchNode);
            }
            finally
            {
                this.treeView.EndUpdate();
            }
        }
        #endregion

        #region GetSavedViews
        private TreeNode[] GetSavedViews()
        {
            List<TreeNode> treeNodes = new List<TreeNode>();

            var viewCard = (ViewCard)this.session.CardManager.GetDictionary(SavedViewsCardTypeId);
            foreach (SavedViewGroup group in viewCard.Groups)
            {
                if (!string.IsNullOrEmpty(group.Name))
                {
                    TreeNode node = new TreeNode(group.Name);
                    foreach (SavedView view in group.Views)
                        if (!string.IsNullOrEmpty(view.Name) && !string.IsNullOrEmpty(view.Text))
                            node.Nodes.Add(new DataItemTreeNode(view.Name, view.Id, view.Text));

                    treeNodes.Add(node);
                }
            }
            return treeNodes.ToArray();
        }
        #endregion

        #region GetSavedSearches
        private TreeNode[] GetSavedSearches()
        {
            List<TreeNode> treeNodes = new List<TreeNode>();

            var searchCard = (SearchCard)this.session.CardManager.GetDictionary(SavedSearchesCardTypeId);
            foreach (SavedSearchGroup group in searchCard.Groups)
            {
                if (!string.IsNullOrEmpty(group.Name))
                {
                    TreeNode node = new TreeNode(group.Name);
                    foreach (SavedSearchQuery query in group.Queries)
                        if (!string.IsNullOrEmpty(query.Name) && !string.IsNullOrEmpty(query.Text))
                            node.Nodes.Add(new DataItemTreeNode(query.Name, query.Id, query.Text));

                    treeNodes.Add(node);
                }
            }

            return treeNodes.ToArray();
        }
        #endregion

        #endregion

        #region События

        #region treeView_AfterSelect
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DataItemTreeNode node = this.treeView.SelectedNode as DataItemTreeNode;
            this.rtxtQuery.Enabled = (node != null) && (node.IsCustom);
            this.rtxtQuery.Text = node != null ? node.QueryString : string.Empty;
        }
        #endregion

        #endregion

        #region Класс DataItemTreeNode
        private sealed class DataItemTreeNode : TreeNode
        {
            #region Переменные
            private Guid itemId;
            private string queryString;
            #endregion
            #region Конструкторы

            public DataItemTreeNode(string name, Guid itemId)
            {
                this.Text = name;
                this.itemId = itemId;
            }

            public DataItemTreeNode(string name, Guid itemId, string queryString)
                : this(name, itemId)
            {
                this.queryString = queryString;
            }
            #endregion

            #region Свойства

            #region ItemId
            public Guid ItemId
            {
                get
                {
                    return this.itemId;
                }
            }
            #endregion

            #region QueryString
            public string QueryString
            {
                get
                {
                    return (this.queryString == null) ? string.Empty : this.queryString;
                }
            }
            #endregion

            #region IsCustom
            public bool IsCustom
            {
                get
                {
                    return this.ItemId == Guid.Empty && string.CompareOrdinal(this.Text, Resources.SearchQueryPanel_CustomSearch) == 0;
                }
            }
            #endregion

            #endregion

            #region Методы

            #region ToString
            public override string ToString()
            {
                return this.Text;
            }
            #endregion

            #region Equals
            public override bool Equals(object obj)
            {
                DataItemTreeNode node = obj as DataItemTreeNode;
                if (node == null)
                    return false;

                return (string.Equals(this.Text, node.Text) || string.Equals(this.QueryString, node.QueryString) || Object.Equals(this.ItemId, node.ItemId));
            }
            #endregion

            #region GetHashCode
            public override int GetHashCode()
            {
                return (this.Text.GetHashCode() ^ this.QueryString.GetHashCode() ^ this.ItemId.GetHashCode());
            }
            #endregion

            #endregion
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchQueryPanel));
            this.rtxtQuery = new System.Windows.Forms.RichTextBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeView = new System.Windows.Forms.TreeView();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtxtQuery
            // 
            resources.ApplyResources(this.rtxtQuery, "rtxtQuery");
            this.rtxtQuery.Name = "rtxtQuery";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.rtxtQuery);
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.Name = "treeView";
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // SearchQueryPanel
            // 
            this.Controls.Add(this.splitContainer);
            this.Name = "SearchQueryPanel";
            resources.ApplyResources(this, "$this");
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private IContainer components;
        private RichTextBox rtxtQuery;
        private SplitContainer splitContainer;
        private TreeView treeView;
        #endregion
    }
}
