using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FlexTime;
using FlexTime.Client;
using FlexTimeServer;
using Xunit;

namespace FlexTime.Tests
{
    /// <summary>
    /// The UI as the host (FlexTimeDebug) joins it: a FlexTimeAx on a form, on an STA thread that
    /// pumps messages, each wait bounded.
    /// </summary>
    public class UITests
    {
        /// <summary>
        /// Runs body on an STA thread with a shown form holding a FlexTimeAx, then disposes it.
        /// </summary>
        static void WithControl(Action<FlexTimeAx> body)
        {
            Exception failure = null;
            Thread t = new Thread(() =>
            {
                int busy = BusyPoolThreads();
                Form form = null;
                try
                {
                    form = new Form();
                    FlexTimeAx ax = new FlexTimeAx();
                    ax.Dock = DockStyle.Fill;
                    form.Controls.Add(ax);
                    form.Show();
                    body(ax);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    DisconnectAndClose(form, busy);
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(60000), "UI thread did not finish");
            if (failure != null) throw new Exception(failure.ToString());
        }

        /// <summary>
        /// The pool threads at work now. FTClient raises each handler with BeginInvoke, so the
        /// handlers count here while they run.
        /// </summary>
        internal static int BusyPoolThreads()
        {
            int max, free, io;
            ThreadPool.GetMaxThreads(out max, out io);
            ThreadPool.GetAvailableThreads(out free, out io);
            return max - free;
        }

        /// <summary>
        /// Ends a UI test on its GUI thread. The UI's client handlers run on pool threads and come
        /// back to the GUI thread with Invoke; one that comes after this thread stops pumping waits
        /// for ever under Mono and keeps its pool thread, and a few of those starve the small pool,
        /// so a later test's socket callbacks come too late. So the client is disconnected (that
        /// raises events too) and this thread pumps until the pool has run all that was queued and
        /// is back to busy (as before the test); then the form goes, and handlers after that find
        /// no window and fail at once.
        /// </summary>
        internal static void DisconnectAndClose(Form form, int busy)
        {
            FTClient.Client.Disconnect(false);
            bool queued = false;
            ThreadPool.QueueUserWorkItem(s => queued = true);
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!(queued && BusyPoolThreads() <= busy) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (form != null) form.Dispose();
            FTClient.ClearResources();
        }

        static void PumpUntil(Func<bool> done, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && (name == null || c.Name == name)) return (T)c;
                T inner = Find<T>(c, name);
                if (inner != null) return inner;
            }
            return null;
        }

        static ToolStripItem ToolButton(FlexTimeAx ax, string name)
        {
            return Find<FlexTimeUI>(ax).Controls.OfType<ToolStrip>().First(s => !(s is StatusStrip)).Items[name];
        }

        [Fact]
        public void HostSetsParametersAndActionsThroughTheControl()
        {
            WithControl(ax =>
            {
                ax.ParameterType = "PrimaryPort";
                ax.ParameterData = "2070,2071";
                Assert.Equal("PrimaryPort", ax.ParameterType);
                Assert.Equal("2070,2071", ax.ParameterData);

                // Choosing the driver list empties it, so a host can send the list anew.
                ax.ParameterType = "DDCdriver";
                ax.ParameterData = "drv1,First";
                ax.ParameterType = "DDCdriver";
                ax.ParameterData = "drv2,Second";
                Assert.Equal("1", ax.ParameterData);

                ax.ActionType = "NoSuchAction";
                Assert.Equal("None", ax.ActionType);
                ax.Action();
                ax.ActionType = "Reset";
                Assert.Equal("Reset", ax.ActionType);
            });
        }

        [Fact]
        public void HelpAndExitReachTheHostAsRequests()
        {
            WithControl(ax =>
            {
                List<string> requests = new List<string>();
                ax.Request += () => requests.Add(ax.RequestType);
                ax.ParameterType = "ShowExitButton";
                ax.ParameterData = "1";
                ax.ActionType = "InitActiveX";
                ax.Action();

                ToolButton(ax, "tsbHelp").PerformClick();
                ToolButton(ax, "tsbExit").PerformClick();
                PumpUntil(() => requests.Count == 2, "Close");

                Assert.Equal(new[] { "Help", "Close" }, requests);
                Assert.Null(Find<FlexTimeUI>(ax));
            });
        }

        [Fact]
        public void ClientErrorsGoToTheDebugLogAndTheHost()
        {
            WithControl(ax =>
            {
                string error = null;
                ax.Error += () => error = ax.ErrorType + " " + ax.ErrorData;
                FTClient.Client.OnMessage("a message");
                FTClient.Client.OnError("an error");
                PumpUntil(() => error != null, "Error");

                Assert.Equal("General an error", error);
                ToolButton(ax, "tsbDebug").PerformClick();
                RichTextBox log = Find<RichTextBox>(Find<DebugCtrl>(ax));
                PumpUntil(() => log.Text.Contains("a message"), "the message in the log");
                Assert.Contains("an error", log.Text);

                Find<MenuStrip>(Find<DebugCtrl>(ax)).Items["tsmiClear"].PerformClick();
                Assert.DoesNotContain("an error", log.Text);
            });
        }

        [Fact]
        public void SavePartsCombineIntoTheServerCodes()
        {
            Assert.Equal(RequestPacketTypes.REMOVE_ALL_TREENODES, (RequestPacketTypes)((int)RequestPacketTypes.FILTERTREENODE | (int)RequestPacketTypes.ALL | (int)RequestPacketTypes.UPDATE));
            Assert.Equal(RequestPacketTypes.ADD_TREENODE_END, (RequestPacketTypes)((int)RequestPacketTypes.FILTERTREENODE | (int)RequestPacketTypes.RESET | (int)RequestPacketTypes.UPDATE));
            Assert.Equal(RequestPacketTypes.PLEASE_UPDATE_TSCTAG, (RequestPacketTypes)((int)RequestPacketTypes.TSCTAG | (int)RequestPacketTypes.REMOVE | (int)RequestPacketTypes.UPDATE));
        }

        [Fact]
        public void NewNodeSavedOnTheSetupPageIsOnTheServerAfterAReconnect()
        {
            Server server = new Server(0, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTimeServer.dat"));
            server.Start();
            try
            {
                WithControl(ax =>
                {
                    foreach (string line in new[] { "ServerMode=1", "PrimaryIP=127.0.0.1", "PrimaryPort=" + server.Port, "Connect" })
                    {
                        ax.ParameterType = line.Split('=')[0];
                        if (line.Contains("=")) ax.ParameterData = line.Split('=')[1];
                        else { ax.ActionType = line; ax.Action(); }
                    }
                    TreeView tree = Find<TreeView>(Find<FlexTimeSetup>(ax));
                    PumpUntil(() => FTClient.Client.Initialized && tree.Nodes.Count == 2, "the server's tree");

                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Name == "Hus B");
                    tree.ContextMenuStrip.Items["miAddNode"].PerformClick();
                    TreeNodeEdit edit = Find<TreeNodeEdit>(ax);
                    Find<TextBox>(edit, "txtName").Text = "Hus C";
                    // As when the user leaves the name box.
                    edit.ValidateChildren();
                    Assert.True(ToolButton(ax, "tsbSave").Enabled);
                    ToolButton(ax, "tsbSave").PerformClick();
                    Assert.False(ToolButton(ax, "tsbSave").Enabled);
                    // The client sends without waiting and Disconnect closes the socket at once, so
                    // the host waits until the server holds the new tree.
                    ServerData data = (ServerData)typeof(Server).GetField("data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(server);
                    PumpUntil(() => data.TreeNodes.Any(n => n.Name == "Hus C"), "the server's new tree");
                    // The page skips the one tree load its save asks for; that load comes first,
                    // else the page would skip the reconnect's instead and keep its own tree.
                    FlexTimeSetup setup = Find<FlexTimeSetup>(ax);
                    System.Reflection.FieldInfo saving = typeof(FlexTimeSetup).GetField("saveing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    PumpUntil(() => !(bool)saving.GetValue(setup), "the tree the save asked for");

                    ax.ActionType = "Disconnect";
                    ax.Action();
                    // The old socket's last read ends on a pool thread; if Connect comes first, that
                    // read reconnects once more (FTClient.OnRecievedData) and the new load stalls.
                    // A host does not reconnect in the same instant, so the read may end first.
                    DateTime settled = DateTime.Now.AddMilliseconds(500);
                    PumpUntil(() => DateTime.Now > settled, "the old connection to end");
                    ax.ActionType = "Connect";
                    ax.Action();
                    // The tree is built anew from the reconnected client's nodes, its tags after them.
                    PumpUntil(() => FTClient.Client.Initialized && tree.Nodes.Count == 2 && FTClient.Client.FilterTreeNodes.Contains(tree.Nodes[0].Tag as FilterTreeNode), "the tree after the reconnect");
                    FilterTreeNode saved = FTClient.Client.FilterTreeNodes.Single(n => n.Name == "Hus C");
                    Assert.Equal("Hus B_Hus C", saved.Filter);
                    Assert.Equal(1, saved.Level);
                    TreeNode shown = tree.Nodes.Cast<TreeNode>().Single(n => n.Name == "Hus B").Nodes[0];
                    Assert.Same(saved, shown.Tag);
                    Assert.Equal("Hus C", shown.Text);
                });
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
