namespace FlexTime.Client.Forms {
    using global::FlexTime.Client;
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    /// Dialog for one override period: its behaviour (on or off during the period) and its start
    /// and stop date and time.
    /// </summary>
    public class EditSpcPeriod : Form, ILanguageSupport {

        private const string DateTimeFormat = "yyyy-MM-dd HH:mm";

        private OverridePeriod original;
        private ComboBox cmbBehaviour;
        private DateTimePicker dtpStart;
        private DateTimePicker dtpStop;
        private Label lblBehaviour;
        private Label lblStart;
        private Label lblStop;
        private Button btnOK;
        private Button btnCancel;

        public EditSpcPeriod(OverridePeriod period) {
            this.original = period;
            this.InitializeComponent();
            LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
            this.InitLanguage();

            this.cmbBehaviour.SelectedIndex = period.Behaviour == OverridePeriod.IDOutsidePeriod ? 1 : 0;
            // A new period (no dates yet) starts at the coming hour and lasts one hour.
            if (period.Start > Useful.MinDate && period.Stop > Useful.MinDate) {
                this.dtpStart.Value = period.Start;
                this.dtpStop.Value = period.Stop;
            } else {
                DateTime start = DateTime.Today.AddHours(DateTime.Now.Hour + 1);
                this.dtpStart.Value = start;
                this.dtpStop.Value = start.AddHours(1);
            }
        }

        /// <summary>
        /// On OK, period is replaced by the edited copy; its Changed tells whether anything differs
        /// from what was passed in. Cancel leaves period as it was.
        /// </summary>
        public static DialogResult ShowDialog(ref OverridePeriod period) {
            using (EditSpcPeriod dlg = new EditSpcPeriod(period)) {
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK) {
                    period = dlg.Period;
                }
                return result;
            }
        }

        /// <summary>
        /// The period as the dialog holds it: a copy of the one given, same Index.
        /// </summary>
        public OverridePeriod Period {
            get {
                OverridePeriod op = this.original.Clone();
                op.Behaviour = this.cmbBehaviour.SelectedIndex == 1 ? OverridePeriod.IDOutsidePeriod : OverridePeriod.IDDuringPeriod;
                op.Start = TrimSeconds(this.dtpStart.Value);
                op.Stop = TrimSeconds(this.dtpStop.Value);
                op.Changed = !op.IsEqual(this.original);
                return op;
            }
        }

        public bool CheckValidInput() {
            return TrimSeconds(this.dtpStop.Value) > TrimSeconds(this.dtpStart.Value);
        }

        private static DateTime TrimSeconds(DateTime dt) {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
        }

        private void btnOK_Click(object sender, EventArgs e) {
            if (this.CheckValidInput()) {
                this.DialogResult = DialogResult.OK;
            } else {
                MessageBox.Show(this, LS.Lang["StopBeforeStart", "Perioden måste sluta efter att den börjat."], LS.Lang["FaultTimeExpressionCaption", "Ogiltig tid"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #region Language support
        public void InitLanguage() {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            int selected = this.cmbBehaviour.SelectedIndex;
            this.Text = LS.Lang["OverridePeriod", "Specialperiod"];
            this.lblBehaviour.Text = LS.Lang["Behaviour", "Beteende"];
            this.lblStart.Text = LS.Lang["Start", "Start"];
            this.lblStop.Text = LS.Lang["Stop", "Stopp"];
            this.cmbBehaviour.Items.Clear();
            this.cmbBehaviour.Items.Add(LS.Lang["OnDuringPeriod", "TILL under period"]);
            this.cmbBehaviour.Items.Add(LS.Lang["OffDuringPeriod", "FRÅN under period"]);
            this.cmbBehaviour.SelectedIndex = selected;
            this.btnCancel.Text = LS.Lang["Cancel", "Avbryt"];
            this.btnOK.Text = LS.Lang["OK", "OK"];
        }
        #endregion

        protected override void Dispose(bool disposing) {
            LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblBehaviour = new System.Windows.Forms.Label();
            this.cmbBehaviour = new System.Windows.Forms.ComboBox();
            this.lblStart = new System.Windows.Forms.Label();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.lblStop = new System.Windows.Forms.Label();
            this.dtpStop = new System.Windows.Forms.DateTimePicker();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblBehaviour
            // 
            this.lblBehaviour.AutoSize = true;
            this.lblBehaviour.Location = new System.Drawing.Point(12, 15);
            this.lblBehaviour.Name = "lblBehaviour";
            this.lblBehaviour.Text = "Beteende";
            // 
            // cmbBehaviour
            // 
            this.cmbBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBehaviour.Location = new System.Drawing.Point(90, 12);
            this.cmbBehaviour.Name = "cmbBehaviour";
            this.cmbBehaviour.Size = new System.Drawing.Size(180, 21);
            this.cmbBehaviour.TabIndex = 0;
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new System.Drawing.Point(12, 48);
            this.lblStart.Name = "lblStart";
            this.lblStart.Text = "Start";
            // 
            // dtpStart
            // 
            this.dtpStart.CustomFormat = DateTimeFormat;
            this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStart.Location = new System.Drawing.Point(90, 45);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(180, 20);
            this.dtpStart.TabIndex = 1;
            // 
            // lblStop
            // 
            this.lblStop.AutoSize = true;
            this.lblStop.Location = new System.Drawing.Point(12, 81);
            this.lblStop.Name = "lblStop";
            this.lblStop.Text = "Stopp";
            // 
            // dtpStop
            // 
            this.dtpStop.CustomFormat = DateTimeFormat;
            this.dtpStop.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStop.Location = new System.Drawing.Point(90, 78);
            this.dtpStop.Name = "dtpStop";
            this.dtpStop.Size = new System.Drawing.Size(180, 20);
            this.dtpStop.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(90, 115);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 28);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(185, 115);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 28);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Avbryt";
            // 
            // EditSpcPeriod
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 156);
            this.Controls.Add(this.lblBehaviour);
            this.Controls.Add(this.cmbBehaviour);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.dtpStart);
            this.Controls.Add(this.lblStop);
            this.Controls.Add(this.dtpStop);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditSpcPeriod";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Specialperiod";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
