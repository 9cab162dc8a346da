/*
 * Hosts a FlexTimeAx control in a window and drives it with text commands. The command-line
 * arguments run once, when the form is first shown, and after that each line typed in the bottom
 * box runs when Enter is pressed. Execute turns each line into either a parameter write or an
 * action on the control. The control's Request and Error events are echoed to the console and the
 * status bar, and a Close request shuts the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FlexTime;

namespace FlexTimeDebug
{
    /// <summary>
    /// Does the SCADA host's part for FlexTimeAx: parameters and actions in, Request and Error out.
    /// </summary>
    public class FlexTimeDebug_Main : Form
    {
        private FlexTimeAx flexTimeAx1;
        private TextBox txtCommand;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblStatus;
        private string[] startLines;

        private void InitializeComponent()
        {
            flexTimeAx1 = new FlexTimeAx();
            txtCommand = new TextBox();
            statusStrip1 = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            this.SuspendLayout();
            flexTimeAx1.Dock = DockStyle.Fill;
            flexTimeAx1.Name = "flexTimeAx1";
            flexTimeAx1.Request += flexTimeAx1_Request;
            flexTimeAx1.Error += flexTimeAx1_Error;
            txtCommand.Dock = DockStyle.Bottom;
            txtCommand.Name = "txtCommand";
            txtCommand.KeyDown += txtCommand_KeyDown;
            statusStrip1.Items.Add(lblStatus);
            statusStrip1.Name = "statusStrip1";
            this.ClientSize = new Size(1200, 850);
            this.Controls.Add(flexTimeAx1);
            this.Controls.Add(txtCommand);
            this.Controls.Add(statusStrip1);
            this.Name = "FlexTimeDebug_Main";
            this.Text = "FlexTime Debug";
            this.Shown += FlexTimeDebug_Main_Shown;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FlexTimeDebug_Main(string[] args)
        {
            // The arguments are only stored here and run from Shown, after the control exists and
            // is displayed.
            startLines = args;
            InitializeComponent();
        }

        private void FlexTimeDebug_Main_Shown(object sender, EventArgs e)
        {
            foreach (string line in startLines)
            {
                Execute(line);
            }
        }

        /// <summary>
        /// Name=Value sets the parameter Name; any other word is given to the control as an action.
        /// </summary>
        public void Execute(string line)
        {
            line = line.Trim();
            int eq = line.IndexOf('=');
            // Only the first '=' splits, so "A = B=C" sets parameter "A" to "B=C". A line starting
            // with '=' has no name and is sent whole as an action.
            if (eq > 0)
            {
                flexTimeAx1.ParameterType = line.Substring(0, eq).Trim();
                flexTimeAx1.ParameterData = line.Substring(eq + 1).Trim();
            }
            else if (line.Length > 0)
            {
                flexTimeAx1.ActionType = line;
                flexTimeAx1.Action();
            }
        }

        private void txtCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Execute(txtCommand.Text);
                txtCommand.Clear();
                // This stops the TextBox from handling the Enter keystroke itself.
                e.SuppressKeyPress = true;
            }
        }

        private void Report(string text)
        {
            Console.WriteLine(text);
            lblStatus.Text = text;
        }

        private void flexTimeAx1_Request()
        {
            Report("Request " + flexTimeAx1.RequestType + " " + flexTimeAx1.RequestData);
            if (flexTimeAx1.RequestType == "Close")
            {
                this.Close();
            }
        }

        private void flexTimeAx1_Error()
        {
            Report("Error " + flexTimeAx1.ErrorType + " " + flexTimeAx1.ErrorData);
        }
    }
}
