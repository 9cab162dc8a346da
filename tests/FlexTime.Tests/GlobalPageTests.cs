/*
 * Drives the Global page of FlexTimeDebug end to end. Each test builds a Page, which writes Data
 * to a temporary file, starts a Server on it, starts the host connected to that Server, switches
 * to the Global page and waits until the filter tree and the special days have arrived. The test
 * then acts on the page's controls through reflection and raw mouse events. It reads results back
 * from FTClient.Client, from the controls' private fields, from drawn pixels, or from the Server's
 * private data after a save. All work runs inside RunSta, and the using block ends with Dispose,
 * so the host is closed before the Server stops.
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
using FlexTimeDebug;
using FlexTimeServer;
using Xunit;
using static FlexTime.Tests.PageHarness;

namespace FlexTime.Tests
{
    /// <summary>
    /// The Global page (GlobalTimeSchedule) as FlexTimeDebug shows it, against the stand-in
    /// server, under Xvfb.
    /// </summary>
    public class GlobalPageTests
    {
        /// <summary>
        /// Line records the Server reads. Hus A is a folder holding the filter Plan 1, and Hus B is
        /// a filter. There is one week schedule, one time schedule, one calendar and four tags: two
        /// under Hus A_Plan 1 and two under Hus B in category Värme. The tests rely on these
        /// counts: the tree loads with two root nodes, and both Plan 1 and the Värme category yield
        /// two rows.
        /// </summary>
        private const string Data =
            "node|level=0|type=FOLDER|image=0|name=Hus A|description=Kontorshus A|filter=Hus A\n" +
            "node|level=1|type=FILTER|image=1|name=Plan 1|description=Plan 1|filter=Hus A_Plan 1\n" +
            "node|level=0|type=FILTER|image=0|name=Hus B|description=Panncentral|filter=Hus B\n" +
            "week|index=0|name=Kontor|days=1-5 0700-1700\n" +
            "time|index=0|name=Halvdag|times=0700-1200\n" +
            "calendar|index=0|name=Sommarstängt|days=2026-07-13..2026-08-02:1\n" +
            "tag|location=Hus A_Plan 1|description=Fläkt FF1|category=Ventilation|on=FF1_Start|off=FF1_Stop|week=0|behaviour=AUTO\n" +
            "tag|location=Hus A_Plan 1|description=Belysning entré|category=Belysning|on=L1_On|off=L1_Off|week=0|behaviour=AUTO\n" +
            "tag|location=Hus B|description=Pump P1|category=Värme|on=P1_Start|off=P1_Stop|behaviour=CONTINOUSON\n" +
            "tag|location=Hus B|description=Värme VS1|category=Värme|on=VS1_Start|off=VS1_Stop|week=0|behaviour=AUTO\n";

        #region Harness

        /// <summary>
        /// The condition is never true, so this always runs the message loop for the full time. The
        /// tests use it to let queued Invokes and timers finish before asserting that nothing more
        /// happened.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            PumpUntil(() => false, milliseconds);
        }

        /// <summary>
        /// Mouse events as the control gets them.
        /// </summary>
        private static void Mouse(Control c, string what, MouseButtons button, int x, int y)
        {
            // Looks up the protected On... method by name with the harness's Any flags and calls
            // it with one click at (x, y). The control's own handler runs as if the mouse had sent
            // the event, with no real input involved.
            typeof(Control).GetMethod(what, Any).Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Renders the whole control into a bitmap of its own size and reads one point, so drawn
        /// colours can be checked without the screen. x and y must lie inside the control, or
        /// GetPixel throws.
        /// </summary>
        private static Color Pixel(Control c, int x, int y)
        {
            using (Bitmap bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                return bmp.GetPixel(x, y);
            }
        }

        /// <summary>
        /// FlexTimeDebug as README starts it, connected to a stand-in server with the data above
        /// (it opens on the setup page), then on its Global page.
        /// </summary>
        private class Page : IDisposable
        {
            public Server Server;
            public FlexTimeDebug_Main Host;
            public StringWriter Output = new StringWriter();
            public FlexTimeUI UI;
            public GlobalTimeSchedule Global;
            public TreeView Tree;
            public CalendarCtrl Calendar;
            public CalendarDaySelector Days;
            public CalendarTSCTags Tags;
            private string dataFile;
            /// <summary>
            /// Set from the client's event thread once all special days have arrived. The
            /// constructor waits on it together with the tree.
            /// </summary>
            private bool specialDays;
            /// <summary>
            /// Taken before anything starts and handed to DisconnectAndClose in Dispose as its
            /// baseline.
            /// </summary>
            private int busy = UITests.BusyPoolThreads();

            public Page()
            {
                // The data file must exist before the Server is built from it. Dispose deletes it
                // after the Server stops.
                dataFile = Path.GetTempFileName();
                File.WriteAllText(dataFile, Data);
                Server = new Server(0, 0, dataFile);
                Server.Start();

                // Attached before the host connects, so the special-days event cannot pass before
                // anyone listens.
                FTClient.Client.AllSpecialDaysRecieved += m => specialDays = true;
                // Points the host at the Server on the loopback address and the Server's Port, in
                // server mode, with the ActiveX part initialised and connected.
                Host = StartHost(Output, "ServerMode=1", "PrimaryIP=127.0.0.1", "PrimaryPort=" + Server.Port, "InitActiveX", "Connect");
                UI = Get<FlexTimeUI>(Get<FlexTimeAx>(Host, "flexTimeAx1"), "flexTimeUI1");
                // Clicking the toolbar button is what switches pages. The page must be visible and
                // active before its child controls are fetched by name.
                Get<ToolStripButton>(UI, "tsbGlobal").PerformClick();
                Global = Get<GlobalTimeSchedule>(UI, "globalTimeSchedule");
                Assert.True(Global.Visible && Global.Active, "the Global page is not shown");
                Tree = Get<TreeView>(Get<FilterTree>(Global, "filterTree1"), "treeView1");
                Calendar = Get<CalendarCtrl>(Global, "calendarCtrl1");
                Days = Get<CalendarDaySelector>(Global, "calendarDaySelector1");
                Tags = Get<CalendarTSCTags>(Global, "calendarTSCTags1");
                // Waits for two root nodes (Hus A and Hus B) and the special-days flag, keeping
                // messages flowing meanwhile.
                Assert.True(PumpUntil(() => Tree.Nodes.Count == 2 && specialDays), "the filter tree did not load");
            }

            public string[] Rows
            {
                // Descriptions in the client's TagSelection order. The tag list and the day
                // selector draw their rows in that same order, which Row relies on.
                get { return FTClient.Client.TagSelection.Select(t => t.Description).ToArray(); }
            }

            /// <summary>
            /// Chooses the node Hus A / Plan 1: the rows Belysning entré and Fläkt FF1.
            /// </summary>
            public void ChoosePlan1()
            {
                // Nodes[0].Nodes[0] is Plan 1 under Hus A. The wait is on the tag list's own
                // tagStates, since the rows are filled in later than the selection.
                Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
                Assert.True(PumpUntil(() => Get<List<TagState>>(Tags, "tagStates").Count == 2), "the rows did not follow the filter");
            }

            public int Row(string description)
            {
                // Gives the index in TagSelection, which is used as the row number in the tag list
                // and the day selector. Returns -1 when no tag has the description.
                return FTClient.Client.TagSelection.FindIndex(t => t.Description == description);
            }

            public TSCTag Stored(string description)
            {
                // Reads the Server's private data by reflection, so a test sees what was saved
                // rather than what the client holds. Single throws if the description is missing
                // or repeated.
                return Get<ServerData>(Server, "data").Tags.Single(t => t.Description == description);
            }

            /// <summary>
            /// Right-clicks a row of the tag list and clicks an item of its menu, as the mouse does.
            /// </summary>
            public void Menu(string description, Func<CalendarTSCTags, ToolStripItem> item)
            {
                // RectInfo of the row gives a point 5 px inside it. The move is sent before the
                // right press, in the order a real mouse sends them.
                Rectangle info = Get<List<TagState>>(Tags, "tagStates")[Row(description)].RectInfo;
                Mouse(Tags, "OnMouseMove", MouseButtons.None, info.X + 5, info.Y + 5);
                Mouse(Tags, "OnMouseDown", MouseButtons.Right, info.X + 5, info.Y + 5);
                ToolStripItem clicked = item(Tags);
                // A disabled item would do nothing when clicked. Failing here names the item
                // instead of failing later on a missing change.
                Assert.True(clicked.Enabled, clicked.Text + " is not enabled");
                // Raises ItemClicked on the item's owner, the menu or its drop-down, which runs
                // whatever handler the control attached.
                typeof(ToolStrip).GetMethod("OnItemClicked", Any).Invoke(clicked.Owner, new object[] { new ToolStripItemClickedEventArgs(clicked) });
                // No real click dismissed the menu, so it is closed by hand. The pump then lets
                // the change settle before the next step.
                Get<ContextMenuStrip>(Tags, "mnuTag").Close();
                Pump(300);
            }

            public ToolStripItem SubItem(CalendarTSCTags tags, string menu, object tag)
            {
                // Finds the drop-down entry whose Tag equals the value, e.g. -2 under miWeek or 16
                // under miEve. Equals on boxed values also compares types, so the Tag must be an
                // int for an int argument to match.
                return Get<ToolStripMenuItem>(tags, menu).DropDown.Items.Cast<ToolStripItem>().Single(i => i.Tag.Equals(tag));
            }

            public TSCInfo Info { get { return Get<TSCInfo>(Global, "tscInfo1"); } }

            /// <summary>
            /// The page's controls re-enter the GUI thread with Invoke from the client's event
            /// threads; those still under way are let through before the thread goes.
            /// </summary>
            public void Dispose()
            {
                // Order matters: the host is closed while the Server still answers, then the
                // Server stops, and the file goes last.
                UITests.DisconnectAndClose(Host, busy);
                Server.Stop();
                File.Delete(dataFile);
            }
        }

        #endregion

        [Fact]
        public void FilterNodeCategoriesAndCalendarChooseTheRows()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    // TagSelectionChanged can come on another thread, hence Interlocked for the
                    // count.
                    int selections = 0;
                    FTClient.Client.TagSelectionChanged += m => Interlocked.Increment(ref selections);
                    page.ChoosePlan1();
                    Assert.Equal(new[] { "Belysning entré", "Fläkt FF1" }, page.Rows);
                    // The day selector sizes itself to its two rows plus vertical padding.
                    Assert.Equal(page.Days.Padding.Vertical + 2 * page.Days.RowHeight, page.Days.Height);
                    // After a further half second exactly one selection change must have come, so
                    // choosing the node raises the event once only.
                    Pump(500);
                    Assert.Equal(1, selections);

                    FilterTree filter = Get<FilterTree>(page.Global, "filterTree1");
                    CheckedListBox categories = Get<CheckedListBox>(filter, "checkedListBox1");
                    // Tab 1 shows the category list. Checking Värme narrows the rows to the two
                    // Hus B tags, which PumpUntil waits for.
                    Get<TabControl>(filter, "tabControl1").SelectedIndex = 1;
                    categories.SetItemChecked(categories.Items.Cast<ListItem>().ToList().FindIndex(i => i.Text == "Värme"), true);
                    Assert.True(PumpUntil(() => page.Rows.SequenceEqual(new[] { "Pump P1", "Värme VS1" })), string.Join(",", page.Rows));

                    // The calendar schedule filter: only the tags that hold Sommarstängt.
                    FTClient.Client.TagCollection.Single(t => t.Description == "Fläkt FF1").SetGlobalSchedule(0, 16);
                    TreeView schedules = Get<TreeView>(filter, "twScheman");
                    // Under the CAL node, the node named "16" carries the same value just set as
                    // Fläkt FF1's global schedule, so only that tag matches.
                    schedules.SelectedNode = schedules.Nodes.Cast<TreeNode>().Single(n => n.Name == "CAL").Nodes["16"];
                    // Switching to tab 2 is what applies the schedule filter.
                    Get<TabControl>(filter, "tabControl1").SelectedIndex = 2;
                    Assert.True(PumpUntil(() => page.Rows.SequenceEqual(new[] { "Fläkt FF1" })), string.Join(",", page.Rows));
                }
            });
        }

        [Fact]
        public void CalendarNavigationAndSelectionMoveTheGridAndHolidaysShow()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    page.ChoosePlan1();
                    CalendarCtrl cal = page.Calendar;
                    // The calendar is drawn in rows of RowHeight. y = k * row + row / 2 hits the
                    // middle of row k: 1 is the month row, 2 the week row, 3 the day row. Each
                    // arrow sits NavWidth / 2 in from its side.
                    int row = cal.RowHeight;
                    int rightArrow = cal.Width - cal.Padding.Right - cal.NavWidth / 2;
                    int leftArrow = cal.Padding.Left + cal.NavWidth / 2;
                    DateTime start = cal.StartDate;

                    // Week row forward, month row back, day row back.
                    Mouse(cal, "OnMouseDown", MouseButtons.Left, rightArrow, 2 * row + row / 2);
                    // One week forward moves the day selector's StartDate by 7 days, so the two
                    // controls share their start.
                    Assert.Equal(start.AddDays(7), page.Days.StartDate);
                    Mouse(cal, "OnMouseDown", MouseButtons.Left, leftArrow, row + row / 2);
                    Assert.Equal(start.AddDays(7).AddMonths(-1), page.Days.StartDate);
                    Mouse(cal, "OnMouseDown", MouseButtons.Left, leftArrow, 3 * row + row / 2);
                    DateTime first = start.AddDays(6).AddMonths(-1);
                    Assert.Equal(first, page.Days.StartDate);

                    // A drag over the day row selects those days; a click on the week row the week.
                    float dayWidth = (cal.Width - cal.Padding.Horizontal - 2 * cal.NavWidth) / (float)cal.NbrOfDays;
                    Func<int, int> x = c => (int)(cal.Padding.Left + cal.NavWidth + (c + 0.5f) * dayWidth);
                    // A press at column 2 and a release at column 4, 2 px into the day row,
                    // selects days 2 to 4, both ends included.
                    Mouse(cal, "OnMouseDown", MouseButtons.Left, x(2), 3 * row + 2);
                    Mouse(cal, "OnMouseUp", MouseButtons.Left, x(4), 3 * row + 2);
                    Assert.Equal(first.AddDays(2), Get<DateTime>(page.Days, "rangeStart"));
                    Assert.Equal(first.AddDays(4), Get<DateTime>(page.Days, "rangeEnd"));
                    // A click on the week row at column 0 selects the whole Monday-to-Sunday week
                    // that holds the first shown day.
                    Mouse(cal, "OnMouseDown", MouseButtons.Left, x(0), 2 * row + 2);
                    Mouse(cal, "OnMouseUp", MouseButtons.Left, x(0), 2 * row + 2);
                    // DayOfWeek counts Sunday as 0, so (d + 6) % 7 is the number of days since
                    // Monday. A Sunday gives 6 and a Wednesday gives 2.
                    DateTime monday = first.AddDays(-(((int)first.DayOfWeek + 6) % 7));
                    Assert.Equal(monday, Get<DateTime>(page.Days, "rangeStart"));
                    Assert.Equal(monday.AddDays(6), Get<DateTime>(page.Days, "rangeEnd"));

                    // Forward a week at a time until a holiday of the special days is shown.
                    Func<DateTime?> holiday = () => FTClient.Client.SpecialDays.Where(d => d.DayType == 1 && d.Date > DateTime.Today
                        && d.Date >= cal.StartDate && d.Date < cal.StartDate.AddDays(cal.NbrOfDays)).Select(d => (DateTime?)d.Date).FirstOrDefault();
                    // holiday finds a special day of DayType 1 after today inside the shown range
                    // [StartDate, StartDate + NbrOfDays). The loop steps a week at a time, at most
                    // 60 times, and stops as soon as one is shown.
                    for (int i = 0; i < 60 && holiday() == null; i++)
                        Mouse(cal, "OnMouseDown", MouseButtons.Left, rightArrow, 2 * row + row / 2);
                    Assert.NotNull(holiday());
                    // The holiday's column is its distance in days from the first shown day.
                    int column = (holiday().Value - cal.StartDate).Days;

                    // Giving Fläkt FF1's special day 1 the value 16 is what turns its cell in the
                    // day selector to the special-day colour, while Belysning entré keeps its week
                    // colour.
                    FTClient.Client.TagSelection[page.Row("Fläkt FF1")].SetSpecialDay(1, 16);
                    // The point is 2 px in from the column's left edge and the day row's top.
                    // ToArgb compares colours by value, since Color equality also compares names.
                    Assert.Equal(cal.BackcolorHoliday.ToArgb(), Pixel(cal, (int)(cal.Padding.Left + cal.NavWidth + column * dayWidth) + 2, 3 * row + 2).ToArgb());
                    CalendarDaySelector days = page.Days;
                    // In the day selector the columns span the width minus padding, with no arrow
                    // areas, and tag rows start at the top, one RowHeight each.
                    float cell = days.Width - days.Padding.Horizontal;
                    int cx = (int)(days.Padding.Left + column * cell / days.NbrOfDays) + 2;
                    Assert.Equal(days.SpcDayColor.ToArgb(), Pixel(days, cx, page.Row("Fläkt FF1") * days.RowHeight + 2).ToArgb());
                    Assert.Equal(days.WeekColor.ToArgb(), Pixel(days, cx, page.Row("Belysning entré") * days.RowHeight + 2).ToArgb());
                }
            });
        }

        [Fact]
        public void PickedCellShowsTheTagsDayInTSCInfo()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    page.ChoosePlan1();
                    CalendarDaySelector days = page.Days;
                    // Picks the first shown weekday that is not a special day. On such a day the
                    // week schedule Kontor (days 1-5, 07:00-17:00) is what applies to Fläkt FF1.
                    int column = Enumerable.Range(0, days.NbrOfDays).First(c =>
                    {
                        DateTime d = days.StartDate.AddDays(c);
                        return d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && !FTClient.Client.SpecialDays.IsSpecialDay(d);
                    });
                    DateTime date = days.StartDate.AddDays(column);
                    float dayWidth = (days.Width - days.Padding.Horizontal) / (float)days.NbrOfDays;
                    // x is the middle of the chosen column, and y is the middle of Fläkt FF1's
                    // row.
                    int x = (int)(days.Padding.Left + (column + 0.5f) * dayWidth);
                    int y = page.Row("Fläkt FF1") * days.RowHeight + days.RowHeight / 2;

                    // One click picks a single cell. Its date is kept as a Useful.Date2Index
                    // value, and TSCInfo shows the tag's location and description, the date with
                    // its source, and that day's on/off times.
                    Mouse(days, "OnMouseDown", MouseButtons.Left, x, y);
                    Assert.True(days.SingleDaySelection);
                    Assert.Equal(Useful.Date2Index(date), days.SingleDayDateIndex);
                    Assert.Equal("Hus A_Plan 1: Fläkt FF1", page.Info.Tidkanal);
                    Assert.Equal("(" + date.ToShortDateString() + ")  Veckoschema: Kontor", page.Info.Text);
                    // OnOff prints as HHMM pairs, so 07:00-17:00 reads 07001700.
                    Assert.Equal("07001700", page.Info.OnOff.ToString());

                    // The same cell again drops the pick and clears TSCInfo.
                    Mouse(days, "OnMouseDown", MouseButtons.Left, x, y);
                    Assert.False(days.SingleDaySelection);
                    Assert.Equal(page.Info.EmptyTag, page.Info.Tidkanal);
                }
            });
        }

        [Fact]
        public void TagMenuChangesAreSavedToTheServer()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    page.ChoosePlan1();
                    ToolStripButton save = Get<ToolStripButton>(page.UI, "tsbSave");
                    // miTagOff shows status 0 on the row at once. After Save, the Server holds
                    // CONTINOUSOFF for the tag.
                    page.Menu("Fläkt FF1", t => Get<ToolStripItem>(t, "miTagOff"));
                    Assert.Equal("0", Get<List<TagState>>(page.Tags, "tagStates")[page.Row("Fläkt FF1")].StatusText);
                    // Each later menu pick sets one more field of the same tag: week -2, calendar
                    // 0, eve 16 and holiday 1. Each is checked on the Server after Save.
                    page.Menu("Fläkt FF1", t => page.SubItem(t, "miWeek", -2));
                    page.Menu("Fläkt FF1", t => page.SubItem(t, "miCalendar", 0));
                    page.Menu("Fläkt FF1", t => page.SubItem(t, "miEve", 16));
                    page.Menu("Fläkt FF1", t => page.SubItem(t, "miHoliday", 1));
                    // Save becomes enabled only after the edits are registered, so the click waits
                    // for it.
                    Assert.True(PumpUntil(() => save.Enabled), "Save was not enabled");

                    // The server's TSCTAG_UPDATE comes back as AllTSCTagsUpdated about a second
                    // later, also to the Local page that was never shown.
                    bool updated = false;
                    // Attached before Save, so the returning update cannot arrive unheard.
                    FTClient.Client.AllTSCTagsUpdated += m => updated = true;
                    save.PerformClick();
                    // The stand-in stores the fields one after the other on its own thread, so the
                    // wait is for the last of them.
                    Assert.True(PumpUntil(() => page.Stored("Fläkt FF1").WeekSchedule == -2 && page.Stored("Fläkt FF1").SpecialDays[1] == 1), "the server did not get the tag");
                    TSCTag stored = page.Stored("Fläkt FF1");
                    Assert.Equal(TSCTagBehaviourTypes.CONTINOUSOFF, stored.Behaviour);
                    Assert.Equal(16, stored.GlobalPeriodSchedule[0]);
                    Assert.Equal(16, stored.SpecialDays[0]);
                    Assert.Equal(1, stored.SpecialDays[1]);
                    // Belysning entré was never touched and keeps AUTO, so the menu changed only
                    // the row it was opened on.
                    Assert.Equal(TSCTagBehaviourTypes.AUTO, page.Stored("Belysning entré").Behaviour);
                    Assert.True(PumpUntil(() => updated), "the update did not come back");
                    // Its handlers run on pool threads; one that failed to reach the GUI thread
                    // would end the process.
                    Pump(500);
                }
            });
        }

        [Fact]
        public void GoToPageRequestsTheTagsPictureFromTheHost()
        {
            RunSta(() =>
            {
                using (Page page = new Page())
                {
                    page.ChoosePlan1();
                    // PictureName is set straight on the client's tag. The menu item hands it to
                    // the host, which writes one request line to Output, read back by HostLines.
                    FTClient.Client.TagSelection[page.Row("Fläkt FF1")].PictureName = "Plan1_FF1";
                    page.Menu("Fläkt FF1", t => Get<ToolStripItem>(t, "tsmiGotoPage"));
                    Assert.True(PumpUntil(() => HostLines(page.Output).Length > 0), "no request reached the host");
                    Assert.Equal(new[] { "Request GotoPage Plan1_FF1" }, HostLines(page.Output));
                }
            });
        }
    }
}
