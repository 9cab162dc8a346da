/*
 * Hosts the schedule editors on tabs and keeps the week-schedule chooser in step with the client.
 * The constructor hooks language and client events; LayoutPage, called by the owner, decides which
 * tabs show and forces every editor's handle to exist. Client notifications may arrive on another
 * thread and are passed to the GUI thread before the week list is rebuilt, and picking a week in
 * the list loads it into tkWeek. Dispose unhooks the same events the constructor hooked.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;

namespace FlexTime
{
    /// <summary>
    /// The page FlexTimeUI shows for PageTypes.ScheduleSetup: the shared schedules tags point at,
    /// one tab per editor the Use* parameters allow: calendar schedules (GlobalPeriods), time
    /// schedules (TkPeriods) and week schedules (TkWeek, with a choice of the week schedules in
    /// use). The editors write into FTClient.Client.Schedules and mark the client changed, so the
    /// client's SaveChanges saves them.
    /// </summary>
    public class SchedulePage : UserControl, IFlexTimeUIComponent, ILanguageSupport
    {
        private TabControl tabSchedules;
        private TabPage tpCalendar;
        private TabPage tpTime;
        private TabPage tpWeek;
        private GlobalPeriods globalPeriods;
        private TkPeriods tkPeriods;
        private Panel pnlWeek;
        private Label lblWeek;
        private ComboBox cmbWeek;
        private TkWeek tkWeek;

        public event FlexTimeEventHandler Changed;

        public SchedulePage()
        {
            InitializeComponent();
            InitLanguage();
            // These handlers are held by LS.Lang and FTClient.Client, not by the page, so Dispose
            // must remove them; otherwise those objects keep calling a disposed page.
            LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
            FTClient.Client.ClientInitialized += new NotificationEventHandler(client_WeeksChanged);
            FTClient.Client.WeekScheduleRecieved += new ScheduleRecievedEventHandler(client_WeekScheduleRecieved);
        }

        /// <summary>
        /// The tabs the Use* parameters allow, the colours and texts of the parameters, the week
        /// schedules in use.
        /// </summary>
        public void LayoutPage()
        {
            ClientParameters par = ClientParameters.Parameters;
            // Tabs are cleared and re-added in one fixed order, so calling LayoutPage again after
            // the parameters change still gives calendar, time, week.
            this.tabSchedules.TabPages.Clear();
            if (par.UsePeriodSchedules) this.tabSchedules.TabPages.Add(this.tpCalendar);
            if (par.UseTimeSchedules) this.tabSchedules.TabPages.Add(this.tpTime);
            if (par.UseWeekSchedules) this.tabSchedules.TabPages.Add(this.tpWeek);
            this.globalPeriods.SetIndicationAttributes();
            FillWeeks();

            // The editors re-enter themselves with Invoke on client events, which needs their
            // handles, also while their tab is not shown.
            IntPtr p = this.globalPeriods.Handle;
            p = this.tkPeriods.Handle;
            p = this.tkWeek.Handle;
        }

        #region Week schedules

        private void client_WeekScheduleRecieved(int index)
        {
            // The received index is not used; the whole list is rebuilt, which also picks up a
            // changed schedule name.
            client_WeeksChanged("");
        }

        private void client_WeeksChanged(string message)
        {
            // BeginInvoke posts the call without waiting for the GUI thread; with no handle yet,
            // or after disposal, the notification is dropped because there is no window to post
            // to.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.BeginInvoke(new NotificationEventHandler(client_WeeksChanged), new object[] { message });
                }
                return;
            }
            FillWeeks();
        }

        /// <summary>
        /// The week schedules in use, the chosen one kept when it still is.
        /// </summary>
        private void FillWeeks()
        {
            // ListItem.Value holds the index into weekSchedules, not the list position; -1 marks
            // that nothing was chosen.
            int chosen = (this.cmbWeek.SelectedItem != null) ? ((ListItem)this.cmbWeek.SelectedItem).Value : -1;
            this.cmbWeek.BeginUpdate();
            this.cmbWeek.Items.Clear();
            foreach (int i in FTClient.Client.Schedules.GetNbrOfActiveWeekSchedulesIndex())
            {
                int item = this.cmbWeek.Items.Add(new ListItem(FTClient.Client.Schedules.weekSchedules[i].Name, i));
                // Example: with 3 chosen and active schedules 1, 3 and 5, index 3 lands at list
                // position 1 and is selected again; setting SelectedIndex fires
                // cmbWeek_SelectedIndexChanged, which reloads tkWeek.
                if (i == chosen) this.cmbWeek.SelectedIndex = item;
            }
            this.cmbWeek.EndUpdate();
            // When the chosen schedule is no longer active, or none was chosen, tkWeek is cleared
            // with -1 rather than left showing the earlier week.
            if (this.cmbWeek.SelectedIndex == -1)
            {
                this.tkWeek.InitWeekSchedule(-1);
            }
        }

        private void cmbWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Value is the weekSchedules index and goes straight to the editor; with no selected
            // item nothing is loaded.
            if (this.cmbWeek.SelectedItem != null)
            {
                this.tkWeek.InitWeekSchedule(((ListItem)this.cmbWeek.SelectedItem).Value);
            }
        }

        #endregion

        #region IFlexTimeUIComponent Members

        /// <summary>
        /// The editors' changes are the client's (FTClient.Client.SaveNeeded).
        /// </summary>
        public bool SaveNeeded
        {
            get { return false; }
        }

        public void SaveChanges()
        {
        }

        private void tkWeek_Changed()
        {
            // Only tkWeek is wired to this relay, in InitializeComponent.
            if (this.Changed != null) this.Changed();
        }

        #endregion

        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                // Invoke waits until the GUI thread has set the texts, unlike the BeginInvoke used
                // for week notifications.
                this.Invoke(new LanguageInitEventHandler(this.InitLanguage));
                return;
            }
            this.tpCalendar.Text = LS.Lang["CalendarSchedules", "Kalenderscheman"];
            this.tpTime.Text = LS.Lang["TimeSchedules", "Tidscheman"];
            this.tpWeek.Text = LS.Lang["WeekSchedules", "Veckoschema"];
            this.lblWeek.Text = LS.Lang["WeekSchedule", "Veckoschema"] + ":";
        }

        protected override void Dispose(bool disposing)
        {
            LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
            FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_WeeksChanged);
            FTClient.Client.WeekScheduleRecieved -= new ScheduleRecievedEventHandler(client_WeekScheduleRecieved);
            if (disposing)
            {
                // Tabs left out by LayoutPage are not among the controls.
                this.tpCalendar.Dispose();
                this.tpTime.Dispose();
                this.tpWeek.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three tabs are added here and LayoutPage removes the ones not allowed. On tpWeek the
        /// panel is added after tkWeek: docking runs in reverse z-order, so the panel takes the top
        /// strip first and tkWeek fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabSchedules = new TabControl();
            this.tpCalendar = new TabPage();
            this.tpTime = new TabPage();
            this.tpWeek = new TabPage();
            this.globalPeriods = new GlobalPeriods();
            this.tkPeriods = new TkPeriods();
            this.pnlWeek = new Panel();
            this.lblWeek = new Label();
            this.cmbWeek = new ComboBox();
            this.tkWeek = new TkWeek();
            this.SuspendLayout();

            this.globalPeriods.Dock = DockStyle.Fill;
            this.globalPeriods.Name = "globalPeriods";
            this.tpCalendar.Controls.Add(this.globalPeriods);
            this.tpCalendar.Name = "tpCalendar";

            this.tkPeriods.Dock = DockStyle.Fill;
            this.tkPeriods.Name = "tkPeriods";
            this.tkPeriods.InfoWidth = 120;
            this.tpTime.Controls.Add(this.tkPeriods);
            this.tpTime.Name = "tpTime";
            this.tpTime.Padding = new Padding(10);

            this.lblWeek.AutoSize = true;
            this.lblWeek.Location = new Point(0, 6);
            this.lblWeek.Name = "lblWeek";
            this.cmbWeek.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWeek.Location = new Point(120, 3);
            this.cmbWeek.Name = "cmbWeek";
            this.cmbWeek.Size = new Size(220, 21);
            this.cmbWeek.SelectedIndexChanged += new EventHandler(this.cmbWeek_SelectedIndexChanged);
            this.pnlWeek.Controls.Add(this.lblWeek);
            this.pnlWeek.Controls.Add(this.cmbWeek);
            this.pnlWeek.Dock = DockStyle.Top;
            this.pnlWeek.Height = 32;
            this.pnlWeek.Name = "pnlWeek";
            this.tkWeek.Dock = DockStyle.Fill;
            this.tkWeek.Name = "tkWeek";
            this.tkWeek.InfoWidth = 120;
            this.tkWeek.Changed += new FlexTimeEventHandler(this.tkWeek_Changed);
            this.tpWeek.Controls.Add(this.tkWeek);
            this.tpWeek.Controls.Add(this.pnlWeek);
            this.tpWeek.Name = "tpWeek";
            this.tpWeek.Padding = new Padding(10);

            this.tabSchedules.Controls.Add(this.tpCalendar);
            this.tabSchedules.Controls.Add(this.tpTime);
            this.tabSchedules.Controls.Add(this.tpWeek);
            this.tabSchedules.Dock = DockStyle.Fill;
            this.tabSchedules.Name = "tabSchedules";

            this.BackColor = Color.PowderBlue;
            this.Controls.Add(this.tabSchedules);
            this.Name = "SchedulePage";
            this.Size = new Size(850, 460);
            this.ResumeLayout(false);
        }
    }
}
