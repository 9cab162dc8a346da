using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;
using FlexTimeServer;
using Xunit;

namespace FlexTime.Tests
{
    /// <summary>
    /// The Schedule setup page through FlexTimeUI against the stand-in server, under Xvfb: each
    /// test runs on its own STA thread that pumps messages, and modal dialogs are answered by a
    /// timer on that thread.
    /// </summary>
    public class SchedulePageTests
    {
        private static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTimeServer.dat");
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private Server server;
        private FlexTimeUI ui;
        private Form form;

        /// <summary>
        /// Starts the stand-in, shows FlexTimeUI connected to it on the schedule page, runs the
        /// job and tears everything down, all on one STA thread within a minute.
        /// </summary>
        private void Run(Action job)
        {
            Exception failure = null;
            Thread sta = new Thread(() =>
            {
                int busy = UITests.BusyPoolThreads();
                server = new Server(0, 0, DataFile);
                server.Start();
                try
                {
                    ClientParameters.Parameters.SetParameter(ParameterTypes.ServerMode, "1");
                    ClientParameters.Parameters.SetParameter(ParameterTypes.PrimaryIP, "127.0.0.1");
                    ClientParameters.Parameters.SetParameter(ParameterTypes.PrimaryPort, server.Port.ToString());
                    bool initialized = false;
                    FTClient.Client.ClientInitialized += m => initialized = true;
                    form = new Form();
                    form.Size = new System.Drawing.Size(900, 600);
                    ui = new FlexTimeUI();
                    ui.Dock = DockStyle.Fill;
                    form.Controls.Add(ui);
                    form.Show();
                    ui.Action(ActionTypes.InitActiveX);
                    ui.Action(ActionTypes.Connect);
                    Pump(() => initialized, "the client did not load");
                    Pump(() => false, null, 300);
                    ((ToolStrip)Find<ToolStrip>(ui, "toolStrip1")).Items["tsbSchedules"].PerformClick();
                    job();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    UITests.DisconnectAndClose(form, busy);
                    server.Stop();
                }
            });
            sta.SetApartmentState(ApartmentState.STA);
            sta.Start();
            Assert.True(sta.Join(60000), "the test did not end within a minute");
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// Pumps messages until the condition holds; fails after the time with the message.
        /// </summary>
        private static void Pump(Func<bool> done, string message, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    if (message != null) Assert.Fail(message);
                    return;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        private static void MouseDown(Control c, MouseButtons button, int x, int y)
        {
            c.GetType().GetMethod("OnMouseDown", Any).Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Clicks a menu item as its menu would: the item's click and its owner's ItemClicked.
        /// </summary>
        private static void Click(ToolStripItem item)
        {
            ToolStrip owner = item.Owner;
            owner.GetType().GetMethod("OnItemClicked", Any).Invoke(owner, new object[] { new ToolStripItemClickedEventArgs(item) });
        }

        /// <summary>
        /// Answers the next modal dialog the action opens: fill gets the form once it is shown.
        /// </summary>
        private static void WithDialog(Action action, Action<Form> fill)
        {
            bool answered = false;
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !before.Contains(f));
                if (dialog != null)
                {
                    timer.Stop();
                    answered = true;
                    fill(dialog);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.True(answered, "no dialog was shown");
        }

        private static void OK(Form dialog, string name, params string[] times)
        {
            Find<TextBox>(dialog, "txtName").Text = name;
            DataGridView grid = dialog.Controls.Find("dgvOnOff", true).OfType<DataGridView>().Single();
            if (times.Length > 0)
            {
                grid.Rows.Clear();
                grid.Rows.Add(times[0], times[1]);
            }
            Find<Button>(dialog, "btnOK").PerformClick();
        }

        private void Save()
        {
            Pump(() => ((ToolStrip)Find<ToolStrip>(ui, "toolStrip1")).Items["tsbSave"].Enabled, "Save is not enabled");
            ((ToolStrip)Find<ToolStrip>(ui, "toolStrip1")).Items["tsbSave"].PerformClick();
        }

        private FlexTimeSchedules ServerSchedules
        {
            get { return ((ServerData)Field(server, "data")).Schedules; }
        }

        [Fact]
        public void CalendarScheduleDaysMarkedOverARangeAndTwoNewOnesReachTheServer()
        {
            Run(() =>
            {
                CalendarGlobalPeriods periods = Find<CalendarGlobalPeriods>(ui, "calendarGlobalPeriods1");
                CalendarPeriodDaySelector days = Find<CalendarPeriodDaySelector>(ui, "calendarPeriodDaySelector1");
                int shown = 0;
                days.DaySelected += (index, dateIndex) => shown = index;

                // The stand-in's one calendar schedule, Sommarstängt; days 3..5 of the view are
                // marked, a right click on day 4 sets them on; one on day 7, outside the range,
                // sets that day alone to time schedule Halvdag.
                DateTime first = days.StartDate.AddDays(3);
                GlobalPeriodSchedule summer = FTClient.Client.Schedules.globalPeriodSchedules[0];
                byte sixth = summer.PeriodSchedule[Useful.Date2Index(first.AddDays(3))];
                days.SelectRange(first, first.AddDays(2));
                MouseDown(days, MouseButtons.Right, days.Padding.Left + (int)(4.5 * (days.Width - days.Padding.Horizontal) / days.NbrOfDays), days.Padding.Top + 5);
                ContextMenuStrip menu = (ContextMenuStrip)Field(days, "mnuDay");
                Click(menu.Items.Cast<ToolStripItem>().First(i => i.Tag is byte && (byte)i.Tag == 2));
                Assert.Equal(0, shown);
                Assert.Equal(2, summer.PeriodSchedule[Useful.Date2Index(first)]);
                Assert.Equal(2, summer.PeriodSchedule[Useful.Date2Index(first.AddDays(2))]);
                Assert.Equal(sixth, summer.PeriodSchedule[Useful.Date2Index(first.AddDays(3))]);
                MouseDown(days, MouseButtons.Right, days.Padding.Left + (int)(7.5 * (days.Width - days.Padding.Horizontal) / days.NbrOfDays), days.Padding.Top + 5);
                ToolStripMenuItem halvdag = (ToolStripMenuItem)((ToolStripMenuItem)menu.Items[3]).DropDownItems[0];
                Click(halvdag);
                Assert.Equal(16, summer.PeriodSchedule[Useful.Date2Index(first.AddDays(4))]);
                Assert.Equal(sixth, summer.PeriodSchedule[Useful.Date2Index(first.AddDays(3))]);

                // Two new calendar schedules, from a right click below the rows, before a save:
                // the server reports slot 1 free both times.
                ContextMenuStrip periodMenu = (ContextMenuStrip)Field(periods, "mnuPeriod");
                foreach (string name in new[] { "Påsk", "Extra" })
                {
                    MouseDown(periods, MouseButtons.Right, 40, periods.Height - 5);
                    WithDialog(() => Click(periodMenu.Items["miNew"]), d => OK(d, name));
                }
                Assert.Equal("Påsk", FTClient.Client.Schedules.globalPeriodSchedules[1].Name);
                Assert.Equal("Extra", FTClient.Client.Schedules.globalPeriodSchedules[2].Name);
                Assert.Equal(3, days.Height / days.RowHeight);

                Save();
                // The stand-in stores the slots in order and each slot's fields one by one, so the
                // wait is for the last one it checks.
                Pump(() => ServerSchedules.globalPeriodSchedules[2].Name == "Extra", "the server did not get the calendar schedules");
                Assert.Equal(2, ServerSchedules.globalPeriodSchedules[0].PeriodSchedule[Useful.Date2Index(first)]);
                Assert.Equal("Påsk", ServerSchedules.globalPeriodSchedules[1].Name);
                Assert.Equal(16, ServerSchedules.globalPeriodSchedules[0].PeriodSchedule[Useful.Date2Index(first.AddDays(4))]);
            });
        }

        [Fact]
        public void TimeSchedulesNewEditCopyAndDeleteThroughTheMenuReachTheServer()
        {
            Run(() =>
            {
                TkPeriods periods = Find<TkPeriods>(ui, "tkPeriods");
                ((TabControl)Find<TabControl>(ui, "tabSchedules")).SelectedTab = (TabPage)Find<TabPage>(ui, "tpTime");
                ContextMenuStrip menu = (ContextMenuStrip)Field(periods, "mnuPeriod");

                // Two new ones, from a right click beside the rows: the free slot 1, then slot 2,
                // though the server reports slot 1 free until a save.
                MouseDown(periods, MouseButtons.Right, 5, periods.Height - 5);
                WithDialog(() => Click(menu.Items["miNew"]), d => OK(d, "Kväll", "17:00", "22:30"));
                MouseDown(periods, MouseButtons.Right, 5, periods.Height - 5);
                WithDialog(() => Click(menu.Items["miNew"]), d => OK(d, "Natt", "23:00", "23:30"));
                TimeSchedule evening = FTClient.Client.Schedules.timeSchedules[1];
                Assert.True(evening.InUse);
                Assert.Equal(1020, evening.StartStopTime[0].Start);
                Assert.Equal(1350, evening.StartStopTime[0].Stop);
                Assert.Equal("Natt", FTClient.Client.Schedules.timeSchedules[2].Name);
                TkDay[] rows = periods.Controls.OfType<TkDay>().ToArray();
                Assert.Equal(3, rows.Length);

                // Edit it from its own row's menu: a pair whose on is not before off is refused.
                TkDay row = rows.Single(r => (int)r.Tag == 1);
                row.GetType().GetMethod("OnMouseDown", Any).Invoke(row, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
                WithDialog(() => Click(menu.Items["miEdit"]), d =>
                {
                    WithDialog(() => OK(d, "Kvällsdrift", "22:00", "17:00"), m => m.Close());
                    Assert.True(d.Visible);
                    OK(d, "Kvällsdrift", "17:00", "22:30");
                });
                Assert.Equal("Kvällsdrift", evening.Name);
                Assert.Equal(1020, evening.StartStopTime[0].Start);
                // The edit built the rows anew; the old ones are gone.
                Assert.True(rows.All(r => r.IsDisposed));

                // Ctrl-drop Halvdag's row on it copies the times.
                TkDay half = periods.Controls.OfType<TkDay>().Single(r => (int)r.Tag == 0);
                TkDay target = periods.Controls.OfType<TkDay>().Single(r => (int)r.Tag == 1);
                DragEventArgs drop = new DragEventArgs(new DataObject(half), 8, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                periods.GetType().GetMethod("tkd_DragDrop", Any).Invoke(periods, new object[] { target, drop });
                Assert.Equal(420, evening.StartStopTime[0].Start);
                Assert.Equal(720, evening.StartStopTime[0].Stop);

                Save();
                Pump(() => ServerSchedules.timeSchedules[2].StartStopTime[0].Start == 1380, "the server did not get the time schedules");
                Assert.Equal("Kvällsdrift", ServerSchedules.timeSchedules[1].Name);
                Assert.Equal(720, ServerSchedules.timeSchedules[1].StartStopTime[0].Stop);
                Assert.Equal("Natt", ServerSchedules.timeSchedules[2].Name);
                // Its empty description field comes back empty, not as the field's zeros.
                Assert.Equal("", ServerSchedules.timeSchedules[2].Description);

                // Delete, confirmed.
                target = periods.Controls.OfType<TkDay>().Single(r => (int)r.Tag == 1);
                target.GetType().GetMethod("OnMouseDown", Any).Invoke(target, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
                WithDialog(() => Click(menu.Items["miDelete"]), m => m.DialogResult = DialogResult.OK);
                Assert.Equal(2, periods.Controls.OfType<TkDay>().Count());
                Save();
                Pump(() => !ServerSchedules.timeSchedules[1].InUse, "the server did not get the removal");
            });
        }

        [Fact]
        public void WeekScheduleChosenAndEditedReachesTheServerAndItsTags()
        {
            Run(() =>
            {
                ComboBox weeks = Find<ComboBox>(ui, "cmbWeek");
                TkWeek week = Find<TkWeek>(ui, "tkWeek");
                Assert.Equal(new[] { "Kontor" }, weeks.Items.Cast<object>().Select(i => i.ToString()));
                weeks.SelectedIndex = 0;
                TkDay[] rows = week.Controls.OfType<TkDay>().ToArray();
                Assert.Equal(7, rows.Length);

                // Monday copied to Sunday (the last row) through the rows' menu.
                ContextMenuStrip menu = (ContextMenuStrip)Field(week, "mnuCopy");
                rows[0].GetType().GetMethod("OnMouseDown", Any).Invoke(rows[0], new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
                menu.Items["muiCopy"].PerformClick();
                rows[6].GetType().GetMethod("OnMouseDown", Any).Invoke(rows[6], new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
                menu.Items["muiPaste"].PerformClick();
                Assert.Equal(420, FTClient.Client.Schedules.weekSchedules[0].Days[0].StartStopTime[0].Start);

                Save();
                Pump(() => ServerSchedules.weekSchedules[0].Days[0].StartStopTime[0].Stop == 1020, "the server did not get the week schedule");

                // The Local page's week view of a tag on Kontor shows Sunday's new times.
                TSCTag fan = FTClient.Client.TagCollection.Cast<TSCTag>().Single(t => t.Description == "Fläkt FF1");
                using (TkWeek local = new TkWeek())
                {
                    local.InitWeekSchedule(fan.WeekSchedule, ref fan);
                    TkDay sunday = local.Controls.OfType<TkDay>().ElementAt(6);
                    Assert.Equal(700, sunday.OnOffList[0].On);
                    Assert.Equal(1700, sunday.OnOffList[0].Off);
                }
            });
        }
    }
}
