/*
 * A WinForms panel that shows each schedule listed by the shared client's
 * GetNbrOfActiveTimeSchedulesIndex as one TkDay row under a timeline header, and writes row edits
 * back into the client's schedule list. InitPeriodSchedule rebuilds the rows from scratch. The
 * rebuild runs when the client initializes, a schedule is received, the width changes, or a drag
 * copy or menu action changes data, and each of these goes through TkPeriods_InvokeRefresh, which
 * moves the call onto the GUI thread. Each row's Tag holds its index into timeSchedules, which
 * edits, drag copies and the context menu use to find the schedule. The Active flag controls
 * editing, dragging and the context menu.
 */
using System.Windows.Forms;

using FlexTime.Client;
using System.Collections.Generic;
using System.Threading;
using System;
using System.Drawing;

namespace FlexTime
{
	public class TkPeriods : UserControl, ILanguageSupport
	{
		/// <summary>
		/// Private event used only for thread marshalling: the constructor wires it to
		/// TkPeriods_InvokeRefresh, so invoking it on the GUI thread repeats that call with the
		/// same type.
		/// </summary>
		private event RefreshEventHandler	InvokeRefresh;

		private const int			TIMELINE_HEIGHT = 30;
        private System.Drawing.Color listBackColor = Color.Beige;
        private System.Drawing.Color listForeColor = Color.Black;
        private System.Drawing.Color activeColor = Color.LightGray;
        private int rowHeight = 16;
        private System.Windows.Forms.Padding rowPadding = new Padding(0, 0, 0, 0);
        private int infoWidth = 100;
        /// <summary>
        /// Width at the last check in OnResize; it lets height-only resizes skip the rebuild.
        /// </summary>
        private int lastWidth;

		/// <summary>
		/// Indices into timeSchedules, one per displayed row, in top-to-bottom order.
		/// </summary>
		private List<int>			activePeriods = new List<int>();
		private int					activeDay = -1;
		private int					clickedDay = -1;
		/// <summary>
		/// When false, mouse and menu handlers do nothing; rows pick up the new value as Editable
		/// only at the next rebuild, since the setter does not rebuild.
		/// </summary>
		private bool				active = true;
		/// <summary>
		/// Row that last raised Active and has not yet raised InActive; only this row's changes are
		/// written back.
		/// </summary>
		private TkDay				activeTkDay;

		public bool Active
		{
			set { active = value; }
            get { return active; }
		}
	
		/// <summary>
		/// Subscribes to the shared client and language objects; Dispose removes these
		/// subscriptions. lastWidth is read after InitializeComponent, so it holds the designer
		/// size.
		/// </summary>
		public TkPeriods()
		{
            InvokeRefresh += new RefreshEventHandler(TkPeriods_InvokeRefresh);

            InitializeComponent();

		    LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            lastWidth = Width;

		    FTClient.Client.ClientInitialized += new NotificationEventHandler(client_ClientInitialized);
			FTClient.Client.TimeScheduleRecieved += new ScheduleRecievedEventHandler(client_TimeScheduleRecieved);
		}

        #region Properties

        public Color ListBackColor
        {
            get { return listBackColor; }
            set { listBackColor = value; }
        }

        public Color ListForeColor
        {
            get { return listForeColor; }
            set { listForeColor = value; }
        }

        public Color ActiveColor
        {
            get { return activeColor; }
            set { activeColor = value; }
        }

        public int RowHeight
        {
            get { return rowHeight; }
            set { rowHeight = value; }
        }

        public Padding RowPadding
        {
            get { return rowPadding; }
            set { rowPadding = value; }
        }

        public int InfoWidth
        {
            get { return infoWidth; }
            set { infoWidth = value; }
        }

        #endregion

		/// <summary>
		/// Row layout example: with Padding.Top 0, rowHeight 16 and rowPadding.Bottom 0, two rows
		/// sit at y 30 and 46, y ends at 62 and the timeline height becomes 62 - 16 = 46.
		/// </summary>
		public void InitPeriodSchedule()
		{
			SuspendLayout();
			activePeriods.Clear();
			// Disposing a child removes it from Controls, so the loop runs from the end to keep
			// the remaining indices valid.
			for (int i = Controls.Count - 1; i >= 0; i--)
				Controls[i].Dispose();
			Controls.Clear();

			TimeLine						tl = new TimeLine();
			// Offset by infoWidth so the timeline lines up with the part of each row to the right
			// of its info column.
			tl.Location						= new System.Drawing.Point(this.Padding.Left + infoWidth, this.Padding.Top);
			tl.Size							= new System.Drawing.Size(this.Width - this.Padding.Left - this.Padding.Right - infoWidth, TIMELINE_HEIGHT);
			int							y = this.Padding.Top + TIMELINE_HEIGHT;

			activePeriods					= FTClient.Client.Schedules.GetNbrOfActiveTimeSchedulesIndex();
			for (int i = 0; i < activePeriods.Count; i++)
			{
				TimeSchedule fts = FTClient.Client.Schedules.timeSchedules[activePeriods[i]];
				TkDay		tkd				= new TkDay();
				// The schedule index, read back by tkd_Changed, drag-drop and the context menu.
				tkd.Tag						= activePeriods[i];
				tkd.Editable				= Active;
				tkd.AllowDrop				= true;
				tkd.Changed					+= tkd_Changed;
				tkd.Active					+= tkd_Active;
				tkd.InActive				+= tkd_InActive;
				tkd.DragEnter				+= tkd_DragEnter;
				tkd.DragDrop				+= tkd_DragDrop;
				tkd.MouseDown				+= tkd_MouseDown;
                tkd.SelectedColor = activeColor;
                tkd.ActiveColor = listBackColor;
				tkd.Name					= fts.Name;
				// The row works on an on/off list; tkd_Changed converts it back to start/stop
				// times.
				tkd.OnOffList				= Common.StartStop2OnOff(fts.StartStopTime);
				tkd.Location				= new System.Drawing.Point(this.Padding.Left, y);
				tkd.Width					= this.Width - this.Padding.Left - this.Padding.Right;
                tkd.Height = rowHeight;
                tkd.InfoWidth = infoWidth;
                y = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
			}
            // The timeline is stretched down over the row area; it is added after the rows, so it
            // sits behind them in z-order.
            tl.Height = y - rowHeight;
			Controls.Add(tl);

			// Positions are set explicitly, so no immediate layout pass is requested.
			ResumeLayout(false);
		}
	
		private void tkd_InActive(object sender, EventArgs e)
		{
			activeTkDay					= null;
		}

		private void tkd_Active(object sender, EventArgs e)
		{
			activeTkDay					= (TkDay)sender;
		}

		/// <summary>
		/// Changes are written only when a row is active; the row's Tag selects the schedule and
		/// HasChanges flags the client.
		/// </summary>
		private void tkd_Changed()
		{
			if (activeTkDay != null)
			{
				int					i = (int)activeTkDay.Tag;
				FTClient.Client.Schedules.timeSchedules[i].StartStopTime = Common.OnOff2StartStop(activeTkDay.OnOffList);
				FTClient.Client.HasChanges();
			}
		}

		/// <summary>
		/// Only a TkDay payload is accepted, and only as a copy.
		/// </summary>
		private void tkd_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TkDay)))
			{
				e.Effect				= System.Windows.Forms.DragDropEffects.Copy;
			}
			else
			{
				e.Effect				= System.Windows.Forms.DragDropEffects.None;
			}
		}

		/// <summary>
		/// Dropping a row onto itself does nothing. KeyState bit 8 is the CTRL key, so only a
		/// CTRL-drop copies the source schedule's start/stop times onto the target and rebuilds; a
		/// plain drop shows a hint instead.
		/// </summary>
		private void tkd_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
            TkDay				tkdSource = (TkDay)e.Data.GetData(typeof(TkDay));
            TkDay				tkdTarget = (TkDay)sender;
			int					iSource;
			int					iTarget;

			iSource					= (int)tkdSource.Tag;
			iTarget					= (int)tkdTarget.Tag;
			if (iSource != iTarget)
			{
				if (e.Data.GetDataPresent(typeof(TkDay)) && ((e.KeyState & 8) == 8))
				{
					FTClient.Client.Schedules.timeSchedules[iTarget].StartStopTime = Useful.CopyStartStop(FTClient.Client.Schedules.timeSchedules[iSource].StartStopTime);
					FTClient.Client.HasChanges();
					TkPeriods_InvokeRefresh(1);
				}
				else
				{
					MessageBox.Show(this, LS.Lang["HoldCtrlToCopy", "Håll inne CTRL för att kopiera"], LS.Lang["Suggestion", "Tips"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Right-click stores the row's schedule index in the menu Tag for mnuPeriod_ItemClicked;
		/// left-click starts a drag carrying the row itself, which is the payload DragEnter and
		/// DragDrop look for.
		/// </summary>
		private void tkd_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (active)
            {
                if (e.Button == MouseButtons.Right)
                {
                    miEdit.Enabled = true;
                    miDelete.Enabled = true;
                    mnuPeriod.Tag = ((TkDay)sender).Tag;
                    mnuPeriod.Show(Control.MousePosition);
                }
                else if (e.Button == MouseButtons.Left)
                {
                    this.DoDragDrop(sender, System.Windows.Forms.DragDropEffects.Copy);
                }
            }

		}

		/// <summary>
		/// Right-click on the panel itself has no row selected, so only New stays usable.
		/// </summary>
		private void TkPeriods_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (active && (e.Button == MouseButtons.Right))
            {
                miEdit.Enabled = false;
                miDelete.Enabled = false;
                mnuPeriod.Show(Control.MousePosition);
            }
		}

		private void client_ClientInitialized(string message)
		{
			TkPeriods_InvokeRefresh(1);
		}

        private void client_TimeScheduleRecieved(int index)
        {
            TkPeriods_InvokeRefresh(1);
        }

		/// <summary>
		/// Type 0 repaints, type 1 rebuilds the rows, any other type repaints. Off the GUI thread
		/// the call is re-raised through Invoke; exceptions from either path are discarded.
		/// </summary>
		private void TkPeriods_InvokeRefresh(int type)
		{
            try {
                if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
                    Invoke(InvokeRefresh, new object[] { type });
                else
                    switch (type) {
                        case 0: Refresh(); break;
                        case 1: InitPeriodSchedule(); break;
                        default: Refresh(); break;
                    }
            }
            catch {}
		}

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Row and timeline widths are computed from Width at build time, so a width change
            // needs a rebuild.
            if (Width != lastWidth) {
                lastWidth = Width;
                TkPeriods_InvokeRefresh(1);
            }
        }

        /// <summary>
        /// mnuPeriod.Tag holds the index set by the last row right-click; Edit and Delete are
        /// enabled only after such a click.
        /// </summary>
        private void mnuPeriod_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (active)
            {
                if (e.ClickedItem == miNew)
                {
                    if (EditPeriodSchedule.ShowDialogNew() == DialogResult.OK)
                        TkPeriods_InvokeRefresh(1);
                }
                else if (e.ClickedItem == miEdit)
                {
                    if (EditPeriodSchedule.ShowDialogEdit((int)mnuPeriod.Tag) == DialogResult.OK)
                        TkPeriods_InvokeRefresh(1);
                }
                else if (e.ClickedItem == miDelete)
                {
                    if (MessageBox.Show(this, LS.Lang["RemoveQuestion", "Vill du ta bort "] + FTClient.Client.Schedules.timeSchedules[(int)mnuPeriod.Tag].Name + "?", LS.Lang["RemoveScheduleCaption", "Ta bort schema"], MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // The entry is flagged as not in use instead of being removed, so indices
                        // stored in other rows' Tags still point at the same schedules.
                        FTClient.Client.Schedules.timeSchedules[(int)mnuPeriod.Tag].InUse = false;
                        FTClient.Client.HasChanges();
                        TkPeriods_InvokeRefresh(1);
                    }
                }
            }
        }

        #region Language

        /// <summary>
        /// Can be raised from any thread and re-invokes itself on the GUI thread before touching
        /// the menu items.
        /// </summary>
        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
                Invoke(new LanguageInitEventHandler(InitLanguage));
            else {
                miNew.Text = LS.Lang["AddLink", "Lägg till..."];
                miEdit.Text = LS.Lang["EditLink", "Redigera..."];
                miDelete.Text = LS.Lang["Remove", "Ta bort"];
            }
        }

        #endregion Language

        #region Dispose

        /// <summary>
        /// Each cleanup step has its own try block, so a failure in one does not skip the later
        /// steps or base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (activeTkDay != null)
            {
                activeTkDay.Dispose();
                activeTkDay = null;
            }

            try {
                if (disposing && (components != null)) {
                    components.Dispose();
                }
            }
            catch {}

            try {
				// A new delegate for the same method and target removes the handler added in the
				// constructor. This keeps client and language events from reaching a disposed panel.
				FTClient.Client.TimeScheduleRecieved -= new ScheduleRecievedEventHandler(client_TimeScheduleRecieved);
                FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_ClientInitialized);
                LS.Lang.Initialize -= new LanguageInitEventHandler(InitLanguage);
            }
            catch (Exception) {}

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
		
		/// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuPeriod = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miNew = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPeriod.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuPeriod
            // 
            this.mnuPeriod.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNew,
            this.miEdit,
            this.miDelete});
            this.mnuPeriod.Name = "mnuGlobal";
            this.mnuPeriod.Size = new System.Drawing.Size(130, 70);
            this.mnuPeriod.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mnuPeriod_ItemClicked);
            // 
            // miNew
            // 
            this.miNew.Name = "miNew";
            this.miNew.Size = new System.Drawing.Size(129, 22);
            this.miNew.Text = "Lägg till...";
            // 
            // miEdit
            // 
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(129, 22);
            this.miEdit.Text = "Redigera...";
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(129, 22);
            this.miDelete.Text = "Ta bort";
            // 
            // TkPeriods
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "TkPeriods";
            this.Size = new System.Drawing.Size(272, 138);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TkPeriods_MouseDown);
            this.mnuPeriod.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns the context menu, which was created with this container, so disposing it disposes
        /// mnuPeriod.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip mnuPeriod;
        private ToolStripMenuItem miNew;
        private ToolStripMenuItem miEdit;
        private ToolStripMenuItem miDelete;

		#endregion

	}
}
