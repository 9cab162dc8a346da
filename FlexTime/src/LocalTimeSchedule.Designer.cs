namespace FlexTime
{
    partial class LocalTimeSchedule
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalTimeSchedule));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.tkWeek1 = new FlexTime.TkWeek();
            this.tkLocal1 = new FlexTime.TkLocal();
            this.tkSpcPeriod1 = new FlexTime.TkOverridePeriod();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tscTagTree1 = new FlexTime.Helpers.TSCTagTree();
            this.tscInfo1 = new FlexTime.TSCInfo();
            this.panel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "area.gif");
            this.imageList1.Images.SetKeyName(1, "tidkanal.gif");
            this.imageList1.Images.SetKeyName(2, "duc.gif");
            this.imageList1.Images.SetKeyName(3, "tidkanalgrupp.gif");
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.PowderBlue;
            this.panel2.Controls.Add(this.lblInfo);
            this.panel2.Controls.Add(this.tkWeek1);
            this.panel2.Controls.Add(this.tkLocal1);
            this.panel2.Controls.Add(this.tkSpcPeriod1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(6);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(0, 0, 0, 19);
            this.panel2.Size = new System.Drawing.Size(1401, 947);
            this.panel2.TabIndex = 1;
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(26, 19);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(461, 48);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "Ingen tidkanal har valts.";
            // 
            // tkSpcPeriod1
            // 
            this.tkSpcPeriod1.Location = new System.Drawing.Point(404, 67);
            this.tkSpcPeriod1.Margin = new System.Windows.Forms.Padding(0);
            this.tkSpcPeriod1.Name = "tkSpcPeriod1";
            this.tkSpcPeriod1.Size = new System.Drawing.Size(582, 269);
            this.tkSpcPeriod1.TabIndex = 0;
            this.tkSpcPeriod1.Visible = false;
            // 
            // tkWeek1
            // 
            this.tkWeek1.Active = true;
            this.tkWeek1.ActiveColor = System.Drawing.Color.DarkKhaki;
            this.tkWeek1.AutoScroll = true;
            this.tkWeek1.BackColor = System.Drawing.Color.Khaki;
            this.tkWeek1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tkWeek1.InActiveColor = System.Drawing.Color.Tomato;
            this.tkWeek1.InfoWidth = 120;
            this.tkWeek1.ListBackColor = System.Drawing.Color.Beige;
            this.tkWeek1.ListForeColor = System.Drawing.Color.Black;
            this.tkWeek1.Location = new System.Drawing.Point(248, 385);
            this.tkWeek1.Margin = new System.Windows.Forms.Padding(0);
            this.tkWeek1.Name = "tkWeek1";
            this.tkWeek1.Padding = new System.Windows.Forms.Padding(0, 0, 40, 0);
            this.tkWeek1.RowHeight = 20;
            this.tkWeek1.RowPadding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.tkWeek1.Size = new System.Drawing.Size(770, 421);
            this.tkWeek1.TabIndex = 1;
            this.tkWeek1.Visible = false;
            this.tkWeek1.Changed += new FlexTime.FlexTimeEventHandler(this.tkWeek1_Changed);
            // 
            // tkLocal1
            // 
            this.tkLocal1.Active = true;
            this.tkLocal1.ActiveColor = System.Drawing.Color.DarkKhaki;
            this.tkLocal1.BackColor = System.Drawing.Color.Khaki;
            this.tkLocal1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tkLocal1.InActiveColor = System.Drawing.Color.Tomato;
            this.tkLocal1.InfoWidth = 120;
            this.tkLocal1.ListBackColor = System.Drawing.Color.Beige;
            this.tkLocal1.ListForeColor = System.Drawing.Color.Black;
            this.tkLocal1.Location = new System.Drawing.Point(404, 67);
            this.tkLocal1.Margin = new System.Windows.Forms.Padding(0);
            this.tkLocal1.Name = "tkLocal1";
            this.tkLocal1.Padding = new System.Windows.Forms.Padding(0, 0, 40, 0);
            this.tkLocal1.RowHeight = 20;
            this.tkLocal1.RowPadding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.tkLocal1.Size = new System.Drawing.Size(582, 269);
            this.tkLocal1.TabIndex = 0;
            this.tkLocal1.Visible = false;
            this.tkLocal1.Changed += new FlexTime.FlexTimeEventHandler(this.tkLocal1_Changed);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.PowderBlue;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(20, 19);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tscTagTree1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.tscInfo1);
            this.splitContainer1.Size = new System.Drawing.Size(1640, 1099);
            this.splitContainer1.SplitterDistance = 219;
            this.splitContainer1.SplitterWidth = 20;
            this.splitContainer1.TabIndex = 1;
            // 
            // tscTagTree1
            // 
            this.tscTagTree1.BackColor = System.Drawing.Color.Transparent;
            this.tscTagTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tscTagTree1.Location = new System.Drawing.Point(0, 0);
            this.tscTagTree1.Margin = new System.Windows.Forms.Padding(12);
            this.tscTagTree1.Name = "tscTagTree1";
            this.tscTagTree1.Size = new System.Drawing.Size(219, 1099);
            this.tscTagTree1.TabIndex = 1;
            this.tscTagTree1.TSCTagChanged += new FlexTime.Client.NotificationEventHandler(this.tscTagTree1_TSCTagChanged);
            this.tscTagTree1.NoTSCTagSelected += new FlexTime.Client.NotificationEventHandler(this.tscTagTree1_NoTSCTagSelected);
            // 
            // tscInfo1
            // 
            this.tscInfo1.BackColor = System.Drawing.Color.PowderBlue;
            this.tscInfo1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tscInfo1.Editable = false;
            this.tscInfo1.EmptyTag = "Ingen vald.";
            this.tscInfo1.EmptyText = "Information saknas.";
            this.tscInfo1.Header = "Aktuell tidkanal: ";
            this.tscInfo1.Location = new System.Drawing.Point(0, 947);
            this.tscInfo1.Margin = new System.Windows.Forms.Padding(12);
            this.tscInfo1.Name = "tscInfo1";
            this.tscInfo1.Size = new System.Drawing.Size(1401, 152);
            this.tscInfo1.TabIndex = 2;
            this.tscInfo1.Tidkanal = "Ingen vald.";
            this.tscInfo1.TimeLineHeight = 30;
            // 
            // LocalTimeSchedule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.PowderBlue;
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "LocalTimeSchedule";
            this.Padding = new System.Windows.Forms.Padding(20, 19, 20, 19);
            this.Size = new System.Drawing.Size(1680, 1137);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private TkLocal tkLocal1;
        private TkWeek tkWeek1;
        private TkOverridePeriod tkSpcPeriod1;
        private FlexTime.Helpers.TSCTagTree tscTagTree1;
        private System.Windows.Forms.Label lblInfo;
        private TSCInfo tscInfo1;

    }
}
