using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;

namespace FlexTime
{
  /// <summary>
  /// The day grid of CalendarDaySelector for calendar schedules: one row per calendar schedule in
  /// use (FTClient.Client.Schedules.globalPeriodSchedules), each cell from the schedule's day byte
  /// (0 local, 1 off, 2 on, 16 + n time schedule n). DaySelected gives the schedule's index in
  /// globalPeriodSchedules. A right click on a cell sets that day, or the whole marked range when
  /// the day lies in it, to on, off, local or a time schedule.
  /// </summary>
  public class CalendarPeriodDaySelector : CalendarDaySelector, ILanguageSupport
  {
    // Row -> index in globalPeriodSchedules.
    private List<int> periods = new List<int>();
    // The range from SelectRange, empty while rangeEnd < rangeStart.
    private DateTime rangeStart = DateTime.MaxValue;
    private DateTime rangeEnd = DateTime.MinValue;
    // The cell the menu was opened on.
    private int menuRow = -1;
    private DateTime menuDate;

    private ContextMenuStrip mnuDay;
    private ToolStripMenuItem miOn;
    private ToolStripMenuItem miOff;
    private ToolStripMenuItem miLocal;
    private ToolStripMenuItem miSchedule;

    /// <summary>
    /// A day picked: the calendar schedule's index in globalPeriodSchedules and the day index.
    /// </summary>
    public new event DaySelectedEventHandler DaySelected;

    public CalendarPeriodDaySelector()
    {
      this.mnuDay = new ContextMenuStrip();
      this.miOn = new ToolStripMenuItem();
      this.miOff = new ToolStripMenuItem();
      this.miLocal = new ToolStripMenuItem();
      this.miSchedule = new ToolStripMenuItem();
      this.miOn.Tag = (byte)PeriodScheduleTypes.ONALLDAY;
      this.miOff.Tag = (byte)PeriodScheduleTypes.OFFALLDAY;
      this.miLocal.Tag = (byte)0;
      this.mnuDay.Items.AddRange(new ToolStripItem[] { this.miOn, this.miOff, this.miLocal, this.miSchedule });
      this.mnuDay.ItemClicked += new ToolStripItemClickedEventHandler(mnuDay_ItemClicked);
      this.miSchedule.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(mnuDay_ItemClicked);
      InitLanguage();

      base.DaySelected += new DaySelectedEventHandler(base_DaySelected);
      LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
      FTClient.Client.ClientInitialized += new NotificationEventHandler(client_Changed);
      FTClient.Client.GlobalPeriodScheduleRecieved += new ScheduleRecievedEventHandler(client_ScheduleRecieved);
      FTClient.Client.TimeScheduleRecieved += new ScheduleRecievedEventHandler(client_ScheduleRecieved);
      RefreshPeriods();
    }

    protected override void Dispose(bool disposing)
    {
      LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
      FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_Changed);
      FTClient.Client.GlobalPeriodScheduleRecieved -= new ScheduleRecievedEventHandler(client_ScheduleRecieved);
      FTClient.Client.TimeScheduleRecieved -= new ScheduleRecievedEventHandler(client_ScheduleRecieved);
      if (disposing)
      {
        this.mnuDay.Dispose();
      }
      base.Dispose(disposing);
    }

    # region Rows

    /// <summary>
    /// Rebuilds the rows from the calendar schedules in use before repainting.
    /// </summary>
    public override void Refresh()
    {
      RefreshPeriods();
      base.Refresh();
    }

    private void RefreshPeriods()
    {
      this.periods = FTClient.Client.Schedules.GetNbrOfActivePeriodSchedulesIndex();
      UpdateRows();
    }

    private void client_ScheduleRecieved(int index)
    {
      client_Changed("");
    }

    private void client_Changed(string message)
    {
      if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
      {
        if (this.IsHandleCreated && !this.IsDisposed)
        {
          this.BeginInvoke(new NotificationEventHandler(client_Changed), new object[] { message });
        }
        return;
      }
      RefreshPeriods();
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      RefreshPeriods();
    }

    protected override int RowCount
    {
      get { return this.periods.Count; }
    }

    protected override void GetCell(int row, int dateIndex, out Color color, out string text)
    {
      int value = FTClient.Client.Schedules.globalPeriodSchedules[this.periods[row]].PeriodSchedule[dateIndex];
      if (value == (int)PeriodScheduleTypes.OFFALLDAY) { color = this.OffColor; text = this.OffText; }
      else if (value == (int)PeriodScheduleTypes.ONALLDAY) { color = this.OnColor; text = this.OnText; }
      else if (value >= Constants.TIMESCHEDULE_MININDEX) { color = this.PeriodColor; text = this.PeriodText; }
      else { color = this.LocalColor; text = this.LocalText; }
    }

    private void base_DaySelected(int row, int dateIndex)
    {
      if (this.DaySelected != null && row < this.periods.Count)
      {
        this.DaySelected(this.periods[row], dateIndex);
      }
    }

    # endregion

    # region Marking days

    /// <summary>
    /// Marks the days from start to end (either order); the menu sets them all.
    /// </summary>
    public new void SelectRange(DateTime start, DateTime end)
    {
      this.rangeStart = (start < end ? start : end).Date;
      this.rangeEnd = (start < end ? end : start).Date;
      base.SelectRange(start, end);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      int row, column;
      if (this.Active && e.Button == MouseButtons.Right && CellAt(e.Location, out row, out column))
      {
        this.menuRow = row;
        this.menuDate = this.StartDate.AddDays(column);
        this.miSchedule.DropDownItems.Clear();
        foreach (int i in FTClient.Client.Schedules.GetNbrOfActiveTimeSchedulesIndex())
        {
          ToolStripMenuItem item = new ToolStripMenuItem(FTClient.Client.Schedules.timeSchedules[i].Name);
          item.Tag = (byte)(i + Constants.TIMESCHEDULE_MININDEX);
          this.miSchedule.DropDownItems.Add(item);
        }
        this.miSchedule.Enabled = this.miSchedule.DropDownItems.Count > 0;
        this.mnuDay.Show(this, e.Location);
      }
    }

    private void mnuDay_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem.Tag == null || this.menuRow < 0 || this.menuRow >= this.periods.Count) return;
      this.mnuDay.Close();

      GlobalPeriodSchedule gps = FTClient.Client.Schedules.globalPeriodSchedules[this.periods[this.menuRow]];
      DateTime first = this.menuDate;
      DateTime last = this.menuDate;
      if (this.menuDate >= this.rangeStart && this.menuDate <= this.rangeEnd)
      {
        first = this.rangeStart;
        last = this.rangeEnd;
      }
      for (DateTime day = first; day <= last; day = day.AddDays(1))
      {
        gps.SetPeriodSchedule(Useful.Date2Index(day), (byte)e.ClickedItem.Tag);
      }
      FTClient.Client.HasChanges();
      this.Invalidate();
      base_DaySelected(this.menuRow, Useful.Date2Index(this.menuDate));
    }

    # endregion

    public void InitLanguage()
    {
      if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
      {
        this.Invoke(new LanguageInitEventHandler(this.InitLanguage));
        return;
      }
      this.miOn.Text = LS.Lang["ContinousOn", "Kontinuerligt TILL"];
      this.miOff.Text = LS.Lang["ContinousOff", "Kontinuerligt FRÅN"];
      this.miLocal.Text = LS.Lang["LocalSchedule", "Lokal tidkanal"];
      this.miSchedule.Text = LS.Lang["TimeSchedules", "Tidscheman"];
    }
  }
}
