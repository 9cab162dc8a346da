using System;
using System.Drawing;
using System.Windows.Forms;

namespace FlexTimeTrace
{
    public class FlexTimeTrace_Main : Form
    {
        private System.ComponentModel.IContainer components;
        public ListBox listBox_Trace;

        public TcpSocketClient FlexTimeServerConnection;

        public FlexTimeTrace_Main.AddTraceListItem DelegateAddTraceListItem;

        public delegate void AddTraceListItem(string sFields);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Form Designer.
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            listBox_Trace = new ListBox();
            this.SuspendLayout();
            listBox_Trace.Dock = DockStyle.Fill;
            listBox_Trace.Font = new Font("Courier New", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            listBox_Trace.FormattingEnabled = true;
            listBox_Trace.IntegralHeight = false;
            listBox_Trace.ItemHeight = 16;
            listBox_Trace.Location = new Point(0, 0);
            listBox_Trace.Name = "listBox_Trace";
            listBox_Trace.ScrollAlwaysVisible = true;
            listBox_Trace.Size = new Size(568, 491);
            listBox_Trace.TabIndex = 0;
            listBox_Trace.Visible = false;
            listBox_Trace.KeyPress += listBox_Trace_KeyPress;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(568, 491);
            this.Controls.Add(listBox_Trace);
            this.Name = "FlexTimeTrace_Main";
            this.Text = "FlexTime Trace";
            this.Load += FlexTimeTrace_Main_Load;
            this.FormClosing += FlexTimeTrace_Main_FormClosing;
            this.ResumeLayout(false);
        }

        public FlexTimeTrace_Main()
        {
            InitializeComponent();
        }

        // Trace and log messages can be sent here.
        public void AddTraceListItemMethod(string sTraceLine)
        {
            // The list box starts hidden. A lone form feed from the server makes it visible, and
            // lines that arrive earlier are still added while it is hidden.
            if (sTraceLine == "\f") // Page feed character
            {
                listBox_Trace.Visible = true;
                return;
            }

            // If the currently selected item in the list box is the last item, make the last-added item selected also
            bool bSelected = (listBox_Trace.SelectedIndex == (listBox_Trace.Items.Count - 1));

            // Keep at most this number of items in the list for performance sake
            while (listBox_Trace.Items.Count > 1000)
            {
                listBox_Trace.Items.RemoveAt(0);
            }

            // Add the item
            listBox_Trace.Items.Add(sTraceLine);

            // Show the last-added item if it is appropriate
            if (bSelected)
            {
                listBox_Trace.SelectedIndex = (listBox_Trace.Items.Count - 1);
            }
        }

        // Something made the application close.
        private void FlexTimeTrace_Main_FormClosing(System.Object sender, FormClosingEventArgs e)
        {
            // This is null when Load closes the form before the connection is created.
            if (FlexTimeServerConnection != null)
            {
                FlexTimeServerConnection.Shutdown();
            }
        }

        // Determine the server address and connect to it.
        private void FlexTimeTrace_Main_Load(System.Object sender, System.EventArgs e)
        {
            // Assigned before Startup is given this form.
            DelegateAddTraceListItem = AddTraceListItemMethod;

            // Server IP address was not entered on the command line, so look it up
            if (FlexTimeTrace.sIPAddress.Length == 0)
            {
                // Get configuration data from the FlexTime.ini file
                int iListenPort = PrivateProfile.GetIniFileInt(PrivateProfile.IniFileFullname(), "General", "TraceToSocketListenPort", -1);
                // -1 is the default passed to GetIniFileInt, and 0 is treated as a missing key.
                // Any other negative value falls through to the fixed default port.
                if (iListenPort == -1) // File not found
                {
                    MessageBox.Show("FlexTime.ini could not be found.\r\n\r\nStart FlexTimeTrace using the /ServerAddress:xxx.xxx.xxx.xxx:yyyyy parameter.", "FlexTimeTrace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                else if (iListenPort == 0) // Key not found
                {
                    MessageBox.Show("TraceToSocketListenPort in FlexTime.ini could not be found or is set to 0\r\n\r\nChange it or start FlexTimeTrace using the /ServerAddress:xxx.xxx.xxx.xxx:yyyyy parameter.", "FlexTimeTrace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                else if (iListenPort > 0)
                {
                    FlexTimeTrace.sIPAddress = "127.0.0.1" + ":" + iListenPort.ToString();
                }
                else
                {
                    FlexTimeTrace.sIPAddress = "127.0.0.1:11666"; // Default
                }
            } // IPAddress length == 0

            // Connect to the server
            FlexTimeServerConnection = new TcpSocketClient();
            if (FlexTimeServerConnection.Startup(this, FlexTimeTrace.sIPAddress, 5000) == false)
            {
                this.Close();
                return;
            }

            // Focus on (select) the list box
            listBox_Trace.Focus();
        }

        // Send a key press back to the server
        private void listBox_Trace_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Send the key press back to the server
            FlexTimeServerConnection.SendString(e.KeyChar.ToString());

            // Handle the keystrokes shown below locally in this application as well

            if (e.KeyChar == 'i' || e.KeyChar == 'I' || e.KeyChar == 't' || e.KeyChar == 'T' || e.KeyChar == 'p' || e.KeyChar == 'P' || e.KeyChar == (char)Keys.Escape)
            {
                // Marking these keys handled keeps the list box from moving the selection itself.
                e.Handled = true;

                // Move to the end of the list of items
                if (listBox_Trace.Items.Count > 0)
                {
                    // Selecting the last item makes new lines keep following the end of the list.
                    listBox_Trace.SelectedIndex = (listBox_Trace.Items.Count - 1);
                }
            }
        }
    }
}
