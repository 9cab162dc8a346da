/*
 * Edits one on/off time pair with an hour box and a minute box for each end, plus and minus
 * buttons beside each box. ShowDialogEdit fills the boxes from the pair and shows the form
 * modally. After OK, it checks the pair with CheckValidInput, which reads the boxes through On and
 * Off, and writes the pair back only if the check passes. The step buttons go through AddHours or
 * AddMinutes, and each box's Validating handler keeps focus there while its text is out of range.
 * The constructor subscribes InitLanguage to the shared language event, and Dispose removes it
 * again.
 */
namespace FlexTime.Edit_Forms {
    using global::FlexTime.Client;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    /// Dialog for one on/off pair. Times are held as hour*100+minute, so 07:30 is 730 and 24:00 is
    /// 2400.
    /// </summary>
    public class EditOnOff : Form, ILanguageSupport {

        private IContainer components;
        private Button btnOnHadd;
        private Button btnOnMadd;
        private TextBox txtOnH;
        private TextBox txtOnM;
        private Button btnOnHsub;
        private Button btnOnMsub;
        private Label lblFrom;
        private Button btnOffHadd;
        private Button btnOffHsub;
        private Button btnOffMadd;
        private Button btnOffMsub;
        private TextBox txtOffH;
        private TextBox txtOffM;
        private Label lblTo;
        private Button btnCancel;
        private Button btnOK;
        private Label label3;
        private Label label5;

        public EditOnOff() {
            this.InitializeComponent();
            // The shared event holds a reference to this form until Dispose removes the handler,
            // so every instance must be disposed.
            LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
            // Called once directly so the texts are translated before the form is first shown, not
            // only on the next language change.
            this.InitLanguage();
        }

        /// <summary>
        /// Writes back into onoff only when OK was pressed and the pair is valid. Otherwise onoff
        /// is left unchanged. Returns None, not Cancel, after an invalid entry, so callers can tell
        /// rejection from cancel.
        /// </summary>
        public static DialogResult ShowDialogEdit(ref OnOff onoff) {
            // Stays Cancel when the dialog closes any way other than OK, such as btnCancel or
            // Escape through CancelButton.
            DialogResult result = DialogResult.Cancel;
            EditOnOff dialog = new EditOnOff();
            // PadLeft gives two-digit text, so hour 7 shows as "07". Longer numbers are left as
            // they are.
            dialog.txtOnH.Text = onoff.OnHour.ToString().PadLeft(2, '0');
            dialog.txtOnM.Text = onoff.OnMin.ToString().PadLeft(2, '0');
            dialog.txtOffH.Text = onoff.OffHour.ToString().PadLeft(2, '0');
            dialog.txtOffM.Text = onoff.OffMin.ToString().PadLeft(2, '0');
            // Only btnOK carries DialogResult.OK, and as AcceptButton it also answers Enter.
            if (dialog.ShowDialog() == DialogResult.OK) {
                // The order check On < Off happens only here, not per box. On 18:00 and off 08:00
                // pass every Validating handler but fail at this point.
                if (dialog.CheckValidInput()) {
                    onoff.On = dialog.On;
                    onoff.Off = dialog.Off;
                    result = DialogResult.OK;
                } else {
                    // Shown after the form has closed, and the form is not reopened, so any retry
                    // on None is up to the caller.
                    MessageBox.Show(LS.Lang["FaultyTimeExpression", "Ogiltigt tidsuttryck."], LS.Lang["FaultTimeExpressionCaption", "Ogiltig tid"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    result = DialogResult.None;
                }
            }
            // Also detaches InitLanguage from the language event through the Dispose override.
            dialog.Dispose();

            return result;
        }

        /// <summary>
        /// Throws if a box holds no integer, because int.Parse is not guarded here. Example: "08"
        /// and "15" give 815.
        /// </summary>
        public int On {
            get {
                // "24" and "00" give 2400, the highest value CheckValidInput lets through for Off.
                return (int.Parse(this.txtOnH.Text) * 100) + int.Parse(this.txtOnM.Text);
            }
        }

        /// <summary>
        /// Same formula as On, applied to the off boxes: "16" and "45" give 1645.
        /// </summary>
        public int Off {
            get {
                return (int.Parse(this.txtOffH.Text) * 100) + int.Parse(this.txtOffM.Text);
            }
        }

        /// <summary>
        /// Hours may be 0 to 24 so that 24:00 can end a day. Cancelling keeps focus in the box
        /// until the text parses.
        /// </summary>
        private void txtOnH_Validating(object sender, CancelEventArgs e) {
            try {
                // The cast works only because this handler is wired to a TextBox in
                // InitializeComponent.
                int hour = int.Parse(((TextBox)sender).Text);
                if ((hour < 0) || (hour > 24)) {
                    e.Cancel = true;
                }
            } catch(Exception) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Minutes may be 0 to 59. The range is not checked against the hour, so 24:59 passes here
        /// and is caught only by CheckValidInput.
        /// </summary>
        private void txtOnM_Validating(object sender, CancelEventArgs e) {
            try {
                int minute = int.Parse(((TextBox)sender).Text);
                if ((minute < 0) || (minute > 59)) {
                    e.Cancel = true;
                }
            } catch(Exception) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same rule as the on-hour box: 0 to 24, and text that does not parse also cancels.
        /// </summary>
        private void txtOffH_Validating(object sender, CancelEventArgs e) {
            try {
                int hour = int.Parse(((TextBox)sender).Text);
                if ((hour < 0) || (hour > 24)) {
                    e.Cancel = true;
                }
            } catch(Exception) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same rule as the on-minute box: 0 to 59, and text that does not parse also cancels.
        /// </summary>
        private void txtOffM_Validating(object sender, CancelEventArgs e) {
            try {
                int minute = int.Parse(((TextBox)sender).Text);
                if ((minute < 0) || (minute > 59)) {
                    e.Cancel = true;
                }
            } catch(Exception) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each step handler sends its box's text through AddHours or AddMinutes and writes the
        /// result back, so a box holding non-numeric text stays as it is.
        /// </summary>
        private void btnOnHadd_Click(object sender, EventArgs e) {
            this.txtOnH.Text = this.AddHours(1, this.txtOnH.Text);
        }

        private void btnOnMadd_Click(object sender, EventArgs e) {
            this.txtOnM.Text = this.AddMinutes(1, this.txtOnM.Text);
        }

        private void btnOffHadd_Click(object sender, EventArgs e) {
            this.txtOffH.Text = this.AddHours(1, this.txtOffH.Text);
        }

        private void btnOffMadd_Click(object sender, EventArgs e) {
            this.txtOffM.Text = this.AddMinutes(1, this.txtOffM.Text);
        }

        private void btnOnHsub_Click(object sender, EventArgs e) {
            this.txtOnH.Text = this.AddHours(-1, this.txtOnH.Text);
        }

        private void btnOnMsub_Click(object sender, EventArgs e) {
            this.txtOnM.Text = this.AddMinutes(-1, this.txtOnM.Text);
        }

        private void btnOffHsub_Click(object sender, EventArgs e) {
            this.txtOffH.Text = this.AddHours(-1, this.txtOffH.Text);
        }

        private void btnOffMsub_Click(object sender, EventArgs e) {
            this.txtOffM.Text = this.AddMinutes(-1, this.txtOffM.Text);
        }

        /// <summary>
        /// Steps and wraps within 0..59: 59+1 gives 00, 00-1 gives 59. Unparsable text is returned
        /// unchanged.
        /// </summary>
        private string AddMinutes(int minutes, string value) {
            string result = "00";
            try {
                int minute = int.Parse(value);
                minute += minutes;
                // In C#, % keeps the sign of the dividend, so 0 - 1 gives -1 % 60 = -1, and the
                // next step turns that into 59.
                minute %= 60;
                if (minute < 0) {
                    minute = 60 + minute;
                }

                // Keeps the two-digit look, so 5 becomes "05".
                result = minute.ToString().PadLeft(2, '0');
            } catch(Exception) {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Wraps modulo 25 so that 24 can be reached: 24+1 gives 00, 00-1 gives 24.
        /// </summary>
        private string AddHours(int hours, string value) {
            string result = "00";
            try {
                int hour = int.Parse(value);
                hour += hours;
                // A typed hour outside the range is folded as well: "30" plus one gives 31 % 25 =
                // 6, shown as "06".
                hour %= 25;
                if (hour < 0) {
                    // 0 - 1 gives -1, and 25 + (-1) = 24.
                    hour = 25 + hour;
                }

                result = hour.ToString().PadLeft(2, '0');
            } catch(Exception) {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// On must be strictly before Off, and Off no later than 2400. Equal times are rejected.
        /// Parses the boxes, so it can throw the same way as On and Off.
        /// </summary>
        public bool CheckValidInput() {
            // On 2300 with Off 2400 passes. Off typed as 24:30 gives 2430 and fails. Taken
            // together, the conditions limit On to at most 2359.
            return ((this.On < this.Off) && (this.Off <= 2400));
        }


        #region Language support
        /// <summary>
        /// May be raised from another thread by the language service. It re-enters itself on the
        /// GUI thread via Invoke before touching controls.
        /// </summary>
        public void InitLanguage() {
            // GUIThreadID is compared with the current managed thread id to tell whether the
            // controls may be touched directly.
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId) {
                // Invoke waits until the GUI thread has run the call, and the return keeps the
                // texts from being set twice.
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            this.Text = LS.Lang["OnOffTime", "Till / Frånslag"];
            this.lblFrom.Text = LS.Lang["OnTime", "Tillslag"];
            this.lblTo.Text = LS.Lang["OffTime", "Frånslag"];
            this.btnCancel.Text = LS.Lang["Cancel", "Avbryt"];
            this.btnOK.Text = LS.Lang["OK", "OK"];
        }
        #endregion

        /// <summary>
        /// Exceptions during disposal are swallowed so that closing the dialog cannot fail.
        /// </summary>
        protected override void Dispose(bool disposing) {
            try {
                // A fresh delegate removes the earlier subscription because delegates compare
                // equal by target and method.
                LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
                if (disposing && (this.components != null)) {
                    this.components.Dispose();
                }

                base.Dispose(disposing);
            } catch {
            }
        }

        /// <summary>
        /// Builds and places all controls. It wires every Validating and step Click handler and
        /// gives btnOK and btnCancel their DialogResult values. It also makes them AcceptButton and
        /// CancelButton, which is how ShowDialog returns. ControlBox is false, so the title bar has
        /// no close box.
        /// </summary>
        private void InitializeComponent() {
            this.btnOnHadd = new System.Windows.Forms.Button();
            this.btnOnMadd = new System.Windows.Forms.Button();
            this.txtOnH = new System.Windows.Forms.TextBox();
            this.txtOnM = new System.Windows.Forms.TextBox();
            this.btnOnHsub = new System.Windows.Forms.Button();
            this.btnOnMsub = new System.Windows.Forms.Button();
            this.lblFrom = new System.Windows.Forms.Label();
            this.btnOffHadd = new System.Windows.Forms.Button();
            this.btnOffHsub = new System.Windows.Forms.Button();
            this.btnOffMadd = new System.Windows.Forms.Button();
            this.btnOffMsub = new System.Windows.Forms.Button();
            this.txtOffH = new System.Windows.Forms.TextBox();
            this.txtOffM = new System.Windows.Forms.TextBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOnHadd
            // 
            this.btnOnHadd.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOnHadd.Location = new System.Drawing.Point(12, 40);
            this.btnOnHadd.Name = "btnOnHadd";
            this.btnOnHadd.Size = new System.Drawing.Size(56, 49);
            this.btnOnHadd.TabIndex = 0;
            this.btnOnHadd.Text = "+";
            this.btnOnHadd.UseVisualStyleBackColor = true;
            this.btnOnHadd.Click += new System.EventHandler(this.btnOnHadd_Click);
            // 
            // btnOnMadd
            // 
            this.btnOnMadd.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOnMadd.Location = new System.Drawing.Point(74, 40);
            this.btnOnMadd.Name = "btnOnMadd";
            this.btnOnMadd.Size = new System.Drawing.Size(56, 49);
            this.btnOnMadd.TabIndex = 3;
            this.btnOnMadd.Text = "+";
            this.btnOnMadd.UseVisualStyleBackColor = true;
            this.btnOnMadd.Click += new System.EventHandler(this.btnOnMadd_Click);
            // 
            // txtOnH
            // 
            this.txtOnH.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtOnH.Location = new System.Drawing.Point(12, 95);
            this.txtOnH.Name = "txtOnH";
            this.txtOnH.Size = new System.Drawing.Size(56, 35);
            this.txtOnH.TabIndex = 1;
            this.txtOnH.Text = "00";
            this.txtOnH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtOnH.Validating += new System.ComponentModel.CancelEventHandler(this.txtOnH_Validating);
            // 
            // txtOnM
            // 
            this.txtOnM.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtOnM.Location = new System.Drawing.Point(74, 95);
            this.txtOnM.Name = "txtOnM";
            this.txtOnM.Size = new System.Drawing.Size(56, 35);
            this.txtOnM.TabIndex = 4;
            this.txtOnM.Text = "00";
            this.txtOnM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtOnM.Validating += new System.ComponentModel.CancelEventHandler(this.txtOnM_Validating);
            // 
            // btnOnHsub
            // 
            this.btnOnHsub.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOnHsub.Location = new System.Drawing.Point(12, 136);
            this.btnOnHsub.Name = "btnOnHsub";
            this.btnOnHsub.Size = new System.Drawing.Size(56, 49);
            this.btnOnHsub.TabIndex = 2;
            this.btnOnHsub.Text = "-";
            this.btnOnHsub.UseVisualStyleBackColor = true;
            this.btnOnHsub.Click += new System.EventHandler(this.btnOnHsub_Click);
            // 
            // btnOnMsub
            // 
            this.btnOnMsub.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOnMsub.Location = new System.Drawing.Point(74, 136);
            this.btnOnMsub.Name = "btnOnMsub";
            this.btnOnMsub.Size = new System.Drawing.Size(56, 49);
            this.btnOnMsub.TabIndex = 5;
            this.btnOnMsub.Text = "-";
            this.btnOnMsub.UseVisualStyleBackColor = true;
            this.btnOnMsub.Click += new System.EventHandler(this.btnOnMsub_Click);
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblFrom.Location = new System.Drawing.Point(12, 9);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(68, 24);
            this.lblFrom.TabIndex = 2;
            this.lblFrom.Text = "Tillslag";
            // 
            // btnOffHadd
            // 
            this.btnOffHadd.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOffHadd.Location = new System.Drawing.Point(150, 40);
            this.btnOffHadd.Name = "btnOffHadd";
            this.btnOffHadd.Size = new System.Drawing.Size(56, 49);
            this.btnOffHadd.TabIndex = 6;
            this.btnOffHadd.Text = "+";
            this.btnOffHadd.UseVisualStyleBackColor = true;
            this.btnOffHadd.Click += new System.EventHandler(this.btnOffHadd_Click);
            // 
            // btnOffHsub
            // 
            this.btnOffHsub.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOffHsub.Location = new System.Drawing.Point(150, 136);
            this.btnOffHsub.Name = "btnOffHsub";
            this.btnOffHsub.Size = new System.Drawing.Size(56, 49);
            this.btnOffHsub.TabIndex = 8;
            this.btnOffHsub.Text = "-";
            this.btnOffHsub.UseVisualStyleBackColor = true;
            this.btnOffHsub.Click += new System.EventHandler(this.btnOffHsub_Click);
            // 
            // btnOffMadd
            // 
            this.btnOffMadd.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOffMadd.Location = new System.Drawing.Point(212, 40);
            this.btnOffMadd.Name = "btnOffMadd";
            this.btnOffMadd.Size = new System.Drawing.Size(56, 49);
            this.btnOffMadd.TabIndex = 9;
            this.btnOffMadd.Text = "+";
            this.btnOffMadd.UseVisualStyleBackColor = true;
            this.btnOffMadd.Click += new System.EventHandler(this.btnOffMadd_Click);
            // 
            // btnOffMsub
            // 
            this.btnOffMsub.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOffMsub.Location = new System.Drawing.Point(212, 136);
            this.btnOffMsub.Name = "btnOffMsub";
            this.btnOffMsub.Size = new System.Drawing.Size(56, 49);
            this.btnOffMsub.TabIndex = 11;
            this.btnOffMsub.Text = "-";
            this.btnOffMsub.UseVisualStyleBackColor = true;
            this.btnOffMsub.Click += new System.EventHandler(this.btnOffMsub_Click);
            // 
            // txtOffH
            // 
            this.txtOffH.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtOffH.Location = new System.Drawing.Point(150, 95);
            this.txtOffH.Name = "txtOffH";
            this.txtOffH.Size = new System.Drawing.Size(56, 35);
            this.txtOffH.TabIndex = 7;
            this.txtOffH.Text = "00";
            this.txtOffH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtOffH.Validating += new System.ComponentModel.CancelEventHandler(this.txtOffH_Validating);
            // 
            // txtOffM
            // 
            this.txtOffM.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtOffM.Location = new System.Drawing.Point(212, 95);
            this.txtOffM.Name = "txtOffM";
            this.txtOffM.Size = new System.Drawing.Size(56, 35);
            this.txtOffM.TabIndex = 10;
            this.txtOffM.Text = "00";
            this.txtOffM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtOffM.Validating += new System.ComponentModel.CancelEventHandler(this.txtOffM_Validating);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblTo.Location = new System.Drawing.Point(150, 9);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(83, 24);
            this.lblTo.TabIndex = 2;
            this.lblTo.Text = "Frånslag";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnCancel.Location = new System.Drawing.Point(150, 207);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(118, 39);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Avbryt";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOK.Location = new System.Drawing.Point(12, 207);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(118, 39);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label3.Location = new System.Drawing.Point(64, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = ":";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label5.Location = new System.Drawing.Point(202, 100);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(15, 24);
            this.label5.TabIndex = 2;
            this.label5.Text = ":";
            // 
            // EditOnOff
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(279, 265);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.txtOffM);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.txtOffH);
            this.Controls.Add(this.txtOnM);
            this.Controls.Add(this.btnOffMsub);
            this.Controls.Add(this.txtOnH);
            this.Controls.Add(this.btnOffMadd);
            this.Controls.Add(this.btnOnMsub);
            this.Controls.Add(this.btnOffHsub);
            this.Controls.Add(this.btnOnMadd);
            this.Controls.Add(this.btnOffHadd);
            this.Controls.Add(this.btnOnHsub);
            this.Controls.Add(this.btnOnHadd);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditOnOff";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Till / Frånslag";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

 
    }
}
