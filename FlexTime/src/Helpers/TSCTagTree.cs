/*
 * Shows the client's filter tree with its TSC tags in a TreeView and keeps the tree's selection
 * and the client's current tag filter in step, in both directions. Client notifications from other
 * threads are re-run on the GUI thread. When the nodes arrive, LoadFilterTree rebuilds the tree,
 * and TreeNodeSelect finds the node for the current filter through the recursive
 * TreeNodeSelectHelper. A selection made by the user writes that node's filter back to the client
 * and raises TSCTagChanged or NoTSCTagSelected. The nodeChanging flag blocks that write-back, and
 * the undoing flag blocks the events, while the control changes the selection itself.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using FlexTime.Client;

#endregion

namespace FlexTime.Helpers
{
    public partial class TSCTagTree : UserControl
    {
        /// <summary>
        /// Raised when a node holding a TSCTag is selected or double-clicked, except while
        /// UndoSelectionChange runs.
        /// </summary>
        public event NotificationEventHandler TSCTagChanged;
        private TreeNode lastNode;      // the node selected before the current one
        /// <summary>
        /// The most recent selection; AfterSelect moves it into lastNode before replacing it.
        /// </summary>
        private TreeNode currentNode;
        /// <summary>
        /// True only inside UndoSelectionChange, so the selection it restores raises no events.
        /// </summary>
        private bool undoing;
        /// <summary>
        /// When true, a matched filter node whose first child is a tag yields that tag instead.
        /// client_CurrentTagFilterChanged turns it off for one reselect, and TreeNodeSelect
        /// restores the configured value at its end.
        /// </summary>
        private bool autoSelectTag;
        /// <summary>
        /// True while a client-driven filter change reselects a node, so AfterSelect leaves the
        /// client's filter untouched.
        /// </summary>
        private bool nodeChanging;

        /// <summary>
        /// Construct new control
        /// </summary>
        public TSCTagTree()
        {
            InitializeComponent();
            autoSelectTag = ClientParameters.Parameters.AutoSelectFirstTSCTag;

            // These handlers are removed again in Dispose.
            FTClient.Client.AllTreeNodesRecieved += new NotificationEventHandler(client_AllTreeNodesRecieved);
            FTClient.Client.AllTSCTagsUpdated += new NotificationEventHandler(client_AllTSCTagsUpdated);
            FTClient.Client.CurrentTagFilterChanged+=new NotificationEventHandler(client_CurrentTagFilterChanged);
        }

        /// <summary>
        /// Works out the filter that the selected node stands for and reselects only when it
        /// differs from the client's filter. A tag node's filter is its Name (the tag's location)
        /// plus the divider plus its Text. A filter node's filter is its FilterTreeNode.Filter.
        /// </summary>
        void client_CurrentTagFilterChanged(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // Invoke runs this same method on the GUI thread and blocks until it returns.
                this.Invoke(new NotificationEventHandler(client_CurrentTagFilterChanged), new object[] { message });
            }
            else
            {
                bool changed = false;
                if(treeView1.SelectedNode == null)
                {
                    // Having no selection counts as a change, so the tree still tries to select
                    // something.
                    changed = true;
                }
                else if(treeView1.SelectedNode.Tag is TSCTag)
                {
                    if (treeView1.SelectedNode.Name + ClientParameters.Parameters.Divider + treeView1.SelectedNode.Text != FTClient.Client.CurrentTagFilter)
                        changed = true;
                }
                else if (treeView1.SelectedNode.Tag is FilterTreeNode)
                {
                    FilterTreeNode node = (FilterTreeNode)treeView1.SelectedNode.Tag;
                    if (node.Filter != FTClient.Client.CurrentTagFilter)
                        changed = true;
                }
                if (changed)
                {
                    // With auto-select off, an exact match on a filter node stays selected instead
                    // of jumping to its first tag.
                    autoSelectTag = false;
                    nodeChanging = true;
                    TreeNodeSelect();
                }
                // Cleared on every GUI-thread call, whether or not a reselect took place.
                nodeChanging = false;
            }
        }

        void client_AllTSCTagsUpdated(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // On the GUI thread this handler does nothing; it only marshals the call there.
                this.Invoke(new NotificationEventHandler(client_AllTSCTagsUpdated), new object[] { message });
            }
        }

        void client_AllTreeNodesRecieved(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_AllTreeNodesRecieved), new object[] { message });
            }
            else
            {
                LoadFilterTree();
            }
        }

        /// <summary>
        /// Get the selected tag.
        /// </summary>
        public TSCTag SelectedTag
        {
            get
            {
                // Returns null when nothing is selected or when a filter node is selected.
                if (treeView1.SelectedNode != null)
                {
                    if (treeView1.SelectedNode.Tag is TSCTag)
                    {
                        return (TSCTag)treeView1.SelectedNode.Tag;
                    }
                }
                return null;
            }
        }

        public void UndoSelectionChange()
        {
            // While undoing is set, OnTSCTagChanged and OnNoTSCTagSelected raise nothing.
            // Selecting the previous node makes the undone one the previous in turn.
            undoing = true;
            treeView1.SelectedNode = lastNode;
            // Cleared right after the assignment, because AfterSelect runs synchronously inside
            // it.
            undoing = false;
        }

        /// <summary>
        /// Load the tree.
        /// </summary>
        public void LoadFilterTree()
        {
            // A failure while building shows a message box and can leave a partly built tree;
            // TreeNodeSelect still runs afterwards.
            try
            {
                // Clear existing nodes.
                treeView1.Nodes.Clear();

                // Maps each filter string to its node, so children can find their parent and tags
                // can find their location. Only FILTER nodes are kept whose filter agrees with the
                // configured Filter over their common length. For example, with Filter "A/B", the
                // nodes "A", "A/B" and "A/B/C" pass, but "A/X" does not. Sorting by Filter puts a
                // parent, which is a prefix of its children, before them.
                Dictionary<string, TreeNode> dict = new Dictionary<string, TreeNode>();

                // Add all nodes to the tree.
                foreach (FilterTreeNode node in 
                    FTClient.Client.FilterTreeNodes
                        .Where( n=>
                            n.NodeType == NodeTypes.FILTER && 
                            n.Filter.StartsWith(
                                ClientParameters.Parameters.Filter.Substring(0, Math.Min(n.Filter.Length, ClientParameters.Parameters.Filter.Length))))
                        .OrderBy( n => n.Filter))
                {
                    try
                    {
                        TreeNode newNode = new TreeNode(node.Description);
                        newNode.ImageIndex = node.ImageIndex;
                        newNode.SelectedImageIndex = newNode.ImageIndex;
                        newNode.Name = node.Name;
                        newNode.Tag = node;

                        // A duplicate filter throws here, so that node is reported and left out of
                        // the tree.
                        dict.Add(node.Filter, newNode);

                        // The parent's filter is this filter minus the divider and the node's
                        // Name; for example, Filter "A/B/C" with Name "C" gives "A/B". A non-root
                        // node whose parent was not added is attached nowhere.
                        string parentFilterString = node.Level == 0 ? "" : node.Filter.Substring(0, node.Filter.Length - node.Name.Length - 1);
                        if (dict.ContainsKey(parentFilterString))
                            dict[parentFilterString].Nodes.Add(newNode);

                        // If top level than add to the tree.
                        if (node.Level == 0)
                        {
                            treeView1.Nodes.Add(newNode);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing node is reported and the loop moves on to the next one.
                        MessageBox.Show(ex.Message + " (" + node.Name + "/" + node.Description + ")");
                    }
                }

                // Each tag goes under the filter node whose Filter equals the tag's Location; a
                // tag whose location is not in the tree is skipped.
                foreach (TSCTag _tag in FTClient.Client.GetTSCTagCollection("", "", -1, null))
                {
                    TreeNode parentNode;
                    if (dict.TryGetValue(_tag.Location, out parentNode))
                    {
                        TreeNode tagTreeNode = new TreeNode(_tag.Description);
                        // The location is kept in Name so that it can be joined with Text to form
                        // the tag's filter path.
                        tagTreeNode.Name = _tag.Location;
                        // Tag nodes use the last image in imageList1.
                        tagTreeNode.ImageIndex = imageList1.Images.Count - 1;
                        tagTreeNode.SelectedImageIndex = imageList1.Images.Count - 1;
                        tagTreeNode.Tag = _tag;
                        parentNode.Nodes.Add(tagTreeNode);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Runs even after a failure, so some selection attempt always follows a load.
            TreeNodeSelect();
        }

        /// <summary>
        /// Select a node in the tree.
        /// </summary>
        protected void TreeNodeSelect()
        {
            // && binds before ||, so this reads as (configured Filter non-empty and the tree has
            // roots) or a current tag filter is set. The current tag filter takes precedence over
            // the configured one.
            if (ClientParameters.Parameters.Filter.Length > 0 && treeView1.Nodes.Count > 0 || FTClient.Client.CurrentTagFilter.Length > 0)
            {
                string filter = FTClient.Client.CurrentTagFilter.Length > 0
                    ? FTClient.Client.CurrentTagFilter
                    : ClientParameters.Parameters.Filter;

                string path = "";
                TreeNode node = null;

                // Collapsing first leaves only the path down to the match expanded.
                treeView1.CollapseAll();

                // Search root nodes
                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    node = treeView1.Nodes[i];
                    // Only the first root whose Name is a prefix of the filter is searched. If it
                    // holds no exact match, node ends up null.
                    if (node.Name.Length <= filter.Length && node.Name == filter.Substring(0, node.Name.Length))
                    {
                        path = node.Name;
                        node = TreeNodeSelectHelper(ref node, path, filter);
                        break;
                    }
                    node = null;
                }

                // A null node clears the selection.
                treeView1.SelectedNode = node;
            }

            // Restores the configured auto-select setting after client_CurrentTagFilterChanged
            // switched it off.
            autoSelectTag = ClientParameters.Parameters.AutoSelectFirstTSCTag;
        }

        /// <summary>
        /// Tree select helper.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="path"></param>
        /// <param name="filter"></param>
        /// <returns>the node if found</returns>
        protected TreeNode TreeNodeSelectHelper(ref TreeNode node, string path, string filter)
        {
            // Goes down one level per call. A filter child's path is the current path plus the
            // divider plus its Name; a tag child's path is its Name plus the divider plus its
            // Text. For example, with the divider "/" and the filter "A/B/T": root "A" leads to
            // child "B" with path "A/B", then to a tag named "A/B" with Text "T", which gives
            // "A/B/T" and is returned.
            TreeNode retVal = null;
            string subPath = path;
            // Check if it is possible that node is filter (or a parent to it)
            if (subPath.Length <= filter.Length && subPath == filter.Substring(0, subPath.Length))
            {
                // Reached only from TreeNodeSelect when a root's Name equals the filter exactly,
                // since recursive calls always pass a path that falls short of it.
                if (subPath == filter)
                {
                    retVal = node;

                    if (ClientParameters.Parameters.ExpandSelectedNode)
                        retVal.Expand();

                    // If the match is a filter node whose first child is a tag, that tag is
                    // selected instead.
                    if (!(node.Tag is TSCTag) && autoSelectTag && node.Nodes.Count > 0)
                    {
                        if (node.Nodes[0].Tag is TSCTag)
                        {
                            node.Expand();
                            retVal = node.Nodes[0];
                        }
                    }
                }
                else
                {
                    // Expand the parent node
                    node.Expand();

                    // Check all child nodes
                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        if (node.Nodes[i].Tag is TSCTag)
                            subPath = node.Nodes[i].Name + ClientParameters.Parameters.Divider + node.Nodes[i].Text;
                        else
                            subPath = path + ClientParameters.Parameters.Divider + node.Nodes[i].Name;
                        if (subPath.Length <= filter.Length && subPath == filter.Substring(0, subPath.Length))
                        {
                            if(subPath == filter)
                            {
                                retVal = node.Nodes[i];

                                if (ClientParameters.Parameters.ExpandSelectedNode)
                                    retVal.Expand();

                                if (!(node.Nodes[i].Tag is TSCTag) && autoSelectTag && node.Nodes[i].Nodes.Count > 0)
                                {
                                    if (node.Nodes[i].Nodes[0].Tag is TSCTag)
                                    {
                                        node.Nodes[i].Expand();
                                        retVal = node.Nodes[i].Nodes[0];
                                    }
                                }
                                return retVal;
                            }

                            else
                            {
                                TreeNode childNode = node.Nodes[i];
                                childNode.Expand();
                                retVal = TreeNodeSelectHelper(ref childNode,  subPath, filter);
                                // Only the first child whose path is a prefix of the filter is
                                // followed; later siblings are never searched.
                                return retVal;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        #region Events
        /// <summary>
        /// Raise the TSCTagChanged event.
        /// </summary>
        /// <param name="message"></param>
        protected void OnTSCTagChanged(string message)
        {
            if (TSCTagChanged != null)
            {
                // Listeners are not told about a selection that UndoSelectionChange restores.
                if (!undoing)
                {
                    TSCTagChanged(message);
                }
            }
        }
        public event NotificationEventHandler NoTSCTagSelected;

        protected void OnNoTSCTagSelected(string message)
        {
            if (NoTSCTagSelected != null)
            {
                if (!undoing)
                {
                    NoTSCTagSelected(message);
                }
            }
        }
        #endregion

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // This runs for selections made by code as well as by the user, so lastNode always
            // holds the selection before the current one.
            lastNode = currentNode;
            currentNode = treeView1.SelectedNode;
            // Assumes a selection exists and that its Tag is either a TSCTag or a FilterTreeNode,
            // the only two kinds of node LoadFilterTree creates.
            if (treeView1.SelectedNode.Tag is TSCTag)
            {
                if (!nodeChanging)
                {
                    FTClient.Client.CurrentTagFilterIsTag = true;
                    FTClient.Client.CurrentTagFilter = treeView1.SelectedNode.Name + ClientParameters.Parameters.Divider + treeView1.SelectedNode.Text;
                }
                OnTSCTagChanged("");
            }
            else
            {
                if (!nodeChanging)
                {
                    FTClient.Client.CurrentTagFilterIsTag = false;
                    FTClient.Client.CurrentTagFilter = ((FilterTreeNode)treeView1.SelectedNode.Tag).Filter;
                }

                OnNoTSCTagSelected("");
            }

        }

        /// <summary>
        /// Raises the events again for the clicked node, which may differ from the selected one,
        /// without changing the client's filter.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is TSCTag)
            {
                OnTSCTagChanged("");
            }
            else
            {
                OnNoTSCTagSelected("");
            }
        }

        private void btnReload_Click(object sender, EventArgs e)
        {
            LoadFilterTree();
        }

        /// <summary>
        /// Each step is wrapped separately, so the handlers are still removed if disposing the
        /// components throws. A new delegate for the same method and target compares equal, so -=
        /// removes the one added in the constructor and the client no longer holds this control
        /// through it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
            }
            catch { }

            try
            {
                FTClient.Client.AllTreeNodesRecieved -= new NotificationEventHandler(client_AllTreeNodesRecieved);
                FTClient.Client.AllTSCTagsUpdated -= new NotificationEventHandler(client_AllTSCTagsUpdated);
                FTClient.Client.CurrentTagFilterChanged -= new NotificationEventHandler(client_CurrentTagFilterChanged);
            }
            catch (Exception) { }

            base.Dispose(disposing);
        }

    }
}
