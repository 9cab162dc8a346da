namespace FlexTime.Helpers
{
    partial class TSCTagTree
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ImageList imageList1;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSCTagTree));
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(220, 516);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "area.gif");
            this.imageList1.Images.SetKeyName(1, "connected16.png");
            this.imageList1.Images.SetKeyName(2, "blueball.png");
            this.imageList1.Images.SetKeyName(3, "greenball.png");
            this.imageList1.Images.SetKeyName(4, "next16.png");
            this.imageList1.Images.SetKeyName(5, "next16hover.png");
            this.imageList1.Images.SetKeyName(6, "duc.gif");
            this.imageList1.Images.SetKeyName(7, "fastighet.gif");
            this.imageList1.Images.SetKeyName(8, "hus16.png");
            this.imageList1.Images.SetKeyName(9, "system16.png");
            this.imageList1.Images.SetKeyName(10, "blå2.png");
            this.imageList1.Images.SetKeyName(11, "brun2.png");
            this.imageList1.Images.SetKeyName(12, "grön2.png");
            this.imageList1.Images.SetKeyName(13, "gul2.png");
            this.imageList1.Images.SetKeyName(14, "orange2.png");
            this.imageList1.Images.SetKeyName(15, "rosa2.png");
            this.imageList1.Images.SetKeyName(16, "röd2.png");
            this.imageList1.Images.SetKeyName(17, "flextime16.png");
            // 
            // TSCTagTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.treeView1);
            this.Name = "TSCTagTree";
            this.Size = new System.Drawing.Size(220, 516);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
