/*
 * A WinForms user control shows the active override periods of the assigned TSCTag and lets the
 * user add, edit or remove them through a context menu on the list. Each change is written into
 * the tag's fixed-size OverridePeriods array. It then sets the OVERRIDEPERIOD update flag, marks
 * the client as changed and rebuilds the list through LoadOverridePeriods. The constructor
 * subscribes to language and all-tags-updated events, and Dispose detaches them. Both handlers
 * re-run themselves on the GUI thread before touching controls. Add and the tags-updated handler
 * check TSCTag for null; edit, remove and LoadOverridePeriods use it directly, so the host must
 * assign it first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FlexTime.Client.Forms;
using FlexTime.Client;

namespace FlexTime
{
    public class TkOverridePeriod : UserControl, ILanguageSupport
    {
        #region Components
        private System.ComponentModel.IContainer components;
        private ColumnHeader columnHeader_DatePeriod;
        private ColumnHeader columnHeader_Behaviour;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        /// <summary>
        /// Each item's Tag holds the OverridePeriod it displays, and edit and remove read it back
        /// to reach the array slot through its Index.
        /// </summary>
        internal ListView listView_Override;
        private Label lblCaption;
        #endregion

        #region Constructors and FTClientevents code

        // Constructors

        public TkOverridePeriod()
        {
            InitializeComponent();

            // Subscribing and then calling InitLanguage sets the menu texts now and again whenever
            // the language is reinitialised.
            FlexTime.Client.LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            InitLanguage();

            // This handler is detached in Dispose, so the client does not keep calling into a
            // disposed control.
            FTClient.Client.AllTSCTagsUpdated += new NotificationEventHandler(Client_AllTSCTagsUpdated);
        }

        private void Client_AllTSCTagsUpdated(string message)
        {
            // Events may arrive on another thread. Invoke runs this same handler synchronously on
            // the GUI thread and the current call returns.
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new NotificationEventHandler(Client_AllTSCTagsUpdated), new object[] { message });
                return;
            }
            // Without this check a refresh before the host assigns a tag would dereference null
            // inside LoadOverridePeriods.
            if (TSCTag != null)
            {
                LoadOverridePeriods();
            }
        }

        #endregion
        #region Properties

        // Properties

        public TSCTag TSCTag { get; set; }

        #endregion
        #region Methods

        // Methods

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TSCTag != null)
            {
                OverridePeriod spc = null;
                // The new period takes the first inactive slot. For example, if slots 0 and 1 are
                // active and slot 2 is not, it gets Index 2 with IDDuringPeriod as the default
                // behaviour. If every slot is active, spc stays null and the maximum-reached
                // message is shown.
                for (int i = 0; i < TSCTag.OverridePeriods.Length; i++)
                {
                    if (!TSCTag.OverridePeriods[i].IsActive)
                    {
                        spc = new OverridePeriod();
                        spc.Index = i;
                        spc.Behaviour = OverridePeriod.IDDuringPeriod;
                        break;
                    }
                }

                if (spc != null)
                {
                    // The dialog receives spc by ref and may replace it, so the returned object is
                    // the one stored. Nothing is committed unless the user confirms and Changed is
                    // set.
                    if (EditSpcPeriod.ShowDialog(ref spc) == DialogResult.OK)
                    {
                        if (spc.Changed)
                        {
                            // The period is stored back by its own Index. The flag, the client
                            // change marks and the list reload follow in the same order as in edit
                            // and remove.
                            TSCTag.OverridePeriods[spc.Index] = spc;
                            TSCTag.SetUpdateFlag(TSCTagUpdateFlags.OVERRIDEPERIOD);
                            FTClient.Client.HasChanges();
                            FTClient.Client.OverridePeriodHasBeenUpdated = true;
                            LoadOverridePeriods();
                        }
                    }
                }
                else
                    MessageBox.Show(FlexTime.Client.LS.Lang["MaximumOverridePeriodsReached", "Maximalt antal specialperioder har uppnåtts"], FlexTime.Client.LS.Lang["MaximumOverridePeriod", "Maximalt antal specialperioder"], MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show(FlexTime.Client.LS.Lang["NoScheduleSelected", "Ingen tidkanal har valts"], FlexTime.Client.LS.Lang["ScheduleNotSelected", "Tidkanal ej vald"], MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the first selected item is used. The menu shows Edit only when exactly one item
            // is selected, and the list disallows multi-select.
            OverridePeriod spc = (OverridePeriod)listView_Override.SelectedItems[0].Tag;
            if (EditSpcPeriod.ShowDialog(ref spc) == DialogResult.OK)
            {
                if (spc.Changed)
                {
                    TSCTag.OverridePeriods[spc.Index] = spc;
                    TSCTag.SetUpdateFlag(TSCTagUpdateFlags.OVERRIDEPERIOD);
                    FTClient.Client.HasChanges();
                    FTClient.Client.OverridePeriodHasBeenUpdated = true;
                    LoadOverridePeriods();
                }
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ask user to confirm
            if (MessageBox.Show(FlexTime.Client.LS.Lang["AreYouSure", "Är du säker"] + "?", FlexTime.Client.LS.Lang["RemoveOverridePeriod", "Ta bort specialperiod"], MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                OverridePeriod spc = (OverridePeriod)listView_Override.SelectedItems[0].Tag;
                // The slot is cleared in place rather than removed, so the array length and the
                // other periods' indexes stay unchanged. Changed is set so the cleared slot is
                // treated as modified.
                TSCTag.OverridePeriods[spc.Index].Behaviour = OverridePeriod.Unused;
                TSCTag.OverridePeriods[spc.Index].Start = Useful.MinDate;
                TSCTag.OverridePeriods[spc.Index].Stop = Useful.MinDate;
                TSCTag.OverridePeriods[spc.Index].Changed = true;
                TSCTag.SetUpdateFlag(TSCTagUpdateFlags.OVERRIDEPERIOD);
                FTClient.Client.HasChanges();
                FTClient.Client.OverridePeriodHasBeenUpdated = true;
                LoadOverridePeriods();
            }

        }

        /// <summary>
        /// Add stays visible at all times. Remove needs a selection, and Edit needs exactly one
        /// selected item.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (listView_Override.SelectedItems.Count > 0)
            {
                removeToolStripMenuItem.Visible = true;
                if (listView_Override.SelectedItems.Count == 1)
                    editToolStripMenuItem.Visible = true;
                else
                    editToolStripMenuItem.Visible = false;
            }
            else
            {
                removeToolStripMenuItem.Visible = false;
                editToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// The list is rebuilt from scratch and shows only periods reporting IsActive.
        /// </summary>
        public void LoadOverridePeriods()
        {
            listView_Override.Items.Clear();
            foreach (OverridePeriod spc in TSCTag.OverridePeriods)
            {
                if (spc.IsActive)
                {
                    ListViewItem item = new ListViewItem();
                    // An empty second subitem is added first so that SubItems[1], the behaviour
                    // column, exists before the switch writes to it.
                    item.SubItems.Add("");

                    switch (spc.Behaviour)
                    {
                        case FlexTime.Client.OverridePeriod.IDDuringPeriod:
                            item.Text = spc.Start.ToString("yyyy-MM-dd HH:mm") + " - " + spc.Stop.ToString("yyyy-MM-dd HH:mm");
                            item.SubItems[1].Text = FlexTime.Client.LS.Lang["OnDuringPeriod", "TILL under period"];
                            break;
                        case FlexTime.Client.OverridePeriod.IDOutsidePeriod:
                            item.Text = spc.Start.ToString("yyyy-MM-dd HH:mm") + " - " + spc.Stop.ToString("yyyy-MM-dd HH:mm");
                            item.SubItems[1].Text = FlexTime.Client.LS.Lang["OffDuringPeriod", "FRÅN under period"];
                            break;
                        // For an unknown behaviour the date text is left empty and only the
                        // behaviour column gets the invalid-period text.
                        default:
                            item.SubItems[1].Text = FlexTime.Client.LS.Lang["InvalidOverridePeriod", "OGILTIGT PERIOD"];
                            break;
                    }

                    item.Tag = spc;
                    listView_Override.Items.Add(item);
                }
            }
            // Sorting compares the item text. With the fixed-width year-month-day-hour-minute
            // format, string order equals chronological order of the start times, and items with
            // empty text sort first.
            listView_Override.Sorting = SortOrder.Ascending;
            listView_Override.Sort();
        }
    
        #endregion

        #region Language support

        public void InitLanguage()
        {
            // This uses the same GUI-thread marshalling as the tags-updated handler, because the
            // language event may fire from another thread.
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(new LanguageInitEventHandler(InitLanguage), new object[0]);
                return;
            }

            addToolStripMenuItem.Text = FlexTime.Client.LS.Lang["Add", "Lägg till"] + "...";
            editToolStripMenuItem.Text = FlexTime.Client.LS.Lang["Edit", "Redigera"] + "...";
            removeToolStripMenuItem.Text = FlexTime.Client.LS.Lang["Remove", "Ta bort"] + "...";
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any exception raised while unsubscribing or disposing is caught and ignored, so
            // Dispose never throws.
            try
            {
                // Removing a freshly created delegate works because delegates compare equal when
                // they share the same target and method.
                FlexTime.Client.LS.Lang.Initialize -= new LanguageInitEventHandler(InitLanguage);
                FTClient.Client.AllTSCTagsUpdated -= new NotificationEventHandler(Client_AllTSCTagsUpdated);
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose( disposing );
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// In this designer layout the caption is docked at the top and the single-select details
        /// list fills the rest. The list has two columns, the period and the behaviour, and uses
        /// the context menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView_Override = new System.Windows.Forms.ListView();
            this.columnHeader_DatePeriod = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_Behaviour = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblCaption = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView_Override
            // 
            this.listView_Override.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_DatePeriod,
            this.columnHeader_Behaviour});
            this.listView_Override.ContextMenuStrip = this.contextMenuStrip1;
            this.listView_Override.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Override.FullRowSelect = true;
            this.listView_Override.GridLines = true;
            this.listView_Override.HideSelection = false;
            this.listView_Override.Location = new System.Drawing.Point(0, 23);
            this.listView_Override.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.listView_Override.MultiSelect = false;
            this.listView_Override.Name = "listView_Override";
            this.listView_Override.Size = new System.Drawing.Size(446, 286);
            this.listView_Override.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_Override.TabIndex = 1;
            this.listView_Override.UseCompatibleStateImageBehavior = false;
            this.listView_Override.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_DatePeriod
            // 
            this.columnHeader_DatePeriod.Text = "Datum-/tidsperiod";
            this.columnHeader_DatePeriod.Width = 200;
            // 
            // columnHeader_Behaviour
            // 
            this.columnHeader_Behaviour.Text = "Beteende";
            this.columnHeader_Behaviour.Width = 300;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.removeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(130, 70);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.addToolStripMenuItem.Text = "Lägg till...";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.editToolStripMenuItem.Text = "Redigera...";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.removeToolStripMenuItem.Text = "Ta bort...";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(0, 6);
            this.lblCaption.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(122, 17);
            this.lblCaption.TabIndex = 2;
            this.lblCaption.Text = "Specialperioder";
            // 
            // TkOverridePeriod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.listView_Override);
            this.Controls.Add(this.lblCaption);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "TkOverridePeriod";
            this.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.Size = new System.Drawing.Size(446, 309);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
