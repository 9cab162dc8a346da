/*
 * A Windows Forms user control that lays out a calendar header on top, a grid of global-period
 * tags with a day selector beside it in the middle, and a schedule info panel at the bottom, and
 * keeps them in step. Date moves and range selections in the header are passed to the day
 * selector, and picking a day or a tag fills the info panel with the schedule stored for that tag
 * and date. Colors and texts come from the shared client parameters: SetIndicationAttributes
 * pushes all of them at once, and the Changed subscription pushes single settings.
 * ShowTimeSchedule moves itself onto the GUI thread through a private event, so other threads may
 * call it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FlexTime;
using FlexTime.Client;

namespace FlexTime{
    /* --------------------- class GlobalPeriods --------- */

    /// <summary>
    /// Control for browsing of calendar with inheriting 
    /// time and status schedules: top-down and step-down
    /// </summary>
    public class GlobalPeriods : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Designer container; Dispose disposes it only when disposing is true and it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel panel3;
        private TSCInfo tscInfo1;
        private Panel panel1;
        private CalendarCtrl calendarCtrl1;
        private Panel panel2;
        private CalendarGlobalPeriods calendarGlobalPeriods1;
        private CalendarPeriodDaySelector calendarPeriodDaySelector1;

        /// <summary>
        /// Private events that serve as ready-made delegates; the constructor binds them, and
        /// ShowTimeSchedule passes ShowTSCInfoEvent to Invoke to rerun itself on the GUI thread.
        /// </summary>
        private event ShowTSCInfoEventHandler ShowTSCInfoEvent;
        private event ClearTSCInfoEventHandler ClearTSCInfoEvent;

        /// <summary>
        /// Creates GlobalPeriods control.
        /// </summary>
        public GlobalPeriods()
        {
            // These bindings are made first, so the delegate already exists for ShowTimeSchedule
            // to pass to Invoke.
            this.ShowTSCInfoEvent += new ShowTSCInfoEventHandler(ShowTimeSchedule);
            this.ClearTSCInfoEvent += new ClearTSCInfoEventHandler(ClearTimeSchedule);

            // The Changed event keeps a reference to this control until Dispose removes this
            // handler.
            ClientParameters.Parameters.Changed +=
                new ParameterChangeEventHandler(ClientParameters_Changed);

            // The child controls are created here, so the StartDate lines below must come after
            // this call.
            InitializeComponent();

            // Both the header and the selector are set to 21 days in the designer; starting both
            // today makes their day columns match and replaces the fixed designer dates.
            calendarCtrl1.StartDate = DateTime.Today;
            calendarPeriodDaySelector1.StartDate = DateTime.Today;
        }

        /// <summary>
        /// Defaults to true; the setter passes every change to the grid and the day selector.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Get/Set active parmeter, i.e. if this view 
        /// is displayed by the system.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                // Only the grid and the day selector get the flag; the header and the info panel
                // keep their state.
                active = value;
                calendarGlobalPeriods1.Active = value;
                calendarPeriodDaySelector1.Active = value;
            }
        }
        

        /// <summary>
        /// Handles ParameterChanged event from UIParametrs.
        /// </summary>
        /// <param name="type">An enum of type ParameterTypes</param>
        private void ClientParameters_Changed(ParameterTypes type)
        {
            // The tests are independent, not else-if, so one change type can update the day
            // selector here and the grid in the second group below. The week, time and calendar
            // schedule settings reach only the day selector. A type that matches no test changes
            // nothing.
            if (type == ParameterTypes.ColorOn)
            {
                this.calendarPeriodDaySelector1.OnColor = ClientParameters.Parameters.ColorOn;
            }
            if (type == ParameterTypes.ColorOff)
            {
                this.calendarPeriodDaySelector1.OffColor = ClientParameters.Parameters.ColorOff;
            }
            if (type == ParameterTypes.ColorWeekSchedule)
            {
                this.calendarPeriodDaySelector1.WeekColor = ClientParameters.Parameters.ColorWeekSchedule;
            }
            if (type == ParameterTypes.ColorTimeSchedule)
            {
                this.calendarPeriodDaySelector1.PeriodColor = ClientParameters.Parameters.ColorTimeSchedule;
            }
            if (type == ParameterTypes.ColorCalendarSchedule)
            {
                this.calendarPeriodDaySelector1.GlobalColor = ClientParameters.Parameters.ColorCalendarSchedule;
            }
            if (type == ParameterTypes.ColorLocal)
            {
                this.calendarPeriodDaySelector1.LocalColor = ClientParameters.Parameters.ColorLocal;
            }
            if (type == ParameterTypes.TextOn)
            {
                this.calendarPeriodDaySelector1.OnText = ClientParameters.Parameters.TextOn;
            }
            if (type == ParameterTypes.TextOff)
            {
                this.calendarPeriodDaySelector1.OffText = ClientParameters.Parameters.TextOff;
            }
            if (type == ParameterTypes.TextWeekSchedule)
            {
                this.calendarPeriodDaySelector1.WeekText = ClientParameters.Parameters.TextWeekSchedule;
            }
            if (type == ParameterTypes.TextTimeSchedule)
            {
                this.calendarPeriodDaySelector1.PeriodText = ClientParameters.Parameters.TextTimeSchedule;
            }
             if (type == ParameterTypes.TextCalendarSchedule)
            {
                this.calendarPeriodDaySelector1.GlobalText = ClientParameters.Parameters.TextCalendarSchedule;
            }
            if (type == ParameterTypes.TextLocal)
            {
                this.calendarPeriodDaySelector1.LocalText = ClientParameters.Parameters.TextLocal;
            }
            // Second group: the grid takes only the on, off and local colors and texts, the same
            // six that SetIndicationAttributes gives it.
            if (type == ParameterTypes.ColorOn)
            {
                this.calendarGlobalPeriods1.OnColor = ClientParameters.Parameters.ColorOn;
            }
            if (type == ParameterTypes.ColorOff)
            {
                this.calendarGlobalPeriods1.OffColor = ClientParameters.Parameters.ColorOff;
            }
            if (type == ParameterTypes.ColorLocal)
            {
                this.calendarGlobalPeriods1.LocalColor = ClientParameters.Parameters.ColorLocal;
            }
            if (type == ParameterTypes.TextOn)
            {
                this.calendarGlobalPeriods1.OnText = ClientParameters.Parameters.TextOn;
            }
            if (type == ParameterTypes.TextOff)
            {
                this.calendarGlobalPeriods1.OffText = ClientParameters.Parameters.TextOff;
            }
            if (type == ParameterTypes.TextLocal)
            {
                this.calendarGlobalPeriods1.LocalText = ClientParameters.Parameters.TextLocal;
            }
        }

        /// <summary>
        /// Sets the indication attributes from the UIParameters class.
        /// </summary>
        public void SetIndicationAttributes()
        {

            

            // Copies every setting that ClientParameters_Changed handles, all at once. The
            // constructor does not call this, so until something calls it the designer values
            // apply, such as "1" and "0" for on and off.
            this.calendarPeriodDaySelector1.OnColor = ClientParameters.Parameters.ColorOn;
            this.calendarPeriodDaySelector1.OffColor = ClientParameters.Parameters.ColorOff;
            this.calendarPeriodDaySelector1.WeekColor = ClientParameters.Parameters.ColorWeekSchedule;
            this.calendarPeriodDaySelector1.PeriodColor = ClientParameters.Parameters.ColorTimeSchedule;
            this.calendarPeriodDaySelector1.GlobalColor = ClientParameters.Parameters.ColorCalendarSchedule;
            this.calendarPeriodDaySelector1.LocalColor = ClientParameters.Parameters.ColorLocal;
            this.calendarPeriodDaySelector1.OnText = ClientParameters.Parameters.TextOn;
            this.calendarPeriodDaySelector1.OffText = ClientParameters.Parameters.TextOff;
            this.calendarPeriodDaySelector1.WeekText = ClientParameters.Parameters.TextWeekSchedule;
            this.calendarPeriodDaySelector1.PeriodText = ClientParameters.Parameters.TextTimeSchedule;
            this.calendarPeriodDaySelector1.GlobalText = ClientParameters.Parameters.TextCalendarSchedule;
            this.calendarPeriodDaySelector1.LocalText = ClientParameters.Parameters.TextLocal;

            // The grid gets six settings, and the day selector gets twelve.
            this.calendarGlobalPeriods1.OnColor = ClientParameters.Parameters.ColorOn;
            this.calendarGlobalPeriods1.OffColor = ClientParameters.Parameters.ColorOff;
            this.calendarGlobalPeriods1.LocalColor = ClientParameters.Parameters.ColorLocal;
            this.calendarGlobalPeriods1.OnText = ClientParameters.Parameters.TextOn;
            this.calendarGlobalPeriods1.OffText = ClientParameters.Parameters.TextOff;
            this.calendarGlobalPeriods1.LocalText = ClientParameters.Parameters.TextLocal;
        }

     
        /// <summary>
        /// Displays time schedule information.
        /// </summary>
        /// <param name="tagIndex">Tag index to specify time schedule</param>
        /// <param name="dateIndex">Index for date</param>
        protected void ShowTimeSchedule(int tagIndex, int dateIndex)
        {
            // If the caller is not on the GUI thread, Invoke runs this same method with the same
            // arguments on the GUI thread and blocks until it finishes. The return makes the body
            // below run only once.
            if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                this.Invoke(this.ShowTSCInfoEvent, new object[] { tagIndex, dateIndex });
                return;
            }

            // The date index is turned back into a date, which is shown in brackets in front of
            // the schedule description.
            DateTime calendarDate = Useful.Index2Date(dateIndex);

            tscInfo1.Text = "(" + calendarDate.ToShortDateString() + ")  ";

            // Clearing first means the automatic and off-all-day cases show no on-intervals.
            // All-day-on adds one interval from 0 to 2400, and a named schedule replaces the list.
            tscInfo1.OnOff.Clear();
            // The stored value for this tag and date is either one of the PeriodScheduleTypes
            // codes or a time-schedule number offset by Constants.TIMESCHEDULE_MININDEX.
            int tsc = FTClient.Client.Schedules.globalPeriodSchedules[tagIndex].PeriodSchedule[dateIndex];
            switch (tsc)
            {
                case (int)PeriodScheduleTypes.AUTO:
                    tscInfo1.Text += LS.Lang["LocalScheduleNoInformation", "Lokal tidkanal: Information ej tillgänglig."];
                    break;
                case (int)PeriodScheduleTypes.OFFALLDAY:
                    tscInfo1.Text += LS.Lang["ContinousOff", "Kontinuerligt FRÅN"];
                    break;
                case (int)PeriodScheduleTypes.ONALLDAY:
                    tscInfo1.OnOff.Add(new OnOff(   0  , 2400));
                    tscInfo1.Text += LS.Lang["ContinousOn", "Kontinuerligt TILL"];
                    break;
                default:
                    // Example: a value of TIMESCHEDULE_MININDEX + 2 gives the name and start/stop
                    // times of timeSchedules[2]. A value below the minimum that matches no named
                    // code falls to the else branch.
                    if (tsc >= Constants.TIMESCHEDULE_MININDEX)
                    {
                        tscInfo1.Text += LS.Lang["Schedule", "Tidkanal"] + ": " +
                           FTClient.Client.Schedules.timeSchedules[tsc - Constants.TIMESCHEDULE_MININDEX].Name;
                        tscInfo1.OnOff = Common.StartStop2OnOff(FTClient.Client.Schedules.timeSchedules[tsc - Constants.TIMESCHEDULE_MININDEX].StartStopTime);
                    }
                    else
                    {
                        // This assigns instead of appending, so the date prefix set above is
                        // dropped in this case.
                        tscInfo1.Text = LS.Lang["NoInformation", "Ingen information."];
                    }
                    break;
            }
            // Repaints the panel so the new text and on/off intervals are shown.
            tscInfo1.Refresh();
        }

        /// <summary>
        /// Clears TSCInfo.
        /// </summary>
        protected void ClearTimeSchedule()
        {
            // Used both when the day selection is cleared and when the grid reports tag index -1.
            tscInfo1.ClearTSCInfo();
        }

        /// <summary>
        /// Handles Changed event from CalendarGlobalPeriods.
        /// </summary>
        private void calendarGlobalPeriods1_Changed(string message)
        {
            // A change in the grid alters what the day selector draws, so the selector repaints.
            calendarPeriodDaySelector1.Refresh();
        }

        /// <summary>
        /// Handles the resize of control.
        /// </summary>        
        private void panel2_Resize(object sender, EventArgs e)
        {
            // The grid takes the panel's full height, and the selector takes the width left over.
            // With the designer sizes that is 842 - 216 - 25 - 20 = 581, which equals the
            // selector's designer width.
            calendarGlobalPeriods1.SetHeight(panel2.Height);
            calendarPeriodDaySelector1.Width = 
                  panel2.Width
                - calendarGlobalPeriods1.Width
                - panel2.Padding.Left
                - panel2.Padding.Right;
        }
      
        /// <summary>
        /// Handles date selection is the calendar control.
        /// </summary>        
        /// <param name="startDate">Start date for selection</param>
        /// <param name="endDate">End date for selection</param>
        private void calendarCtrl1_DateSelection(DateTime startDate, DateTime endDate)
        {
            // The header's range selection becomes the highlighted range in the day selector.
            calendarPeriodDaySelector1.SelectRange(startDate, endDate);
        }

        /// <summary>
        /// Handles date change is the calendar control.
        /// </summary>        
        private void calendarCtrl1_DateChanged(string message)
        {
            // When the header is scrolled, the selector's first day follows it so the columns stay
            // aligned.
            calendarPeriodDaySelector1.StartDate = calendarCtrl1.StartDate;            
        }

        /// <summary>
        /// Handles notification for cleared 
        /// day in CalendarPeriodDaySelector
        /// </summary>        
        private void calendarPeriodDaySelector1_ClearDaySelected(string message)
        {
            this.ClearTimeSchedule();
        }

        /// <summary>
        /// Handles notification for day selection 
        /// in CalendarPeriodDaySelector
        /// </summary>    
        private void calendarPeriodDaySelector1_DaySelected(int tagIndex, int dateIndex)
        {

            // A clicked cell gives the tag and the date index directly, with no conversion needed.
            this.ShowTimeSchedule(tagIndex, dateIndex);
        }

        /// <summary>
        /// Handles tag selection is the schedule group control.
        /// </summary>  
        private void calendarGlobalPeriods1_TagSelected(int index)
        {
            // -1 means no tag is selected. Otherwise the panel shows the selected tag's entry for
            // today.
            if (index != -1)
            {
                ShowTimeSchedule(index, Useful.Date2Index(DateTime.Today));
            }
            else
            {
                ClearTimeSchedule();
            }
        }


        
        #region Dispose/InitializeComponent

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any exception thrown in this block is caught and ignored.
            try
            {
                // A new delegate for the same method and target removes the one added in the
                // constructor, because delegates compare equal by method and target.
                ClientParameters.Parameters.Changed -= new ParameterChangeEventHandler(ClientParameters_Changed);
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch { }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void  InitializeComponent()
        {
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.calendarPeriodDaySelector1 = new FlexTime.CalendarPeriodDaySelector();
            this.calendarGlobalPeriods1 = new FlexTime.CalendarGlobalPeriods();
            this.tscInfo1 = new FlexTime.TSCInfo();
            this.calendarCtrl1 = new FlexTime.CalendarCtrl();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.PowderBlue;
            this.panel3.Controls.Add(this.tscInfo1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 465);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(20, 5, 20, 0);
            this.panel3.Size = new System.Drawing.Size(842, 89);
            this.panel3.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.calendarCtrl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(842, 89);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.Color.PowderBlue;
            this.panel2.Controls.Add(this.calendarPeriodDaySelector1);
            this.panel2.Controls.Add(this.calendarGlobalPeriods1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 89);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(25, 0, 20, 20);
            this.panel2.Size = new System.Drawing.Size(842, 376);
            this.panel2.TabIndex = 4;
            this.panel2.Resize += new System.EventHandler(this.panel2_Resize);
            // 
            // calendarPeriodDaySelector1
            // 
            this.calendarPeriodDaySelector1.GlobalColor = System.Drawing.Color.LightSteelBlue;
            this.calendarPeriodDaySelector1.GlobalText = "K";
            this.calendarPeriodDaySelector1.HighLightColor = System.Drawing.Color.WhiteSmoke;
            this.calendarPeriodDaySelector1.LineColor = System.Drawing.Color.DimGray;
            this.calendarPeriodDaySelector1.LocalColor = System.Drawing.Color.White;
            this.calendarPeriodDaySelector1.LocalText = "";
            this.calendarPeriodDaySelector1.Location = new System.Drawing.Point(241, 0);
            this.calendarPeriodDaySelector1.Name = "calendarPeriodDaySelector1";
            this.calendarPeriodDaySelector1.NbrOfDays = 21;
            this.calendarPeriodDaySelector1.OffColor = System.Drawing.Color.Tomato;
            this.calendarPeriodDaySelector1.OffText = "0";
            this.calendarPeriodDaySelector1.OnColor = System.Drawing.Color.LightGreen;
            this.calendarPeriodDaySelector1.OnText = "1";
            this.calendarPeriodDaySelector1.Padding = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.calendarPeriodDaySelector1.PeriodColor = System.Drawing.Color.LightSteelBlue;
            this.calendarPeriodDaySelector1.PeriodText = "T";
            this.calendarPeriodDaySelector1.RowHeight = 18;
            this.calendarPeriodDaySelector1.SelectedColor = System.Drawing.Color.Blue;
            this.calendarPeriodDaySelector1.SelectionColor = System.Drawing.Color.Red;
            this.calendarPeriodDaySelector1.Size = new System.Drawing.Size(581, 23);
            this.calendarPeriodDaySelector1.StartDate = new System.DateTime(2009, 9, 27, 0, 0, 0, 0);
            this.calendarPeriodDaySelector1.TabIndex = 2;
            this.calendarPeriodDaySelector1.Text = "calendarPeriodDaySelector1";
            this.calendarPeriodDaySelector1.WeekColor = System.Drawing.Color.Khaki;
            this.calendarPeriodDaySelector1.WeekText = "V";
            this.calendarPeriodDaySelector1.DaySelected += new FlexTime.DaySelectedEventHandler(this.calendarPeriodDaySelector1_DaySelected);
            this.calendarPeriodDaySelector1.ClearDaySelected += new FlexTime.Client.NotificationEventHandler(this.calendarPeriodDaySelector1_ClearDaySelected);
            // 
            // calendarGlobalPeriods1
            // 
            this.calendarGlobalPeriods1.BackColor = System.Drawing.Color.PowderBlue;
            this.calendarGlobalPeriods1.HooverColor = System.Drawing.Color.LemonChiffon;
            this.calendarGlobalPeriods1.InfoColor = System.Drawing.Color.PaleGoldenrod;
            this.calendarGlobalPeriods1.LineColor = System.Drawing.Color.DimGray;
            this.calendarGlobalPeriods1.LocalColor = System.Drawing.Color.White;
            this.calendarGlobalPeriods1.LocalText = "";
            this.calendarGlobalPeriods1.Location = new System.Drawing.Point(25, 0);
            this.calendarGlobalPeriods1.Name = "calendarGlobalPeriods1";
            this.calendarGlobalPeriods1.OffColor = System.Drawing.Color.Tomato;
            this.calendarGlobalPeriods1.OffText = "0";
            this.calendarGlobalPeriods1.OnColor = System.Drawing.Color.LightGreen;
            this.calendarGlobalPeriods1.OnText = "1";
            this.calendarGlobalPeriods1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.calendarGlobalPeriods1.RowHeight = 18;
            this.calendarGlobalPeriods1.Size = new System.Drawing.Size(216, 356);
            this.calendarGlobalPeriods1.StatusColor = System.Drawing.Color.LightBlue;
            this.calendarGlobalPeriods1.StatusText = "K";
            this.calendarGlobalPeriods1.StatusWidth = 16;
            this.calendarGlobalPeriods1.TabIndex = 1;
            this.calendarGlobalPeriods1.Text = "calendarGlobalPeriods1";
            this.calendarGlobalPeriods1.TagSelected += new FlexTime.TSCTagChangedEventHandler(this.calendarGlobalPeriods1_TagSelected);
            this.calendarGlobalPeriods1.Changed += new FlexTime.Client.NotificationEventHandler(this.calendarGlobalPeriods1_Changed);
            // 
            // tscInfo1
            // 
            this.tscInfo1.BackColor = System.Drawing.Color.PowderBlue;
            this.tscInfo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tscInfo1.Editable = false;
            this.tscInfo1.EmptyTag = "Ingen vald.";
            this.tscInfo1.EmptyText = "";
            this.tscInfo1.Header = "Aktuell tidkanal: ";
            this.tscInfo1.Location = new System.Drawing.Point(20, 5);
            this.tscInfo1.Name = "tscInfo1";
            this.tscInfo1.Size = new System.Drawing.Size(802, 84);
            this.tscInfo1.TabIndex = 0;
            this.tscInfo1.Tidkanal = "Ingen vald...";
            this.tscInfo1.TimeLineHeight = 30;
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
            this.calendarCtrl1.Padding = new System.Windows.Forms.Padding(225, 0, 9, 0);
            this.calendarCtrl1.RowHeight = 18;
            this.calendarCtrl1.Size = new System.Drawing.Size(842, 89);
            this.calendarCtrl1.StartDate = new System.DateTime(2009, 3, 18, 0, 0, 0, 0);
            this.calendarCtrl1.TabIndex = 2;
            this.calendarCtrl1.Text = "calendarCtrl1";
            this.calendarCtrl1.Tonecolor = System.Drawing.Color.Silver;
            this.calendarCtrl1.DateSelection += new FlexTime.DateSelectionEventHandler(this.calendarCtrl1_DateSelection);
            this.calendarCtrl1.DateChanged += new FlexTime.Client.NotificationEventHandler(this.calendarCtrl1_DateChanged);
            // 
            // GlobalPeriods
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.PowderBlue;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Name = "GlobalPeriods";
            this.Size = new System.Drawing.Size(842, 554);
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
