/*
 * Edits the name, description, icon and filter of one TreeNode whose Tag is a FilterTreeNode,
 * writing every edit straight into the node. LoadFilterTreeNode must run first: the event handlers
 * dereference the stored node. It sets the loading flag so that filling the fields does not count
 * as an edit. Each real edit goes through OnChanged, which sets saveNeeded and raises Changed.
 * SaveChanges and ClearSave only reset that flag, because the node already holds the edits. A name
 * change rebuilds the filter string with CreateFilter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FlexTime.Client;
using System.Threading;

namespace FlexTime {
    public partial class TreeNodeEdit : UserControl, IFlexTimeUIComponent, ILanguageSupport {
        public event FlexTimeEventHandler Changed;
        bool saveNeeded;
        public bool SaveNeeded {
            get { return saveNeeded; }
            set { saveNeeded = value; }
        }
        public void ClearSave() {
            saveNeeded = false;
        }
        /// <summary>
        /// Nothing is written here; the handlers have already updated the node.
        /// </summary>
        public void SaveChanges() {
            saveNeeded = false;
        }
        /// <summary>
        /// The flag is set before Changed is raised, so handlers already see SaveNeeded as true.
        /// </summary>
        protected void OnChanged() {
            saveNeeded = true;
            if (Changed != null) Changed();
        }
        public void InitLanguage() {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            lblName.Text = LS.Lang["Name", "Namn"];
            lblDescription.Text = LS.Lang["Description", "Beskrivning"];
            lblIcon.Text=LS.Lang["Icon","Ikon"];
            lblFilter.Text=LS.Lang["Filter","Filter"];
        }

        /// <summary>
        /// While true, the control event handlers neither write to the node nor raise Changed.
        /// </summary>
        bool loading;
        TreeNode node;
        public TreeNodeEdit() {
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            InitializeComponent();
            // Adds one item per image, with the image index equal to the item index;
            // LoadFilterTreeNode and listType_SelectedIndexChanged rely on this one-to-one
            // mapping.
            for (int i = 0; i < imageList1.Images.Count; i++) {
                listType.Items.Add(new ListViewItem(LS.Lang["Icon","Ikon"]+" " + i.ToString(), i));
            }
        }

        /// <summary>
        /// The node's Tag must be a FilterTreeNode, or the cast fails.
        /// </summary>
        public void LoadFilterTreeNode(ref TreeNode node) {
            loading = true;
            this.node = node;
            txtName.Text = node.Name;
            txtDescription.Text = node.Text;
            txtFilter.Text = ((FilterTreeNode)node.Tag).Filter;
            // An ImageIndex outside the list, such as -1, leaves the icon list without a
            // selection.
            if (node.ImageIndex >= 0 && node.ImageIndex < listType.Items.Count) {
                listType.Items[node.ImageIndex].Selected = true;
            }
            loading = false;
        }

        /// <summary>
        /// A FOLDER node gets "!", and a CUSTOMFILTER node keeps its stored filter. Any other node
        /// gets the typed name, prefixed with the name of each FILTER-type ancestor. With divider
        /// "/" and the path A(FILTER) &gt; B(FOLDER) &gt; C, this gives "A/C".
        /// </summary>
        string CreateFilter(TreeNode treeNode) {
            string sRet;
            if (((FilterTreeNode)treeNode.Tag).NodeType == NodeTypes.FOLDER) //blank line
            {
                sRet = "!";  
            }
            else if (((FilterTreeNode)treeNode.Tag).NodeType == NodeTypes.CUSTOMFILTER) //headings
            {
                sRet = ((FilterTreeNode)treeNode.Tag).Filter;
            }
            else {
                sRet = txtName.Text;
                // A root node at level 0 has no ancestors, so its filter is just its own name.
                if (treeNode.Level > 0) {
                    TreeNode t = treeNode.Parent;
                    do {
                        if ((((FilterTreeNode)t.Tag).NodeType == NodeTypes.FILTER)) {
                            sRet = t.Name + ClientParameters.Parameters.Divider + sRet;
                        }
                        t = t.Parent;
                    } while (t != null && t.Level >= 0);
                }
            }
            return sRet;
        }
        /// <summary>
        /// Cancelling keeps focus in the name box. The divider is barred because CreateFilter uses
        /// it to join ancestor names.
        /// </summary>
        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            if (!loading) {
                string div = ClientParameters.Parameters.Divider;
                if (txtName.Text.Length == 0) {
                    MessageBox.Show(this, LS.Lang["NodeNeedsName", "Noden måste ha ett namn."],
                        LS.Lang["NodeNeedsNameCaption", "Namn saknas."], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
                else if (txtName.Text.Contains("*") || txtName.Text.Contains(div)) {
                    MessageBox.Show(this, LS.Lang["NameCanNotContain", "Namnet får ej innehålla"] + " [*," + div + "]",
                        LS.Lang["NameCanNotContainCaption", "Ogiltiga tecken."], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
            }
        }
        private void txtName_Validated(object sender, EventArgs e) {
            // This runs only when the name really changed. Filling an empty description also fires
            // txtDescription_TextChanged, which sets node.Text.
            if (!loading && node.Name != txtName.Text) {
                node.Name = txtName.Text;
                if (txtDescription.Text.Length == 0) {
                    txtDescription.Text = txtName.Text;
                }
                ((FilterTreeNode)node.Tag).Filter = CreateFilter(node);
                txtFilter.Text = ((FilterTreeNode)node.Tag).Filter;
                OnChanged();
            }
        }

        private void listType_SelectedIndexChanged(object sender, EventArgs e) {
            // This also runs when SelectedImageIndex differs from ImageIndex, so both are kept
            // equal; a cleared selection is ignored.
            if (!loading && listType.SelectedIndices.Count > 0
                && (node.ImageIndex != listType.SelectedIndices[0] ||
                node.SelectedImageIndex != node.ImageIndex)) {
                node.ImageIndex = listType.SelectedIndices[0];
                node.SelectedImageIndex = node.ImageIndex;
                OnChanged();
            }
        }

        /// <summary>
        /// Each keystroke writes node.Text and marks the node changed.
        /// </summary>
        private void txtDescription_TextChanged(object sender, EventArgs e) {
            if (!loading) {
                node.Text = txtDescription.Text;
                OnChanged();
            }
        }
    }
}
