/*
 * Provides a user control with three tabs: a filter tree built from the client's filter tree
 * nodes, a checked list of categories, and a tree of week and calendar schedules. The constructor
 * subscribes to client notifications, and each handler first re-runs itself on the GUI thread
 * through Invoke when called from another thread, then reloads the tree, the categories or the
 * schedules. User choices set the filter string, category list, week index or calendar bytes
 * exposed by the properties, and then raise FilterChanged, CategoryChanged, WeekChanged or
 * CalendarChanged so listeners can read them. Selecting a tree node also writes its name to the
 * client's CurrentTagFilter, and a change of that filter reselects the matching node; nodeChanging
 * keeps that reselection from being written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;

namespace FlexTime
{
    public partial class FilterTree : UserControl, ILanguageSupport
    {
        /// <summary>
        /// While true, checkedListBox1_ItemCheck neither rebuilds the category list nor raises
        /// CategoryChanged.
        /// </summary>
        private bool clearCheckState;
        /// <summary>
        /// Holds one byte taken from the key of the chosen calendar schedule node; set to null when
        /// a week schedule is chosen.
        /// </summary>
        private byte[] calendars;
        /// <summary>
        /// Name of the chosen tree node, or the configured parameter filter, with "*" appended;
        /// empty until the first selection or double-click.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// Texts of the checked categories, rebuilt from scratch on every check change.
        /// </summary>
        private List<string> categories = new List<string>();
        /// <summary>
        /// Index into the client's weekSchedules of the chosen week schedule; -1 until one is
        /// chosen and after a calendar schedule is chosen.
        /// </summary>
        private int week = -1;

        #region Инициализация
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="T:FlexTime.FilterTree" />.
        /// </summary>
        public FilterTree()
        {
            // Builds the controls before any handler is attached, so a notification can never
            // reach a control that does not exist yet.
            InitializeComponent();
            // All these handlers are detached again in Dispose, so notifications stop reaching a
            // disposed control.
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
                       
            FTClient.Client.AllTreeNodesRecieved += new NotificationEventHandler(client_AllTreeNodesRecieved);
            FTClient.Client.CategoriesUpdated += new NotificationEventHandler(client_CategoriesUpdated);
            FTClient.Client.ClientInitialized += new NotificationEventHandler(client_ClientInitialized);
            FTClient.Client.CurrentTagFilterChanged += new NotificationEventHandler(client_CurrentTagFilterChanged);
        }

        /// <summary>
        /// Reselects the tree node only when the current selection no longer matches the client's
        /// current tag filter; a selected node whose Tag is neither TSCTag nor FilterTreeNode never
        /// triggers a reselect.
        /// </summary>
        void client_CurrentTagFilterChanged(string message)
        {
            // Notifications may arrive on another thread; Invoke runs this same handler on the GUI
            // thread and the current call returns.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_CurrentTagFilterChanged), new object[] { message });
                return;
            }

            bool select = false;

            if (this.treeView1.SelectedNode == null)
            {
                select = true;
            }
            else if (this.treeView1.SelectedNode.Tag is TSCTag)
            {
                // A tag node matches when its Name, the divider and its Text joined give the
                // filter; for example, with divider "." a node named "A.B" with text "T1" matches
                // "A.B.T1".
                if (this.treeView1.SelectedNode.Name + ClientParameters.Parameters.Divider + this.treeView1.SelectedNode.Text != FTClient.Client.CurrentTagFilter)
                {
                    select = true;
                }
            }
            else if (this.treeView1.SelectedNode.Tag is FilterTreeNode && ((FilterTreeNode)this.treeView1.SelectedNode.Tag).Filter != FTClient.Client.CurrentTagFilter)
            {
                select = true;
            }

            if(select)
            {
                // Marks the coming AfterSelect as caused by the client, so treeView1_AfterSelect
                // does not write the node name back to CurrentTagFilter.
                this.nodeChanging = true;
                TreeNodeSelect();
            }

            // Reset in every case, including when no reselect took place.
            this.nodeChanging = false;
        }
                
        /// <summary>
        /// The schedule tree is rebuilt from the client's schedule lists once the client reports it
        /// is initialized.
        /// </summary>
        void client_ClientInitialized(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_ClientInitialized), new object[] { message });
                return;
            }

            InitSchedules();
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Gets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public string Filter
        {
            get
            {
                return filter;
            }
        }

        /// <summary>
        /// Joins the checked category texts with commas, e.g. ["A","B"] gives "A,B"; no checked
        /// category gives an empty string.
        /// </summary>
        public string Categories
        {
            get
            {
                string res = "";
                for (int i = 0; i < categories.Count; i++)
                {
                    if (i > 0)
                    {
                        res += ",";
                    }
                    res += categories[i];
                }
                return res;
            }
        }

        public int WeekSchedule
        {
            get
            {
                return week;
            }
        }

        /// <summary>
        /// Returns the field's array itself, so a caller that changes its contents changes this
        /// control's state.
        /// </summary>
        public byte[] CalendarSchedule
        {
            get
            {
                return calendars;
            }
        } 
        #endregion

        #region Методы
        #region Загрузка

        /// <summary>
        /// Initializes the categories.
        /// </summary>
        public void InitCategories()
        {
            // Items are recreated unchecked each time; the categories field is not cleared here
            // and keeps the texts chosen before.
            checkedListBox1.Items.Clear();

            if (FTClient.Client.Categories != null)
            {
                // Categories are shown in sorted order; a null list leaves the box empty.
                foreach (string category in FTClient.Client.Categories.OrderBy(c => c))
                {
                    ListItem li = new ListItem(category);
                    checkedListBox1.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// Goes through the schedulelists and adds the names of the schedules.
        /// </summary>
        public void InitSchedules()
        {
            // The root node names "WEEK" and "CAL" are what twScheman_MouseClick and
            // FilterByScheman test to tell the two kinds apart.
            TreeNode weekRoot = new TreeNode(LS.Lang["WeekSchedules", "Veckoscheman"]);
            weekRoot.Name = "WEEK";
            weekRoot.BackColor = Color.Khaki;
            // Null entries and entries not in use are skipped, so child positions do not match
            // array indexes; the index is kept in each child's Name instead.
            for (int i = 0; i < FTClient.Client.Schedules.weekSchedules.Length; i++)
            {
                if (FTClient.Client.Schedules.weekSchedules[i] != null)
                {
                    if (FTClient.Client.Schedules.weekSchedules[i].InUse)
                    {
                        weekRoot.Nodes.Add(i.ToString(), FTClient.Client.Schedules.weekSchedules[i].Name);
                    }
                }
            }

            TreeNode calRoot = new TreeNode(LS.Lang["CalendarSchedules", "Kalenderscheman"]);
            calRoot.Name = "CAL";
            calRoot.BackColor = Color.Silver;
            for (int i = 0; i < FTClient.Client.Schedules.globalPeriodSchedules.Length; i++)
            {
                if (FTClient.Client.Schedules.globalPeriodSchedules[i] != null)
                {
                    if (FTClient.Client.Schedules.globalPeriodSchedules[i].InUse)
                    {
                        // Calendar keys are offset by GLOBALPERIODSCHEDULE_MININDEX, so for i = 2
                        // the key is 2 plus that constant.
                        calRoot.Nodes.Add((i + Constants.GLOBALPERIODSCHEDULE_MININDEX).ToString(), FTClient.Client.Schedules.globalPeriodSchedules[i].Name);
                    }
                }
            }

            // The old nodes are cleared only after both new roots are built.
            twScheman.Nodes.Clear();
            twScheman.Nodes.Add(weekRoot);
            twScheman.Nodes.Add(calRoot);
            twScheman.ExpandAll();
        }


        /// <summary>
        /// Загружает дерево фильтров.
        /// </summary>
        public void LoadFilterTree()
        {
            // Keeps only nodes that agree with the configured filter over their shared length;
            // with parameter filter "A.B", node "A" and node "A.B.C" are kept, node "A.C" is
            // dropped, and an empty parameter filter keeps all nodes.
            treeView1.Nodes.Clear();

            Dictionary<string, TreeNode> nodeDict = new Dictionary<string, TreeNode>();

            // Sorting by Filter places a parent, whose filter is a prefix of its children's,
            // before them, so the parent is already in nodeDict when a child arrives.
            foreach (FilterTreeNode n in from n in FTClient.Client.FilterTreeNodes
                                         where n.Filter.StartsWith(ClientParameters.Parameters.Filter.Substring(0, Math.Min(n.Filter.Length, ClientParameters.Parameters.Filter.Length)))
                                         orderby n.Filter
                                         select n)
            {
                try
                {
                    TreeNode newnode = new TreeNode(n.Description)
                    {
                        ImageIndex = n.ImageIndex,
                        SelectedImageIndex = n.ImageIndex,
                        Name = n.Filter,
                        Tag = n
                    };
                    // A duplicate filter makes Dictionary.Add throw; the catch below shows the
                    // message and that node is skipped.
                    nodeDict.Add(n.Filter, newnode);

                    // Strips the node's own name and one divider character; for Filter "A.B.C" and
                    // Name "C" this keeps the first 5 - 1 - 1 = 3 characters, "A.B".
                    string parentFilter = (n.Level != 0) ? n.Filter.Substring(0, n.Filter.Length - n.Name.Length - 1) : "";

                    // A non-root node whose parent was filtered out or not loaded is added nowhere
                    // and does not appear.
                    if (nodeDict.ContainsKey(parentFilter))
                    {
                        nodeDict[parentFilter].Nodes.Add(newnode);
                    }
                    if (n.Level == 0)
                    {
                        treeView1.Nodes.Add(newnode);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // After a reload the node matching the current filter is selected again.
            TreeNodeSelect();
        }


        /// <summary>
        /// Selects the node that best matches the client's current tag filter, or the parameter
        /// filter when that is empty; because &amp;&amp; binds tighter than ||, a non-empty tag
        /// filter alone is enough to enter.
        /// </summary>
        protected void TreeNodeSelect()
        {
            if ((ClientParameters.Parameters.Filter.Length > 0) && (treeView1.Nodes.Count > 0) || (FTClient.Client.CurrentTagFilter.Length > 0))
            {
                // Första kolla aktuell tagg
                string filter = (FTClient.Client.CurrentTagFilter.Length > 0) ? FTClient.Client.CurrentTagFilter : ClientParameters.Parameters.Filter;
                // Holds the name of the matching root, passed as the starting path to
                // TreeNodeSelectHelper.
                string hittat = "";
                TreeNode tn = null;

                // Everything is collapsed first so that only the path down to the new selection
                // ends up expanded.
                treeView1.CollapseAll();
                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    tn = treeView1.Nodes[i];
                    // The length check keeps Substring from throwing when a root name is longer
                    // than the filter; the first root whose name is a prefix of the filter wins.
                    if (tn.Name.Length <= filter.Length && tn.Name == filter.Substring(0, tn.Name.Length))
                    {
                        hittat = tn.Name;
                        tn = TreeNodeSelectHelper(ref tn, hittat, filter);
                        break;
                    }
                    tn = null;
                }
                // If no root prefix-matches, nothing is selected. The helper returns null when
                // nothing below a matching root matches, which clears the selection.
                treeView1.SelectedNode = tn;
            }
        }

        /// <summary>
        /// Walks down from node along children whose names are prefixes of filter, expanding each
        /// one; it returns an exact match, or the deepest prefix-matching leaf, or null when no
        /// child matches. With filter "A.B.C", root "A" and a childless child "A.B", the result is
        /// "A.B".
        /// </summary>
        protected TreeNode TreeNodeSelectHelper(ref TreeNode node, string path, string filter)
        {
            TreeNode selectThisNode = null;
            string subPath = path;
            if (subPath.Length <= filter.Length && subPath == filter.Substring(0, subPath.Length))
            {
                if (subPath == filter)
                {
                    selectThisNode = node;
                    // ExpandSelectedNode decides whether the chosen node also shows its own
                    // children.
                    if (ClientParameters.Parameters.ExpandSelectedNode)
                    {
                        selectThisNode.Expand();
                    }
                }
                else
                {
                    node.Expand();

                    for (int j = 0; j < node.Nodes.Count; j++)
                    {
                        subPath = node.Nodes[j].Name;
                        if (subPath.Length <= filter.Length && subPath == filter.Substring(0, subPath.Length))
                        {
                            if (subPath == filter)
                            {
                                selectThisNode = node.Nodes[j];
                                if (ClientParameters.Parameters.ExpandSelectedNode)
                                {
                                    selectThisNode.Expand();
                                }
                                break;
                            }
                            else
                            {
                                TreeNode tn = node.Nodes[j];
                                tn.Expand();
                                if (tn.Nodes.Count > 0)
                                {
                                    // Only the first prefix-matching child is followed; the loop
                                    // stops there whatever the recursion returns.
                                    selectThisNode = TreeNodeSelectHelper(ref tn, subPath, filter);
                                    break;
                                }
                                else
                                {
                                    selectThisNode = tn;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return selectThisNode;
        }
        #endregion

        #region Интеракция между компонентом
        /// <summary>
        /// Set only around the reselect in client_CurrentTagFilterChanged and checked in
        /// treeView1_AfterSelect.
        /// </summary>
        private bool nodeChanging = false;
        private void client_CategoriesUpdated(string message)
        {
            // Any exception, including one from Invoke, is swallowed, so a failed refresh leaves
            // the previous list in place.
            try
            {
                if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                {
                    this.Invoke(new NotificationEventHandler(client_CategoriesUpdated), new object[] { message });
                    return;
                }

                InitCategories();
            }
            catch (Exception)
            {
            }
        }

        private void client_AllTreeNodesRecieved(string message)
        {
            // This handler has no catch, so an exception from Invoke or from loading reaches the
            // code that raised the notification.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(client_AllTreeNodesRecieved), new object[] { message });
                return;
            }
            LoadFilterTree();
        } 
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Never sets a filter less specific than the configured one; with parameter filter "A.B",
        /// selecting node "A" gives "A.B*".
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Name.Length >= ClientParameters.Parameters.Filter.Length)
            {
                this.filter = e.Node.Name + "*";
            }
            else
            {
                this.filter = ClientParameters.Parameters.Filter + "*";
            }

            // Both names are split on the divider so that their depths, counted in segments, can
            // be compared.
            string[] nodeName = e.Node.Name.Split(new string[] { ClientParameters.Parameters.Divider }, StringSplitOptions.None);
            string[] curFilter = FTClient.Client.CurrentTagFilter.Split(new string[] { ClientParameters.Parameters.Divider }, StringSplitOptions.None);
            
            bool newFilter = false;                                                            

            // A node deeper than the current filter, or two or more levels shallower, always
            // counts as a new filter.
            if (nodeName.Length > curFilter.Length || nodeName.Length < curFilter.Length - 1)
            {
                newFilter = true;
            }
            else if (nodeName.Length < curFilter.Length && !FTClient.Client.CurrentTagFilterIsTag)
            {
                newFilter = true;
            }
            else if (nodeName.Length == curFilter.Length && e.Node.Name != FTClient.Client.CurrentTagFilter)
            {
                newFilter = true;
            }
            else if (nodeName.Length == curFilter.Length - 1)
            {
                if ((e.Node.Name.Length <= FTClient.Client.CurrentTagFilter.Length
                    && e.Node.Name != FTClient.Client.CurrentTagFilter.Substring(0, e.Node.Name.Length))
                    || e.Node.Name.Length > FTClient.Client.CurrentTagFilter.Length)
                {
                    newFilter = true;
                }
            }

            // Skipped while nodeChanging is set, so a selection made in response to the client is
            // not written back to it.
            if (newFilter && !nodeChanging)
            {
                FTClient.Client.CurrentTagFilterIsTag = false;
                FTClient.Client.CurrentTagFilter = e.Node.Name;
            }

            // Raised on every selection, even when CurrentTagFilter was left unchanged.
            OnFilterChanged("");
        }

        #region Delegater
        /// <summary>
        /// Provoke a FilterChanged event.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void OnFilterChanged(string message)
        {
            // Nothing is raised without subscribers; every caller in this class passes an empty
            // message, and listeners read the properties instead.
            if (FilterChanged != null)
            {
                FilterChanged(message);
            }
        }

        /// <summary>
        /// Provokes a CategoryChanged event.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void OnCategoryChanged(string message)
        {
            if (CategoryChanged != null)
            {
                CategoryChanged(message);
            }
        }

        /// <summary>
        /// Provokes a WeekChanged event.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void OnWeekChanged(string message)
        {
            if (WeekChanged != null)
            {
                WeekChanged(message);
            }
        }
        /// <summary>
        /// Provokes a CalendarChanged event.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void OnCalendarChanged(string message)
        {
            if (CalendarChanged != null)
            {
                CalendarChanged(message);
            }
        }

        /// <summary>
        /// Occurs when [filter changed].
        /// </summary>
        public event NotificationEventHandler FilterChanged;

        /// <summary>
        /// Occurs when [category changed].
        /// </summary>
        public event NotificationEventHandler CategoryChanged;

        /// <summary>
        /// Occurs when [week changed].
        /// </summary>
        public event NotificationEventHandler WeekChanged;

        /// <summary>
        /// Occurs when [calendar changed].
        /// </summary>
        public event NotificationEventHandler CalendarChanged;

        #endregion

        /// <summary>
        /// ItemCheck fires before the item's state changes, so CheckedItems still holds the old
        /// state; the changing item is added only when it becomes checked and is skipped in the
        /// loop, so unchecking drops it. With B checked, checking A gives "A,B"; then unchecking B
        /// gives "A".
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!this.clearCheckState)
            {
                this.categories.Clear();
                if (e.NewValue == CheckState.Checked)
                {
                    this.categories.Add(((ListItem)checkedListBox1.Items[e.Index]).Text);
                }
                foreach (ListItem li in checkedListBox1.CheckedItems)
                {
                    // Compares item references, so only the item being changed is skipped, even
                    // when two items have equal text.
                    if (li != checkedListBox1.Items[e.Index])
                    {
                        this.categories.Add(li.Text);
                    }
                }

                OnCategoryChanged("");
            }
        }

        private void twScheman_MouseClick(object sender, MouseEventArgs e)
        {
            // Uses the node under the pointer; a click on a root node or on empty space raises
            // nothing.
            TreeNode tn = twScheman.GetNodeAt(e.Location);
            if (tn != null)
            {
                if (tn.Level == 1 && tn.Parent.Name == "WEEK")
                {
                    calendars = null;
                    week = int.Parse(tn.Name);
                    OnWeekChanged("");
                }
                else if (tn.Level == 1 && tn.Parent.Name == "CAL")
                {
                    week = -1;
                    // Keeps the first byte from BitConverter, the low-order byte on a
                    // little-endian machine; key 300 gives bytes 2C 01 00 00 and the value 44.
                    calendars = new byte[] { BitConverter.GetBytes(int.Parse(tn.Name))[0] };
                    OnCalendarChanged("");
                }
            }
        }

        /// <summary>
        /// Filters the by scheman.
        /// </summary>
        protected void FilterByScheman()
        {
            // Repeats the click logic for the node already selected, so returning to the schedule
            // tab raises the earlier choice again; with nothing selected no event is raised.
            TreeNode tn = twScheman.SelectedNode;
            if (tn != null)
            {
                if (tn.Level == 1 && tn.Parent.Name == "WEEK")
                {
                    calendars = null;
                    week = int.Parse(tn.Name);
                    OnWeekChanged("");
                }
                else if (tn.Level == 1 && tn.Parent.Name == "CAL")
                {
                    week = -1;
                    calendars = new byte[] { BitConverter.GetBytes(int.Parse(tn.Name))[0] };
                    OnCalendarChanged("");
                }
            }
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs re-raises the event for that tab's choice, so listeners move to that
            // kind of filter; the indexes follow the order the designer adds the pages.
            switch (tabControl1.SelectedIndex)
            {
                case 0:
                    {
                        OnFilterChanged("");
                    }
                    break;
                case 1:
                    {
                        OnCategoryChanged("");
                    }
                    break;
                case 2:
                    {
                        FilterByScheman();
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Computes the filter as AfterSelect does but leaves CurrentTagFilter alone, raising
        /// FilterChanged again for the same node.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Name.Length >= ClientParameters.Parameters.Filter.Length)
            {
                this.filter = e.Node.Name + "*";
            }
            else
            {
                this.filter = ClientParameters.Parameters.Filter + "*";
            }
            OnFilterChanged("");
        } 
        #endregion

        #region Инициализация языка
        /// <summary>
        /// Инициализация языка.
        /// </summary>
        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                // The language handler takes no arguments, so Invoke is called without an argument
                // array.
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }

            // The second argument of each lookup is the same text the designer sets; the schedule
            // root names change only when InitSchedules runs again.
            tpTree.Text = LS.Lang["TreeStructure", "Trädstruktur"];
            tpCategory.Text = LS.Lang["Categories", "Kategorier"];
            tpSchedule.Text = LS.Lang["Schedules", "Scheman"];           
        } 
        #endregion
        #endregion
    }
}
