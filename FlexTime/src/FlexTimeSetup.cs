/*
 * Shows a tree of filter nodes with schedule tags placed under them, next to a panel holding the
 * editor for the selected item. Each TreeNode's Tag holds either a FilterTreeNode or a TSCTag. The
 * tree is built from the client's filter nodes and tag collection. Edits such as add, delete, cut,
 * copy, paste and placing unplaced tags change the TreeNodes and their objects directly, recompute
 * filters and locations, and mark the node editor or tag editor as needing a save. SaveChanges
 * then uploads the node tree and the changed tags, and asks the client for the tree again. Client
 * notifications come in on other threads and are passed to the GUI thread with Invoke. The
 * selection and the client's CurrentTagFilter follow each other, and the nodeChanging flag stops a
 * change from being written back to where it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FlexTime.Client;
using System.Media;
using System.Text;
using System.Threading;

namespace FlexTime
{
    /// <summary>
    /// Implements IFlexTimeUIComponent through Changed, SaveNeeded, ClearSave and SaveChanges, and
    /// ILanguageSupport through InitLanguage.
    /// </summary>
    public class FlexTimeSetup : UserControl, IFlexTimeUIComponent, ILanguageSupport
    {
        /// <summary>
        /// Set by OnChanged and cleared only by ClearSave. What SaveChanges actually sends depends
        /// instead on the two editors' own SaveNeeded flags.
        /// </summary>
        private bool saveNeeded = false;
        /// <summary>
        /// Set by SaveChanges when the node tree is uploaded. The next InitNodeTree uses it up: it
        /// skips one rebuild and resets the flag.
        /// </summary>
        private bool saveing = false;
        /// <summary>
        /// True while the selection is being moved to match the client's filter, so that
        /// treeView1_AfterSelect does not write that filter back to the client.
        /// </summary>
        private bool nodeChanging = false;

        private StringBuilder NewNodeMap = new StringBuilder(MAPSIZE);
        
        /// <summary>
        /// Taken by SaveChanges so that two saves cannot interleave their packet sequences.
        /// </summary>
        private object treeViewSaveLocker = new object();

        private string NodeMap;
        private const int MAPSIZE = 128;

        /// <summary>
        /// The two editors are created once and swapped in and out of panel1. Their SaveNeeded
        /// flags decide what SaveChanges sends.
        /// </summary>
        private TreeNodeEdit treeNodeEdit = null;
        private TSCTagEdit tscTagEdit = null;
        /// <summary>
        /// Tags deleted in the tree since the last rebuild. SaveChanges sends each one as a REMOVE,
        /// and InitNodeTree empties the list.
        /// </summary>
        private TSCTagCollection removedTags = null;       
        
        /// <summary>
        /// The node picked by Cut or Copy. Nothing moves until a paste, and a paste does not reset
        /// this field.
        /// </summary>
        private TreeNode tnCopyPasteNode = null;
        /// <summary>
        /// The node under the last mouse-down or the last selection. The paste handlers use it, its
        /// Parent and its Index as the paste target.
        /// </summary>
        private TreeNode tnTargetNode = null;
        bool isCut = false;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private TreeView treeView1;
        private ContextMenuStrip cmsNodeEdit;
        private ToolStripMenuItem miAddNode;
        private ToolStripMenuItem miAddTSCTag;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem miDelete;
        private ImageList imageList1;
        private SplitContainer splitContainer1;
        private ToolStripMenuItem uppdateraTrädToolStripMenuItem;
        private ToolStripMenuItem expanderaToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmiCopy;
        private ToolStripMenuItem tsmiCut;
        private ToolStripMenuItem tsmiPaste;
        private ToolStripMenuItem tsmiPasteBefore;
        private ToolStripMenuItem tsmiPasteAfter;
        private ToolStripMenuItem tsmiUnplacedTSC;

        public FlexTimeSetup()
        {
            InitializeComponent();

            // Reading Handle creates the window handle right away, so Invoke works from
            // notification threads even before the control is shown.
            IntPtr p = this.Handle;

            // Each subscription made here is removed again in Dispose.
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            removedTags = new TSCTagCollection();
            FTClient.Client.AllTreeNodesRecieved += new NotificationEventHandler(client_AllTreeNodesRecieved);
            FTClient.Client.AllTSCTagsUpdated += new NotificationEventHandler(client_AllTSCTagsUpdated);
            FTClient.Client.CurrentTagFilterChanged += new NotificationEventHandler(client_CurrentTagFilterChanged);
            treeNodeEdit = new TreeNodeEdit();
            // Edits in either editor reach OnChanged. A node edit first pushes the new filter down
            // to the edited node's children.
            treeNodeEdit.Changed += new FlexTimeEventHandler(treeNodeEdit_Changed);
            tscTagEdit = new TSCTagEdit();
            tscTagEdit.Changed += new FlexTimeEventHandler(tscTagEdit_Changed);


        }

        /// <summary>
        /// Reselects the tree to match a filter changed elsewhere, unless the selected node already
        /// stands for that filter.
        /// </summary>
        void client_CurrentTagFilterChanged(string message)
        {
            // Notifications can arrive on a client thread, so the call is repeated on the GUI
            // thread.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_CurrentTagFilterChanged), new object[] {message});
            }
            else
            {
                bool sel = false;

                // With nothing selected, the tree is always reselected.
                if (treeView1.SelectedNode == null)
                {
                    sel = true;
                }
                else if ((treeView1.SelectedNode.Tag is TSCTag))
                {
                    // A tag node's key is its Name (the tag's Location) plus Divider plus its
                    // Text, the same form that treeView1_AfterSelect writes.
                    if (treeView1.SelectedNode.Name + ClientParameters.Parameters.Divider + treeView1.SelectedNode.Text != FTClient.Client.CurrentTagFilter)
                    {
                        sel = true;
                    }
                }
                else if ((treeView1.SelectedNode.Tag is FilterTreeNode))
                {
                    if(((FilterTreeNode)treeView1.SelectedNode.Tag).Filter != FTClient.Client.CurrentTagFilter)
                    {
                        sel = true;
                    }
                }

                if (sel)
                {
                    // TreeNodeSelect raises AfterSelect. The flag keeps that handler from sending
                    // this same filter back to the client.
                    nodeChanging = true;
                    TreeNodeSelect();
                }
                // Reset whether or not a reselect happened.
                nodeChanging = false;
            }
        }

        /// <summary>
        /// Only moves itself onto the GUI thread. Once there, it does nothing further.
        /// </summary>
        void client_AllTSCTagsUpdated(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_AllTSCTagsUpdated), new object[] { message });
            }
        }

        void tscTagEdit_Changed()
        {
            OnChanged();
        }

        /// <summary>
        /// After a filter node is edited, brings its subtree up to date. A tag gets its parent's
        /// Filter as Location, and a filter node gets a filter recomputed by CreateFilter.
        /// </summary>
        private void UpdateTagAndNodeLocation(TreeNode treeNode)
        {
            if (treeNode.Tag is TSCTag)
            {
                // The cast requires the parent of a tag node to be a filter node.
                if (((TSCTag)treeNode.Tag).Location != ((FilterTreeNode)treeNode.Parent.Tag).Filter)
                {
                    ((TSCTag)treeNode.Tag).Location = ((FilterTreeNode)treeNode.Parent.Tag).Filter;
                    // Only tag changes are flagged for saving here.
                    tscTagEdit.SaveNeeded = true;
                }
            }
            else
            {
                // Recursion goes on only where the filter really changed, so an unchanged subtree
                // is not walked.
                if (((FilterTreeNode)treeNode.Tag).Filter != CreateFilter(treeNode))
                {
                    ((FilterTreeNode)treeNode.Tag).Filter = CreateFilter(treeNode);
                    foreach (TreeNode chNode in treeNode.Nodes) UpdateTagAndNodeLocation(chNode);
                }
            }
        }

        void treeNodeEdit_Changed()
        {
            //Send info to all nodes below changed node
            if (treeView1.SelectedNode.Tag is FilterTreeNode)
            {
                // The node editor works on the selected node, so its children are the ones whose
                // filters and locations may now be stale.
                foreach (TreeNode node in treeView1.SelectedNode.Nodes) UpdateTagAndNodeLocation(node);
            }
            OnChanged();
        }

        void client_AllTreeNodesRecieved(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_AllTreeNodesRecieved), new object[] { message });
            }
            else
            {
                // Runs on the GUI thread only, because it rebuilds the TreeView.
                InitNodeTree();
            }
        }


        protected void InitNodeTree()
        {
            // The tree sent in answer to this control's own save is not used for a rebuild, so the
            // current nodes stay. The flag is reset so that the next tree is used.
            if (!saveing)
            {
                // Clearing the editor panel and removedTags drops any edit state tied to the old
                // nodes.
                panel1.Controls.Clear();
                removedTags.Clear();
                treeView1.Nodes.Clear();

                Dictionary<string, TreeNode> dictNode;

                dictNode = new Dictionary<string, TreeNode>();

                // A parent's filter is a prefix of its children's filters, so sorting by Filter
                // puts each parent before its children. The parent is then already in dictNode
                // when a child looks it up.
                foreach (FilterTreeNode filterNode in FTClient.Client.FilterTreeNodes.OrderBy(n => n.Filter))
                {
                    try
                    {
                        TreeNode node = new TreeNode(filterNode.Description);
                        node.ImageIndex = filterNode.ImageIndex;
                        node.SelectedImageIndex = node.ImageIndex;
                        node.Name = filterNode.Name;
                        node.Tag = filterNode;

                        // A duplicate Filter makes Add throw before the node is attached. The
                        // catch below reports it and the node is left out.
                        dictNode.Add(filterNode.Filter, node);

                        string parentFilter;
                        if (filterNode.Level != 0)
                        {
                            // The parent filter is the filter with the node's Name and one divider
                            // character cut off the end. For example, Filter "A/B/C" with Name "C"
                            // keeps the first 5-1-1 = 3 characters, giving "A/B".
                            parentFilter = filterNode.Filter.Substring(0, filterNode.Filter.Length - filterNode.Name.Length - 1);
                        }
                        else
                        {
                            parentFilter = "";
                        }
                        // A non-root node whose parent filter is not in dictNode is not attached
                        // anywhere and does not appear.
                        if (dictNode.ContainsKey(parentFilter))
                        {
                            dictNode[parentFilter].Nodes.Add(node);
                        }

                        if (filterNode.Level == 0)
                        {
                            treeView1.Nodes.Add(node);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + " (" + filterNode.Name + "/" + filterNode.Description + ")");
                    }
                }

                foreach (TSCTag tscTag in FTClient.Client.GetTSCTagCollection("", "", -1, null))
                {
                    TreeNode node;
                    // A tag appears only if its Location equals some filter node's Filter exactly.
                    // Other tags are left for the unplaced menu.
                    if (dictNode.TryGetValue(tscTag.Location, out node))
                    {
                            TreeNode newNode = new TreeNode(tscTag.Description);
                            newNode.Name = tscTag.Location;
                            // The last image in imageList1 is the icon used for every tag node.
                            newNode.ImageIndex = imageList1.Images.Count - 1;
                            newNode.SelectedImageIndex = newNode.ImageIndex;
                            newNode.Tag = tscTag;
                            node.Nodes.Add(newNode);
                    }
                }

                // Reselects after the rebuild, because the old selected node no longer exists.
                TreeNodeSelect();

                // Built after the tree, because it looks for each tag among the tree's nodes.
                LoadUnplacedTSCTags();
            }
            else
            {
                saveing = false;
            }
        }

        /// <summary>
        /// Fills the unplaced-tags submenu with tags from the client's TagCollection that no tree
        /// node refers to, comparing by reference.
        /// </summary>
        protected void LoadUnplacedTSCTags()
        {
            tsmiUnplacedTSC.DropDownItems.Clear();

            foreach (TSCTag tag in FTClient.Client.TagCollection)
            {
                bool used = false;
                // A tag flagged ALLOW_DUPLICATE_LOCATIONS counts as used and is never offered.
                if ((tag.UpdateFlags & (int)TSCTagUpdateFlags.ALLOW_DUPLICATE_LOCATIONS) == 0)
                {
                    for (int i = 0; i < treeView1.Nodes.Count; i++)
                    {
                        used = CheckForUsedTSCTag(treeView1.Nodes[i], tag);
                        if (used) break;
                    }
                }
                else
                {
                    used = true;
                }

                if (!used)
                {
                    ToolStripMenuItem miPlaceItem = new ToolStripMenuItem(tag.Description);
                    miPlaceItem.Tag = tag;
                    miPlaceItem.Click += new EventHandler(tsmiPlaceTSC_Click);
                    tsmiUnplacedTSC.DropDownItems.Add(miPlaceItem);
                }
            }

            // The submenu is disabled when it has no items.
            tsmiUnplacedTSC.Enabled = tsmiUnplacedTSC.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Places an unplaced tag under the selected filter node. Its Location is set to that
        /// node's Filter, just as when a new tag is added.
        /// </summary>
        void tsmiPlaceTSC_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                if (treeView1.SelectedNode.Tag is FilterTreeNode)
                {
                    TSCTag tag = (TSCTag)((ToolStripMenuItem)sender).Tag;
                    tag.Location = ((FilterTreeNode)treeView1.SelectedNode.Tag).Filter;
                    
                    TreeNode newNode = new TreeNode(tag.Description);
                    newNode.Name = tag.Location;
                    newNode.ImageIndex = imageList1.Images.Count - 1;
                    newNode.SelectedImageIndex = newNode.ImageIndex;
                    newNode.Tag = tag;
                    treeView1.SelectedNode.Nodes.Add(newNode);

                    // Selecting the new node raises AfterSelect, which loads it into the tag
                    // editor.
                    treeView1.SelectedNode = newNode;

                    // Rebuilt so that the tag just placed drops off the menu.
                    LoadUnplacedTSCTags();
                    OnChanged();
                    treeNodeEdit.SaveNeeded = true;
                }
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first node whose Tag is this very object.
        /// </summary>
        protected bool CheckForUsedTSCTag(TreeNode node, TSCTag tag)
        {
            bool used = false;
            if (node.Tag == tag)
            {
                used = true;
            }
            else if (node.Nodes.Count > 0)
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    used = CheckForUsedTSCTag(node.Nodes[i], tag);
                    if (used) break;
                }
            }
            return used;
        }

        protected void TreeNodeSelect()
        {
            // Runs when the client has a current tag filter, or when a configured filter exists
            // and the tree has roots.
            if (((ClientParameters.Parameters.Filter.Length > 0) && (treeView1.Nodes.Count > 0)) || (FTClient.Client.CurrentTagFilter.Length > 0))
            {
                // The client's current filter takes priority over the configured one.
                string flt = (FTClient.Client.CurrentTagFilter.Length > 0) ? FTClient.Client.CurrentTagFilter : ClientParameters.Parameters.Filter;

                string path = "";
                TreeNode pNode = null;

                // Collapsing first means that only the path down to the new selection ends up
                // expanded.
                treeView1.CollapseAll();

                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    pNode = treeView1.Nodes[i];
                    // The first root whose Name is a prefix of the filter is followed. If no root
                    // matches, nothing is selected.
                    if ((pNode.Name.Length <= flt.Length) && (pNode.Name == flt.Substring(0, pNode.Name.Length)))
                    {
                        path = pNode.Name;
                        pNode = TreeNodeSelectHelper(ref pNode, path, flt);
                        break;
                    }
                    pNode = null;
                }


                // Null clears the selection when no match was found.
                treeView1.SelectedNode = pNode;
            }
        }

        /// <summary>
        /// Walks down from a matching node, returning the node whose path equals the filter or
        /// null. Example with Divider "/" and filter "A/B/T": root "A" is a prefix, so it expands.
        /// Its filter child "B" gives "A/B", again a prefix, so the method recurses. A tag child of
        /// "B" named "A/B" with Text "T" gives "A/B/T", which equals the filter and is returned.
        /// </summary>
        protected TreeNode TreeNodeSelectHelper(ref TreeNode node, string path, string filter)
        {
            TreeNode rtn = null;
            string subPath = path;
            if ((subPath.Length <= filter.Length) && (subPath == filter.Substring(0, subPath.Length)))
            {
                if (subPath == filter)
                {
                    rtn = node;
                    if (ClientParameters.Parameters.ExpandSelectedNode) rtn.Expand();
                }
                else
                {
                    node.Expand();
                    //find next node that may containt tag
                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        if (node.Nodes[i].Tag is TSCTag)
                        {
                            // A tag's path is built from its own Name, which holds its Location,
                            // rather than from the path so far.
                            subPath = node.Nodes[i].Name + ClientParameters.Parameters.Divider + node.Nodes[i].Text;
                        }
                        else
                        {
                            subPath = path + ClientParameters.Parameters.Divider + node.Nodes[i].Name;
                        }

                        // Only the first child whose path is a prefix is followed. If that branch
                        // does not reach the filter, the result is null.
                        if ((subPath.Length <= filter.Length) && (subPath == filter.Substring(0, subPath.Length)))
                        {
                            if (subPath == filter)
                            {
                                rtn = node.Nodes[i];
                                if (ClientParameters.Parameters.ExpandSelectedNode) rtn.Expand();
                                break;
                            }
                            else
                            {
                                TreeNode pass = node.Nodes[i];
                                pass.Expand();
                                rtn = TreeNodeSelectHelper(ref pass, subPath, filter);
                                break;
                            }
                        }
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// This recomputes filters and Locations for a subtree at its new position. A tag takes its
        /// parent's filter only when the parent is a FILTER node.
        /// </summary>
        private void UpdateFilterAndLocation(TreeNode node)
        {
            if (node.Tag is TSCTag)
            {
                // The display text is refreshed from the tag's Description.
                node.Text = ((TSCTag)node.Tag).Description;

                if ((node.Parent.Tag is FilterTreeNode) && (((FilterTreeNode)node.Parent.Tag).NodeType == NodeTypes.FILTER))
                {
                    ((TSCTag)node.Tag).Location = ((FilterTreeNode)node.Parent.Tag).Filter;
                    node.Name = ((TSCTag)node.Tag).Location;
                    // The tag editor is refreshed only if it is currently showing this tag.
                    if (node.IsSelected)
                    {
                        tscTagEdit.RefreshTag();
                    }
                }
            }
            else
            {
                ((FilterTreeNode)node.Tag).Filter = CreateFilter(node);
                ((FilterTreeNode)node.Tag).ImageIndex = node.ImageIndex;
                foreach (TreeNode chNode in node.Nodes) UpdateFilterAndLocation(chNode);
            }
        }

        /// <summary>
        /// A FOLDER node always gives "!". A CUSTOMFILTER node keeps the filter it already has. A
        /// standard node gets its own Name prefixed by the Names of its FILTER ancestors only;
        /// other ancestor types are skipped.
        /// </summary>
        private string CreateFilter(TreeNode node)
        {
            string filter;

            if (((FilterTreeNode)node.Tag).NodeType == NodeTypes.FOLDER)
            {
                filter = "!";
            }
            else if (((FilterTreeNode)node.Tag).NodeType == NodeTypes.CUSTOMFILTER)
            {
                filter = ((FilterTreeNode)node.Tag).Filter;
            }
            else
            {
                filter = node.Name;
                if (node.Level > 0)
                {
                    TreeNode prNode = node.Parent;

                    // The walk climbs until it passes the root, where Parent is null. Every
                    // ancestor is cast to FilterTreeNode, which holds because tag nodes have no
                    // children here.
                    do
                    {
                        if (((FilterTreeNode)prNode.Tag).NodeType == NodeTypes.FILTER)
                        {
                            // For example, under roots FILTER "A" → CUSTOMFILTER "P" → FILTER "C", node C
                            // gets "A/C" with Divider "/".
                            filter = prNode.Name + ClientParameters.Parameters.Divider + filter;
                        }

                        prNode = prNode.Parent;
                    } while ((prNode != null) && (prNode.Level >= 0));
                }
            }
            return filter;
        }

        #region IFlexTimeUIComponent Members

        /// <summary>
        /// Raised by OnChanged after saveNeeded is set.
        /// </summary>
        public event FlexTimeEventHandler Changed;

        public bool SaveNeeded { get { return saveNeeded; } }

        /// <summary>
        /// Clears only this control's flag. The editors' flags are cleared by SaveChanges.
        /// </summary>
        public void ClearSave()
        {
            saveNeeded = false;
        }

        public void SaveChanges()
        {
            // This is set before the lock, so the AllTreeNodesRecieved raised by RefreshTreeNodes
            // below reaches InitNodeTree while the flag is still true. Only a node-tree save asks
            // for that tree, so a save of tags alone leaves the flag as it was.
            saveing |= treeNodeEdit.SaveNeeded;

            lock (treeViewSaveLocker)
            {
                if (treeNodeEdit.SaveNeeded)
                {
                    // The roots are copied into an array, and the upload below walks that array.
                    TreeNode[] rootNodes = new TreeNode[treeView1.Nodes.Count];
                    treeView1.Nodes.CopyTo(rootNodes, 0);

                    // A FILTERTREENODE ALL UPDATE request goes out before the nodes and a RESET
                    // UPDATE request after them, so every filter node is sent between the two.
                    FTClient.Client.SendRequestToServer(new RequestPacket(RequestPacketTypes.FILTERTREENODE | RequestPacketTypes.ALL | RequestPacketTypes.UPDATE));

                    foreach (TreeNode node in rootNodes)
                    {
                        SendNodeToServer(node);
                    }

                    FTClient.Client.SendRequestToServer(new RequestPacket(RequestPacketTypes.FILTERTREENODE | RequestPacketTypes.RESET | RequestPacketTypes.UPDATE));
                }
                // Only tags whose own SaveNeeded is set are sent, so unchanged tags cause no
                // traffic.
                if (tscTagEdit.SaveNeeded)
                {
                    foreach (TreeNode node in treeView1.Nodes)
                    {
                        SendTSCTagsToServer(node);
                    }

                    foreach (TSCTag removedTag in removedTags)
                    {
                        RequestPacket rp = new RequestPacket(RequestPacketTypes.TSCTAG | RequestPacketTypes.REMOVE | RequestPacketTypes.UPDATE);
                        // Each removed tag is sent with its own packet data under a REMOVE
                        // request.
                        rp.AddPiggyData(removedTag.PacketToData());
                        FTClient.Client.SendPacketToServer(rp);
                    }
                }
                if (treeNodeEdit.SaveNeeded)
                {
                    // Sort indices are renumbered from tree order once the tags have been sent,
                    // and then the node tree is requested again.
                    UpdateTSCTagSortIndex();
                    FTClient.Client.RefreshTreeNodes();
                }
                // Both editor flags are cleared here, whichever branches ran.
                tscTagEdit.ClearSave();
                treeNodeEdit.ClearSave();
            }
        }

        /// <summary>
        /// Numbers the roots 1, 2, 3 and so on in tree order, and passes each its number.
        /// </summary>
        protected void UpdateTSCTagSortIndex()
        {
            int nextIndex = 1;
            foreach (TreeNode node in treeView1.Nodes)
            {
                UpdateTSCTagSortIndexHelper(node, nextIndex);
                ++nextIndex;
            }
        }

        /// <summary>
        /// A tag node whose SortIndex differs from its position gets that position. Any other node
        /// restarts the count for its children. Every sibling is counted, so under a filter node
        /// with children [filter, tag, tag], the two tags get 2 and 3.
        /// </summary>
        protected void UpdateTSCTagSortIndexHelper(TreeNode node, int nextIndex)
        {
            if ((node.Tag is TSCTag) && (((TSCTag)node.Tag).SortIndex != nextIndex))
            {
                ((TSCTag)node.Tag).SortIndex = nextIndex;
            }
            else
            {
                nextIndex = 1;
                foreach (TreeNode childNode in node.Nodes)
                {
                    UpdateTSCTagSortIndexHelper(childNode, nextIndex);
                    ++nextIndex;
                }
            }
        }

        public void SendTSCTagsToServer(TreeNode node)
        {
            // The search stops at a tag node. Non-tag nodes, or tags not marked for saving, pass
            // the search on to their children.
            if ((node.Tag is TSCTag) && (((TSCTag)node.Tag).SaveNeeded))
            {
                // A handle of -1 goes through AddNewTSCTag, and any other handle through
                // UpdateTSCTag followed by clearing the tag's update flags.
                if (((TSCTag)node.Tag).Handle == -1)
                {
                    FTClient.Client.AddNewTSCTag((TSCTag)(node.Tag));
                }
                else
                {
                    FTClient.Client.UpdateTSCTag((TSCTag)(node.Tag));
                    ((TSCTag)(node.Tag)).ClearUpdateFlags();
                }
            }
            else
            {
                foreach (TreeNode childNode in node.Nodes) SendTSCTagsToServer(childNode);
            }
        }

        /// <summary>
        /// Sends filter nodes parent first, then children, so the order of the packets follows the
        /// tree. Tag nodes and anything below them are not sent.
        /// </summary>
        public void SendNodeToServer(TreeNode node)
        {
            if (node.Tag is FilterTreeNode)
            {
                FilterTreeNode filterTreeNode = (FilterTreeNode)node.Tag;
                // Each node is marked as new, and its object gets the TreeNode's current Name,
                // Level, text and icon before it is sent.
                filterTreeNode.MarkAsNew();
                filterTreeNode.Name = node.Name;
                filterTreeNode.Level = node.Level;
                filterTreeNode.Description = node.Text;
                filterTreeNode.ImageIndex = node.ImageIndex;
                FTClient.Client.SendPacketToServer(filterTreeNode);
                foreach (TreeNode chNode in node.Nodes) SendNodeToServer(chNode);
            }
        }


        #endregion

        /// <summary>
        /// Every edit path goes through here, so SaveNeeded and Changed stay in step.
        /// </summary>
        protected void OnChanged()
        {
            saveNeeded = true;
            if (Changed != null) Changed();
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
                // Any button selects the node under the pointer, or clears the selection on empty
                // space, so the context menu acts on that node. Setting SelectedNode raises
                // AfterSelect first, and for a right click the menu settings below then override
                // its paste enabling.
                treeView1.SelectedNode = treeView1.GetNodeAt(e.X, e.Y);

                tnTargetNode = treeView1.SelectedNode;

                if (e.Button == MouseButtons.Right)
                {
                    
                    // On empty space only a root node can be added. Paste goes to the root level,
                    // while paste before and after have no sibling to work against.
                    if (treeView1.SelectedNode == null)
                    {
                        miDelete.Visible = false;
                        miAddTSCTag.Visible = false;
                        miAddNode.Visible = true;
                        toolStripMenuItem1.Visible = true;
                        tsmiCopy.Enabled = false;
                        tsmiCut.Enabled = false;
                        tsmiUnplacedTSC.Visible = false;

                        if (tnCopyPasteNode != null)
                        {
                            tsmiPaste.Enabled = true;
                            tsmiPasteBefore.Enabled = false;
                            tsmiPasteAfter.Enabled = false;
                        }
                        else
                        {
                            tsmiPaste.Enabled = false;
                            tsmiPasteBefore.Enabled = false;
                            tsmiPasteAfter.Enabled = false;
                        }

                    }
                    else if (treeView1.SelectedNode.Tag is FilterTreeNode)
                    {
                        miDelete.Visible = true;
                        miAddTSCTag.Visible = true;
                        miAddNode.Visible = true;
                        toolStripMenuItem1.Visible = true;
                        tsmiCopy.Enabled = true;
                        tsmiCut.Enabled = true;
                        tsmiUnplacedTSC.Visible = true;

                        if (tnCopyPasteNode != null)
                        {
                            tsmiPaste.Enabled = true;
                            tsmiPasteBefore.Enabled = true;
                            tsmiPasteAfter.Enabled = true;
                        }
                        else
                        {
                            tsmiPaste.Enabled = false;
                            tsmiPasteBefore.Enabled = false;
                            tsmiPasteAfter.Enabled = false;
                        }
                    }
                    else if (treeView1.SelectedNode.Tag is TSCTag)
                    {
                        miDelete.Visible = true;
                        miAddTSCTag.Visible = false;
                        miAddNode.Visible = false;
                        toolStripMenuItem1.Visible = false;
                        tsmiCopy.Enabled = true;
                        tsmiCut.Enabled = true;
                        tsmiUnplacedTSC.Visible = false;

                        // Plain paste would put the node inside the tag, so only paste before
                        // and after are offered.
                        if (tnCopyPasteNode != null)
                        {
                            tsmiPaste.Enabled = false;
                            tsmiPasteBefore.Enabled = true;
                            tsmiPasteAfter.Enabled = true;
                        }
                        else
                        {
                            tsmiPaste.Enabled = false;
                            tsmiPasteBefore.Enabled = false;
                            tsmiPasteAfter.Enabled = false;
                        }
                    }
                }
        }

        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
        }

        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void treeView1_DragOver(object sender, DragEventArgs e)
        {
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new TreeViewEventHandler(treeView1_AfterSelect), new object[] {sender, e});
            }
            else
            {
                tnTargetNode = e.Node;

                miDelete.Enabled = true;
                tsmiCopy.Enabled = true;
                tsmiCut.Enabled = true;
                if (tnCopyPasteNode != null)
                {
                    tsmiPaste.Enabled = !(e.Node.Tag is TSCTag);
                    tsmiPasteAfter.Enabled = true;
                    tsmiPasteBefore.Enabled = true;
                }
                else
                {
                    tsmiPaste.Enabled = false;
                    tsmiPasteAfter.Enabled = false;
                    tsmiPasteBefore.Enabled = false;
                }

                if (e.Node.Tag is FilterTreeNode)
                {
                    panel1.Controls.Clear();
                    treeNodeEdit.Dock = DockStyle.Fill;
                    panel1.Controls.Add(treeNodeEdit);
                    TreeNode pass = e.Node;
                    treeNodeEdit.LoadFilterTreeNode(ref pass);
                    if (!nodeChanging)
                    {
                        FTClient.Client.CurrentTagFilterIsTag = false;
                        FTClient.Client.CurrentTagFilter = ((FilterTreeNode)treeView1.SelectedNode.Tag).Filter;
                    }
                    treeNodeEdit.Focus();
                }
                else if (e.Node.Tag is TSCTag)
                {
                    panel1.Controls.Clear();
                    tscTagEdit.Dock = DockStyle.Fill;
                    panel1.Controls.Add(tscTagEdit);
                    TSCTag pass = (TSCTag)(e.Node.Tag);
                    TreeNode pass2 = e.Node;
                    tscTagEdit.LoadTSCTag(ref pass, ref pass2);
                    if (!nodeChanging)
                    {
                        FTClient.Client.CurrentTagFilterIsTag = true;
                        FTClient.Client.CurrentTagFilter = treeView1.SelectedNode.Name + ClientParameters.Parameters.Divider + treeView1.SelectedNode.Text;
                    }
                    tscTagEdit.Focus();
                }
            }
        }

        /// <summary>
        /// Only leaf nodes can be deleted. A node with children shows the localized refusal
        /// message.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                if (treeView1.SelectedNode.Nodes.Count > 0)
                {
                    MessageBox.Show(this, LS.Lang["CanNotDeleteNode", "Noden kan inte tas bort eftersom den har undernoder."], LS.Lang["CanNotDeleteNodeCaption", "Kan ej ta bort nod."], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {   
                    if (treeView1.SelectedNode.Tag is FilterTreeNode)
                    {
                        if (MessageBox.Show(this, LS.Lang["RemoveSelectedNode", "Vill du ta bort den valda noden?"], LS.Lang["RemoveSelectedNodeCaption", "Ta bort nod?"], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {   
                            // Removing a filter node marks the node tree for saving. The full
                            // upload then simply leaves that node out.
                            treeView1.SelectedNode.Remove();
                            OnChanged();
                            treeNodeEdit.SaveNeeded = true;
                        }
                    }
                    else if (treeView1.SelectedNode.Tag is TSCTag)
                    {
                        if (MessageBox.Show(this, LS.Lang["RemoveSelectedSchedule", "Vill du ta bort den valda tidkanalen?"], LS.Lang["RemoveSelectedScheduleCaption", "Ta bort tidkanal?"], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            ((TSCTag)treeView1.SelectedNode.Tag).Remove();
                            removedTags.Add((TSCTag)treeView1.SelectedNode.Tag);
                            treeView1.SelectedNode.Remove();
                            tscTagEdit.SaveNeeded = true;
                            OnChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new filter node under the selected node, or at the root when nothing is selected,
        /// and selects it so that it opens in the node editor.
        /// </summary>
        private void miAddNode_Click(object sender, EventArgs e)
        {
            FilterTreeNode ftn = new FilterTreeNode(true);

            if (treeView1.SelectedNode != null)
            {
                TreeNode newTn = new TreeNode();
                    newTn.ImageIndex = 0;
                    // The icon is copied from the first filter-node child, or index 0 if there is
                    // none.
                    foreach (TreeNode node in treeView1.SelectedNode.Nodes)
                    {
                        if(node.Tag is FilterTreeNode)
                        {
                            newTn.ImageIndex = node.ImageIndex;
                            break;
                        }
                    }
                newTn.SelectedImageIndex = newTn.ImageIndex;
                ftn.Description = newTn.Text;
                // Level here is the parent's level. SendNodeToServer overwrites it from
                // TreeNode.Level before sending.
                ftn.Level = treeView1.SelectedNode.Level;
                ftn.NodeType = NodeTypes.FILTER;
                ftn.ApplyToFilter = 1;
                newTn.Tag = ftn;
                treeView1.SelectedNode.Nodes.Add(newTn);
                treeView1.SelectedNode.Expand();
                treeView1.SelectedNode = newTn;
                treeNodeEdit.SaveNeeded = true;
                OnChanged();
            }
            else
            {
                int childCount = treeView1.Nodes.Count;
                TreeNode newTn = new TreeNode();
                if (childCount > 0)
                {
                    // A new root takes the icon of the last existing root.
                    newTn.ImageIndex = treeView1.Nodes[childCount - 1].ImageIndex;
                }
                else
                {
                    newTn.ImageIndex = 0;
                }
                newTn.SelectedImageIndex = newTn.ImageIndex;
                ftn.Description = newTn.Text;
                ftn.Level = 0;
                ftn.NodeType = NodeTypes.FILTER;
                ftn.ApplyToFilter = 1;
                newTn.Tag = ftn;
                treeView1.Nodes.Add(newTn);
                treeView1.SelectedNode = newTn;
                treeNodeEdit.SaveNeeded = true;
                OnChanged();
            }
        }

        /// <summary>
        /// The context menu offers this only on a filter node, so the cast holds. The new tag's
        /// Location is that node's Filter.
        /// </summary>
        private void miAddTSCTag_Click(object sender, EventArgs e)
        {
            TSCTag tag = new TSCTag();
            tag.Location = ((FilterTreeNode)treeView1.SelectedNode.Tag).Filter;
            tag.Description = LS.Lang["NewSchedule", "Ny tidkanal"];
            TreeNode node = new TreeNode(tag.Description);
            node.Name = tag.Location;
            node.ImageIndex = imageList1.Images.Count - 1;
            node.SelectedImageIndex = node.ImageIndex;
            node.Tag = tag;
            treeView1.SelectedNode.Nodes.Add(node);
            treeView1.SelectedNode = node;
            tscTagEdit.SaveNeeded = true;
            OnChanged();
        }

        private void uppdateraTrädToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When the tree arrives, client_AllTreeNodesRecieved rebuilds the view from the
            // client's data.
            FTClient.Client.RefreshTreeNodes();
        }

        private void expanderaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                treeView1.SelectedNode.ExpandAll();
            }
            else
            {
                treeView1.ExpandAll();
            }
        }

        /// <summary>
        /// Copy and Cut only record the node and the mode. NodeTransfer does the work at paste
        /// time.
        /// </summary>
        private void tsmiCopy_Click(object sender, EventArgs e)
        {
            tnCopyPasteNode = treeView1.SelectedNode;
            isCut = false;
        }

        private void tsmiCut_Click(object sender, EventArgs e)
        {
            tnCopyPasteNode = treeView1.SelectedNode;
            isCut = true;
        }

        private void tsmiPaste_Click(object sender, EventArgs e)
        {
                 // An index of -1 means the node is appended inside the target. A null target
                 // means the root level.
                 NodeTransfer(tnCopyPasteNode, tnTargetNode, isCut, -1);
        }

        private void tsmiPasteBefore_Click(object sender, EventArgs e)
        {
                // Inserting at the target's index places the node just before it among its
                // siblings. A root target has a null Parent, so the node lands at the root level.
                NodeTransfer(tnCopyPasteNode, tnTargetNode.Parent, isCut, tnTargetNode.Index);
        }

        private void tsmiPasteAfter_Click(object sender, EventArgs e)
        {
                NodeTransfer(tnCopyPasteNode, tnTargetNode.Parent, isCut, tnTargetNode.Index + 1);
        }

        protected void NodeTransfer(TreeNode source, TreeNode target, bool cut, int index)
        {
            // A cut node is not pasted into itself, whose removal would take the paste with it,
            // and a tag not at the root level, outside any filter node.
            for (TreeNode node = target; cut && (node != null); node = node.Parent) if (node == source) return;
            if ((source.Tag is TSCTag) && (target == null)) return;
            Cursor.Current = Cursors.WaitCursor;
            // The clone is inserted first, and only then is a cut source removed. A copy instead
            // has its tags and filter nodes replaced by clones so they become separate ones.
            TreeNode pasteNode = (TreeNode)source.Clone();
            if (index == -1)
            {
                if (target == null)
                {
                    treeView1.Nodes.Add(pasteNode);
                    if (cut) source.Remove();
                    else MarkNodeTSCTagsAsNew(pasteNode);
                }
                else
                {
                    target.Nodes.Add(pasteNode);
                    // The target is expanded so the pasted node can be seen.
                    target.Expand();
                    if (cut) source.Remove();
                    else MarkNodeTSCTagsAsNew(pasteNode);
                }
            }
            else
            {
                if (target == null)
                {
                    treeView1.Nodes.Insert(index, pasteNode);
                    if (cut) source.Remove();
                    else MarkNodeTSCTagsAsNew(pasteNode);
                }
                else
                {
                    target.Nodes.Insert(index, pasteNode);
                    if (cut) source.Remove();
                    else MarkNodeTSCTagsAsNew(pasteNode);
                }
            }
            
            // Filters and locations are recomputed from the new position once the paste is in
            // place.
            UpdateFilterAndLocation(pasteNode);
            FTClient.Client.HasChanges();
            OnChanged();
            // Both editors are marked, because a paste can move filter nodes and tags at the same
            // time.
            tscTagEdit.SaveNeeded = true;
            treeNodeEdit.SaveNeeded = true;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Builds a single node without children. It copies the display fields, clones the Tag, and
        /// marks the matching editor for saving.
        /// </summary>
        protected TreeNode CloneTreeNode(TreeNode node)
        {
            TreeNode outputNode = new TreeNode();
            outputNode.Name = node.Name;
            outputNode.Text = node.Text;
            outputNode.ImageIndex = node.ImageIndex;
            outputNode.SelectedImageIndex = node.SelectedImageIndex;

            if (node.Tag is FilterTreeNode)
            {
                outputNode.Tag = ((FilterTreeNode)node.Tag).Clone();
                treeNodeEdit.SaveNeeded = true;
            }
            else if (node.Tag is TSCTag)
            {
                outputNode.Tag = ((TSCTag)node.Tag).Clone();
                tscTagEdit.SaveNeeded = true;
            }

            return outputNode;
        }

        /// <summary>
        /// Gives a copied subtree its own objects. Every tag and filter node object is replaced by
        /// its Clone, at every depth.
        /// </summary>
        protected void MarkNodeTSCTagsAsNew(TreeNode node)
        {
            if (node.Tag is TSCTag)
            {
                // Each cloned tag also triggers OnChanged and marks the tags for saving.
                node.Tag = ((TSCTag)node.Tag).Clone();
                OnChanged();
                tscTagEdit.SaveNeeded = true;
            }
            else
            {
                // The pasted node's filter is derived anew, so it must not be the source's.
                node.Tag = ((FilterTreeNode)node.Tag).Clone();
                foreach (TreeNode childNode in node.Nodes)
                {
                    MarkNodeTSCTagsAsNew(childNode);
                }
            }
        }

        #region ILanguageSupport Members

        /// <summary>
        /// Sets the menu texts from LS.Lang, using the built-in text when a key has no entry. The
        /// call is moved to the GUI thread when needed.
        /// </summary>
        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
            }
            else
            {
                miAddNode.Text = LS.Lang["AddNodeLink", "Lägg till nod..."];
                miAddTSCTag.Text = LS.Lang["AddScheduleLink", "Lägg till tidkanal..."];
                tsmiCut.Text = LS.Lang["Cut", "Klipp ut"];
                tsmiCopy.Text = LS.Lang["Copy", "Kopiera"];
                tsmiPaste.Text = LS.Lang["Paste", "Klistra in"];
                tsmiPasteBefore.Text = LS.Lang["PasteBefore", "Klistra in Före"];
                tsmiPasteAfter.Text = LS.Lang["PasteAfter", "Klistra in Efter"];
                miDelete.Text = LS.Lang["Remove", "Ta bort..."];
                expanderaToolStripMenuItem.Text = LS.Lang["Expand", "Expandera"];
                uppdateraTrädToolStripMenuItem.Text = LS.Lang["RefreshTree", "Uppdatera träd"];
                tsmiUnplacedTSC.Text = LS.Lang["UnplacedSchedules", "Oplacerade tidkanaler"];
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The editors are not held in components and may not be on the panel, so they are
            // disposed here.
            if (treeNodeEdit != null)
            {
                treeNodeEdit.Dispose();
                treeNodeEdit = null;
            }
                
            if (tscTagEdit != null)
            {
                tscTagEdit.Dispose();
                tscTagEdit = null;
            }

            removedTags = null;
            tnCopyPasteNode = null;
            tnTargetNode = null;

            try
            {
                // Removing with a new delegate for the same method and target detaches the handler
                // added in the constructor. Any exception from this is swallowed.
                FTClient.Client.AllTreeNodesRecieved -= new NotificationEventHandler(client_AllTreeNodesRecieved);
                FTClient.Client.AllTSCTagsUpdated -= new NotificationEventHandler(client_AllTSCTagsUpdated);
                FTClient.Client.CurrentTagFilterChanged -= new NotificationEventHandler(client_CurrentTagFilterChanged);
                LS.Lang.Initialize -= new LanguageInitEventHandler(InitLanguage);
            }
            catch (Exception) { }


            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                // Exceptions from disposing the designer components or the base control are
                // swallowed.
                base.Dispose(disposing);
            }
            catch { }
        }


        /// <summary>
        /// Lays out the tree in the left pane of a split container with its width fixed, the editor
        /// panel in the right pane, and the node context menu. It also loads the image list from
        /// resources, whose last image serves as the tag icon.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexTimeSetup));
            this.panel1 = new System.Windows.Forms.Panel();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.cmsNodeEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miAddNode = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddTSCTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUnplacedTSC = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPasteBefore = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPasteAfter = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.expanderaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uppdateraTrädToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cmsNodeEdit.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 439);
            this.panel1.TabIndex = 2;
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.cmsNodeEdit;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(3, 13, 3, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.Size = new System.Drawing.Size(241, 439);
            this.treeView1.TabIndex = 3;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // cmsNodeEdit
            // 
            this.cmsNodeEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddNode,
            this.miAddTSCTag,
            this.tsmiUnplacedTSC,
            this.toolStripMenuItem1,
            this.tsmiCut,
            this.tsmiCopy,
            this.tsmiPaste,
            this.tsmiPasteBefore,
            this.tsmiPasteAfter,
            this.miDelete,
            this.toolStripSeparator1,
            this.expanderaToolStripMenuItem,
            this.uppdateraTrädToolStripMenuItem});
            this.cmsNodeEdit.Name = "contextMenuStrip1";
            this.cmsNodeEdit.Size = new System.Drawing.Size(190, 280);
            // 
            // miAddNode
            // 
            this.miAddNode.Name = "miAddNode";
            this.miAddNode.Size = new System.Drawing.Size(189, 22);
            this.miAddNode.Text = "Lägg till nod...";
            this.miAddNode.Click += new System.EventHandler(this.miAddNode_Click);
            // 
            // miAddTSCTag
            // 
            this.miAddTSCTag.Name = "miAddTSCTag";
            this.miAddTSCTag.Size = new System.Drawing.Size(189, 22);
            this.miAddTSCTag.Text = "Lägg till tidkanal...";
            this.miAddTSCTag.Click += new System.EventHandler(this.miAddTSCTag_Click);
            // 
            // tsmiUnplacedTSC
            // 
            this.tsmiUnplacedTSC.Name = "tsmiUnplacedTSC";
            this.tsmiUnplacedTSC.Size = new System.Drawing.Size(189, 22);
            this.tsmiUnplacedTSC.Text = "Oplacerade tidkanaler";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(186, 6);
            // 
            // tsmiCut
            // 
            this.tsmiCut.Enabled = false;
            this.tsmiCut.Name = "tsmiCut";
            this.tsmiCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.tsmiCut.Size = new System.Drawing.Size(189, 22);
            this.tsmiCut.Text = "Klipp ut";
            this.tsmiCut.Click += new System.EventHandler(this.tsmiCut_Click);
            // 
            // tsmiCopy
            // 
            this.tsmiCopy.Enabled = false;
            this.tsmiCopy.Name = "tsmiCopy";
            this.tsmiCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.tsmiCopy.Size = new System.Drawing.Size(189, 22);
            this.tsmiCopy.Text = "Kopiera";
            this.tsmiCopy.Click += new System.EventHandler(this.tsmiCopy_Click);
            // 
            // tsmiPaste
            // 
            this.tsmiPaste.Enabled = false;
            this.tsmiPaste.Name = "tsmiPaste";
            this.tsmiPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.tsmiPaste.Size = new System.Drawing.Size(189, 22);
            this.tsmiPaste.Text = "Klistra in";
            this.tsmiPaste.Click += new System.EventHandler(this.tsmiPaste_Click);
            // 
            // tsmiPasteBefore
            // 
            this.tsmiPasteBefore.Enabled = false;
            this.tsmiPasteBefore.Name = "tsmiPasteBefore";
            this.tsmiPasteBefore.Size = new System.Drawing.Size(189, 22);
            this.tsmiPasteBefore.Text = "Klistra in Före";
            this.tsmiPasteBefore.Click += new System.EventHandler(this.tsmiPasteBefore_Click);
            // 
            // tsmiPasteAfter
            // 
            this.tsmiPasteAfter.Enabled = false;
            this.tsmiPasteAfter.Name = "tsmiPasteAfter";
            this.tsmiPasteAfter.Size = new System.Drawing.Size(189, 22);
            this.tsmiPasteAfter.Text = "Klistra in Efter";
            this.tsmiPasteAfter.Click += new System.EventHandler(this.tsmiPasteAfter_Click);
            // 
            // miDelete
            // 
            this.miDelete.Enabled = false;
            this.miDelete.Name = "miDelete";
            this.miDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.miDelete.Size = new System.Drawing.Size(189, 22);
            this.miDelete.Text = "Ta bort...";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // expanderaToolStripMenuItem
            // 
            this.expanderaToolStripMenuItem.Name = "expanderaToolStripMenuItem";
            this.expanderaToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.expanderaToolStripMenuItem.Text = "Expandera";
            this.expanderaToolStripMenuItem.Click += new System.EventHandler(this.expanderaToolStripMenuItem_Click);
            // 
            // uppdateraTrädToolStripMenuItem
            // 
            this.uppdateraTrädToolStripMenuItem.Name = "uppdateraTrädToolStripMenuItem";
            this.uppdateraTrädToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.uppdateraTrädToolStripMenuItem.Text = "Uppdatera träd";
            this.uppdateraTrädToolStripMenuItem.Click += new System.EventHandler(this.uppdateraTrädToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "area.gif");
            this.imageList1.Images.SetKeyName(1, "connected16.png");
            this.imageList1.Images.SetKeyName(2, "blueball.png");
            this.imageList1.Images.SetKeyName(3, "greenball.png");
            this.imageList1.Images.SetKeyName(4, "next16.png");
            this.imageList1.Images.SetKeyName(5, "next16hover.png");
            this.imageList1.Images.SetKeyName(6, "duc.gif");
            this.imageList1.Images.SetKeyName(7, "fastighet.gif");
            this.imageList1.Images.SetKeyName(8, "hus16.png");
            this.imageList1.Images.SetKeyName(9, "system16.png");
            this.imageList1.Images.SetKeyName(10, "blå2.png");
            this.imageList1.Images.SetKeyName(11, "brun2.png");
            this.imageList1.Images.SetKeyName(12, "grön2.png");
            this.imageList1.Images.SetKeyName(13, "gul2.png");
            this.imageList1.Images.SetKeyName(14, "orange2.png");
            this.imageList1.Images.SetKeyName(15, "rosa2.png");
            this.imageList1.Images.SetKeyName(16, "röd2.png");
            this.imageList1.Images.SetKeyName(17, "flextime16.png");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(725, 439);
            this.splitContainer1.SplitterDistance = 241;
            this.splitContainer1.TabIndex = 4;
            // 
            // FlexTimeSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.PowderBlue;
            this.Controls.Add(this.splitContainer1);
            this.Name = "FlexTimeSetup";
            this.Size = new System.Drawing.Size(725, 439);
            this.cmsNodeEdit.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
