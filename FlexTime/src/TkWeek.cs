/*
 * A UserControl that shows one week schedule as stacked TkDay rows beneath a TimeLine header, and
 * can add evening and holiday rows taken from a TSCTag. The week field chooses the source: an
 * index of zero or more reads the client's weekSchedules, and -2 together with a tag reads that
 * tag's channel-specific week schedule. When a row is edited, tkd_Changed writes it back into the
 * Day or TimeSchedule held in the row's Tag, sets update flags on the tag, tells the client there
 * are changes, and raises Changed. Rows can be copied by Ctrl-drag or through the context menu,
 * and each copy ends in a rebuild. Client events, resizes and copies all pass through
 * TkWeek_InvokeRefresh, which moves the call to the GUI thread and then either rebuilds the rows
 * (1) or only resets their widths (0).
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using System.Resources;
using FlexTime.Client;
using Day = FlexTime.Client.Day;

#endregion

namespace FlexTime
{
    /// <summary>
    /// Week created by gettign schedule index or TSCTag
    /// </summary>
    public class TkWeek : UserControl, ILanguageSupport
    {
        #region Properties

        private Color listBackColor = Color.Beige;

        /// <summary>
        /// Read only while rows are built, where it becomes each row's ActiveColor, so a change
        /// shows after the next InitWeekSchedule.
        /// </summary>
        public Color ListBackColor
        {
            get { return this.listBackColor; }
            set { this.listBackColor = value; }
        }

        private Color listForeColor = Color.Black;

        public Color ListForeColor
        {
            get { return this.listForeColor; }
            set { this.listForeColor = value; }
        }
        
        /// <summary>
        /// Handed to every built row as its SelectedColor; a change shows after the next rebuild.
        /// </summary>
        private Color activeColor = Color.LightGray;

        public Color ActiveColor {
            get { return this.activeColor; }
            set { this.activeColor = value; }
        }

        /// <summary>
        /// Handed to every built row as its NotEditableColor; a change shows after the next
        /// rebuild.
        /// </summary>
        private Color inactiveColor = Color.RosyBrown;

        public Color InActiveColor {
            get { return this.inactiveColor; }
            set { this.inactiveColor = value; }
        }

        /// <summary>
        /// Height of each row. It also enters the TimeLine height computed at the end of
        /// InitWeekSchedule.
        /// </summary>
        private int rowHeight = 16;

        public int RowHeight {
            get { return this.rowHeight; }
            set { this.rowHeight = value; }
        }

        /// <summary>
        /// Only Bottom is used, as the vertical gap left below each row.
        /// </summary>
        private Padding rowPadding = new Padding(0);

        public Padding RowPadding {
            get { return this.rowPadding; }
            set { this.rowPadding = value; }
        }

        /// <summary>
        /// Width of the label column. The TimeLine starts to the right of it and is that much
        /// narrower, and each row receives it as its own InfoWidth.
        /// </summary>
        private int infoWidth = 100;

        public int InfoWidth {
            get { return this.infoWidth; }
            set { this.infoWidth = value; }
        }

        /// <summary>
        /// Selects the source of the week: -1 (the initial value) builds only the TimeLine, -2 uses
        /// the channel-specific week of activeTSCTag, and zero or more indexes the client's
        /// weekSchedules.
        /// </summary>
        private int week = -1;

        private int activeDay = -1;

        /// <summary>
        /// Row that last raised Active, cleared again by InActive; tkd_Changed writes this row back
        /// into its schedule.
        /// </summary>
        private TkDay activeTkDay = null;

        /// <summary>
        /// Row under the last right-click; every context-menu action uses it as its target or
        /// source.
        /// </summary>
        private TkDay activeTkRightClick = null;

        /// <summary>
        /// Tag whose special days add extra rows and whose update flags are set after edits; null
        /// when the week overload without a tag was used.
        /// </summary>
        private TSCTag activeTSCTag = null;

        /// <summary>
        /// Source row for Paste, set by Copy, Copy to all, or Copy to m-f.
        /// </summary>
        private TkDay copyTkDay = null;

        private int clickedDay = -1;

        /// <summary>
        /// When false, rows are built read-only and mouse presses on rows are ignored, so no drag
        /// or menu starts.
        /// </summary>
        private bool active = true;

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        /// <summary>
        /// Number of weekday rows built by the last rebuild; zero when no schedule was in use.
        /// </summary>
        private int nbrOfDays = 0;

        //  For multithreading
        private event RefreshEventHandler InvokeRefresh;

        /// <summary>
        /// Width seen at the last resize, so that changes to height alone do not trigger a redraw.
        /// </summary>
        private int lastWidth;

        #endregion

        #region c'tor
        
        /// <summary>
        /// Subscribes to client and language events that outlive the control; Dispose removes them
        /// again.
        /// </summary>
        public TkWeek()
        {
            // The private event points back at TkWeek_InvokeRefresh, so Invoke can re-enter that
            // same method on the GUI thread.
            this.InvokeRefresh += new RefreshEventHandler(TkWeek_InvokeRefresh);
            InitializeComponent();
            LS.Lang.Initialize +=new LanguageInitEventHandler(this.InitLanguage);
            FTClient.Client.ClientInitialized += new NotificationEventHandler(client_ClientInitialized);
            FTClient.Client.WeekScheduleRecieved += new ScheduleRecievedEventHandler(client_WeekScheduleRecieved);

            lastWidth = this.Width;
        }

        # endregion

        # region Delegates

        /// <summary>
        /// Entry point for every refresh. Type 1 rebuilds all rows, and any other value only
        /// resizes the existing children and repaints. A call from a thread other than
        /// ClientParameters.Parameters.GUIThreadID is passed through Invoke with the same type and
        /// runs again on the control's thread.
        /// </summary>
        void TkWeek_InvokeRefresh(int type)
        {
            try
            {
              if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                this.Invoke(this.InvokeRefresh, new object[] { type });
              else
              {
                switch (type)
                {
                  case 1:   //  Rebuild
                    this.InitWeekSchedule();
                    break;
                  case 0:   //  Redraw
                  default:
                    // The TimeLine loses InfoWidth because it starts after the label column; for
                    // example, Width 562, zero padding and InfoWidth 100 give a TimeLine 462 wide
                    // and rows 562 wide.
                    foreach (Control ctrl in this.Controls)
                      if (ctrl is TimeLine)
                        ctrl.Width = this.Width - this.Padding.Left - this.Padding.Right - this.infoWidth;
                      else
                        ctrl.Width = this.Width - this.Padding.Left - this.Padding.Right;
                    this.Refresh();
                    break;
                }//switch (type)
              }//else
            }
            catch { }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Initialize week schedule to be shown
        /// </summary>
        /// <param name="week">Week index in schedule</param>
        /// <param name="tscTag">TSCTag</param>
        public void InitWeekSchedule(int week, ref TSCTag tscTag)
        {
            // The tag is kept for later rebuilds. With week -2 it supplies the week schedule; with
            // an index of zero or more it makes the weekday rows read-only and adds its
            // special-day rows.
            this.week = week;
            this.activeTSCTag = tscTag;
            InitWeekSchedule();
        }

        /// <summary>
        /// Initialize week schedule to be shown
        /// </summary>
        /// <param name="week">Week index in schedule</param>
        public void InitWeekSchedule(int week)
        {
            // With no tag, no special-day rows are built and edits set no update flags.
            this.week = week;
            this.activeTSCTag = null;
            InitWeekSchedule();
        }

        /// <summary>
        /// Rebuilds all children from week and activeTSCTag; both overloads and refresh type 1 end
        /// up here.
        /// </summary>
        public void InitWeekSchedule()
        {
            this.SuspendLayout();
            WeekSchedule ws = new WeekSchedule();
            ws.InUse = false;

            if (this.week == -2 && this.activeTSCTag != null)
              ws = this.activeTSCTag.ChannelSpecificWeekSchedule;
            else if (this.week > -1)
              ws = FTClient.Client.Schedules.weekSchedules[week];

            // Rows are rebuilt from scratch, so the old rows are disposed together with the
            // handlers on them.
            nbrOfDays = 0;

            // Disposing a child removes it from Controls, so walking from the end keeps the
            // remaining indexes valid.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
              this.Controls[i].Dispose();
            this.Controls.Clear(); 

            // The header is 30 pixels tall, which is why the first row starts at Padding.Top + 30.
            TimeLine tl = new TimeLine();
            tl.Location = new Point(this.Padding.Left + this.infoWidth, this.Padding.Top);
            tl.Size = new Size(this.Width - this.Padding.Left - this.Padding.Right - infoWidth, 30);
            int tkY = this.Padding.Top + 30;



            if (this.week > -1 || this.week == -2)
            {
              if (ws != null && ws.InUse)
              {
                this.nbrOfDays = ws.Days.Length;
                // Rows show Days[1] through Days[6] first and Days[0] last; for example, i = 6
                // picks Days[0]. The same index also names the row through Common.GetWeekString.
                int[] day = new int[7] {1, 2, 3, 4, 5, 6, 0};
                for (int i = 0; i < this.nbrOfDays; i++)
                {
                  Day d = ws.Days[day[i]];
                  TkDay tkDay = new TkDay();
                  tkDay.AllowDrop = true;
                  tkDay.Editable = this.active;
                  tkDay.Active += new EventHandler(tkd_Active);
                  tkDay.InActive += new EventHandler(tkd_InActive);
                  tkDay.Changed += new FlexTimeEventHandler(tkd_Changed);
                  tkDay.DragEnter += new DragEventHandler(tkd_DragEnter);
                  tkDay.DragDrop += new DragEventHandler(tkd_DragDrop);
                  tkDay.MouseDown += new MouseEventHandler(tkd_MouseDown);

                  tkDay.SelectedColor = this.activeColor;
                  tkDay.ActiveColor = this.listBackColor;
                  tkDay.NotEditableColor = this.inactiveColor;

                  tkDay.Name = Common.GetWeekString(day[i]);
                  
                  // Under a local override, the tag's DDCSaveNumberOnOff is passed into the
                  // conversion to on/off form.
                  if (this.activeTSCTag != null && this.activeTSCTag.UsingLocalOverride)
                    tkDay.OnOffList = Common.StartStop2OnOff(d.StartStopTime, this.activeTSCTag.DDCSaveNumberOnOff);
                  else
                    tkDay.OnOffList = Common.StartStop2OnOff(d.StartStopTime);
                  // The Tag refers to the schedule's own Day object, so tkd_Changed and copies
                  // write straight into the schedule.
                  tkDay.Tag = ws.Days[day[i]];

                  tkDay.Location = new Point(this.Padding.Left, tkY);
                  tkDay.Width = this.Width - this.Padding.Left - this.Padding.Right;
                  tkDay.Height = this.rowHeight;
                  tkDay.InfoWidth = this.infoWidth;

                  // Stacks the rows: with Padding.Top 0, RowPadding.Bottom 0 and height 16, the
                  // first row sits at y 30 and the second at y 46.
                  tkY = tkDay.Bottom + this.rowPadding.Bottom;

                  // A shared week viewed through a tag is shown read-only here.
                  if (this.week > -1 && this.activeTSCTag != null)
                    tkDay.Editable = false;

                  this.Controls.Add(tkDay);
                }

                // SpecialDays[0] and [1] each add a row. A value of 1 uses the tag's own editable
                // special-day schedule at that position, and a value of TIMESCHEDULE_MININDEX or
                // above uses the shared TimeSchedule at value minus TIMESCHEDULE_MININDEX, shown
                // read-only. Any other value adds no row.
                if (this.activeTSCTag != null)
                {
                  if (this.activeTSCTag.SpecialDays[0] == 1 || this.activeTSCTag.SpecialDays[0] >= Constants.TIMESCHEDULE_MININDEX)
                  {
                    TkDay tkSp = new TkDay();
                    tkSp.AllowDrop = true;
                    tkSp.Editable = this.active;
                    tkSp.Active += new EventHandler(tkd_Active);
                    tkSp.InActive += new EventHandler(tkd_InActive);
                    tkSp.Changed += new FlexTimeEventHandler(tkd_Changed);
                    tkSp.DragEnter += new DragEventHandler(tkd_DragEnter);
                    tkSp.DragDrop += new DragEventHandler(tkd_DragDrop);
                    tkSp.MouseDown += new MouseEventHandler(tkd_MouseDown);

                    tkSp.SelectedColor = this.activeColor;
                    tkSp.ActiveColor = this.listBackColor;
                    tkSp.NotEditableColor = this.inactiveColor;

                    tkSp.Name = LS.Lang["Eve", "Afton"];

                    if (this.activeTSCTag.SpecialDays[0] == 1)
                    {
                        // Evening schedule
                        if (this.activeTSCTag.UsingLocalOverride)
                          tkSp.OnOffList = Common.StartStop2OnOff(this.activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime, this.activeTSCTag.DDCSaveNumberOnOff);
                        else
                          tkSp.OnOffList = Common.StartStop2OnOff(this.activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime);

                        tkSp.Tag = activeTSCTag.ChannelSpecificSpecialDaySchedule[0];
                    }
                    else
                    {
                        // A schedule
                        tkSp.Editable = false;
                        // Shared schedule rows always use the plain conversion, with no local
                        // override number.
                        tkSp.OnOffList = Common.StartStop2OnOff(FTClient.Client.Schedules.timeSchedules[this.activeTSCTag.SpecialDays[0] - Constants.TIMESCHEDULE_MININDEX].StartStopTime);
                        tkSp.Tag = FTClient.Client.Schedules.timeSchedules[this.activeTSCTag.SpecialDays[0] - Constants.TIMESCHEDULE_MININDEX];
                    }

                    tkSp.Location = new Point(this.Padding.Left, tkY);
                    tkSp.Width = this.Width - this.Padding.Left - this.Padding.Right;
                    tkSp.Height = this.rowHeight;
                    tkSp.InfoWidth = this.infoWidth;

                    tkY = tkSp.Bottom + this.rowPadding.Bottom;

                    this.Controls.Add(tkSp);
                  }

                  // Same rule as the first special day, applied to position 1 and the second
                  // special-day schedule.
                  if (this.activeTSCTag.SpecialDays[1] == 1 || this.activeTSCTag.SpecialDays[1] >= Constants.TIMESCHEDULE_MININDEX)
                  {
                    TkDay tkSp = new TkDay();
                    tkSp.AllowDrop = true;
                    tkSp.Editable = this.active;
                    tkSp.Active += new EventHandler(tkd_Active);
                    tkSp.InActive += new EventHandler(tkd_InActive);
                    tkSp.Changed += new FlexTimeEventHandler(tkd_Changed);
                    tkSp.DragEnter += new DragEventHandler(tkd_DragEnter);
                    tkSp.DragDrop += new DragEventHandler(tkd_DragDrop);
                    tkSp.MouseDown += new MouseEventHandler(tkd_MouseDown);

                    tkSp.SelectedColor = this.activeColor;
                    tkSp.ActiveColor = this.listBackColor;
                    tkSp.NotEditableColor = this.inactiveColor;

                    tkSp.Name = LS.Lang["Holiday", "Helgdag"];

                    if (this.activeTSCTag.SpecialDays[1] == 1)
                    {
                        // Holiday schedule
                        if (this.activeTSCTag.UsingLocalOverride)
                          tkSp.OnOffList = Common.StartStop2OnOff(this.activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime, this.activeTSCTag.DDCSaveNumberOnOff);
                        else
                          tkSp.OnOffList = Common.StartStop2OnOff(this.activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime);

                        tkSp.Tag = this.activeTSCTag.ChannelSpecificSpecialDaySchedule[1];
                    }
                    else
                    {
                        // A schedule
                        tkSp.Editable = false;
                        tkSp.OnOffList = Common.StartStop2OnOff(FTClient.Client.Schedules.timeSchedules[this.activeTSCTag.SpecialDays[1] - Constants.TIMESCHEDULE_MININDEX].StartStopTime);
                        tkSp.Tag = FTClient.Client.Schedules.timeSchedules[this.activeTSCTag.SpecialDays[1] - Constants.TIMESCHEDULE_MININDEX];
                    }

                    tkSp.Location = new Point(this.Padding.Left, tkY);
                    tkSp.Width = this.Width - this.Padding.Left - this.Padding.Right;
                    tkSp.Height = this.rowHeight;
                    tkSp.InfoWidth = this.infoWidth;

                    tkY = tkSp.Bottom + this.rowPadding.Bottom;

                    this.Controls.Add(tkSp);
                  }
                }

                // With Padding.Top 0, RowPadding 0, rows 16 high and seven rows, tkY is 30 + 7 ×
                // 16 = 142, so the height becomes 126. When no rows are built, the height stays
                // 30.
                tl.Height = tkY - rowHeight;
              }
            }

            // Added after the rows, so it lies at the back of the z-order and the rows draw over
            // it.
            this.Controls.Add(tl);

            // Layout is resumed without forcing an immediate layout pass, because every child was
            // positioned explicitly.
            this.ResumeLayout(false);
        }
        #endregion

        #region Events

        /// <summary>
        /// Converts the active row's on/off list back into start/stop times and stores them in the
        /// row's Tag object, then marks the client as changed. Changed is raised even when no row
        /// is active.
        /// </summary>
        private void tkd_Changed()
        {
          if (this.activeTkDay != null)
          {
            if (this.activeTkDay.Tag is Day)
            {
              // Week -2 edits the tag's channel-specific week, so that flag is set; any other week
              // is a client week schedule and only HasChanges is called.
              if (this.week == -2)
              {
                // Channel specific week schedule
                ((Day)this.activeTkDay.Tag).StartStopTime = Common.OnOff2StartStop(this.activeTkDay.OnOffList);

                this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE);
              }
              else
                ((Day)this.activeTkDay.Tag).StartStopTime = Common.OnOff2StartStop(this.activeTkDay.OnOffList);
              FTClient.Client.HasChanges();
            }
            else if (this.activeTkDay.Tag is TimeSchedule)
            {
              ((TimeSchedule)this.activeTkDay.Tag).StartStopTime = Common.OnOff2StartStop(this.activeTkDay.OnOffList);
              // Special-day rows carry TimeSchedule tags; the special-day flag is set only when a
              // tag is present.
              if (this.activeTSCTag != null)
                this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
              FTClient.Client.HasChanges();
            }
          }//if (activeTkDay != null)

          OnChanged();
        }

        private void tkd_InActive(object sender, EventArgs e)
        {
            this.activeTkDay = null;
        }

        private void tkd_Active(object sender, EventArgs e)
        {
            this.activeTkDay = (TkDay)sender;
        }

        /// <summary>
        /// Offers Copy only when the drag carries a TkDay and the target row is editable, so drops
        /// on read-only rows are refused.
        /// </summary>
        private void tkd_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TkDay)) && ((TkDay)sender).Editable)
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Copies the dragged row's start/stop times onto the target row. The copy happens only
        /// when the two Tags are different objects, the target is editable and Ctrl is held
        /// (KeyState bit 8); without Ctrl a hint is shown instead.
        /// </summary>
        private void tkd_DragDrop(object sender, DragEventArgs e)
        {
            Object sourceSchedule = ((TkDay)e.Data.GetData(typeof(TkDay))).Tag;
            Object targetSchedule = ((TkDay)sender).Tag;

            if (sourceSchedule != targetSchedule && ((TkDay)sender).Editable)
            {
                if (e.Data.GetDataPresent(typeof(TkDay)) && (e.KeyState & 8) == 8)
                {

                    if (sourceSchedule is TimeSchedule)
                    {
                        if (targetSchedule is TimeSchedule)
                            ((TimeSchedule)targetSchedule).StartStopTime = Useful.CopyStartStop(((TimeSchedule)sourceSchedule).StartStopTime);
                        else if (targetSchedule is Day)
                            ((Day)targetSchedule).StartStopTime = Useful.CopyStartStop(((TimeSchedule)sourceSchedule).StartStopTime);
                    }
                    else if (sourceSchedule is Day)
                    {
                        if (targetSchedule is TimeSchedule)
                            ((TimeSchedule)targetSchedule).StartStopTime = Useful.CopyStartStop(((Day)sourceSchedule).StartStopTime);
                        else if (targetSchedule is Day)
                            ((Day)targetSchedule).StartStopTime = Useful.CopyStartStop(((Day)sourceSchedule).StartStopTime);
                    }

                  // Both tag flags are set because either kind of schedule may have been the
                  // target.
                  FTClient.Client.HasChanges();
                  if (this.activeTSCTag != null)
                  {
                    this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
                    this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE);
                  }
                  // Rebuilds so the rows show the newly written times.
                  this.TkWeek_InvokeRefresh(1);
                }
                else
                  MessageBox.Show(this, LS.Lang["HoldCtrlToCopy", "Håll inne CTRL för att kopiera"], LS.Lang["Suggestion", "Tips"],
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// A left press starts a drag with the row itself as data, which is what DragEnter and
        /// DragDrop look for. A right press remembers the row and opens the copy menu at the
        /// cursor.
        /// </summary>
        private void tkd_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.active)
            {
              if (e.Button == MouseButtons.Left)
                this.DoDragDrop(sender, DragDropEffects.Copy);
              else if (e.Button == MouseButtons.Right)
              {
                this.activeTkRightClick = (TkDay)sender;
                this.mnuCopy.Show(MousePosition);
              }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds only when the received index equals the week being shown.
        /// </summary>
        private void client_WeekScheduleRecieved(int index)
        {
            if (week == index)
                this.TkWeek_InvokeRefresh(1);
        }

        /// <summary>
        /// Only a view of a client week index is redrawn.
        /// </summary>
        private void client_ClientInitialized(string message)
        {
          if (week > -1)
            this.TkWeek_InvokeRefresh(0);
        }

        /// <summary>
        /// Compares against lastWidth so that only width changes resize the children.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.Width != this.lastWidth)
            {
              this.lastWidth = this.Width;
              this.TkWeek_InvokeRefresh(0);
            }
        }

        /// <summary>
        /// Raised at the end of every tkd_Changed call.
        /// </summary>
        protected void OnChanged()
        {
          if (this.Changed != null)
            this.Changed();
        }

        public event FlexTimeEventHandler Changed;

        /// <summary>
        /// Menu counterpart of DragDrop. It compares the rows rather than their Tags, needs no Ctrl
        /// key, accepts a read-only source, and skips read-only targets.
        /// </summary>
        protected void CopyTkDay(TkDay fromTkDay, TkDay toTkDay)
        {
          Object sourceSchedule = fromTkDay.Tag;
          Object targetSchedule = toTkDay.Tag;

          if (fromTkDay != toTkDay && toTkDay.Editable)
          {
            if (sourceSchedule is TimeSchedule)
            {
              if (targetSchedule is TimeSchedule)
                ((TimeSchedule)targetSchedule).StartStopTime = Useful.CopyStartStop(((TimeSchedule)sourceSchedule).StartStopTime);
              else if (targetSchedule is Day)
                ((Day)targetSchedule).StartStopTime = Useful.CopyStartStop(((TimeSchedule)sourceSchedule).StartStopTime);
            }
            else if (sourceSchedule is Day)
            {
              if (targetSchedule is TimeSchedule)
                ((TimeSchedule)targetSchedule).StartStopTime = Useful.CopyStartStop(((Day)sourceSchedule).StartStopTime);
              else if (targetSchedule is Day)
                ((Day)targetSchedule).StartStopTime = Useful.CopyStartStop(((Day)sourceSchedule).StartStopTime);
            }

            FTClient.Client.HasChanges();
            if (this.activeTSCTag != null)
            {
              this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
              this.activeTSCTag.SetUpdateFlag(TSCTagUpdateFlags.CHANNELSPECIFICWEEKDAYSCHEDULE);
            }
            this.TkWeek_InvokeRefresh(1);
          }
        }

        /// <summary>
        /// Remembers the source row and enables Paste, which starts out disabled.
        /// </summary>
        private void muiCopy_Click(object sender, EventArgs e)
        {
          if (this.activeTkRightClick != null)
          {
            this.copyTkDay = this.activeTkRightClick;

            this.muiPaste.Enabled = true;
          }
        }

        /// <summary>
        /// Copies the remembered row onto the row that was right-clicked.
        /// </summary>
        private void muiPaste_Click(object sender, EventArgs e)
        {
          if (this.activeTkRightClick != null)
            this.CopyTkDay(this.copyTkDay, this.activeTkRightClick);
        }

        /// <summary>
        /// Makes the clicked row the source and passes each TkDay found in Controls to CopyTkDay,
        /// which skips the source itself and any read-only row.
        /// </summary>
        private void muiCopyToAll_Click(object sender, EventArgs e)
        {
          if (this.activeTkRightClick != null)
          {
            this.copyTkDay = this.activeTkRightClick;

            this.muiPaste.Enabled = true;

            for (int c = 0; c < this.Controls.Count; c++)
              if (this.Controls[c] is TkDay)
                this.CopyTkDay(this.copyTkDay, (TkDay)this.Controls[c]);
          }
        }

        private void muiCopyToMF_Click(object sender, EventArgs e)
        {
          if (this.activeTkRightClick != null)
          {
            this.copyTkDay = this.activeTkRightClick;

            this.muiPaste.Enabled = true;

            // The counter starts at 1 and stops at 6, so at most five TkDay controls in Controls
            // order are handed to CopyTkDay. Calls on the source row still count toward those
            // five.
            int iterations = 1;

            for (int c = 0; c < this.Controls.Count; c++)
              if (this.Controls[c] is TkDay)
              {
                this.CopyTkDay(this.copyTkDay, (TkDay)this.Controls[c]);
                iterations++;
                if (iterations >= 6)
                  break;
              }
          }
        }

        #region ILanguageSupport Members

        /// <summary>
        /// Sets the menu texts from LS.Lang; a call from another thread is re-invoked on the GUI
        /// thread first.
        /// </summary>
        public void InitLanguage()
        {
          if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            this.Invoke(new LanguageInitEventHandler(InitLanguage), null);
          else
          {
            this.muiCopy.Text = LS.Lang["Copy", "Kopiera"];
            this.muiPaste.Text = LS.Lang["Paste", "Klistra in"];
            this.muiCopyToAll.Text = LS.Lang["CopyToAll", "Kopiera till alla"];
            this.muiCopyToMF.Text = LS.Lang["CopyMtoF", "Kopiera till m-f"];
          }
        }

        #endregion

        #region Inits
        /// <summary>
        /// Context menu opened by right-clicking a row; its items are built in InitializeComponent.
        /// </summary>
        private ContextMenuStrip mnuCopy;

        #endregion
        
        #region Disposes

        /// <summary>
        /// Releases the rows it still references and drops the tag reference. Removing handlers
        /// with new delegates works because delegates compare equal when they have the same target
        /// and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (activeTkDay != null)
            {
                activeTkDay.Dispose();
                activeTkDay = null;
            }

            if (activeTkRightClick != null)
            {
                activeTkRightClick.Dispose();
                activeTkRightClick = null;
            }

            if (activeTSCTag != null)
            {
                activeTSCTag = null;
            }

            if (copyTkDay != null)
            {
                copyTkDay.Dispose();
                copyTkDay = null;
            }

            try
            {
              if (disposing)
                if (this.components != null)
                  this.components.Dispose();
            }
            catch { }

            try
            {
              // The client and the language outlive this control, so their events are detached here.
              // Otherwise they would keep the disposed panel alive and keep calling it.
              FTClient.Client.WeekScheduleRecieved -= new ScheduleRecievedEventHandler(client_WeekScheduleRecieved);
              FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_ClientInitialized);
              LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
            }
            catch (Exception) { }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Owns mnuCopy, which is disposed with it in Dispose.
        /// </summary>
        private IContainer components;
        private ToolStripMenuItem muiCopy;
        private ToolStripMenuItem muiPaste;
        private ToolStripMenuItem muiCopyToAll;
        private ToolStripMenuItem muiCopyToMF;

        #region Inits
        /// <summary>
        /// Builds the copy menu with Paste disabled until Copy is used; InitLanguage later replaces
        /// the fixed texts. AutoScroll lets rows beyond the visible height be scrolled into view.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mnuCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.muiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.muiPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.muiCopyToAll = new System.Windows.Forms.ToolStripMenuItem();
            this.muiCopyToMF = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCopy.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuCopy
            // 
            this.mnuCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.muiCopy,
            this.muiPaste,
            this.muiCopyToAll,
            this.muiCopyToMF});
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(154, 114);
            //
            // muiCopy
            //
            this.muiCopy.Name = "muiCopy";
            this.muiCopy.Size = new System.Drawing.Size(153, 22);
            this.muiCopy.Text = "Kopiera";
            this.muiCopy.Click += new System.EventHandler(this.muiCopy_Click);
            // 
            // muiPaste
            // 
            this.muiPaste.Enabled = false;
            this.muiPaste.Name = "muiPaste";
            this.muiPaste.Size = new System.Drawing.Size(153, 22);
            this.muiPaste.Text = "Klistra in";
            this.muiPaste.Click += new System.EventHandler(this.muiPaste_Click);
            // 
            // muiCopyToAll
            // 
            this.muiCopyToAll.Name = "muiCopyToAll";
            this.muiCopyToAll.Size = new System.Drawing.Size(153, 22);
            this.muiCopyToAll.Text = "Kopiera till alla";
            this.muiCopyToAll.Click += new System.EventHandler(this.muiCopyToAll_Click);
            this.muiCopyToMF.Name = "muiCopyToMF";
            this.muiCopyToMF.Size = new System.Drawing.Size(153, 22);
            this.muiCopyToMF.Text = "Kopiera till m-f";
            this.muiCopyToMF.Click += new System.EventHandler(this.muiCopyToMF_Click);
            // 
            // TkWeek
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TkWeek";
            this.Size = new System.Drawing.Size(562, 227);
            this.mnuCopy.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
