/*
 * A user control that shows the global time schedule. The filter tree on the left narrows the tag
 * selection held by FTClient.Client. The tag list and day grid show each tag's state per day, and
 * the bottom panel shows schedule details for one tag on one day. Child control events, wired in
 * InitializeComponent, feed handlers here: filter changes go to SetTagSelectionFilter, header date
 * changes move the day grid, and a day or tag choice calls ShowTimeSchedule, which fills tscInfo1.
 * Colours and texts come from ClientParameters.Parameters, set all at once at construction and
 * then one at a time through its Changed event, which Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using FlexTime.Client;
using FlexTime.Holidays;

namespace FlexTime
{
  /// <summary>
  /// Component for displaying global time schedule.
  /// </summary>
  public class GlobalTimeSchedule : UserControl, IFlexTimeUIComponent
  {
    /// <summary>
    /// Backs SaveNeeded. ClearSave and SaveChanges both reset it to false.
    /// </summary>
    private bool saveNeeded = false;
    /// <summary>
    /// Backs Active. The setter copies each new value into the day grid and the tag list.
    /// </summary>
    bool active = true;

    /// <summary>
    /// Disposed in Dispose only when disposing is true and it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components;

 
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private CalendarCtrl calendarCtrl1;
    private CalendarTSCTags calendarTSCTags1;
    private CalendarDaySelector calendarDaySelector1;
    private System.Windows.Forms.Panel panel3;
    private TSCInfo tscInfo1;
    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.Panel panel4;
    private FilterTree filterTree1;
    private System.Windows.Forms.SplitContainer splitContainer1;

    /// <summary>
    /// Bound to ShowTimeSchedule in the constructor so ShowTimeSchedule has a delegate to pass to
    /// Invoke when it is called off the UI thread.
    /// </summary>
    private event ShowTSCInfoEventHandler ShowTSCInfoEvent = null;
    /// <summary>
    /// Bound to ClearTimeSchedule in the constructor.
    /// </summary>
    private event ClearTSCInfoEventHandler ClearTSCInfoEvent = null;



    public GlobalTimeSchedule()
    {
      // These are bound before InitializeComponent, so ShowTSCInfoEvent is already non-null by the
      // time any child control event can reach ShowTimeSchedule.
      ShowTSCInfoEvent += new ShowTSCInfoEventHandler(ShowTimeSchedule);
      ClearTSCInfoEvent += new ClearTSCInfoEventHandler(ClearTimeSchedule);

      // The child controls exist only after InitializeComponent. SetIndicationAttributes must
      // follow it so the user's colours and texts replace the designer defaults.
      InitializeComponent();
      SetIndicationAttributes();

      // The designer sets a fixed start date, so both views are moved to today here.
      calendarCtrl1.StartDate = DateTime.Today;
      calendarDaySelector1.StartDate = DateTime.Today;

      // Settings changed after construction reach the controls through this handler.
      ClientParameters.Parameters.Changed += new ParameterChangeEventHandler(ClientParameters_Changed);
    }

    /// <summary>
    /// The getter returns only the stored flag and never reads back from the child controls, so the
    /// three values stay equal only while every change goes through this setter.
    /// </summary>
    public bool Active
    {
      get { return active; }
      set
      {
        active = value;
        calendarDaySelector1.Active = value;
        calendarTSCTags1.Active = value;
      }
    }

    /// <summary>
    /// Each setting updates only the control that shows it. On, off and local go to both controls,
    /// auto only to the tag list, and week, period, calendar and special day only to the day
    /// selector. Keep this in step with SetIndicationAttributes.
    /// </summary>
    private void ClientParameters_Changed(ParameterTypes type)
    {
      // These are separate ifs, not else-ifs, so one type such as ColorOn also reaches the
      // matching test in the tag-list block below. A type that matches no test changes nothing.
      if (type == ParameterTypes.ColorOn)
        calendarDaySelector1.OnColor = ClientParameters.Parameters.ColorOn;
      if (type == ParameterTypes.ColorOff)
        calendarDaySelector1.OffColor = ClientParameters.Parameters.ColorOff;
      if (type == ParameterTypes.ColorWeekSchedule)
        calendarDaySelector1.WeekColor = ClientParameters.Parameters.ColorWeekSchedule;
      if (type == ParameterTypes.ColorTimeSchedule)
        calendarDaySelector1.PeriodColor = ClientParameters.Parameters.ColorTimeSchedule;
      if (type == ParameterTypes.ColorCalendarSchedule)
        calendarDaySelector1.GlobalColor = ClientParameters.Parameters.ColorCalendarSchedule;
      if (type == ParameterTypes.ColorSpecialDay)
        calendarDaySelector1.SpcDayColor = ClientParameters.Parameters.ColorSpecialDay;
      if (type == ParameterTypes.ColorLocal)
        calendarDaySelector1.LocalColor = ClientParameters.Parameters.ColorLocal;

      if (type == ParameterTypes.TextOn)
        calendarDaySelector1.OnText = ClientParameters.Parameters.TextOn;
      if (type == ParameterTypes.TextOff)
        calendarDaySelector1.OffText = ClientParameters.Parameters.TextOff;
      if (type == ParameterTypes.TextWeekSchedule)
        calendarDaySelector1.WeekText = ClientParameters.Parameters.TextWeekSchedule;
      if (type == ParameterTypes.TextTimeSchedule)
        calendarDaySelector1.PeriodText = ClientParameters.Parameters.TextTimeSchedule;
      if (type == ParameterTypes.TextCalendarSchedule)
        calendarDaySelector1.GlobalText = ClientParameters.Parameters.TextCalendarSchedule;
      if (type == ParameterTypes.TextSpecialDay)
        calendarDaySelector1.SpcDayText = ClientParameters.Parameters.TextSpecialDay;
      if (type == ParameterTypes.TextLocal)
        calendarDaySelector1.LocalText = ClientParameters.Parameters.TextLocal;


      if (type == ParameterTypes.ColorOn)
        calendarTSCTags1.OnColor = ClientParameters.Parameters.ColorOn;
      if (type == ParameterTypes.ColorOff)
        calendarTSCTags1.OffColor = ClientParameters.Parameters.ColorOff;
      if (type == ParameterTypes.ColorLocal)
        calendarTSCTags1.LocalColor = ClientParameters.Parameters.ColorLocal;
      if (type == ParameterTypes.ColorAuto)
        calendarTSCTags1.AutoColor = ClientParameters.Parameters.ColorAuto;

      if (type == ParameterTypes.TextOn)
        calendarTSCTags1.OnText = ClientParameters.Parameters.TextOn;
      if (type == ParameterTypes.TextOff)
        calendarTSCTags1.OffText = ClientParameters.Parameters.TextOff;
      if (type == ParameterTypes.TextLocal)
        calendarTSCTags1.LocalText = ClientParameters.Parameters.TextLocal;
      if (type == ParameterTypes.TextAuto)
        calendarTSCTags1.AutoText = ClientParameters.Parameters.TextAuto;
    }

    /// <summary>
    /// Sets every indication property at once. It must cover the same properties as
    /// ClientParameters_Changed.
    /// </summary>
    protected void SetIndicationAttributes()
    {
      // Reads the current values from the shared ClientParameters.Parameters, so both calendar
      // controls must already exist when this runs.
      calendarDaySelector1.OnColor = ClientParameters.Parameters.ColorOn;
      calendarDaySelector1.OffColor = ClientParameters.Parameters.ColorOff;
      calendarDaySelector1.WeekColor = ClientParameters.Parameters.ColorWeekSchedule;
      calendarDaySelector1.PeriodColor = ClientParameters.Parameters.ColorTimeSchedule;
      calendarDaySelector1.GlobalColor = ClientParameters.Parameters.ColorCalendarSchedule;
      calendarDaySelector1.SpcDayColor = ClientParameters.Parameters.ColorSpecialDay;
      calendarDaySelector1.LocalColor = ClientParameters.Parameters.ColorLocal;

      calendarDaySelector1.OnText = ClientParameters.Parameters.TextOn;
      calendarDaySelector1.OffText = ClientParameters.Parameters.TextOff;
      calendarDaySelector1.WeekText = ClientParameters.Parameters.TextWeekSchedule;
      calendarDaySelector1.PeriodText = ClientParameters.Parameters.TextTimeSchedule;
      calendarDaySelector1.GlobalText = ClientParameters.Parameters.TextCalendarSchedule;
      calendarDaySelector1.SpcDayText = ClientParameters.Parameters.TextSpecialDay;
      calendarDaySelector1.LocalText = ClientParameters.Parameters.TextLocal;


      calendarTSCTags1.OnColor = ClientParameters.Parameters.ColorOn;
      calendarTSCTags1.OffColor = ClientParameters.Parameters.ColorOff;
      calendarTSCTags1.LocalColor = ClientParameters.Parameters.ColorLocal;
      calendarTSCTags1.AutoColor = ClientParameters.Parameters.ColorAuto;

      calendarTSCTags1.OnText = ClientParameters.Parameters.TextOn;
      calendarTSCTags1.OffText = ClientParameters.Parameters.TextOff;
      calendarTSCTags1.LocalText = ClientParameters.Parameters.TextLocal;
      calendarTSCTags1.AutoText = ClientParameters.Parameters.TextAuto;
    }

    /// <summary>
    /// The message argument is not used. The current categories are read from filterTree1 itself.
    /// </summary>
    private void filterTree1_CategoryChanged(string message)
    {
      // An empty category string clears the selection. Otherwise tags matching the configured
      // filter prefix plus "*" are restricted to the chosen categories.
      if (filterTree1.Categories == "")
        FTClient.Client.ClearTagSelection();
      else
        FTClient.Client.SetTagSelectionFilter(ClientParameters.Parameters.Filter + "*", filterTree1.Categories, -1, null);
    }

    /// <summary>
    /// Uses the tree's own filter string instead of the configured prefix, and leaves categories,
    /// week schedule and calendar schedule unset.
    /// </summary>
    private void filterTree1_FilterChanged(string message)
    {
      FTClient.Client.SetTagSelectionFilter(filterTree1.Filter, "", -1, null);
    }

    private void filterTree1_CalendarChanged(string message)
    {
      // Same criteria order as the other handlers: filter, categories, week schedule, calendar
      // schedule. -1, "" and null leave a criterion unset.
      FTClient.Client.SetTagSelectionFilter(ClientParameters.Parameters.Filter + "*", "", -1, filterTree1.CalendarSchedule);
    }

    /// <summary>
    /// Only the week schedule is set alongside the configured prefix, so any category or calendar
    /// schedule chosen earlier is dropped from the selection.
    /// </summary>
    private void filterTree1_WeekChanged(string message)
    {
      FTClient.Client.SetTagSelectionFilter(ClientParameters.Parameters.Filter + "*", "", filterTree1.WeekSchedule, null);
    }

    /// <summary>
    /// Implements the IFlexTimeUIComponent-.Changed event
    /// </summary>
    public event FlexTimeEventHandler Changed;

    /// <summary>
    /// Indicates whether the component contains unsaved information.
    /// </summary>
    public bool SaveNeeded
    {
      get
      {
        return saveNeeded;
      }
    }

    /// <summary>
    /// Only resets the flag; nothing is written.
    /// </summary>
    public void ClearSave()
    {
      saveNeeded = false;
    }

    /// <summary>
    /// Only resets the flag; nothing is persisted here.
    /// </summary>
    public void SaveChanges()
    {
      saveNeeded = false;
    }

    /// <summary>
    /// Show the time schedule for the specified tag and day.
    /// </summary>
    protected void ShowTimeSchedule(int tagIndex, int dateIndex)
    {
      // Another thread may raise this. The call is re-sent through ShowTSCInfoEvent, which is
      // bound to this same method, so it runs again on the UI thread. Invoke blocks until that run
      // finishes, and the return stops the body from also running on the calling thread.
      if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
      {
        // ShowTSCInfoEvent is private and bound only to this method, so the marshalled call
        // re-enters here with the same tag and date index.
        this.Invoke(ShowTSCInfoEvent,
        new object[] { tagIndex, dateIndex });
        return;
      }

      // Any failure, such as a stale tag or date index, ends the update silently. Whatever was
      // already written to tscInfo1 is kept.
      try
      {
        // dateIndex is converted here only for the header text. Below it is used directly as an
        // index into the tag's per-day arrays.
        DateTime dateTime = Useful.Index2Date(dateIndex);

        // Tidkanal is overwritten on every call, so a previous tag's name does not linger. A
        // tagIndex outside TagSelection throws into the catch below.
        tscInfo1.Tidkanal = FTClient.Client.TagSelection[tagIndex].Location + ": " +
          FTClient.Client.TagSelection[tagIndex].Description;
        // With the setting on and a non-empty lookup, the text reads "Location: Description (path
        // description)". Otherwise it stays "Location: Description".
        if (ClientParameters.Parameters.ShowNodeDescription)
        { 
           string NodeDesc = FTClient.Client.GetFilterTreePathDescription(FTClient.Client.TagSelection[tagIndex].Location);
          if (NodeDesc != "")
            tscInfo1.Tidkanal += " (" + NodeDesc + ")";
        }

        // Text is replaced here rather than appended to, so each mode branch below adds to a fresh
        // date prefix.
        tscInfo1.Text = "(" + (dateTime.ToShortDateString()) + ")  ";

        // Each mode branch below appends at most one description to the date prefix. Only the
        // default branch replaces the text.
        TSCTagControlModes mode = FTClient.Client.TagSelection[tagIndex].GetControlMode(dateIndex);
        switch (mode)
        {
          case TSCTagControlModes.LOCAL:
            tscInfo1.Text += LS.Lang["LocalScheduleNoInformation", "Lokal tidkanal: Information ej tillgänglig."];
            break;

          case TSCTagControlModes.CONTINOUS_OFF:
            tscInfo1.Text += LS.Lang["ContinousOff", "Alltid FRÅN"];
            break;

          case TSCTagControlModes.CONTINOUS_ON:
            tscInfo1.Text += LS.Lang["ContinousOn", "Alltid TILL"];
            break;

          case TSCTagControlModes.PERIODSCHEDULE:
            // PeriodSchedule codes: 0 means no information, 1 always off, 2 always on, and 16 or
            // more is a timeSchedules index plus 16 (18 selects timeSchedules[2]). Values 3 to 15
            // add no text.
            if (FTClient.Client.TagSelection[tagIndex].PeriodSchedule[dateIndex] == (byte)PeriodScheduleTypes.AUTO)
              tscInfo1.Text += LS.Lang["LocalScheduleNoInformation", "Lokal tidkanal: Information ej tillgänglig."];

            else if (FTClient.Client.TagSelection[tagIndex].PeriodSchedule[dateIndex] == (byte)PeriodScheduleTypes.OFFALLDAY)
              tscInfo1.Text += LS.Lang["ContinousOff", "Alltid FRÅN"];

            else if (FTClient.Client.TagSelection[tagIndex].PeriodSchedule[dateIndex] == (byte)PeriodScheduleTypes.ONALLDAY)
              tscInfo1.Text += LS.Lang["ContinousOn", "Alltid TILL"];

            else if (FTClient.Client.TagSelection[tagIndex].PeriodSchedule[dateIndex] >= Constants.TIMESCHEDULE_MININDEX)
            {
              int index = FTClient.Client.TagSelection[tagIndex].PeriodSchedule[dateIndex] - Constants.TIMESCHEDULE_MININDEX;
              // An index past the end of timeSchedules throws into the catch, leaving the date
              // prefix as the only text.
              tscInfo1.Text += LS.Lang["Schedule", "Tidsschema"] + ": " + FTClient.Client.Schedules.timeSchedules[index].Name;
            }
            break;

          case TSCTagControlModes.GLOBALPERIOD:
            // Only the first active global period is shown. An empty list makes scheduleIDs[0]
            // throw, and the catch below absorbs it. Stored values below 16 make si negative, so
            // no name is added.
            List<int> scheduleIDs = FTClient.Client.TagSelection[tagIndex].GetActiveGlobalPeriodIndex(dateIndex);

            int si = FTClient.Client.TagSelection[tagIndex].GlobalPeriodSchedule[scheduleIDs[0]] - Constants.GLOBALPERIODSCHEDULE_MININDEX;
            if (si >= 0)
            {
              tscInfo1.Text += LS.Lang["CalendarSchedule", "Kalenderschema"] + ": " + FTClient.Client.Schedules.globalPeriodSchedules[si].Name;
            }
            break;

          case TSCTagControlModes.SPECIALDAY:
            string sDayType = LS.Lang["SpecialDay", "Specialdag"] + ": ";
            int targetIndex = 0;

            // Only the first of the eight special-day types that both has an entry for this tag
            // and falls on this date is used. Type 0 is labelled eve, type 1 holiday, and the rest
            // generic.
            for (int i = 0; i < Constants.MAX_SPECIALDAYS; i++)
            {
              // A positive SpecialDays entry means the tag has a setting for type i. IsSpecialDay
              // then checks whether that type falls on this day index.
              if (FTClient.Client.TagSelection[tagIndex].SpecialDays[i] > 0 && 
                FTClient.Client.SpecialDays.IsSpecialDay(i, dateIndex))
              {
                switch (i)
                {
                  case (int)DayType.AFTON:
                    sDayType = LS.Lang["Eve", "Afton"] + ": ";
                    break;
                  case (int)DayType.HELGDAG:
                    sDayType = LS.Lang["Holiday", "Helgdag"] + ": ";
                    break;
                  default:
                    sDayType = LS.Lang["SpecialDay", "Specialdag"] + ": ";
                    break;
                }
                // Offsets below 16 give a negative index, which is shown as the tag's own
                // schedule. For example, 17 gives timeSchedules[1] and 5 gives -11.
                targetIndex = FTClient.Client.TagSelection[tagIndex].SpecialDays[i] - Constants.TIMESCHEDULE_MININDEX;
                // This break leaves the for loop, because the switch above has already ended, so
                // later types are not checked.
                break;
              }
            }
            if (targetIndex < 0)
              tscInfo1.Text += sDayType + LS.Lang["SepareteSchedule", "Eget Schema"];
            else
              tscInfo1.Text += sDayType + FTClient.Client.Schedules.timeSchedules[targetIndex].Name;
            break;

          case TSCTagControlModes.WEEKSCHEDULE:
            string scheduleName = "";
            // -2 marks the tag's own week schedule. Any other value indexes weekSchedules
            // directly, with no 16 offset.
            if (FTClient.Client.TagSelection[tagIndex].WeekSchedule == -2)  // Egen
              scheduleName = LS.Lang["SepareteSchedule", "Eget Schema"];
            else
              scheduleName = FTClient.Client.Schedules.weekSchedules[FTClient.Client.TagSelection[tagIndex].WeekSchedule].Name;
            // Both the own-schedule case and the indexed case end up with the same "Week schedule:
            // name" format.
            tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + scheduleName;
            break;


          default:
            // This assigns rather than appends, so the date prefix set above is replaced.
            tscInfo1.Text = LS.Lang["NoInformation", "Ingen information."];
            break;

        }

        // Now collect OnOff information
        OnOffList onOffList = new OnOffList();
        StartStopTime[] ssList = FTClient.Client.TagSelection[tagIndex].GetActiveStartStop(dateIndex);
        // Overrides are applied to the active start/stop list for the day, so they must come after
        // GetActiveStartStop.
        ssList = FTClient.Client.TagSelection[tagIndex].ApplyOverrideOnStartStopArray(ssList);

        // Each interval kept below has its Start and Stop converted by TimeShort2TimeInt before it
        // is shown on the time line.
        foreach (StartStopTime ss in ssList)
        {
          // Intervals whose start is not before their stop, including zero-length ones, are left
          // out of the display.
          if (ss.Start < ss.Stop)
            onOffList.Add(new OnOff(Useful.TimeShort2TimeInt(ss.Start), Useful.TimeShort2TimeInt(ss.Stop)));
        }

        // This assignment comes last, so a failure anywhere above leaves the earlier time line in
        // tscInfo1 even if the texts were already updated.
        tscInfo1.OnOff = onOffList;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Clears the bottom panel through tscInfo1's own ClearTSCInfo. It runs when the day selection
    /// is cleared, or when no tag and no single day is selected.
    /// </summary>
    protected void ClearTimeSchedule()
    {
      tscInfo1.ClearTSCInfo();
    }

    /// <summary>
    /// Keeps the day grid's first column on the same date as the calendar header.
    /// </summary>
    private void calendarCtrl1_DateChanged(string message)
    {
      calendarDaySelector1.StartDate = calendarCtrl1.StartDate;
    }

    /// <summary>
    /// Repaints the day grid so it reflects the changed tag.
    /// </summary>
    private void calendarTSCTags1_TSCTagChanged(int index)
    {
      calendarDaySelector1.Refresh();
    }

    /// <summary>
    /// Passes a range picked in the header to the day grid, which does the selection itself.
    /// </summary>
    private void calendarCtrl1_DateSelection(DateTime startDate, DateTime endDate)
    {
      calendarDaySelector1.SelectRange(startDate, endDate);
    }

    /// <summary>
    /// A day chosen in the grid goes straight to ShowTimeSchedule with the grid's tag and date
    /// indexes.
    /// </summary>
    private void calendarDaySelector1_DaySelected(int tagIndex, int dateIndex)
    {
      ShowTimeSchedule(tagIndex, dateIndex);
    }

    private void calendarDaySelector1_ClearDaySelected(string message)
    {
      ClearTimeSchedule();
    }

    private void calendarTSCTags1_TSCTagSelected(int index)
    {
      // -1 means no tag is selected. A selected tag shows today's schedule. Otherwise the single
      // selected day is shown again if there is one, and the panel is cleared if there is not.
      if (index != -1)
      {  
          // Date2Index turns today into the day index that ShowTimeSchedule and the tag's per-day
          // arrays expect.
          ShowTimeSchedule(index, Useful.Date2Index(DateTime.Today));
      }
      else 
      {
        if (calendarDaySelector1.SingleDaySelection)
        {
          ShowTimeSchedule(calendarDaySelector1.SingleDayTagIndex, calendarDaySelector1.SingleDayDateIndex);
        }
        else
          ClearTimeSchedule();
          
       }
     }

    private void panel5_Resize(object sender, EventArgs e)
    {
      // Fills the remaining width beside the tag list. For example, 671 - 216 - 0 - 20 = 435,
      // which is the designer width.
      calendarDaySelector1.Width = panel5.Width - calendarTSCTags1.Width - panel5.Padding.Left - panel5.Padding.Right;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Exceptions during disposal are swallowed so that closing the screen cannot fail.
      try
      {
        // A new delegate for the same method and instance matches the one added in the
        // constructor, so this removes the subscription to the shared parameters.
        ClientParameters.Parameters.Changed -= new ParameterChangeEventHandler(ClientParameters_Changed);
        if( disposing && components != null)
        {
          components.Dispose();
        }
        // The base disposal runs inside the same try, so a failure here is swallowed as well.
        base.Dispose( disposing );
      }
      catch
      {
      }
    }


    /// <summary>
    /// Builds the layout. splitContainer1 holds the filter tree (panel4, fixed at 206 wide) on the
    /// left and panel2 on the right. panel2 stacks the calendar header (panel1, docked top, 90
    /// high) over panel5, where the tag list (216 wide) sits left of the day grid. panel3 with
    /// tscInfo1 is docked at the bottom. Every child event is wired here to a handler above, so
    /// renaming a handler means changing both places. Both calendar views are set to 21 days and a
    /// row height of 18. Layout is suspended while the children are added and resumed at the end.
    /// </summary>
    private void InitializeComponent()
    {
        this.panel1 = new System.Windows.Forms.Panel();
        this.calendarCtrl1 = new FlexTime.CalendarCtrl();
        this.panel3 = new System.Windows.Forms.Panel();
        this.tscInfo1 = new FlexTime.TSCInfo();
        this.panel2 = new System.Windows.Forms.Panel();
        this.panel5 = new System.Windows.Forms.Panel();
        this.calendarDaySelector1 = new FlexTime.CalendarDaySelector();
        this.calendarTSCTags1 = new FlexTime.CalendarTSCTags();
        this.panel4 = new System.Windows.Forms.Panel();
        this.filterTree1 = new FlexTime.FilterTree();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.panel1.SuspendLayout();
        this.panel3.SuspendLayout();
        this.panel2.SuspendLayout();
        this.panel5.SuspendLayout();
        this.panel4.SuspendLayout();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.calendarCtrl1);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(671, 90);
        this.panel1.TabIndex = 1;
        // 
        // calendarCtrl1
        // 
        this.calendarCtrl1.BackColor = System.Drawing.Color.PowderBlue;
        this.calendarCtrl1.BackcolorHoliday = System.Drawing.Color.White;
        this.calendarCtrl1.BackcolorToday = System.Drawing.Color.LightSkyBlue;
        this.calendarCtrl1.BackcolorWeekday = System.Drawing.Color.Gainsboro;
        this.calendarCtrl1.BackcolorWeekend = System.Drawing.Color.DarkGray;
        this.calendarCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.calendarCtrl1.FontDay = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.calendarCtrl1.FontMonth = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.calendarCtrl1.FontWeek = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
        this.calendarCtrl1.FontYear = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.calendarCtrl1.ForeColor = System.Drawing.Color.MidnightBlue;
        this.calendarCtrl1.ForecolorHoliday = System.Drawing.Color.Red;
        this.calendarCtrl1.ForecolorToday = System.Drawing.Color.DarkViolet;
        this.calendarCtrl1.ForecolorWeekday = System.Drawing.Color.DarkViolet;
        this.calendarCtrl1.Linecolor = System.Drawing.Color.DimGray;
        this.calendarCtrl1.LineWidth = 1F;
        this.calendarCtrl1.Location = new System.Drawing.Point(0, 0);
        this.calendarCtrl1.Name = "calendarCtrl1";
        this.calendarCtrl1.NavWidth = 16;
        this.calendarCtrl1.NbrOfDays = 21;
        this.calendarCtrl1.Padding = new System.Windows.Forms.Padding(200, 0, 9, 0);
        this.calendarCtrl1.RowHeight = 18;
        this.calendarCtrl1.Size = new System.Drawing.Size(671, 90);
        this.calendarCtrl1.StartDate = new System.DateTime(2009, 3, 18, 0, 0, 0, 0);
        this.calendarCtrl1.TabIndex = 1;
        this.calendarCtrl1.Text = "calendarCtrl1";
        this.calendarCtrl1.Tonecolor = System.Drawing.Color.Silver;
        this.calendarCtrl1.DateSelection += new FlexTime.DateSelectionEventHandler(this.calendarCtrl1_DateSelection);
        this.calendarCtrl1.DateChanged += new FlexTime.Client.NotificationEventHandler(this.calendarCtrl1_DateChanged);
        // 
        // panel3
        // 
        this.panel3.BackColor = System.Drawing.Color.PowderBlue;
        this.panel3.Controls.Add(this.tscInfo1);
        this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panel3.Location = new System.Drawing.Point(0, 575);
        this.panel3.Name = "panel3";
        this.panel3.Padding = new System.Windows.Forms.Padding(25, 5, 25, 5);
        this.panel3.Size = new System.Drawing.Size(881, 89);
        this.panel3.TabIndex = 3;
        // 
        // tscInfo1
        // 
        this.tscInfo1.BackColor = System.Drawing.Color.PowderBlue;
        this.tscInfo1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tscInfo1.Editable = false;
        this.tscInfo1.EmptyTag = "Ingen vald.";
        this.tscInfo1.EmptyText = "Information saknas.";
        this.tscInfo1.Header = "Aktuell tidkanal: ";
        this.tscInfo1.Location = new System.Drawing.Point(25, 5);
        this.tscInfo1.Name = "tscInfo1";
        this.tscInfo1.Size = new System.Drawing.Size(831, 79);
        this.tscInfo1.TabIndex = 0;
        this.tscInfo1.Tidkanal = "Ingen vald.";
        this.tscInfo1.TimeLineHeight = 30;
        // 
        // panel2
        // 
        this.panel2.AutoScroll = true;
        this.panel2.BackColor = System.Drawing.SystemColors.Control;
        this.panel2.Controls.Add(this.panel5);
        this.panel2.Controls.Add(this.panel1);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel2.ForeColor = System.Drawing.Color.DimGray;
        this.panel2.Location = new System.Drawing.Point(0, 0);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(671, 565);
        this.panel2.TabIndex = 2;
        // 
        // panel5
        // 
        this.panel5.AutoScroll = true;
        this.panel5.BackColor = System.Drawing.Color.PowderBlue;
        this.panel5.Controls.Add(this.calendarDaySelector1);
        this.panel5.Controls.Add(this.calendarTSCTags1);
        this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel5.Location = new System.Drawing.Point(0, 90);
        this.panel5.Name = "panel5";
        this.panel5.Padding = new System.Windows.Forms.Padding(0, 0, 20, 20);
        this.panel5.Size = new System.Drawing.Size(671, 475);
        this.panel5.TabIndex = 3;
        this.panel5.Resize += new System.EventHandler(this.panel5_Resize);
        // 
        // calendarDaySelector1
        // 
        this.calendarDaySelector1.BackColor = System.Drawing.Color.PowderBlue;
        this.calendarDaySelector1.GlobalColor = System.Drawing.Color.Silver;
        this.calendarDaySelector1.GlobalText = "K";
        this.calendarDaySelector1.HighLightColor = System.Drawing.Color.PowderBlue;
        this.calendarDaySelector1.LineColor = System.Drawing.Color.DimGray;
        this.calendarDaySelector1.LocalColor = System.Drawing.Color.White;
        this.calendarDaySelector1.LocalText = "";
        this.calendarDaySelector1.Location = new System.Drawing.Point(216, 0);
        this.calendarDaySelector1.Name = "calendarDaySelector1";
        this.calendarDaySelector1.NbrOfDays = 21;
        this.calendarDaySelector1.OffColor = System.Drawing.Color.Tomato;
        this.calendarDaySelector1.OffText = "0";
        this.calendarDaySelector1.OnColor = System.Drawing.Color.LightGreen;
        this.calendarDaySelector1.OnText = "1";
        this.calendarDaySelector1.Padding = new System.Windows.Forms.Padding(0, 0, 5, 5);
        this.calendarDaySelector1.PeriodColor = System.Drawing.Color.LightSteelBlue;
        this.calendarDaySelector1.PeriodText = "T";
        this.calendarDaySelector1.RowHeight = 18;
        this.calendarDaySelector1.SelectedColor = System.Drawing.Color.Blue;
        this.calendarDaySelector1.SelectionColor = System.Drawing.Color.Red;
        this.calendarDaySelector1.Size = new System.Drawing.Size(435, 455);
        this.calendarDaySelector1.SpcDayColor = System.Drawing.Color.Tan;
        this.calendarDaySelector1.SpcDayText = "S";
        this.calendarDaySelector1.StartDate = new System.DateTime(2009, 3, 18, 0, 0, 0, 0);
        this.calendarDaySelector1.TabIndex = 1;
        this.calendarDaySelector1.Text = "calendarDaySelector1";
        this.calendarDaySelector1.WeekColor = System.Drawing.Color.Khaki;
        this.calendarDaySelector1.WeekText = "V";
        this.calendarDaySelector1.DaySelected += new FlexTime.DaySelectedEventHandler(this.calendarDaySelector1_DaySelected);
        this.calendarDaySelector1.ClearDaySelected += new FlexTime.Client.NotificationEventHandler(this.calendarDaySelector1_ClearDaySelected);
        // 
        // calendarTSCTags1
        // 
        this.calendarTSCTags1.AutoColor = System.Drawing.Color.Plum;
        this.calendarTSCTags1.AutoText = "A";
        this.calendarTSCTags1.BackColor = System.Drawing.Color.PowderBlue;
        this.calendarTSCTags1.ForeColor = System.Drawing.Color.Black;
        this.calendarTSCTags1.HooverColor = System.Drawing.Color.LemonChiffon;
        this.calendarTSCTags1.InfoColor = System.Drawing.Color.White;
        this.calendarTSCTags1.LineColor = System.Drawing.Color.DimGray;
        this.calendarTSCTags1.LocalColor = System.Drawing.Color.White;
        this.calendarTSCTags1.LocalText = "";
        this.calendarTSCTags1.Location = new System.Drawing.Point(0, 0);
        this.calendarTSCTags1.Name = "calendarTSCTags1";
        this.calendarTSCTags1.OffColor = System.Drawing.Color.Tomato;
        this.calendarTSCTags1.OffText = "0";
        this.calendarTSCTags1.OnColor = System.Drawing.Color.LightGreen;
        this.calendarTSCTags1.OnText = "1";
        this.calendarTSCTags1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
        this.calendarTSCTags1.RowHeight = 18;
        this.calendarTSCTags1.Size = new System.Drawing.Size(216, 455);
        this.calendarTSCTags1.StatusWidth = 16;
        this.calendarTSCTags1.TabIndex = 0;
        this.calendarTSCTags1.Text = "calendarTSCTags1";
        this.calendarTSCTags1.TSCTagSelected += new FlexTime.TSCTagChangedEventHandler(this.calendarTSCTags1_TSCTagSelected);
        this.calendarTSCTags1.TSCTagChanged += new FlexTime.TSCTagChangedEventHandler(this.calendarTSCTags1_TSCTagChanged);
        // 
        // panel4
        // 
        this.panel4.BackColor = System.Drawing.Color.PowderBlue;
        this.panel4.Controls.Add(this.filterTree1);
        this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel4.Location = new System.Drawing.Point(0, 0);
        this.panel4.Name = "panel4";
        this.panel4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 5);
        this.panel4.Size = new System.Drawing.Size(206, 565);
        this.panel4.TabIndex = 2;
        // 
        // filterTree1
        // 
        this.filterTree1.BackColor = System.Drawing.Color.PowderBlue;
        this.filterTree1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.filterTree1.Location = new System.Drawing.Point(10, 0);
        this.filterTree1.Name = "filterTree1";
        this.filterTree1.Size = new System.Drawing.Size(196, 560);
        this.filterTree1.TabIndex = 0;
        this.filterTree1.FilterChanged += new FlexTime.Client.NotificationEventHandler(this.filterTree1_FilterChanged);
        this.filterTree1.WeekChanged += new FlexTime.Client.NotificationEventHandler(this.filterTree1_WeekChanged);
        this.filterTree1.CalendarChanged += new FlexTime.Client.NotificationEventHandler(this.filterTree1_CalendarChanged);
        this.filterTree1.CategoryChanged += new FlexTime.Client.NotificationEventHandler(this.filterTree1_CategoryChanged);
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
        this.splitContainer1.Location = new System.Drawing.Point(0, 10);
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.panel4);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.panel2);
        this.splitContainer1.Size = new System.Drawing.Size(881, 565);
        this.splitContainer1.SplitterDistance = 206;
        this.splitContainer1.TabIndex = 4;
        // 
        // GlobalTimeSchedule
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.PowderBlue;
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this.panel3);
        this.Name = "GlobalTimeSchedule";
        this.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
        this.Size = new System.Drawing.Size(881, 664);
        this.panel1.ResumeLayout(false);
        this.panel3.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.panel5.ResumeLayout(false);
        this.panel4.ResumeLayout(false);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.ResumeLayout(false);
        this.ResumeLayout(false);

    }


   }
}
