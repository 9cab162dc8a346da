/*
 * A user control that shows a read-only, timestamped log in a rich text box, with menu items to
 * clear the log and to save it as an RTF file. Callers add lines through AddToLog, which checks
 * whether it runs on the thread recorded as the GUI thread; if not, it uses Invoke and the private
 * AddNewLine event to run on the control's thread. The save and language handlers use the same
 * check. Clear empties the box and writes a start marker, and the constructor calls it once
 * InitializeComponent has created the box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FlexTime
{
    using Client;

    /// <summary>
    /// Summary description for DebugCtrl.
    /// </summary>
    public class DebugCtrl : System.Windows.Forms.UserControl, ILanguageSupport
    {
        /// <summary>
        /// The private event wraps DebugCtrl_AddNewLine, so AddToLog can hand it to Invoke as a
        /// delegate.
        /// </summary>
        private delegate void AddNewLineHandler(string message);
        private event AddNewLineHandler AddNewLine;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiClear;
        private System.Windows.Forms.RichTextBox rtbLog;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;

        public DebugCtrl()
        {
            // While subscribed, InitLanguage runs each time the language service raises
            // Initialize, and the service holds a reference to this control until Dispose removes
            // the handler.
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            this.AddNewLine += new AddNewLineHandler(DebugCtrl_AddNewLine);
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Clear writes to rtbLog, which is null until InitializeComponent has run, so it must
            // come after that call.
            Clear();
        }

        /// <summary>
        /// Necessary to have the logging support in GUI threads
        /// </summary>
        /// <param name="message"></param>
        private void DebugCtrl_AddNewLine(string message)
        {
            // Each entry is the local time, a tab, the message and a newline. Assigning Text
            // rebuilds the whole content on every call.
            rtbLog.Text += DateTime.Now.ToString() + "\t" + message + "\n";
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            // Off the GUI thread, the handler reruns itself through Invoke with the same arguments
            // and returns, so the dialog opens on the control's thread.
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new EventHandler(tsmiSave_Click), new object[] { sender, e });
                return;
            }
            // Slashes in the short date are swapped for hyphens, because '/' cannot appear in a
            // file name.
            this.saveFileDialog1.FileName = "log (" + DateTime.Now.ToShortDateString().Replace('/', '-') + ").rtf";
            if(this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Given only a path, SaveFile writes the box content in rich text format, which
                // matches the dialog's rtf filter.
                this.rtbLog.SaveFile(this.saveFileDialog1.FileName);
            }
        }

        public void AddToLog(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // Invoke blocks the calling thread until the GUI thread has raised AddNewLine with
                // the message.
                this.Invoke(this.AddNewLine, new string[] { message });
                return;
            }
            DebugCtrl_AddNewLine(message);
        }

        private void tsmiClear_Click(object sender, System.EventArgs e)
        {
            Clear();
        }

        public void Clear()
        {
            this.rtbLog.Text = "";
            // This writes directly rather than through AddToLog, so Clear itself has to be called
            // on the GUI thread.
            DebugCtrl_AddNewLine("*** LOG BEGINS ***");
        }

        #region ILanguageSupport Members
        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            tsmiClear.Text = LS.Lang["Clear", "Rensa"];
            tsmiSave.Text = LS.Lang["Save", "Spara"];
        }
        #endregion

        /// <summary>
        /// rtbLog is emptied and disposed before the child controls are detached and the handlers
        /// are removed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // to be sure that the control is absolutely removed from memory
            if (this.rtbLog != null)
            {
                this.rtbLog.Clear();
                this.rtbLog.Dispose();
            }
            this.Controls.Clear();
            try
            {
                // Removal works with a new delegate instance, because delegates compare equal by
                // target and method.
                LS.Lang.Initialize -= new LanguageInitEventHandler(InitLanguage);
                this.AddNewLine -= new AddNewLineHandler(DebugCtrl_AddNewLine);
            }
            catch (Exception) { }
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch { }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.tsmiClear = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackgroundImage = global::FlexTime.Properties.Resources.bgtop;
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiClear,
            this.tsmiSave});
            this.menuStrip1.Location = new System.Drawing.Point(0, 447);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(526, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // rtbLog
            // 
            this.rtbLog.BackColor = System.Drawing.Color.PowderBlue;
            this.rtbLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbLog.Location = new System.Drawing.Point(0, 0);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new System.Drawing.Size(526, 447);
            this.rtbLog.TabIndex = 1;
            this.rtbLog.Text = "";
            // 
            // tsmiClear
            // 
            this.tsmiClear.Name = "tsmiClear";
            this.tsmiClear.Size = new System.Drawing.Size(50, 20);
            this.tsmiClear.Text = "Rensa";
            this.tsmiClear.Click += new System.EventHandler(this.tsmiClear_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "rtf";
            this.saveFileDialog1.Filter = "Rich Text|*.rtf";
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(48, 20);
            this.tsmiSave.Text = "Spara";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // DebugCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.PowderBlue;
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.menuStrip1);
            this.Name = "DebugCtrl";
            this.Size = new System.Drawing.Size(526, 471);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
