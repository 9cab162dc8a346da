using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;
using FlexTime.Edit_Forms;
using FlexTimeServer;
using Xunit;

namespace FlexTime.Tests
{
    /// <summary>
    /// The Local page (LocalTimeSchedule) in FlexTimeUI, against the stand-in server, under Xvfb.
    /// </summary>
    public class LocalPageTests
    {
        // Tags get the handles 1, 2, 3 in this order. VS1's controller holds one on/off pair a day.
        private const string Data =
            "node|level=0|type=FILTER|image=0|name=Hus B|description=Panncentral|filter=Hus B\n" +
            "time|index=0|name=Halvdag|times=0700-1200\n" +
            "tag|location=Hus B|description=Belysning|on=L_On|off=L_Off|week=-2|weekdays=0-6 0630-1800|behaviour=AUTO\n" +
            "tag|location=Hus B|description=Värme VS1|on=VS1_Start|off=VS1_Stop|tagNoPar=DDC1:VS1|ddcType=EXO|ddcSaves=1|useEve=1|useHoliday=1|behaviour=AUTO" +
            "|controller=060018000600180006001800060018000600180008001400000000000700120000000000\n" +
            "tag|location=Hus B|description=Värme VS2|on=VS2_Start|off=VS2_Stop|tagNoPar=DDC1:VS2|ddcType=EXO|ddcSaves=1|behaviour=AUTO\n";

        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        #region Harness

        /// <summary>
        /// Runs the test on an STA thread (Windows Forms wants one) and fails, not hangs, when it
        /// does not end in time.
        /// </summary>
        private static void RunSta(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(90000), "the test did not end in time");
            if (error != null)
                throw new Exception(error.Message, error);
        }

        private static bool PumpUntil(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        private static T Get<T>(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        private static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
        }

        /// <summary>
        /// FlexTimeUI in a shown form, connected to a stand-in server with the data above.
        /// </summary>
        private class Page : IDisposable
        {
            public Server Server;
            public Form Form;
            public FlexTimeUI UI;
            public LocalTimeSchedule Local;
            public TreeView Tree;
            public List<ClientRequest> Requests = new List<ClientRequest>();
            private string dataFile;

            public Page()
            {
                dataFile = Path.GetTempFileName();
                File.WriteAllText(dataFile, Data);
                Server = new Server(0, 0, dataFile);
                Server.Start();
                ClientParameters.Parameters.SetParameter(ParameterTypes.ServerMode, "1");
                ClientParameters.Parameters.SetParameter(ParameterTypes.PrimaryIP, "127.0.0.1");
                ClientParameters.Parameters.SetParameter(ParameterTypes.PrimaryPort, Server.Port.ToString());

                Form = new Form();
                Form.Size = new System.Drawing.Size(1200, 800);
                UI = new FlexTimeUI();
                UI.Dock = DockStyle.Fill;
                UI.Request += r => Requests.Add(r);
                Form.Controls.Add(UI);
                Form.Show();
                UI.Action(ActionTypes.InitActiveX);
                Local = Get<LocalTimeSchedule>(UI, "localTimeSchedule");
                Tree = Get<TreeView>(Get<object>(Local, "tscTagTree1"), "treeView1");
                UI.Action(ActionTypes.Connect);
                Assert.True(PumpUntil(() => Tree.Nodes.Count == 1 && Tree.Nodes[0].Nodes.Count == 3), "the tag tree did not load");
            }

            public TSCTag Select(string description)
            {
                TreeNode node = Tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == description);
                Tree.SelectedNode = node;
                Application.DoEvents();
                return (TSCTag)node.Tag;
            }

            public TSCInfo Info { get { return Get<TSCInfo>(Local, "tscInfo1"); } }

            public TSCTag Stored(int handle)
            {
                return Get<ServerData>(Server, "data").Tags.Single(t => t.Handle == handle);
            }

            public string StoredController(int handle)
            {
                string s;
                Get<ServerData>(Server, "data").ControllerSchedules.TryGetValue(handle, out s);
                return s;
            }

            public void Save()
            {
                Get<ToolStripButton>(UI, "tsbSave").PerformClick();
            }

            public void Dispose()
            {
                UI.Disconnect();
                Form.Dispose();
                FTClient.ClearResources();
                Server.Stop();
                File.Delete(dataFile);
            }
        }

        /// <summary>
        /// The rows of an editor (TkWeek or TkLocal) in the order shown.
        /// </summary>
        private static List<TkDay> Rows(Control editor)
        {
            return editor.Controls.OfType<TkDay>().OrderBy(d => d.Top).ToList();
        }

        /// <summary>
        /// Drags on a row's bar from one time to another (minutes), as the mouse does.
        /// </summary>
        private static void Drag(TkDay row, int fromMinute, int toMinute)
        {
            TidkanalCtrl bar = Get<TidkanalCtrl>(row, "tidkanalCtrl1");
            Func<int, int> x = m => (int)Math.Round((bar.Width - 1) * m / 1440f);
            Call(bar, "OnMouseEnter", EventArgs.Empty);
            Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x(fromMinute), 5, 0));
            Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x(toMinute), 5, 0));
            Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x(toMinute), 5, 0));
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
                    Assert.Contains("Eget Schema", page.Info.Text);
                    Assert.Equal("06301800", page.Info.OnOff.ToString());
                }
            });
        }
    }
}
