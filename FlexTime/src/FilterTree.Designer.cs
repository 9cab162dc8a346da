using System;
using FlexTime.Client;
using System.Windows.Forms;

namespace FlexTime
{
    partial class FilterTree : ILanguageSupport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpTree;
        private System.Windows.Forms.TabPage tpCategory;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.ImageList imageList1;
        private TabPage tpSchedule;
        private TreeView twScheman;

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
            }
            catch { }
            try
            {
                LS.Lang.Initialize -= new FlexTime.Client.LanguageInitEventHandler(InitLanguage);
                FTClient.Client.AllTreeNodesRecieved -= new NotificationEventHandler(client_AllTreeNodesRecieved);
                FTClient.Client.CategoriesUpdated -= new NotificationEventHandler(client_CategoriesUpdated);
                FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_ClientInitialized);
                FTClient.Client.CurrentTagFilterChanged -= new NotificationEventHandler(client_CurrentTagFilterChanged);
            }
            catch(Exception) {}
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterTree));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpTree = new System.Windows.Forms.TabPage();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tpCategory = new System.Windows.Forms.TabPage();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.tpSchedule = new System.Windows.Forms.TabPage();
            this.twScheman = new System.Windows.Forms.TreeView();
            this.tabControl1.SuspendLayout();
            this.tpTree.SuspendLayout();
            this.tpCategory.SuspendLayout();
            this.tpSchedule.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpTree);
            this.tabControl1.Controls.Add(this.tpCategory);
            this.tabControl1.Controls.Add(this.tpSchedule);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(214, 550);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tpTree
            // 
            this.tpTree.Controls.Add(this.treeView1);
            this.tpTree.Location = new System.Drawing.Point(4, 22);
            this.tpTree.Name = "tpTree";
            this.tpTree.Padding = new System.Windows.Forms.Padding(3);
            this.tpTree.Size = new System.Drawing.Size(206, 524);
            this.tpTree.TabIndex = 0;
            this.tpTree.Text = "Trädstruktur";
            this.tpTree.UseVisualStyleBackColor = true;
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(3, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(200, 518);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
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
            // 
            // tpCategory
            // 
            this.tpCategory.Controls.Add(this.checkedListBox1);
            this.tpCategory.Location = new System.Drawing.Point(4, 22);
            this.tpCategory.Name = "tpCategory";
            this.tpCategory.Padding = new System.Windows.Forms.Padding(3);
            this.tpCategory.Size = new System.Drawing.Size(206, 524);
            this.tpCategory.TabIndex = 1;
            this.tpCategory.Text = "Kategorier";
            this.tpCategory.UseVisualStyleBackColor = true;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(3, 3);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(200, 518);
            this.checkedListBox1.TabIndex = 0;
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            // 
            // tpSchedule
            // 
            this.tpSchedule.Controls.Add(this.twScheman);
            this.tpSchedule.Location = new System.Drawing.Point(4, 22);
            this.tpSchedule.Name = "tpSchedule";
            this.tpSchedule.Size = new System.Drawing.Size(206, 524);
            this.tpSchedule.TabIndex = 2;
            this.tpSchedule.Text = "Scheman";
            this.tpSchedule.UseVisualStyleBackColor = true;
            // 
            // twScheman
            // 
            this.twScheman.Dock = System.Windows.Forms.DockStyle.Fill;
            this.twScheman.FullRowSelect = true;
            this.twScheman.HideSelection = false;
            this.twScheman.Location = new System.Drawing.Point(0, 0);
            this.twScheman.Name = "twScheman";
            this.twScheman.Size = new System.Drawing.Size(206, 524);
            this.twScheman.TabIndex = 0;
            this.twScheman.MouseClick += new System.Windows.Forms.MouseEventHandler(this.twScheman_MouseClick);
            // 
            // FilterTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "FilterTree";
            this.Size = new System.Drawing.Size(214, 550);
            this.tabControl1.ResumeLayout(false);
            this.tpTree.ResumeLayout(false);
            this.tpCategory.ResumeLayout(false);
            this.tpSchedule.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
