/*
 * Drives the Local page of FlexTimeDebug end to end against a Server built from a temporary data
 * file. Page starts the host on that page and waits for the tag tree, and Select picks a tag. The
 * tests then edit week, controller and override schedules through the editors' own mouse handlers,
 * menus and dialogs. Results are read back from the Server's private data after Save, or from the
 * host's request lines and ClientParameters when schedules travel through the host. Rows reads an
 * editor's day rows top to bottom, Drag turns minutes into x positions on a row's bar, and
 * AnswerDialog answers modal dialogs from inside their own loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;
using FlexTime.Edit_Forms;
using FlexTimeDebug;
using FlexTimeServer;
using Xunit;
using static FlexTime.Tests.PageHarness;

namespace FlexTime.Tests
{
    /// <summary>
    /// The Local page (LocalTimeSchedule) as FlexTimeDebug shows it, against the stand-in server, under Xvfb.
    /// </summary>
    public class LocalPageTests
    {
        // Tags get the handles 1, 2, 3, 4 in this order. VS1's controller holds one on/off pair a
        // day; VS3's answers with a Monday that is no time.
        private const string Controller = "060018000600180006001800060018000600180008001400000000000700120009001000";
        /// <summary>
        /// One filter node, one time schedule and four tags under Hus B. Belysning carries its own
        /// week times, 06:30-18:00 on days 0-6. The three Värme tags name a controller by tagNoPar.
        /// VS1 and VS3 have a controller string and VS2 has none, which gives the page's "no
        /// schedule" case.
        /// </summary>
        private const string Data =
            "node|level=0|type=FILTER|image=0|name=Hus B|description=Panncentral|filter=Hus B\n" +
            "time|index=0|name=Halvdag|times=0700-1200\n" +
            "tag|location=Hus B|description=Belysning|on=L_On|off=L_Off|week=-2|weekdays=0-6 0630-1800|behaviour=AUTO\n" +
            "tag|location=Hus B|description=Värme VS1|on=VS1_Start|off=VS1_Stop|tagNoPar=DDC1:VS1|ddcType=EXO|ddcSaves=1|useEve=1|useHoliday=1|behaviour=AUTO" +
            "|controller=" + Controller + "\n" +
            "tag|location=Hus B|description=Värme VS2|on=VS2_Start|off=VS2_Stop|tagNoPar=DDC1:VS2|ddcType=EXO|ddcSaves=1|behaviour=AUTO\n" +
            "tag|location=Hus B|description=Värme VS3|on=VS3_Start|off=VS3_Stop|tagNoPar=DDC1:VS3|ddcType=EXO|ddcSaves=1|behaviour=AUTO" +
            "|controller=XX0018000600180006001800060018000600180008001400000000000700120009001000\n";

        #region Harness

        /// <summary>
        /// Finds the method by name and by the exact runtime types of the arguments. A
        /// MouseEventArgs argument therefore selects the MouseEventArgs overload, and
        /// EventArgs.Empty the EventArgs one.
        /// </summary>
        private static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
        }

        /// <summary>
        /// FlexTimeDebug as README starts it, connected to a stand-in server with the data above,
        /// then on its Local page.
        /// </summary>
        private class Page : IDisposable
        {
            public Server Server;
            public FlexTimeDebug_Main Host;
            public StringWriter Output = new StringWriter();
            public FlexTimeUI UI;
            public LocalTimeSchedule Local;
            public TreeView Tree;
            private string dataFile;
            private int busy = UITests.BusyPoolThreads();

            public Page()
            {
                dataFile = Path.GetTempFileName();
                File.WriteAllText(dataFile, Data);
                Server = new Server(0, 0, dataFile);
                Server.Start();

                Host = StartHost(Output, "ServerMode=1", "PrimaryIP=127.0.0.1", "PrimaryPort=" + Server.Port, "InitActiveX", "Connect");
                UI = Get<FlexTimeUI>(Get<FlexTimeAx>(Host, "flexTimeAx1"), "flexTimeUI1");
                Get<ToolStripButton>(UI, "tsbLocal").PerformClick();
                Local = Get<LocalTimeSchedule>(UI, "localTimeSchedule");
                // The tag tree is fetched as object, because only its treeView1 child is needed
                // here.
                Tree = Get<TreeView>(Get<object>(Local, "tscTagTree1"), "treeView1");
                // The single root, Hus B, must hold all four tags before any test acts.
                Assert.True(PumpUntil(() => Tree.Nodes.Count == 1 && Tree.Nodes[0].Nodes.Count == 4), "the tag tree did not load");
            }

            public TSCTag Select(string description)
            {
                TreeNode node = Tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == description);
                Tree.SelectedNode = node;
                // DoEvents lets the selection handlers run once before the tag is returned.
                // Loading that comes later, such as controller schedules, is waited for by the
                // tests themselves.
                Application.DoEvents();
                return (TSCTag)node.Tag;
            }

            /// <summary>
            /// The client's own TSCTag object, which tests change directly before selecting it.
            /// </summary>
            public TSCTag Tag(string description)
            {
                return FTClient.Client.TagCollection.Single(t => t.Description == description);
            }

            public TSCInfo Info { get { return Get<TSCInfo>(Local, "tscInfo1"); } }

            public TSCTag Stored(int handle)
            {
                return Get<ServerData>(Server, "data").Tags.Single(t => t.Handle == handle);
            }

            /// <summary>
            /// TryGetValue leaves s null for a handle with no controller entry, so this returns
            /// null rather than throwing.
            /// </summary>
            public string StoredController(int handle)
            {
                string s;
                Get<ServerData>(Server, "data").ControllerSchedules.TryGetValue(handle, out s);
                return s;
            }

            public void Save()
            {
                // Callers wait for the button to be enabled first, since a disabled button ignores
                // PerformClick.
                Get<ToolStripButton>(UI, "tsbSave").PerformClick();
            }

            /// <summary>
            /// The page's controls re-enter the GUI thread with Invoke from the client's event
            /// threads; those still under way are let through before the thread goes.
            /// </summary>
            public void Dispose()
            {
                UITests.DisconnectAndClose(Host, busy);
                Server.Stop();
                File.Delete(dataFile);
            }
        }

        /// <summary>
        /// The rows of an editor (TkWeek or TkLocal) in the order shown.
        /// </summary>
        private static List<TkDay> Rows(Control editor)
        {
            // Sorted by Top, so index 0 is the top row whatever the Controls order. The editors
            // build their rows anew on paste, so a list read earlier must be read again.
            return editor.Controls.OfType<TkDay>().OrderBy(d => d.Top).ToList();
        }

        /// <summary>
        /// Drags on a row's bar from one time to another (minutes), as the mouse does.
        /// </summary>
        private static void Drag(TkDay row, int fromMinute, int toMinute)
        {
            TidkanalCtrl bar = Get<TidkanalCtrl>(row, "tidkanalCtrl1");
            // Maps minutes 0..1440 onto 0..Width-1. With Width 721, minute 1200 gives round(720 *
            // 1200 / 1440) = 600.
            Func<int, int> x = m => (int)Math.Round((bar.Width - 1) * m / 1440f);
            // Events go in the order a real drag produces them, ending with leave so the bar no
            // longer has the pointer over it.
            Call(bar, "OnMouseEnter", EventArgs.Empty);
            Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x(fromMinute), 5, 0));
            Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x(toMinute), 5, 0));
            Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x(toMinute), 5, 0));
            Call(bar, "OnMouseLeave", EventArgs.Empty);
        }

        /// <summary>
        /// The colour (RGB) the screen shows at a point of a control's parent.
        /// </summary>
        private static int ScreenColor(Control parent, Point point)
        {
            // Copies one screen pixel at the point, turned to screen coordinates through the
            // parent. The alpha byte is masked off, so the result compares with a BackColor masked
            // the same way.
            using (Bitmap shot = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(parent.PointToScreen(point), Point.Empty, new Size(1, 1));
                return shot.GetPixel(0, 0).ToArgb() & 0xFFFFFF;
            }
        }

        #endregion

        [Fact]
        public void ChoosingATagShowsTodaysSourceAndOnOffBar()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    page.Select("Belysning");
                    // "Eget Schema" shows that today's times come from the tag's own week,
                    // 06:30-18:00.
                    Assert.Contains("Eget Schema", page.Info.Text);
                    Assert.Equal("06301800", page.Info.OnOff.ToString());
                }
            });
        }

        [Fact]
        public void WeekScheduleEditsCopyAndEveRowAreSavedToTheServer()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    TSCTag tag = page.Tag("Belysning");
                    tag.SetSpecialDay((int)Holidays.DayType.AFTON, 1);           // eve: the tag's own schedule
                    tag.SetSpecialDay((int)Holidays.DayType.HELGDAG, (byte)Constants.TIMESCHEDULE_MININDEX);  // holiday: Halvdag
                    page.Select("Belysning");
                    TkWeek week = Get<TkWeek>(page.Local, "tkWeek1");
                    List<TkDay> rows = Rows(week);
                    // Nine rows: seven days from Monday, then the eve row and the holiday row. The
                    // holiday row follows Halvdag, so it is read-only and shows 07:00-12:00.
                    Assert.Equal(9, rows.Count);
                    Assert.False(rows[8].Editable);
                    Assert.Equal("07001200", rows[8].OnOffList.ToString());

                    // Monday gets 20:00-22:00 by a drag on its bar; then Monday is copied to Tuesday.
                    Drag(rows[0], 20 * 60, 22 * 60);
                    // The new pair follows the existing 06:30-18:00 one in the row's list.
                    Assert.Equal("0630180020002200", rows[0].OnOffList.ToString());
                    // The mouse has left the bar; over the row itself and off it again.
                    Assert.False(rows[0].IsActive);
                    Call(rows[0], "OnMouseEnter", EventArgs.Empty);
                    Call(rows[0], "OnMouseLeave", EventArgs.Empty);
                    Assert.False(rows[0].IsActive);
                    Assert.Null(Get<TkDay>(week, "activeTkDay"));
                    ContextMenuStrip menu = Get<ContextMenuStrip>(week, "mnuCopy");
                    // A right press on a row makes it the copy source, or the paste target, for
                    // the mnuCopy items.
                    Call(rows[0], "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                    Get<ToolStripMenuItem>(week, "muiCopy").PerformClick();
                    Call(rows[1], "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                    Get<ToolStripMenuItem>(week, "muiPaste").PerformClick();
                    menu.Close();
                    // The paste built the rows anew; the old ones are gone.
                    Assert.True(rows.All(r => r.IsDisposed));
                    rows = Rows(week);
                    Assert.Equal("0630180020002200", rows[1].OnOffList.ToString());
                    // Row 7 is the eve row. 08:00-10:00 there is stored as minutes 480 to 600 in
                    // the special-day schedule.
                    Drag(rows[7], 8 * 60, 10 * 60);

                    Assert.True(PumpUntil(() => Get<ToolStripButton>(page.UI, "tsbSave").Enabled), "Save was not enabled");
                    page.Save();
                    TSCTag stored = page.Stored(tag.Handle);
                    // The stand-in stores the special-day schedules before the week schedule, on its
                    // own thread, so the wait is for both.
                    Assert.True(PumpUntil(() => stored.ChannelSpecificSpecialDaySchedule[0].StartStopTime[0].Start == 480
                        && stored.ChannelSpecificWeekSchedule.Days[2].StartStopTime[1].Start == 1200), "the eve and week schedules did not reach the server");
                    Assert.Equal(600, stored.ChannelSpecificSpecialDaySchedule[0].StartStopTime[0].Stop);
                    // The stored week counts Sunday as 0, so days 1 and 2 are Monday and Tuesday.
                    // Each must hold 390-1080 (06:30-18:00) and 1200-1320 (20:00-22:00), with the
                    // third pair empty.
                    for (int day = 1; day <= 2; day++)
                    {
                        StartStopTime[] sst = stored.ChannelSpecificWeekSchedule.Days[day].StartStopTime;
                        Assert.Equal(new[] { 390, 1080, 1200, 1320, 0 }, new[] { sst[0].Start, sst[0].Stop, sst[1].Start, sst[1].Stop, sst[2].Stop }.Select(v => (int)v));
                    }
                    // Wednesday has no second pair, so the paste reached Tuesday only.
                    Assert.Equal(0, stored.ChannelSpecificWeekSchedule.Days[3].StartStopTime[1].Start);
                }
            });
        }

        [Fact]
        public void ControllerScheduleIsReadEditedAndWrittenThroughTheServer()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    TSCTag tag = page.Select("Värme VS1");
                    TkLocal local = Get<TkLocal>(page.Local, "tkLocal1");
                    // The controller schedule is fetched after selection, hence the wait for its
                    // nine rows.
                    Assert.True(PumpUntil(() => Rows(local).Count == 9), "the controller schedule was not shown");
                    List<TkDay> rows = Rows(local);
                    // Rows 5, 7 and 8 are Saturday, the eve and the holiday as read from VS1's
                    // controller string.
                    Assert.Equal("08001400", rows[5].OnOffList.ToString());
                    Assert.Equal("07001200", rows[7].OnOffList.ToString());
                    Assert.Equal("09001000", rows[8].OnOffList.ToString());

                    // Sunday, row 6, gets 10:00-12:00, which alone sets SaveNeeded.
                    Drag(rows[6], 10 * 60, 12 * 60);
                    Assert.True(page.Local.SaveNeeded);
                    Assert.True(PumpUntil(() => Get<ToolStripButton>(page.UI, "tsbSave").Enabled), "Save was not enabled");
                    page.Save();
                    Assert.True(PumpUntil(() => page.StoredController(tag.Handle).Contains("10001200")), "the controller schedule was not written");
                    // The whole schedule is written back as one string in the same day order, and
                    // only Sunday's pair differs from what was read.
                    Assert.Equal("0600180006001800060018000600180006001800080014001000120007001200" + "09001000", page.StoredController(tag.Handle));
                    // A completed write clears SaveNeeded.
                    Assert.False(page.Local.SaveNeeded);

                    // A controller the server has no schedule for: the page says so.
                    page.Select("Värme VS2");
                    Label info = Get<Label>(page.Local, "lblInfo");
                    // VS2 has no controller entry on the Server. The editor is hidden and lblInfo
                    // shows the message instead.
                    Assert.True(PumpUntil(() => info.Visible && info.Text.Contains("No controller schedule")), "no 'no data' text: " + info.Text);
                    Assert.False(local.Visible);

                    // A controller answer that is no time: the page says so and can still be used.
                    page.Select("Värme VS3");
                    // VS3's controller string does not read as times. The page shows the LS.Lang
                    // text for ErrorLoadingScheduleData and stays enabled.
                    Assert.True(PumpUntil(() => info.Text == LS.Lang["ErrorLoadingScheduleData", "Fel vid läsning av tidkanal"]), "no error text: " + info.Text);
                    Assert.True(page.Local.Enabled);
                }
            });
        }

        [Fact]
        public void ControllerScheduleThroughTheHost()
        {
            RunSta(() =>
            {
                // With AlwaysUseEventForLocalTSC on, a controller tag's schedule is asked of the
                // host rather than the Server. The finally block turns it off again, since
                // ClientParameters.Parameters outlives this test.
                ClientParameters.Parameters.SetParameter(ParameterTypes.AlwaysUseEventForLocalTSC, "1");
                try
                {
                    using (Page page = new Page())
                    {
                        page.Select("Värme VS1");
                        Assert.True(PumpUntil(() => HostLines(page.Output).Length > 0), "no request reached the host");
                        Assert.Equal(new[] { "Request WeekSchedule DDC1:VS1" }, HostLines(page.Output));

                        // The host answers through the parameters, then LoadSchedule.
                        foreach (ParameterTypes day in new[] { ParameterTypes.Monday, ParameterTypes.Tuesday, ParameterTypes.Wednesday, ParameterTypes.Thursday, ParameterTypes.Friday, ParameterTypes.Saturday, ParameterTypes.Sunday, ParameterTypes.Evening, ParameterTypes.Holiday })
                            ClientParameters.Parameters.SetParameter(day, day == ParameterTypes.Friday ? "05002300" : "00000000");
                        page.UI.Action(ActionTypes.LoadSchedule);
                        TkLocal local = Get<TkLocal>(page.Local, "tkLocal1");
                        List<TkDay> rows = Rows(local);
                        Assert.Equal(9, rows.Count);
                        Assert.Equal("05002300", rows[4].OnOffList.ToString());

                        // Monday gets 06:00-07:00. After Save, Monday and Saturday (which receives
                        // Friday's pasted times) are handed back through ClientParameters.
                        Drag(rows[0], 6 * 60, 7 * 60);
                        // Friday copied to Saturday through the rows' menu; the old rows are gone.
                        Call(rows[4], "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                        Get<ToolStripMenuItem>(local, "muiCopy").PerformClick();
                        Call(rows[5], "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
                        Get<ToolStripMenuItem>(local, "muiPaste").PerformClick();
                        Get<ContextMenuStrip>(local, "mnuCopy").Close();
                        Assert.True(rows.All(r => r.IsDisposed));
                        Assert.True(PumpUntil(() => Get<ToolStripButton>(page.UI, "tsbSave").Enabled), "Save was not enabled");
                        page.Save();
                        Assert.True(PumpUntil(() => HostLines(page.Output).Any(l => l.StartsWith("Request Save"))), "no Save request to the host");
                        Assert.Equal("06000700", ClientParameters.Parameters.Monday);
                        Assert.Equal("05002300", ClientParameters.Parameters.Saturday);
                        // The Server's controller data for handle 2, VS1, is still the original
                        // string, so the save went through the host only.
                        Assert.Equal(Controller, page.StoredController(2));
                    }
                }
                finally
                {
                    ClientParameters.Parameters.SetParameter(ParameterTypes.AlwaysUseEventForLocalTSC, "0");
                }
            });
        }

        /// <summary>
        /// Answers the next modal dialog (EditSpcPeriod or a message box) with drive, from a timer
        /// that runs inside the dialog's own message loop.
        /// </summary>
        private static void AnswerDialog(Form owner, Action<Form> drive)
        {
            // A Windows Forms timer ticks on the GUI thread even while ShowDialog runs its own
            // loop, so it is armed before the call that opens the dialog. Each tick looks for the
            // newest visible modal form other than owner. Once one is found, the timer stops and
            // disposes itself before drive runs, so drive runs exactly once.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (o, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != owner && f.Visible && f.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    drive(dialog);
                }
            };
            timer.Start();
        }

        private static void AnswerSpcPeriod(Form owner, int behaviourIndex, DateTime start, DateTime stop)
        {
            // Fills EditSpcPeriod by control name and confirms with OK. Index 0 shows "TILL under
            // period" and index 1 "FRÅN under period", as the test reads.
            AnswerDialog(owner, dialog =>
            {
                ((ComboBox)dialog.Controls["cmbBehaviour"]).SelectedIndex = behaviourIndex;
                ((DateTimePicker)dialog.Controls["dtpStart"]).Value = start;
                ((DateTimePicker)dialog.Controls["dtpStop"]).Value = stop;
                ((Button)dialog.Controls["btnOK"]).PerformClick();
            });
        }

        [Fact]
        public void OverridePeriodsAreAddedEditedRemovedAndSaved()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    TSCTag tag = page.Select("Belysning");
                    TkOverridePeriod periods = Get<TkOverridePeriod>(page.Local, "tkSpcPeriod1");
                    Assert.True(periods.Visible);
                    ListView list = Get<ListView>(periods, "listView_Override");
                    // The list is drawn inside the page: its place on the screen is not the page's
                    // background.
                    Point middle = new Point(periods.Left + list.Left + list.Width / 2, periods.Top + list.Top + list.Height / 2);
                    // Allows up to three seconds for the list to be painted on screen before the
                    // test goes on.
                    Assert.True(PumpUntil(() => ScreenColor(periods.Parent, middle) != (page.Local.BackColor.ToArgb() & 0xFFFFFF), 3000), "the override list is not on the screen");
                    DateTime start = DateTime.Today.AddDays(1).AddHours(8);
                    OverridePeriod stored = page.Stored(tag.Handle).OverridePeriods[0];

                    // Armed before the menu click, because the click blocks in the modal dialog
                    // until the timer answers it.
                    AnswerSpcPeriod(page.Host, 0, start, start.AddHours(4));
                    Get<ToolStripMenuItem>(periods, "addToolStripMenuItem").PerformClick();
                    Assert.Single(list.Items);
                    Assert.Equal("TILL under period", list.Items[0].SubItems[1].Text);
                    page.Save();
                    // The behaviour IDDuringPeriod and the stop time show the new period reached
                    // the tag's first override slot on the Server.
                    Assert.True(PumpUntil(() => page.Stored(tag.Handle).OverridePeriods[0].Behaviour == OverridePeriod.IDDuringPeriod), "the new period did not reach the server");
                    Assert.Equal(start.AddHours(4), page.Stored(tag.Handle).OverridePeriods[0].Stop);

                    // Edit and Remove act on the selected item, so it is selected again before
                    // each.
                    list.Items[0].Selected = true;
                    AnswerSpcPeriod(page.Host, 1, start, start.AddHours(2));
                    Get<ToolStripMenuItem>(periods, "editToolStripMenuItem").PerformClick();
                    Assert.Equal("FRÅN under period", list.Items[0].SubItems[1].Text);
                    page.Save();
                    Assert.True(PumpUntil(() => page.Stored(tag.Handle).OverridePeriods[0].Behaviour == OverridePeriod.IDOutsidePeriod), "the edited period did not reach the server");
                    Assert.Equal(start.AddHours(2), page.Stored(tag.Handle).OverridePeriods[0].Stop);

                    list.Items[0].Selected = true;
                    // Remove asks for confirmation first, and OK is given.
                    AnswerDialog(page.Host, dialog => dialog.DialogResult = DialogResult.OK);
                    Get<ToolStripMenuItem>(periods, "removeToolStripMenuItem").PerformClick();
                    Assert.Empty(list.Items);
                    page.Save();
                    // A removed period leaves its slot marked Unused rather than dropping it.
                    Assert.True(PumpUntil(() => page.Stored(tag.Handle).OverridePeriods[0].Behaviour == OverridePeriod.Unused), "the removal did not reach the server");

                    // Closed as the host closes it: the client and the language keep no handler of
                    // the list, which would Invoke on it.
                    page.UI.Dispose();
                    // Reads the client's AllTSCTagsUpdated and the language's Initialize delegates
                    // by reflection, skipping any that are null. None of their handlers may belong
                    // to a disposed TkOverridePeriod.
                    Delegate[] handlers = new[] { Get<Delegate>(FTClient.Client, "AllTSCTagsUpdated"), Get<Delegate>(LS.Lang, "Initialize") }
                        .Where(d => d != null).SelectMany(d => d.GetInvocationList()).ToArray();
                    Assert.DoesNotContain(handlers, h => h.Target is TkOverridePeriod && ((Control)h.Target).IsDisposed);
                }
            });
        }

        [Fact]
        public void TagTreeUndoReturnsToTheTagSelectedBefore()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    TSCTag first = page.Select("Belysning");
                    page.Select("Värme VS2");
                    Helpers.TSCTagTree tree = Get<Helpers.TSCTagTree>(page.Local, "tscTagTree1");
                    tree.UndoSelectionChange();
                    // UndoSelectionChange returns to the very TSCTag object that Select returned
                    // for Belysning.
                    Assert.Same(first, tree.SelectedTag);
                }
            });
        }

        [Fact]
        public void ControllerHolidayRowReadsTheHolidayBlockWhenTheEveRowIsHidden()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    // With UseEve off, the controller editor has eight rows. Row 7, now the
                    // holiday row, must still show the holiday times 09:00-10:00, the same as the
                    // nine-row case.
                    page.Tag("Värme VS1").UseEve = false;
                    page.Select("Värme VS1");
                    TkLocal local = Get<TkLocal>(page.Local, "tkLocal1");
                    Assert.True(PumpUntil(() => Rows(local).Count == 8), "the controller schedule was not shown");
                    Assert.Equal("09001000", Rows(local)[7].OnOffList.ToString());
                }
            });
        }

        [Fact]
        public void OnOffBarEditsByDragAndByTheOnOffDialog()
        {
            RunSta(() =>
            {
                // As FlexTimeUI does first: the controls compare against the GUI thread.
                ClientParameters.Parameters.GUIThreadID = Thread.CurrentThread.ManagedThreadId;
                using (Form form = new Form())
                {
                    TidkanalCtrl bar = new TidkanalCtrl();
                    bar.Editable = true;
                    bar.Snap = 5;
                    // A width of 1441 makes one pixel one minute (0..1440), so the x values below
                    // are minutes.
                    bar.Width = 1441;
                    bar.Tidkanal.OnOff.Add(new OnOff(800, 1200));
                    int changed = 0;
                    bar.Changed += () => changed++;
                    form.Controls.Add(bar);
                    form.Show();
                    Func<int, int, MouseEventArgs> mouse = (minute, clicks) => new MouseEventArgs(MouseButtons.Left, clicks, minute, 5, 0);

                    // A drag snaps to 5 minutes; a stop dragged before the start turns the period around.
                    Call(bar, "OnMouseDown", mouse(13 * 60 + 2, 1));
                    Call(bar, "OnMouseUp", mouse(13 * 60 + 2, 1));
                    Assert.Equal("08001200", bar.Tidkanal.OnOff.ToString());
                    // Pressing at 18:02 and dragging back to 14:28 makes a new period. Both ends
                    // snap, 18:02 to 18:00 and 14:28 to 14:30, and the pair is kept start first.
                    Call(bar, "OnMouseDown", mouse(18 * 60 + 2, 1));
                    Call(bar, "OnMouseMove", mouse(14 * 60 + 28, 0));
                    Call(bar, "OnMouseUp", mouse(14 * 60 + 28, 1));
                    Assert.Equal("0800120014301800", bar.Tidkanal.OnOff.ToString());
                    // An edge dragged onto the other one removes the period.
                    Call(bar, "OnMouseDown", mouse(12 * 60, 1));
                    Call(bar, "OnMouseMove", mouse(8 * 60, 0));
                    Call(bar, "OnMouseUp", mouse(8 * 60, 1));
                    Assert.Equal("14301800", bar.Tidkanal.OnOff.ToString());
                    // Only the two edits that changed something raised Changed.
                    Assert.Equal(2, changed);

                    // The dialog: 00 - 1 hour gives 24; an off before the on is refused.
                    AnswerDialog(form, dialog =>
                    {
                        Get<Button>(dialog, "btnOffHsub").PerformClick();
                        Get<TextBox>(dialog, "txtOffH").Text = "00";
                        Get<Button>(dialog, "btnOffHsub").PerformClick();
                        Get<TextBox>(dialog, "txtOffM").Text = "00";
                        Get<Button>(dialog, "btnOK").PerformClick();
                    });
                    // The double click at 15:00 opens the dialog for the 14:30-18:00 period, and
                    // the answer was armed just before it.
                    Call(bar, "OnMouseDoubleClick", mouse(15 * 60, 2));
                    Assert.Equal("14302400", bar.Tidkanal.OnOff.ToString());
                    Assert.Equal(3, changed);
                    // The inner answer is armed from inside the dialog, for the message box that
                    // OK raises when off 22 comes before on 23. The period stays 14:30-24:00 and
                    // Changed is not raised again.
                    AnswerDialog(form, dialog =>
                    {
                        AnswerDialog(dialog, box => box.DialogResult = DialogResult.OK);
                        Get<TextBox>(dialog, "txtOnH").Text = "23";
                        Get<TextBox>(dialog, "txtOffH").Text = "22";
                        Get<Button>(dialog, "btnOK").PerformClick();
                    });
                    Call(bar, "OnMouseDoubleClick", mouse(15 * 60, 2));
                    Assert.Equal("14302400", bar.Tidkanal.OnOff.ToString());
                    Assert.Equal(3, changed);
                }
            });
        }

        [Fact]
        public void CommonConvertsStartStopTimesAndOnOffLists()
        {
            // HHMM becomes minutes: 0730 is 7 * 60 + 30 = 450, 1215 is 735, and 2400 is 1440.
            // Pairs beyond those given stay 0 up to MAX_START_STOP.
            StartStopTime[] sst = Common.OnOff2StartStop(new OnOffList { new OnOff(730, 1215), new OnOff(1300, 2400) });
            Assert.Equal(Constants.MAX_START_STOP, sst.Length);
            Assert.Equal(new short[] { 450, 735, 780, 1440, 0, 0 }, new[] { sst[0].Start, sst[0].Stop, sst[1].Start, sst[1].Stop, sst[2].Start, sst[2].Stop });
            Assert.Equal("0730121513002400", Common.StartStop2OnOff(sst).ToString());
            // The controller holds only as many pairs as it saves.
            Assert.Equal("07301215", Common.StartStop2OnOff(sst, 1).ToString());
            // Day 0 is Sunday.
            Assert.Equal("Söndag", Common.GetWeekString(0));
        }
    }
}
