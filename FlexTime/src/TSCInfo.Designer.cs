namespace FlexTime
{
    partial class TSCInfo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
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
            FlexTime.Tidkanal tidkanal1 = new FlexTime.Tidkanal();
            this.lblSelectedSchedule = new System.Windows.Forms.Label();
            this.lblTSCTag = new System.Windows.Forms.Label();
            this.panInfo = new System.Windows.Forms.Panel();
            this.lblTSCInfo = new System.Windows.Forms.Label();
            this.lblRunMode = new System.Windows.Forms.Label();
            this.tidkanalCtrl1 = new FlexTime.TidkanalCtrl();
            this.timeLine1 = new FlexTime.TimeLine();
            this.panInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSelectedSchedule
            // 
            this.lblSelectedSchedule.AutoSize = true;
            this.lblSelectedSchedule.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSelectedSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectedSchedule.Location = new System.Drawing.Point(0, 0);
            this.lblSelectedSchedule.Name = "lblSelectedSchedule";
            this.lblSelectedSchedule.Size = new System.Drawing.Size(122, 16);
            this.lblSelectedSchedule.TabIndex = 0;
            this.lblSelectedSchedule.Text = "Aktuell tidkanal: ";
            // 
            // lblTSCTag
            // 
            this.lblTSCTag.AutoSize = true;
            this.lblTSCTag.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTSCTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTSCTag.Location = new System.Drawing.Point(122, 0);
            this.lblTSCTag.Name = "lblTSCTag";
            this.lblTSCTag.Size = new System.Drawing.Size(79, 16);
            this.lblTSCTag.TabIndex = 1;
            this.lblTSCTag.Text = "Ingen vald...";
            // 
            // panInfo
            // 
            this.panInfo.Controls.Add(this.lblTSCInfo);
            this.panInfo.Controls.Add(this.lblRunMode);
            this.panInfo.Controls.Add(this.lblTSCTag);
            this.panInfo.Controls.Add(this.lblSelectedSchedule);
            this.panInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panInfo.Location = new System.Drawing.Point(0, 0);
            this.panInfo.Name = "panInfo";
            this.panInfo.Size = new System.Drawing.Size(505, 18);
            this.panInfo.TabIndex = 5;
            // 
            // lblTSCInfo
            // 
            this.lblTSCInfo.AutoSize = true;
            this.lblTSCInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTSCInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTSCInfo.Location = new System.Drawing.Point(276, 0);
            this.lblTSCInfo.Name = "lblTSCInfo";
            this.lblTSCInfo.Size = new System.Drawing.Size(129, 16);
            this.lblTSCInfo.TabIndex = 3;
            this.lblTSCInfo.Text = "Information saknas...";
            // 
            // lblRunMode
            // 
            this.lblRunMode.AutoSize = true;
            this.lblRunMode.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblRunMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRunMode.Location = new System.Drawing.Point(201, 0);
            this.lblRunMode.Name = "lblRunMode";
            this.lblRunMode.Size = new System.Drawing.Size(75, 16);
            this.lblRunMode.TabIndex = 2;
            this.lblRunMode.Text = "Driftläge: ";
            // 
            // tidkanalCtrl1
            // 
            this.tidkanalCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tidkanalCtrl1.Editable = false;
            this.tidkanalCtrl1.Location = new System.Drawing.Point(0, 48);
            this.tidkanalCtrl1.Name = "tidkanalCtrl1";
            this.tidkanalCtrl1.Size = new System.Drawing.Size(505, 29);
            this.tidkanalCtrl1.Snap = 5;
            this.tidkanalCtrl1.TabIndex = 4;
            this.tidkanalCtrl1.Text = "tidkanalCtrl1";
            tidkanal1.Name = "";
            this.tidkanalCtrl1.Tidkanal = tidkanal1;
            // 
            // timeLine1
            // 
            this.timeLine1.Dock = System.Windows.Forms.DockStyle.Top;
            this.timeLine1.Location = new System.Drawing.Point(0, 18);
            this.timeLine1.Name = "timeLine1";
            this.timeLine1.Size = new System.Drawing.Size(505, 30);
            this.timeLine1.TabIndex = 3;
            this.timeLine1.Text = "timeLine1";
            // 
            // TSCInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tidkanalCtrl1);
            this.Controls.Add(this.timeLine1);
            this.Controls.Add(this.panInfo);
            this.Name = "TSCInfo";
            this.Size = new System.Drawing.Size(505, 77);
            this.panInfo.ResumeLayout(false);
            this.panInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblSelectedSchedule;
        private System.Windows.Forms.Label lblTSCTag;
        private TimeLine timeLine1;
        private System.Windows.Forms.Panel panInfo;
        private System.Windows.Forms.Label lblRunMode;
        private System.Windows.Forms.Label lblTSCInfo;
        private TidkanalCtrl tidkanalCtrl1;
        
    }
}
