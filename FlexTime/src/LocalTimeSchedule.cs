/*
 * Lets the user view and edit the on/off schedule of the tag chosen in tscTagTree1, in one of four
 * layouts picked on each selection change. For tags whose schedule lives in the controller, the
 * selection handler copies the tag's settings into the shared ClientParameters.Parameters, raises
 * Request and starts loadTimer. The controller's LocalTSCPacket then arrives on a client thread,
 * is marshalled to the GUI thread, cut into per-day strings stored back in ClientParameters, and
 * LoadTidkanal parses those strings into tdCol and hands it to tkLocal1. Edits in tkLocal1 set
 * saveNeeded; SaveChanges writes tdCol back into the parameters or TimeSchedule objects and raises
 * Save. If no answer arrives before the timeout, loadTimer_Elapsed replaces the editors with an
 * error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Timers;
using System.Threading;
using System.Windows.Forms;

using FlexTime;
using FlexTime.Client;
using FlexTime.Holidays;

using Timer = System.Timers.Timer;

namespace FlexTime
{
    public partial class LocalTimeSchedule : UserControl, IFlexTimeUIComponent, ILanguageSupport
    {
        /// <summary>
        /// Set to the selected tag's TagNoPar just before a local schedule is requested, so whoever
        /// handles Request can read it through RequestString.
        /// </summary>
        private string requestString;
        /// <summary>
        /// Backing value for Active; the setter also copies it into both schedule editors.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Schedule rows in the order they are added: Monday to Sunday, then an eve row and a
        /// holiday row when each exists. GetLocalSavePacketData reads the rows by position.
        /// </summary>
        private TidDagCollection tdCol;
        /// <summary>
        /// True once tkLocal1 reports an edit. While set, LoadTidkanal refuses to rebuild tdCol, so
        /// an incoming packet cannot discard the edits. It is cleared by SaveChanges, by ClearSave,
        /// or when the user declines to save on a tag change.
        /// </summary>
        private bool saveNeeded;

        /// <summary>
        /// Load timeout. It is a System.Timers.Timer, so Elapsed runs on a pool thread. It is
        /// started by OnRequest and stopped when data arrives, on timeout, or on dispose.
        /// </summary>
        private Timer loadTimer;

        /// <summary>
        /// Used only as a delegate target, so ShowTimeSchedule can re-enter itself on the GUI
        /// thread through Invoke.
        /// </summary>
        private event ShowTSCInfoEventHandlerNoArgs ShowTSCInfoEvent;
        /// <summary>
        /// Bound to ClearTimeSchedule in the constructor.
        /// </summary>
        private event ClearTSCInfoEventHandler ClearTSCInfoEvent;
        
        public event FlexTimeEventHandler Save;	    // validated save
        public event FlexTimeEventHandler Request;	// notifying external request event.
        new public event FlexTimeEventHandler Changed;	// forwarding Changed event to higher function
        public event FlexTimeEventHandler ForceSave;// save NOT validated

        public string RequestString
        {
            set { requestString = value; }
            get { return requestString; }
        }

        /// <summary>
        /// Forwards the flag to tkLocal1 and tkWeek1 but not to the override list.
        /// </summary>
        public bool Active
        {
            set
            {
                active = value;
                tkLocal1.Active = value;
                tkWeek1.Active = value;
            }
            get { return active; }
        }

        /// <summary>
        /// The handlers are bound before InitializeComponent and before any packet subscription, so
        /// an Invoke of ShowTSCInfoEvent always has a target.
        /// </summary>
        public LocalTimeSchedule()
        {
            ShowTSCInfoEvent += new ShowTSCInfoEventHandlerNoArgs(ShowTimeSchedule);
            ClearTSCInfoEvent += new ClearTSCInfoEventHandler(ClearTimeSchedule);
            // Subscription to the shared language object; Dispose removes it so the disposed
            // control is not called back.
            LS.Lang.Initialize += InitLanguage;
            InitializeComponent();
            // The override list and the tag tree re-enter themselves with Invoke on client events,
            // which needs their handles, also while this page was never shown. The page's own
            // handle comes first and makes its shown children, so the hidden list's window is made
            // inside them; made before them, it stays outside the page and never shows there.
            IntPtr p = Handle;
            p = tkSpcPeriod1.Handle;
            p = tscTagTree1.Handle;
            
            // The interval is in milliseconds, taken from a timeout in seconds: for example, a
            // timeout of 30 gives 30000. The timer is created stopped, and OnRequest re-reads the
            // timeout before each start.
            loadTimer = new Timer((ClientParameters.Parameters.LoadScheduleTimeout * 1000));
            loadTimer.Elapsed += new ElapsedEventHandler(loadTimer_Elapsed);

            // tdCol starts empty and is reused: LoadTidkanal clears it rather than replacing it.
            tdCol = new TidDagCollection();

            // Every packet the shared client receives reaches Client_PacketRecieved. Dispose
            // unsubscribes so the long-lived client does not keep calling a disposed control.
            FTClient.Client.PacketRecieved += new PacketRecievedEventHandler(Client_PacketRecieved);
        }

        /// <summary>
        /// Rebuilds the schedule rows from the day strings stored in ClientParameters, then shows
        /// them in tkLocal1. Nothing happens while edits are unsaved or when no tag is selected.
        /// </summary>
        public void LoadTidkanal()
        {
            // Any load attempt, whether it succeeds or not, cancels the pending timeout.
            loadTimer.Stop();
            try
            {
                if (!saveNeeded && tscTagTree1.SelectedTag != null)
                {
                    // Only tags without a week schedule get the local editor. WeekSchedule -2
                    // means a separate schedule and counts as having one. INACTIVE tags (the
                    // controller's own schedule runs) always load. This is the inverse of the layout test in
                    // tscTagTree1_TSCTagChanged.
                    if ((tscTagTree1.SelectedTag.WeekSchedule <= -1 && tscTagTree1.SelectedTag.WeekSchedule != -2) || 
                         tscTagTree1.SelectedTag.Behaviour == TSCTagBehaviourTypes.INACTIVE)
                    {
                        // The page is disabled with a wait cursor while the rows are rebuilt. Both
                        // are restored on success and in the catch below.
                        Cursor = Cursors.WaitCursor;
                        Enabled = false;
                        // Cleared in place because tkLocal1 was given this same collection by an
                        // earlier SetTDC call.
                        tdCol.Clear();

                        // Each on/off pair takes 8 characters, 4 for start and 4 for stop. For
                        // example, an OnOffCount of 3 gives 24 characters per day.
                        int tklen = ClientParameters.Parameters.OnOffCount * 8;
                        string dayName = "";

                        // Adds one row per weekday, Monday first. Each row's Tag is its
                        // ParameterTypes value, so TidkanalToParameter writes the row back to the
                        // matching parameter.
                        for (int d = 0; d < 7; d++)
                        {
                            switch (d)
                            {
                                case 0:
                                    dayName = LS.Lang["Monday", "Måndag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Monday, dayName, ParameterTypes.Monday));
                                    break;
                                case 1:
                                    dayName = LS.Lang["Tuesday", "Tisdag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Tuesday, dayName, ParameterTypes.Tuesday));
                                    break;
                                case 2:
                                    dayName = LS.Lang["Wednesday", "Onsdag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Wednesday, dayName, ParameterTypes.Wednesday));
                                    break;
                                case 3:
                                    dayName = LS.Lang["Thursday", "Torsdag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Thursday, dayName, ParameterTypes.Thursday));
                                    break;
                                case 4:
                                    dayName = LS.Lang["Friday", "Fredag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Friday, dayName, ParameterTypes.Friday));
                                    break;
                                case 5:
                                    dayName = LS.Lang["Saturday", "Lördag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Saturday, dayName, ParameterTypes.Saturday));
                                    break;
                                case 6:
                                    dayName = LS.Lang["Sunday", "Söndag"];
                                    tdCol.Add(ParseTkPart(ClientParameters.Parameters.Sunday, dayName, ParameterTypes.Sunday));
                                    break;
                            }
                        }

                        // The eve row comes from the controller's string only when that string has
                        // exactly the expected width. A string left from a tag with another
                        // OnOffCount therefore falls through to the tag's own special-day setting.
                        // When neither source applies, no eve row is added and the holiday row
                        // takes index 7.
                        if (ClientParameters.Parameters.Evening.Length == tklen)
                            tdCol.Add(ParseTkPart(
                                ClientParameters.Parameters.Evening, 
                                LS.Lang["Eve", "Afton"], 
                                ParameterTypes.Evening));
                        else if (tscTagTree1.SelectedTag.SpecialDays[(int)DayType.AFTON] > 0)
                        {
                            // Built by hand because there is no fixed-width string to parse here;
                            // the times come from the TimeSchedule's start/stop array.
                            TidDag eve = new TidDag();
                            eve.Tidkanal = new Tidkanal();
                            eve.Dagar = new DagarGrupp();
                            eve.Dagar.Name = LS.Lang["Eve", "Afton"];
                            
                            // SpecialDays value 1 means the schedule is stored on the tag itself.
                            // Higher values are time-schedule numbers offset by
                            // Constants.TIMESCHEDULE_MININDEX. The row's Tag is the TimeSchedule
                            // object itself, so TidkanalToParameter writes edits back into it.
                            if (tscTagTree1.SelectedTag.SpecialDays[(int)DayType.AFTON] == 1)
                            {
                                eve.Tag = tscTagTree1.SelectedTag.ChannelSpecificSpecialDaySchedule[(int)DayType.AFTON];
                                eve.Tidkanal.OnOff = Common.StartStop2OnOff(tscTagTree1.SelectedTag.ChannelSpecificSpecialDaySchedule[(int)DayType.AFTON].StartStopTime);
                            }
                            else
                            {
                                // For example, a SpecialDays value of
                                // Constants.TIMESCHEDULE_MININDEX + 2 selects timeSchedules[2].
                                eve.Tag = FTClient.Client.Schedules.timeSchedules[tscTagTree1.SelectedTag.SpecialDays[(int)DayType.AFTON] - Constants.TIMESCHEDULE_MININDEX];
                                eve.Tidkanal.OnOff = Common.StartStop2OnOff(FTClient.Client.Schedules.timeSchedules[tscTagTree1.SelectedTag.SpecialDays[(int)DayType.AFTON] - Constants.TIMESCHEDULE_MININDEX].StartStopTime);
                            }

                            tdCol.Add(eve);
                        }
                        // Same choice as the eve row: first the controller string of exact width,
                        // then the tag's special-day schedule, and otherwise no row.
                        if (ClientParameters.Parameters.Holiday.Length == tklen)
                            tdCol.Add(ParseTkPart(
                                ClientParameters.Parameters.Holiday, 
                                LS.Lang["Holiday", "Helgdag"], 
                                ParameterTypes.Holiday));
                        else if (tscTagTree1.SelectedTag.SpecialDays[(int)DayType.HELGDAG] > 0)
                        {
                            TidDag holiday = new TidDag();
                            holiday.Tidkanal = new Tidkanal();
                            holiday.Dagar = new DagarGrupp();
                            holiday.Dagar.Name = LS.Lang["Holiday", "Helgdag"];
                            
                            if (tscTagTree1.SelectedTag.SpecialDays[(int)DayType.HELGDAG] == 1)
                            {
                                holiday.Tag = tscTagTree1.SelectedTag.ChannelSpecificSpecialDaySchedule[(int)DayType.HELGDAG];
                                holiday.Tidkanal.OnOff = Common.StartStop2OnOff(tscTagTree1.SelectedTag.ChannelSpecificSpecialDaySchedule[(int)DayType.HELGDAG].StartStopTime);
                            }
                            else
                            {
                                holiday.Tag = FTClient.Client.Schedules.timeSchedules[tscTagTree1.SelectedTag.SpecialDays[(int)DayType.HELGDAG] - Constants.TIMESCHEDULE_MININDEX];
                                holiday.Tidkanal.OnOff = Common.StartStop2OnOff(FTClient.Client.Schedules.timeSchedules[tscTagTree1.SelectedTag.SpecialDays[(int)DayType.HELGDAG] - Constants.TIMESCHEDULE_MININDEX].StartStopTime);
                            }
                            tdCol.Add(holiday);
                        }
                        // set the flag to skip the week group function.
                        foreach (TidDag t in tdCol)
                        {
                            // Every row, including the special-day rows, is marked always active
                            // and without week groups before tkLocal1 receives it.
                            t.AlwaysActive = true;
                            t.UseTkGroups = false;
                        }

                        // tdCol is passed by reference. The rows that TidkanalToParameter and
                        // GetLocalSavePacketData later read are whatever tdCol holds at that time.
                        tkLocal1.SetTDC(ref tdCol, tscTagTree1.SelectedTag);
                        Cursor = Cursors.Default;
                        Enabled = true;
                        // Refreshes the info line and the time bar now that tkLocal1 has the day
                        // lists that UpdateTimeInfoBar reads.
                        ShowTimeSchedule();
                    }
                }
            }
            catch (Exception) 
            {
                // This runs when any step above throws. For example, a day string shorter than 8 ×
                // OnOffCount makes Substring throw, and non-digit text makes int.Parse throw. The
                // page is re-enabled and every editor is hidden in favour of the error label.
                Cursor = Cursors.Default;
                Enabled = true;
                lblInfo.Text = LS.Lang["ErrorLoadingScheduleData", "Fel vid läsning av tidkanal"];
                lblInfo.Visible = true;
                tkLocal1.Visible = false;
                tkWeek1.Visible = false;
                tkSpcPeriod1.Visible = false;
                tkLocal1.Dock = DockStyle.None;
                tkWeek1.Dock = DockStyle.None;
                tkSpcPeriod1.Dock = DockStyle.None;
                tscInfo1.ClearTSCInfo();
            }
        }

        /// <summary>
        /// Builds the save payload: the BitConverter bytes of the selected tag's Handle, followed
        /// by nine fixed-width slots (Monday to Sunday, eve, holiday) converted with
        /// Useful.StringToBytes. Missing rows are filled with an empty OnOffList rendered at the
        /// same width. For example, an OnOffCount of 2 gives 9 × 16 = 144 characters. It throws
        /// NullReferenceException when no tag is selected.
        /// </summary>
        public byte[] GetLocalSavePacketData()
        {
            byte[] data = new byte[0];
            data = Useful.JoinByteArray(data, BitConverter.GetBytes(tscTagTree1.SelectedTag.Handle));
            string tkpart = "";
            // Slot 7 is written empty when UseEve is off, even if tdCol has a row at index 7.
            for (int i = 0; i < 9; i++)
                if (i < tdCol.Count)
                    if (i == 7 && !ClientParameters.Parameters.UseEve)
                        tkpart += new OnOffList().ToString(ClientParameters.Parameters.OnOffCount * 8);
                    else
                        tkpart += tdCol[i].Tidkanal.OnOff.ToString(ClientParameters.Parameters.OnOffCount * 8);
                else
                    tkpart += new OnOffList().ToString(ClientParameters.Parameters.OnOffCount * 8);

            data = Useful.JoinByteArray(data, Useful.StringToBytes(tkpart));
            return data;
        }

        /// <summary>
        /// The read request carries only the selected tag's Handle; the reply comes back later as a
        /// LocalTSCPacket. It throws when no tag is selected.
        /// </summary>
        public byte[] GetLocalReadPacketData()
        {
            return Useful.JoinByteArray(new byte[0], BitConverter.GetBytes(tscTagTree1.SelectedTag.Handle));
        }

        // This is an evaluated data packet from the server. 
        private void Client_PacketRecieved(IPacket packet)
        {
            try
            {
                // Only the controller's answer concerns this page; waiting on the GUI thread for
                // every other packet starves the pool threads the client raises its events on.
                if (!(packet is LocalTSCPacket))
                    return;
                // Invoke is synchronous: the client thread waits until the GUI thread has handled
                // the packet.
                if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                    Invoke(new PacketRecievedEventHandler(Client_PacketRecieved), new object[] { packet });
                else
                {
                    if (packet is LocalTSCPacket)
                    {
                        LocalTSCPacket p = (LocalTSCPacket)packet;
                        // An empty schedule, or an OnOffCount of 0, goes to the error branch. The
                        // OnOffCount check also keeps the loop bound below from dividing by zero.
                        if (p.Schedule != null && p.Schedule != "" && ClientParameters.Parameters.OnOffCount > 0)
                        {
                            try
                            {
                                // Slots are cut at 8 × OnOffCount characters each, in the order
                                // Monday to Sunday, eve, holiday. A slot that would run past the
                                // end of the string makes Substring throw. The empty catch below
                                // absorbs that and keeps the slots already stored.
                                for (int d = 0; d < p.Schedule.Length / ClientParameters.Parameters.OnOffCount; d++)
                                {
                                    string tk = p.Schedule.Substring(d * 8 * ClientParameters.Parameters.OnOffCount, 8 * ClientParameters.Parameters.OnOffCount);
                                    switch (d)
                                    {
                                        case 0:
                                            ClientParameters.Parameters.Monday = tk;
                                            break;
                                        case 1:
                                            ClientParameters.Parameters.Tuesday = tk;
                                            break;
                                        case 2:
                                            ClientParameters.Parameters.Wednesday = tk;
                                            break;
                                        case 3:
                                            ClientParameters.Parameters.Thursday = tk;
                                            break;
                                        case 4:
                                            ClientParameters.Parameters.Friday = tk;
                                            break;
                                        case 5:
                                            ClientParameters.Parameters.Saturday = tk;
                                            break;
                                        case 6:
                                            ClientParameters.Parameters.Sunday = tk;
                                            break;
                                        case 7:
                                            ClientParameters.Parameters.Evening = tk;
                                            break;
                                        case 8:
                                            ClientParameters.Parameters.Holiday = tk;
                                            break;
                                    }
                                }
                            }
                            catch (Exception) { }
                            // Runs even after a partial parse. Slots that were not reached keep
                            // the strings stored for an earlier tag, and LoadTidkanal's width
                            // checks decide whether the eve and holiday strings are used.
                            LoadTidkanal();
                        }
                        else
                        {
                            // The controller answered without schedule data, so the timeout is
                            // cancelled and its Result is shown next to the error text.
                            loadTimer.Stop();
                            Cursor = Cursors.Default;
                            lblInfo.Text = LS.Lang["NoLocalScheduleData", "Fel vid läsning av lokal tidkanal"] + ": " + p.Result;
                            lblInfo.Visible = true;
                            tkLocal1.Visible = false;
                            tkWeek1.Visible = false;
                            tkSpcPeriod1.Visible = false;
                            tkLocal1.Dock = DockStyle.None;
                            tkWeek1.Dock = DockStyle.None;
                            tkSpcPeriod1.Dock = DockStyle.None;
                            tscInfo1.ClearTSCInfo();
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the localized name of the date's weekday. Every DayOfWeek value has a case, so
        /// the result is never empty.
        /// </summary>
        protected string GetDayOfWeekAsString(DateTime date)
        {
            string dname = "";
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    dname = LS.Lang["Monday", "Måndag"];
                    break;
                case DayOfWeek.Tuesday:
                    dname = LS.Lang["Tuesday", "Tisdag"];
                    break;
                case DayOfWeek.Wednesday:
                    dname = LS.Lang["Wednesday", "Onsdag"];
                    break;
                case DayOfWeek.Thursday:
                    dname = LS.Lang["Thursday", "Torsdag"];
                    break;
                case DayOfWeek.Friday:
                    dname = LS.Lang["Friday", "Fredag"];
                    break;
                case DayOfWeek.Saturday:
                    dname = LS.Lang["Saturday", "Lördag"];
                    break;
                case DayOfWeek.Sunday:
                    dname = LS.Lang["Sunday", "Söndag"];
                    break;
            }
            return dname;
        }

        /// <summary>
        /// Writes the current date and the source that controls the selected tag today into
        /// tscInfo1, then reloads the override periods and the time bar. Off the GUI thread it
        /// re-enters itself through Invoke. Any exception, including one from a missing selected
        /// tag, is swallowed and leaves whatever text was already written.
        /// </summary>
        protected void ShowTimeSchedule()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                Invoke(ShowTSCInfoEvent);
            else
            {
                try
                {
                    DateTime now = DateTime.Now;
                    // ix is the day index used for the tag's per-day arrays, such as
                    // PeriodSchedule, and for GetControlMode.
                    int ix = Useful.Date2Index(now);
                    tscInfo1.Tidkanal = tscTagTree1.SelectedTag.Description;
                    // Starts the line with the date in parentheses; each case below appends to it,
                    // except the default case.
                    tscInfo1.Text = "(" + now.ToShortDateString() + ")  ";
                    // instead of sitting and parsing and guessing, we let 
                    // TSCTag.GetControlMode do that job
                    TSCTagControlModes cm = tscTagTree1.SelectedTag.GetControlMode(ix);
                    switch (cm)
                    {
                        case TSCTagControlModes.LOCAL:
                            // Eve takes precedence over holiday. GetDayName receives 8 for eve, 9
                            // for holiday, and otherwise (int)DayOfWeek, where Sunday is 0 and
                            // Saturday is 6.
                            if (tscTagTree1.SelectedTag.UseEve && FTClient.Client.SpecialDays.IsSpecialDay((int)DayType.AFTON, now))
                                tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName(8);
                            else if (tscTagTree1.SelectedTag.UseHoliday && FTClient.Client.SpecialDays.IsSpecialDay((int)DayType.HELGDAG, now))
                                tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName(9);
                            else
                                tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName((int)now.DayOfWeek);
                            break;
                        case TSCTagControlModes.CONTINOUS_OFF:
                            tscInfo1.Text += LS.Lang["ContinousOff", "Alltid FRÅN"];
                            break;
                        case TSCTagControlModes.CONTINOUS_ON:
                            tscInfo1.Text += LS.Lang["ContinousOn", "Alltid TILL"];
                            break;
                        case TSCTagControlModes.PERIODSCHEDULE:
                            // A PeriodSchedule entry is either a state constant or a time-schedule
                            // number offset by Constants.TIMESCHEDULE_MININDEX. A value matching neither adds
                            // no text.
                            if (tscTagTree1.SelectedTag.PeriodSchedule[ix] == (byte)PeriodScheduleTypes.AUTO)
                            {
                                if (tscTagTree1.SelectedTag.UseEve && FTClient.Client.SpecialDays.IsSpecialDay((int)DayType.AFTON, now))
                                    tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName(8);
                                else if (tscTagTree1.SelectedTag.UseHoliday && FTClient.Client.SpecialDays.IsSpecialDay((int)DayType.HELGDAG, now))
                                    tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName(9);
                                else
                                    tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " + tkLocal1.GetDayName((int)now.DayOfWeek);
                            }
                            else if (tscTagTree1.SelectedTag.PeriodSchedule[ix] == (byte)PeriodScheduleTypes.OFFALLDAY)
                            { 
                                tscInfo1.Text += LS.Lang["ContinousOff", "Alltid FRÅN"];
                            }
                            else if (tscTagTree1.SelectedTag.PeriodSchedule[ix] == (byte)PeriodScheduleTypes.ONALLDAY)
                            {
                                tscInfo1.Text += LS.Lang["ContinousOn", "Alltid TILL"];
                            }
                            else if (tscTagTree1.SelectedTag.PeriodSchedule[ix] >= Constants.TIMESCHEDULE_MININDEX)
                            {
                                int tsi = tscTagTree1.SelectedTag.PeriodSchedule[ix] - Constants.TIMESCHEDULE_MININDEX;
                                tscInfo1.Text += LS.Lang["TimeSchedule", "Tidsschema"] + ": " + FTClient.Client.Schedules.timeSchedules[tsi].Name;
                            }
                            break;

                        // Only the first active global period is shown. An empty list throws, and
                        // the catch below absorbs it. A schedule number below
                        // Constants.TIMESCHEDULE_MININDEX adds no name.
                        case TSCTagControlModes.GLOBALPERIOD:
                            List<int> activePeriods = tscTagTree1.SelectedTag.GetActiveGlobalPeriodIndex(ix);
                            int gpsIndex = tscTagTree1.SelectedTag.GlobalPeriodSchedule[activePeriods[0]] - Constants.TIMESCHEDULE_MININDEX;
                            if (gpsIndex >= 0)
                            {
                                tscInfo1.Text += LS.Lang["CalendarSchedule", "Kalenderschema"] + ": " + FTClient.Client.Schedules.globalPeriodSchedules[gpsIndex].Name;
                            }
                            break;
                            
                        case TSCTagControlModes.SPECIALDAY:
                            // The default prefix is used when the matched special day is neither
                            // eve nor holiday.
                            string sdType = LS.Lang["SpecialDay", "Specialdag"] + ": ";
                            
                            int timeSchedule = 0;
                            // The first configured special day that is active on ix decides the
                            // prefix and the schedule; the loop stops there.
                            for (int i = 0; i < Constants.MAX_SPECIALDAYS; i++)
                            {
                                if (tscTagTree1.SelectedTag.SpecialDays[i] > 0 &&
                                    FTClient.Client.SpecialDays.IsSpecialDay(i, ix))
                                {
                                    switch (i)
                                    {
                                        case (int)(DayType.AFTON):
                                            sdType = LS.Lang["Eve", "Afton"] + ": ";
                                            break;
                                        case (int)(DayType.HELGDAG):
                                            sdType = LS.Lang["Holiday", "Helgdag"] + ": ";
                                            break;
                                        default:
                                            sdType = LS.Lang["SpecialDay", "Specialdag"] + ": ";
                                            break;
                                    }
                                    timeSchedule = tscTagTree1.SelectedTag.SpecialDays[i] - Constants.TIMESCHEDULE_MININDEX;
                                    break;
                                }
                            }
                            
                            // A SpecialDays value below Constants.TIMESCHEDULE_MININDEX gives a
                            // negative index and shows the separate-schedule text instead of a
                            // schedule name.
                            if (timeSchedule < 0)
                                    tscInfo1.Text += sdType + LS.Lang["SepareteSchedule", "Eget Schema"];
                            else
                                tscInfo1.Text += sdType + FTClient.Client.Schedules.timeSchedules[timeSchedule].Name;

                            break;

                        case TSCTagControlModes.WEEKSCHEDULE:
                            string weekSchdName = "";
                            // -2 marks a separate schedule. Other values index weekSchedules
                            // directly, with no Constants.TIMESCHEDULE_MININDEX offset.
                            if (tscTagTree1.SelectedTag.WeekSchedule == -2)
                                weekSchdName = LS.Lang["SepareteSchedule", "Eget Schema"];
                            else
                                weekSchdName = FTClient.Client.Schedules.weekSchedules[tscTagTree1.SelectedTag.WeekSchedule].Name;

                            tscInfo1.Text += LS.Lang["WeekSchedule", "Veckoschema"] + ": " +
                                GetDayOfWeekAsString(now) + " (" + weekSchdName + ")";
                            break;
                        
                        default :
                            // Assigns instead of appending, so the date prefix is replaced.
                            tscInfo1.Text = LS.Lang["NoInformation", "Ingen information"];
                            break;
                    }

                    // now we supply the tag to the override period controle, 
                    // so that at day change it can refresh itslef.
                    tkSpcPeriod1.TSCTag = tscTagTree1.SelectedTag;
                    // Loading the override periods comes before UpdateTimeInfoBar, so the bar
                    // reflects the tag just assigned.
                    tkSpcPeriod1.LoadOverridePeriods();
                    // we supply the current onoff-schedule for the time into the timebar
                    // apllying the current override peroids.
                    UpdateTimeInfoBar();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Fills the tscInfo1 time bar with today's on intervals. It is public and has no catch of
        /// its own, so a missing selected tag throws to the caller.
        /// </summary>
        public void UpdateTimeInfoBar()
        {
            DateTime now = DateTime.Now;
            int ix = Useful.Date2Index(now);
            OnOffList ool = new OnOffList();
            // instead of sitting and parsing and guessing, we let 
            // TSCTag.GetControlMode do that job
            if (tscTagTree1.SelectedTag.GetControlMode(ix) != TSCTagControlModes.LOCAL)
            {
                // For modes other than LOCAL, the tag's active start/stop array is used after
                // applying override periods. Intervals whose Start is not before Stop are dropped.
                StartStopTime[] ssts = tscTagTree1.SelectedTag.GetActiveStartStop(ix);
                ssts = tscTagTree1.SelectedTag.ApplyOverrideOnStartStopArray(ssts);
                foreach (StartStopTime sst in ssts)
                {
                    if (sst.Start < sst.Stop)
                    {
                        OnOff oo = new OnOff(
                            Useful.TimeShort2TimeInt(sst.Start),
                            Useful.TimeShort2TimeInt(sst.Stop));
                        ool.Add(oo);
                    }
                }
            }
            else
            {
                // For LOCAL mode, the day list comes from tkLocal1, keyed by (int)DayOfWeek with
                // Sunday as 0.
                ool = tkLocal1.GetDayOnOffList((int)now.DayOfWeek);
                // Only an empty day list is replaced: the overrides are applied to an empty array,
                // so the bar then shows the override periods alone.
                if (ool.Count == 0)
                {
                    StartStopTime[] ssts = new StartStopTime[0];
                    ssts = tscTagTree1.SelectedTag.ApplyOverrideOnStartStopArray(ssts);
                    foreach (StartStopTime sst in ssts)
                    {
                        if (sst.Start < sst.Stop)
                        {
                            OnOff oo = new OnOff(
                                Useful.TimeShort2TimeInt(sst.Start),
                                Useful.TimeShort2TimeInt(sst.Stop));
                            ool.Add(oo);
                        }
                    }
                }
            }
            tscInfo1.OnOff = ool;
        }

        protected void ClearTimeSchedule()
        {
            tscInfo1.ClearTSCInfo();
        }

        /// <summary>
        /// Parses OnOffCount slots of 8 characters into a row named name, tagged with tag for the
        /// write-back. Each slot is 4 digits of start followed by 4 digits of stop. For example,
        /// "07301600" gives start 730 and stop 1600. Slots where start is not before stop, such as
        /// "00000000", are skipped. A short string or non-digit text throws to the caller.
        /// </summary>
        public TidDag ParseTkPart(string tk, string name, object tag)
        {
            int startInt;
            int stopInt;
            TidDag tdl = new TidDag();
            tdl.Tidkanal = new Tidkanal();
            tdl.Dagar = new DagarGrupp();
            tdl.Dagar.Name = name;
            tdl.Tag = tag;
            tdl.Tidkanal.OnOff = new OnOffList(ClientParameters.Parameters.OnOffCount);

            for (int i = 0; i < ClientParameters.Parameters.OnOffCount; i++)
            {
                startInt = int.Parse(tk.Substring(i * 8, 4));
                stopInt = int.Parse(tk.Substring(((i + 1) * 8 - 4), 4));
                if (startInt < stopInt && stopInt > 0)
                {
                    tdl.Tidkanal.OnOff.Add(new OnOff(startInt, stopInt));
                }
            }
            
            return tdl;
        }

        /// <summary>
        /// Writes every row back to its source. A ParameterTypes tag goes through SetParameter as a
        /// fixed-width string, prefixed by the date when the row is a single-day group. A
        /// TimeSchedule tag gets its StartStopTime replaced by the converted list. A row with any
        /// other tag is skipped.
        /// </summary>
        public void TidkanalToParameter()
        {
            string inp = "";
            foreach (TidDag thistd in tdCol)
            {
                inp = "";
                if (thistd.Dagar.IsSingleDayGroup)
                {
                    inp += thistd.Dagar.Dagar[0].Datum.ToString();
                    inp += thistd.Tidkanal.OnOff.ToString(ClientParameters.Parameters.OnOffCount * 8);
                }
                else
                {
                    inp += thistd.Tidkanal.OnOff.ToString(ClientParameters.Parameters.OnOffCount * 8);
                }
                if (thistd.Tag is ParameterTypes)
                {
                    // The width matches what LoadTidkanal expects. For example, an OnOffCount of 2
                    // writes 16 characters.
                    ClientParameters.Parameters.SetParameter((ParameterTypes)thistd.Tag, inp);
                }
                else if (thistd.Tag is TimeSchedule)
                {
                    ((TimeSchedule)thistd.Tag).StartStopTime = Common.OnOff2StartStop(thistd.Tidkanal.OnOff);
                }
            }
        }

        /// <summary>
        /// Raises the public Changed event, if it has subscribers, to tell the host that this page
        /// has unsaved edits.
        /// </summary>
        public void OnChanged()
        {
            if (this.Changed != null)
                this.Changed();
        }

        /// <summary>
        /// Raises the validated Save event; the data it works from has already been written by
        /// TidkanalToParameter.
        /// </summary>
        public void OnSave()
        {
            if (this.Save != null)
               this.Save();
        }

        /// <summary>
        /// Raises ForceSave, which has no validation step; nothing in this class raises it except
        /// callers of this method.
        /// </summary>
        public void OnForceSave()
        {
            if (this.ForceSave != null)
                this.ForceSave();
        }

        public bool SaveNeeded
        {
            get { return saveNeeded; }
        }

        /// <summary>
        /// Drops the pending flag without writing anything back. The edits stay in tdCol until the
        /// next load rebuilds it.
        /// </summary>
        public void ClearSave()
        {
            saveNeeded = false;
        }

        /// <summary>
        /// The order matters: values are written back first so Save handlers see them, the info
        /// line is then refreshed from the saved state, and the flag is cleared last.
        /// </summary>
        public void SaveChanges()
        {
            TidkanalToParameter();
            OnSave();
            ShowTimeSchedule();
            saveNeeded = false;
        }

        /// <summary>
        /// Only tkLocal1 edits mark the page as needing a save.
        /// </summary>
        private void tkLocal1_Changed()
        {
            saveNeeded = true;
            OnChanged();
        }

        /// <summary>
        /// The timeout fired before any LocalTSCPacket arrived. The handler re-enters on the GUI
        /// thread and stops the timer, since a System.Timers.Timer repeats by default. It then
        /// replaces the editors with the no-data message.
        /// </summary>
        private void loadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                Invoke(new ElapsedEventHandler(loadTimer_Elapsed), new object[] { sender, e });
            else
            {
                loadTimer.Stop();
                Cursor = Cursors.Default;
                lblInfo.Text = LS.Lang["NoScheduleData", "Ingen tidkanaldata har erhållits från Citect."];
                lblInfo.Visible = true;
                tkLocal1.Visible = false;
                tkWeek1.Visible = false;
                tkSpcPeriod1.Visible = false;
                tkLocal1.Dock = DockStyle.None;
                tkWeek1.Dock = DockStyle.None;
                tkSpcPeriod1.Dock = DockStyle.None;
                tscInfo1.ClearTSCInfo();
            }
        }

        /// <summary>
        /// Runs on each selection change in the tag tree. Unsaved edits are either saved for the
        /// previously edited tag or discarded, then one of four layouts is chosen for the new
        /// selection.
        /// </summary>
        private void tscTagTree1_TSCTagChanged(string message)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                Invoke(new NotificationEventHandler(tscTagTree1_TSCTagChanged), 
                    new object[]{ message });
            else
            {
                if (saveNeeded && MessageBox.Show(this, LS.Lang["SaveChangesQuestion", "Vill du spara gjorda ändringar?"],
                        LS.Lang["SaveChangesCaption", "Spara ändringar?"],
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Back to the edited tag first: the save sends the schedule for the selected
                    // tag.
                    tscTagTree1.UndoSelectionChange();
                    // SaveChanges reads tdCol and the selected tag, so the earlier tag must be
                    // selected again before it runs. The new selection is not reapplied here.
                    SaveChanges();
                    OnChanged();
                }
                else
                {
                    // Declining, or having nothing to save, discards the flag. The override list
                    // is emptied so the previous tag's periods do not remain visible.
                    saveNeeded = false;
                    tkSpcPeriod1.listView_Override.Items.Clear();
                    if (tscTagTree1.SelectedTag != null )
                    {
                        // Four layouts follow: the week-schedule editor; the local schedule
                        // fetched from the controller; AUTO tags showing only override periods;
                        // or nothing configured.
                        if ((tscTagTree1.SelectedTag.WeekSchedule > -1 || 
                            tscTagTree1.SelectedTag.WeekSchedule == -2)
                            && tscTagTree1.SelectedTag.Behaviour != TSCTagBehaviourTypes.INACTIVE)
                        {
                            // Copied to a local because a property cannot be passed by ref.
                            TSCTag thisTSCTag = tscTagTree1.SelectedTag;
                            tkWeek1.InitWeekSchedule(tscTagTree1.SelectedTag.WeekSchedule, ref thisTSCTag);
                            lblInfo.Visible = false;
                            tkLocal1.Visible = false;
                            tkLocal1.Dock = DockStyle.None;
                            tkSpcPeriod1.Dock = DockStyle.Bottom;
                            tkWeek1.Dock = DockStyle.Fill;
                            tkWeek1.Visible = true;
                            tkSpcPeriod1.Visible = true;
                            tkSpcPeriod1.Visible = FTClient.Client.EnableOverridePeriods;
                            ShowTimeSchedule();
                        }
                        else if (tscTagTree1.SelectedTag.TagNoPar.Length > 0 &&
                                tscTagTree1.SelectedTag.DDCType.Length > 0 &&
                                tscTagTree1.SelectedTag.DDCSaveNumberOnOff > 0)
                        {
                            // These shared parameters must be set before OnRequest: the later
                            // packet parsing and LoadTidkanal read OnOffCount, UseEve and the
                            // other values from here.
                            requestString = tscTagTree1.SelectedTag.TagNoPar;

                            ClientParameters.Parameters.DDCType = tscTagTree1.SelectedTag.DDCType;
                            ClientParameters.Parameters.TagNoPar = tscTagTree1.SelectedTag.TagNoPar;
                            ClientParameters.Parameters.OnOffCount = tscTagTree1.SelectedTag.DDCSaveNumberOnOff;
                            ClientParameters.Parameters.UseEve = tscTagTree1.SelectedTag.UseEve;
                            ClientParameters.Parameters.UseHoliday = tscTagTree1.SelectedTag.UseHoliday;
                            ClientParameters.Parameters.SpcdCount = tscTagTree1.SelectedTag.NbrSpcd;

                            // Data arrives asynchronously, so the info line is not refreshed here;
                            // LoadTidkanal calls ShowTimeSchedule once the packet has been parsed.
                            OnRequest();
                            lblInfo.Visible = false;
                            tkWeek1.Visible = false;
                            tkWeek1.Dock = DockStyle.None;
                            tkSpcPeriod1.Dock = DockStyle.Bottom;
                            tkLocal1.Dock = DockStyle.Fill;
                            tkSpcPeriod1.Visible = FTClient.Client.EnableOverridePeriods;
                            tkLocal1.Visible = true;
                        }
                        else if (tscTagTree1.SelectedTag.Behaviour == TSCTagBehaviourTypes.AUTO)
                        {
                            // AUTO tags without a schedule show only the override list. tkWeek1 is
                            // docked but hidden, so the list sits at the bottom of the panel.
                            lblInfo.Text = LS.Lang["NoLocalScheduleConfigured", "Ingen veckostyrning har konfigurerats."];
                            lblInfo.Visible = true;
                            tkLocal1.Visible = false;
                            tkLocal1.Dock = DockStyle.None;
                            tkSpcPeriod1.Dock = DockStyle.Bottom;
                            tkWeek1.Dock = DockStyle.Fill;
                            tkWeek1.Visible = false;
                            tkSpcPeriod1.Visible = true;
                            ShowTimeSchedule();
                        }
                        else
                        {
                            lblInfo.Text = LS.Lang["NoLocalScheduleConfigured", "Ingen veckostyrning har konfigurerats."];
                            lblInfo.Visible = true;
                            tkLocal1.Visible = false;
                            tkWeek1.Visible = false;
                            tkSpcPeriod1.Visible = false;
                            tkSpcPeriod1.Dock = DockStyle.None;
                            tkLocal1.Dock = DockStyle.None;
                            tkWeek1.Dock = DockStyle.None;
                            tscInfo1.ClearTSCInfo();
                        }
                    }
                    else
                    {
                        lblInfo.Text = LS.Lang["NoScheduleSelected", "Ingen tidkanal har valts."];
                        lblInfo.Visible = true;
                        tkLocal1.Visible = false;
                        tkWeek1.Visible = false;
                        tkSpcPeriod1.Visible = false;
                        tkSpcPeriod1.Dock = DockStyle.None;
                        tkLocal1.Dock = DockStyle.None;
                        tkWeek1.Dock = DockStyle.None;
                        tscInfo1.ClearTSCInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the page to the no-selection state: every editor is hidden and undocked, and the
        /// info panel is cleared.
        /// </summary>
        private void tscTagTree1_NoTSCTagSelected(string message)
        {
            lblInfo.Text = LS.Lang["NoScheduleSelected", "Ingen tidkanal har valts."];
            lblInfo.Visible = true;
            tkLocal1.Visible = false;
            tkWeek1.Visible = false;
            tkSpcPeriod1.Visible = false;
            tkLocal1.Dock = DockStyle.None;
            tkWeek1.Dock = DockStyle.None;
            tkSpcPeriod1.Dock = DockStyle.None;
            tscInfo1.ClearTSCInfo();
        }

        /// <summary>
        /// Starts the timeout and the wait cursor only when Request has a subscriber. Without one,
        /// nothing is sent and the page stays on an empty tkLocal1. Calling Start again restarts
        /// the countdown with the freshly read interval.
        /// </summary>
        protected void OnRequest()
        {
            if (Request != null)
            {
                Cursor = Cursors.WaitCursor;
                loadTimer.Interval = (ClientParameters.Parameters.LoadScheduleTimeout * 1000);
                loadTimer.Start();
                Request();
            }
        }

        /// <summary>
        /// The week editor's changes only refresh the info line; they do not set saveNeeded.
        /// </summary>
        private void tkWeek1_Changed()
        {
            ShowTimeSchedule();
        }

        /// <summary>
        /// On each language change, the label is reset to the no-selection text, even when it was
        /// showing another message.
        /// </summary>
        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
                Invoke(new LanguageInitEventHandler(InitLanguage));
            else
            {
                lblInfo.Text = LS.Lang["NoScheduleSelected", "Ingen tidkanal har valts."];
            }
        }

        /// <summary>
        /// The timer is stopped and detached first, so Elapsed cannot Invoke onto a control being
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                loadTimer.Stop();
                loadTimer.Elapsed -= new System.Timers.ElapsedEventHandler(loadTimer_Elapsed);
                loadTimer.Dispose();
                loadTimer = null;
            }
            catch (Exception) { }

            // Unsubscribing with a new delegate works because delegates compare equal when their
            // target and method match.
            FTClient.Client.PacketRecieved -= new PacketRecievedEventHandler(Client_PacketRecieved);
            LS.Lang.Initialize -= InitLanguage;
            tdCol.Clear();
            // After this point tdCol is null, and any later call that reads it throws.
            tdCol = null;
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            {
            }
        }
    }
}
