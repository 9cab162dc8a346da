#region Using Statements

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FlexTime.Client;

#endregion

namespace FlexTime.Helpers
{
    /// <summary>
    /// Text box for an expression of SCADA variable tags. The button asks the server for its
    /// variable tags (those starting with the selected text, or all) and lists them; the chosen
    /// name replaces the selection, or the whole text when UseTagNoPar is set.
    /// </summary>
    public class CitectTextBox : UserControl
    {
        private TextBox txtText;
        private Button btnTags;
        private ContextMenuStrip cmsTags;
        private bool useTagNoPar;

        /// <summary>
        /// Construct new control
        /// </summary>
        public CitectTextBox()
        {
            txtText = new TextBox();
            btnTags = new Button();
            cmsTags = new ContextMenuStrip();

            txtText.Dock = DockStyle.Fill;
            txtText.TextChanged += new EventHandler(txtText_TextChanged);
            btnTags.Dock = DockStyle.Right;
            btnTags.Width = 25;
            btnTags.Text = "...";
            btnTags.Click += new EventHandler(btnTags_Click);

            this.Controls.Add(txtText);
            this.Controls.Add(btnTags);
            this.Height = txtText.Height;
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        /// <summary>
        /// True for a box that holds one tag only: the chosen name replaces all of the text.
        /// </summary>
        public bool UseTagNoPar
        {
            set { useTagNoPar = value; }
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        private void btnTags_Click(object sender, EventArgs e)
        {
            FTClient.Client.CitectTagsRecieved -= new NotificationEventHandler(client_CitectTagsRecieved);
            FTClient.Client.CitectTagsRecieved += new NotificationEventHandler(client_CitectTagsRecieved);
            FTClient.Client.GetCitectTags(txtText.SelectedText + "*");
        }

        /// <summary>
        /// Raised on a worker thread when the server's list has come; the menu is built on the
        /// GUI thread.
        /// </summary>
        private void client_CitectTagsRecieved(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                if (!this.IsDisposed) this.Invoke(new NotificationEventHandler(client_CitectTagsRecieved), new object[] { message });
                return;
            }
            FTClient.Client.CitectTagsRecieved -= new NotificationEventHandler(client_CitectTagsRecieved);

            cmsTags.Items.Clear();
            foreach (CitectVariableTag tag in FTClient.Client.CitectTags)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(tag.VariableTagName);
                item.ToolTipText = tag.IODeviceName + " " + tag.Address + " " + tag.Comment;
                item.Click += new EventHandler(tagItem_Click);
                cmsTags.Items.Add(item);
            }
            if (cmsTags.Items.Count == 0)
            {
                cmsTags.Items.Add(LS.Lang["NoCitectTags", "Inga taggar"]).Enabled = false;
            }
            cmsTags.Show(btnTags, new Point(0, btnTags.Height));
        }

        private void tagItem_Click(object sender, EventArgs e)
        {
            if (useTagNoPar)
            {
                txtText.Text = ((ToolStripMenuItem)sender).Text;
            }
            else
            {
                txtText.SelectedText = ((ToolStripMenuItem)sender).Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            FTClient.Client.CitectTagsRecieved -= new NotificationEventHandler(client_CitectTagsRecieved);
            if (disposing)
            {
                cmsTags.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
