/*
 * Edits one entry of the client's time schedule table, or only a name and a description, in a
 * modal dialog. The static ShowDialog methods choose the slot, build the dialog and dispose it,
 * and the constructor loads an existing entry. On OK, btnOK_Click checks the name and turns the
 * grid rows into a full array of start/stop times through ReadTimes and ParseTime. It then writes
 * them into the slot, creating the entry when the slot is empty.
 */
namespace FlexTime {
    using global::FlexTime.Client;
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    /// Dialog for one time schedule of FTClient.Client.Schedules.timeSchedules: name, description
    /// and its on/off pairs as hh:mm (at most 16, each on before off, off at most 24:00). OK writes
    /// into the schedule and marks the client changed; the client's SaveChanges sends it.
    /// </summary>
    public class EditPeriodSchedule : Form, ILanguageSupport {

        private DialogTypes dialogType;
        /// <summary>
        /// Slot of timeSchedules that OK writes to; -1 for the name-only dialog, which makes
        /// btnOK_Click stop before reading the grid.
        /// </summary>
        private int index;

        private Label lblName;
        private TextBox txtName;
        private Label lblDescription;
        private TextBox txtDescription;
        private DataGridView dgvOnOff;
        private DataGridViewTextBoxColumn colOn;
        private DataGridViewTextBoxColumn colOff;
        private Button btnOK;
        private Button btnCancel;

        public EditPeriodSchedule(DialogTypes dialogType, int timeScheduleIndex) {
            this.dialogType = dialogType;
            this.index = timeScheduleIndex;
            this.InitializeComponent();
            LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
            this.InitLanguage();

            // Only Edit reads the slot; a New dialog, or an Edit of an empty slot, starts with
            // blank texts and no rows.
            TimeSchedule ts = (dialogType == DialogTypes.Edit) ? FTClient.Client.Schedules.timeSchedules[timeScheduleIndex] : null;
            if (ts != null) {
                this.txtName.Text = ts.Name;
                this.txtDescription.Text = ts.Description;
                foreach (StartStopTime sst in ts.StartStopTime) {
                    // A pair with equal times is an unused slot.
                    if (sst.Start != sst.Stop) {
                        this.dgvOnOff.Rows.Add(TimeText(sst.Start), TimeText(sst.Stop));
                    }
                }
            }
        }

        /// <summary>
        /// A new time schedule in the first slot that the server reports free and this client
        /// does not hold.
        /// </summary>
        public static DialogResult ShowDialogNew() {
            int index = FTClient.Client.GetFirstFreeTimeSchedule();
            // The server knows only saved schedules; a new one not yet saved holds its slot here.
            TimeSchedule[] ts = FTClient.Client.Schedules.timeSchedules;
            while (index >= 0 && index < ts.Length && ts[index] != null && ts[index].InUse) index++;
            // Example: the server reports slot 2, and slots 2 and 3 already hold schedules not yet
            // saved, so the loop stops at 4; a negative index, or one that runs past the table,
            // means no slot is left.
            if (index < 0 || index >= ts.Length) {
                MessageBox.Show(LS.Lang["NoFreeSchedule", "Det finns ingen ledig plats för ett nytt schema."], LS.Lang["NewSchedule", "Nytt schema"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return DialogResult.Cancel;
            }
            using (EditPeriodSchedule dlg = new EditPeriodSchedule(DialogTypes.New, index)) {
                return dlg.ShowDialog();
            }
        }

        public static DialogResult ShowDialogEdit(int timeScheduleIndex) {
            using (EditPeriodSchedule dlg = new EditPeriodSchedule(DialogTypes.Edit, timeScheduleIndex)) {
                return dlg.ShowDialog();
            }
        }

        /// <summary>
        /// The same dialog without the on/off pairs, for a schedule that has only a name and a
        /// description (a calendar schedule). The texts change only on OK.
        /// </summary>
        public static DialogResult ShowDialogName(string caption, ref string name, ref string description) {
            using (EditPeriodSchedule dlg = new EditPeriodSchedule(DialogTypes.New, -1)) {
                dlg.Text = caption;
                dlg.txtName.Text = name;
                dlg.txtDescription.Text = description;
                dlg.dgvOnOff.Visible = false;
                // The buttons are anchored to the bottom: 68 + 23 + 12 gives a height of 103, and
                // with their 10 pixel bottom margin the buttons move from y 268 to 70, just below
                // where the grid began.
                dlg.ClientSize = new Size(dlg.ClientSize.Width, dlg.dgvOnOff.Top + dlg.btnOK.Height + 12);
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK) {
                    name = dlg.txtName.Text.Trim();
                    description = dlg.txtDescription.Text;
                }
                return result;
            }
        }

        /// <summary>
        /// Minutes past midnight as hh:mm, e.g. 450 gives 07:30.
        /// </summary>
        private static string TimeText(short minutes) {
            // The helper's result is read as hour*100+minute, so /100 and %100 split it into the
            // two fields, each padded to two digits.
            int time = Useful.TimeShort2TimeInt(minutes);
            return (time / 100).ToString("00") + ":" + (time % 100).ToString("00");
        }

        /// <summary>
        /// hh:mm, h:mm, hhmm or hh as hour*100+minute; -1 when it is no time of day (24:00 is).
        /// </summary>
        private static int ParseTime(object cell) {
            // A dot may stand for the colon, so 7.30 reads as 7:30; a null cell becomes empty
            // text, which every branch below rejects.
            string text = (cell == null) ? "" : cell.ToString().Trim().Replace(".", ":");
            int hour, minute = 0;
            string[] parts = text.Split(':');
            if (parts.Length == 2) {
                if (!int.TryParse(parts[0], out hour) || !int.TryParse(parts[1], out minute)) return -1;
            } else if (text.Length > 2) {
                if (!int.TryParse(text, out hour)) return -1;
                minute = hour % 100;
                hour = hour / 100;
            } else if (!int.TryParse(text, out hour)) {
                return -1;
            }
            // 24:00 passes as 2400, but 24:01 and 12345 (hour 123) do not; minutes over 59, as in
            // 0760, and negatives such as -5 are refused too.
            if (hour < 0 || minute < 0 || minute > 59 || hour * 100 + minute > 2400) return -1;
            return hour * 100 + minute;
        }

        private static bool IsEmpty(object cell) {
            return cell == null || cell.ToString().Trim().Length == 0;
        }

        /// <summary>
        /// The pairs of the grid as 16 start/stop times, unused ones 00:00-00:00; false when a
        /// row is no valid pair or there are too many.
        /// </summary>
        private bool ReadTimes(out StartStopTime[] times) {
            times = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < Constants.MAX_START_STOP; i++) {
                times[i] = new StartStopTime();
            }
            int pair = 0;
            foreach (DataGridViewRow row in this.dgvOnOff.Rows) {
                // The grid's row for new entries and rows with both cells blank are skipped; a row
                // with only one cell filled still reaches ParseTime and fails there.
                if (row.IsNewRow || (IsEmpty(row.Cells[0].Value) && IsEmpty(row.Cells[1].Value))) continue;
                int on = ParseTime(row.Cells[0].Value);
                int off = ParseTime(row.Cells[1].Value);
                // Start must come strictly before stop, so 08:00-08:00 is refused, since equal
                // times read back as an unused slot in the constructor; a pair beyond
                // MAX_START_STOP fails before anything past the array is written.
                if (on < 0 || off < 0 || on >= off || pair >= Constants.MAX_START_STOP) return false;
                times[pair].SetStartTime(on);
                times[pair].SetStopTime(off);
                pair++;
            }
            return true;
        }

        /// <summary>
        /// OK has no DialogResult of its own, so each return before DialogResult is set keeps the
        /// dialog open for the user to correct the input.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            StartStopTime[] times;
            if (this.txtName.Text.Trim().Length == 0) {
                MessageBox.Show(this, LS.Lang["NameMissing", "Ange ett namn."], this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (this.index < 0) {
                this.DialogResult = DialogResult.OK;
                return;
            }
            if (!this.ReadTimes(out times)) {
                MessageBox.Show(this, LS.Lang["FaultyTimeExpression", "Ogiltigt tidsuttryck."], LS.Lang["FaultTimeExpressionCaption", "Ogiltig tid"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            TimeSchedule ts = FTClient.Client.Schedules.timeSchedules[this.index];
            if (ts == null) {
                ts = new TimeSchedule();
                FTClient.Client.Schedules.timeSchedules[this.index] = ts;
            }
            ts.Name = this.txtName.Text.Trim();
            ts.Description = this.txtDescription.Text;
            // The whole array is replaced, so pairs deleted from the grid end up as unused slots.
            ts.StartStopTime = times;
            // InUse holds the slot here, which is what ShowDialogNew checks while the server does
            // not yet know the schedule.
            ts.InUse = true;
            FTClient.Client.HasChanges();
            this.DialogResult = DialogResult.OK;
        }

        #region Language support
        public void InitLanguage() {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            this.Text = (this.dialogType == DialogTypes.New) ? LS.Lang["NewSchedule", "Nytt schema"] : LS.Lang["EditSchedule", "Redigera schema"];
            this.lblName.Text = LS.Lang["Name", "Namn"];
            this.lblDescription.Text = LS.Lang["Description", "Beskrivning"];
            this.colOn.HeaderText = LS.Lang["OnTime", "Tillslag"];
            this.colOff.HeaderText = LS.Lang["OffTime", "Frånslag"];
            this.btnCancel.Text = LS.Lang["Cancel", "Avbryt"];
            this.btnOK.Text = LS.Lang["OK", "OK"];
        }
        #endregion

        protected override void Dispose(bool disposing) {
            // The language object outlives this dialog; without this the disposed form would stay
            // referenced and be called again on the next language change.
            LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblDescription = new Label();
            this.txtDescription = new TextBox();
            this.dgvOnOff = new DataGridView();
            this.colOn = new DataGridViewTextBoxColumn();
            this.colOff = new DataGridViewTextBoxColumn();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOnOff)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName, txtName
            // 
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(80, 13);
            this.txtName.Location = new Point(95, 12);
            this.txtName.MaxLength = TimeSchedule.MAXLENGTH_NAME;
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(205, 20);
            this.txtName.TabIndex = 0;
            // 
            // lblDescription, txtDescription
            // 
            this.lblDescription.Location = new Point(12, 41);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(80, 13);
            this.txtDescription.Location = new Point(95, 38);
            this.txtDescription.MaxLength = TimeSchedule.MAXLENGTH_DESC;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new Size(205, 20);
            this.txtDescription.TabIndex = 1;
            // 
            // dgvOnOff
            // 
            this.dgvOnOff.AllowUserToResizeRows = false;
            this.dgvOnOff.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOnOff.Columns.AddRange(new DataGridViewColumn[] { this.colOn, this.colOff });
            this.dgvOnOff.Location = new Point(15, 68);
            this.dgvOnOff.Name = "dgvOnOff";
            this.dgvOnOff.RowHeadersWidth = 24;
            this.dgvOnOff.Size = new Size(285, 190);
            this.dgvOnOff.TabIndex = 2;
            this.colOn.Name = "colOn";
            this.colOn.Width = 120;
            this.colOff.Name = "colOff";
            this.colOff.Width = 120;
            // 
            // btnOK, btnCancel
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(144, 268);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(225, 268);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            // 
            // EditPeriodSchedule
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(314, 301);
            this.Controls.AddRange(new Control[] { this.lblName, this.txtName, this.lblDescription, this.txtDescription, this.dgvOnOff, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPeriodSchedule";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dgvOnOff)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
