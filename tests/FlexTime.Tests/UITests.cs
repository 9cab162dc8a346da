using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FlexTime;
using FlexTime.Client;
using FlexTimeDebug;
using FlexTimeServer;
using Xunit;
using static FlexTime.Tests.PageHarness;

namespace FlexTime.Tests
{
    /// <summary>
    /// The UI as the host program FlexTimeDebug joins it: its form holding a FlexTimeAx, driven by
    /// its lines, on an STA thread that pumps messages, each wait bounded.
    /// </summary>
    public class UITests
    {
        /// <summary>
        /// Runs body with FlexTimeDebug started with these arguments and what it printed, then
        /// closes it.
        /// </summary>
        static void WithHost(string[] args, Action<FlexTimeDebug_Main, StringWriter> body)
        {
            RunSta(() =>
            {
                int busy = BusyPoolThreads();
                FlexTimeDebug_Main host = null;
                try
                {
                    StringWriter output = new StringWriter();
                    host = StartHost(output, args);
                    body(host, output);
                }
                finally
                {
                    DisconnectAndClose(host, busy);
                }
            });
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

        /// <summary>
        /// Runs body with FlexTimeDebug connected to a stand-in server of its own, once the setup
        /// page holds the server's tree. args come before Connect.
        /// </summary>
        static void WithSetupPage(string[] args, Action<FlexTimeDebug_Main, FlexTimeAx, TreeView, ServerData> body)
        {
            Server server = new Server(0, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTimeServer.dat"));
            server.Start();
            try
            {
                ServerData data = Get<ServerData>(server, "data");
                WithHost(new[] { "ServerMode=1", "PrimaryIP=127.0.0.1", "PrimaryPort=" + server.Port }.Concat(args).Concat(new[] { "Connect" }).ToArray(), (host, output) =>
                {
                    FlexTimeAx ax = Get<FlexTimeAx>(host, "flexTimeAx1");
                    TreeView tree = Find<TreeView>(Find<FlexTimeSetup>(ax));
                    PumpUntil(() => FTClient.Client.Initialized && tree.Nodes.Count == 2, "the server's tree");
                    body(host, ax, tree, data);
                });
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The node reached by these texts, from a root down.
        /// </summary>
        static TreeNode Node(TreeView tree, params string[] texts)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode node = null;
            foreach (string text in texts)
            {
                node = nodes.Cast<TreeNode>().Single(n => n.Text == text);
                nodes = node.Nodes;
            }
            return node;
        }

        [Fact]
        public void HostLinesSetParametersAndHelpAndExitComeBackAsRequestLines()
        {
            WithHost(new[] { "ShowExitButton=1", "DDCdriver=drv1,First", "DDCdriver=drv2,Second", "InitActiveX" }, (host, output) =>
            {
                // Choosing the driver list empties it, so a host can send the list anew.
                Assert.Equal(new[] { "drv2" }, ClientParameters.Parameters.DDCdrivers.Select(d => d.Driver));

                FlexTimeAx ax = Get<FlexTimeAx>(host, "flexTimeAx1");
                ToolButton(ax, "tsbHelp").PerformClick();
                ToolButton(ax, "tsbExit").PerformClick();
                PumpUntil(() => host.IsDisposed, "the host to close");

                Assert.Equal(new[] { "Request Help", "Request Close" }, HostLines(output));
                Assert.Null(Find<FlexTimeUI>(ax));
            });
        }

        [Fact]
        public void ClientErrorsGoToTheDebugLogAndTheHost()
        {
            WithHost(new string[0], (host, output) =>
            {
                FlexTimeAx ax = Get<FlexTimeAx>(host, "flexTimeAx1");
                FTClient.Client.OnMessage("a message");
                FTClient.Client.OnError("an error");
                PumpUntil(() => HostLines(output).Length > 0, "Error");

                Assert.Equal(new[] { "Error General an error" }, HostLines(output));
                ToolButton(ax, "tsbDebug").PerformClick();
                RichTextBox log = Find<RichTextBox>(Find<DebugCtrl>(ax));
                PumpUntil(() => log.Text.Contains("a message"), "the message in the log");
                Assert.Contains("an error", log.Text);

                Find<MenuStrip>(Find<DebugCtrl>(ax)).Items["tsmiClear"].PerformClick();
                Assert.DoesNotContain("an error", log.Text);
            });
        }

        [Fact]
        public void NewNodeSavedOnTheSetupPageIsOnTheServerAfterAReconnect()
        {
            WithSetupPage(new string[0], (host, ax, tree, data) =>
            {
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
                PumpUntil(() => data.TreeNodes.Any(n => n.Name == "Hus C"), "the server's new tree");
                // The page skips the one tree load its save asks for; that load comes first,
                // else the page would skip the reconnect's instead and keep its own tree.
                FlexTimeSetup setup = Find<FlexTimeSetup>(ax);
                PumpUntil(() => !Get<bool>(setup, "saveing"), "the tree the save asked for");

                host.Execute("Disconnect");
                // The old socket's last read ends on a pool thread; if Connect comes first, that
                // read reconnects once more (FTClient.OnRecievedData) and the new load stalls.
                // A host does not reconnect in the same instant, so the read may end first.
                DateTime settled = DateTime.Now.AddMilliseconds(500);
                PumpUntil(() => DateTime.Now > settled, "the old connection to end");
                host.Execute("Connect");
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

        [Fact]
        public void CopiedNodePastedUnderAnotherNodeLeavesTheSourceNodeOnTheServer()
        {
            WithSetupPage(new string[0], (host, ax, tree, data) =>
            {
                ToolStripItemCollection menu = tree.ContextMenuStrip.Items;
                tree.SelectedNode = Node(tree, "Kontorshus A", "Plan 1");
                menu["tsmiCopy"].PerformClick();
                // A node pasted into a tag would hang under the tag.
                tree.SelectedNode = Node(tree, "Panncentral", "Pump P1");
                menu["tsmiPaste"].PerformClick();
                Assert.Empty(tree.SelectedNode.Nodes);
                // A cut node pasted into itself would go with it.
                tree.SelectedNode = Node(tree, "Kontorshus A");
                menu["tsmiCut"].PerformClick();
                tree.SelectedNode = Node(tree, "Kontorshus A", "Plan 2");
                menu["tsmiPaste"].PerformClick();
                Assert.Equal(2, tree.Nodes.Count);
                // A tag pasted before a root would stand outside any filter node.
                tree.SelectedNode = Node(tree, "Panncentral", "Pump P1");
                menu["tsmiCopy"].PerformClick();
                tree.SelectedNode = Node(tree, "Kontorshus A");
                menu["tsmiPasteBefore"].PerformClick();
                Assert.Equal(2, tree.Nodes.Count);

                tree.SelectedNode = Node(tree, "Kontorshus A", "Plan 1");
                menu["tsmiCopy"].PerformClick();

                tree.SelectedNode = Node(tree, "Panncentral");
                menu["tsmiPaste"].PerformClick();
                Assert.Equal("Hus A_Plan 1", ((FilterTreeNode)Node(tree, "Kontorshus A", "Plan 1").Tag).Filter);
                ToolButton(ax, "tsbSave").PerformClick();
                PumpUntil(() => data.TreeNodes.Any(n => n.Filter == "Hus B_Plan 1"), "the saved tree");
                Assert.Equal(new[] { "Hus A", "Hus A_Plan 1", "Hus A_Plan 2", "Hus B", "Hus B_Plan 1" }, data.TreeNodes.Select(n => n.Filter).OrderBy(f => f));
            });
        }

        [Fact]
        public void TheTreeAfterASaveOfATagAloneIsLoaded()
        {
            WithSetupPage(new string[0], (host, ax, tree, data) =>
            {
                tree.SelectedNode = Node(tree, "Panncentral", "Pump P1");
                Find<TextBox>(Find<TSCTagEdit>(ax), "txtCategory").Text = "Pumpar";
                ToolButton(ax, "tsbSave").PerformClick();
                PumpUntil(() => data.Tags.Single(t => t.Description == "Pump P1").Category == "Pumpar", "the tag's category on the server");
                // Such a save asks for no tree, so the next tree the server sends is loaded.
                tree.ContextMenuStrip.Items["uppdateraTrädToolStripMenuItem"].PerformClick();
                PumpUntil(() => tree.Nodes.Count == 2 && FTClient.Client.FilterTreeNodes.Contains(tree.Nodes[0].Tag as FilterTreeNode), "the tree loaded anew");
            });
        }

        [Fact]
        public void TagEditorStoresATypedDriverNameAndShowsDayAndTimeWithoutATime()
        {
            WithSetupPage(new[] { "DDCdriver=EXO,EXOline" }, (host, ax, tree, data) =>
            {
                tree.SelectedNode = Node(tree, "Panncentral", "Pump P1");
                TSCTag pump = (TSCTag)tree.SelectedNode.Tag;
                TSCTagEdit edit = Find<TSCTagEdit>(ax);
                // Typed into the combo's own text box, so no item is selected.
                Get<TextBox>(Find<ComboBox>(edit, "cmbDDCtyp"), "textbox_ctrl").Text = "EXOline";
                Assert.Equal("EXO", pump.DDCType);

                // Day and Time with a day and an empty time, which stores the time as -1.
                Find<RadioButton>(edit, "rdbDayTime").PerformClick();
                ComboBox day = Find<ComboBox>(edit, "cmbLocalDay");
                day.SelectedIndex = 2;
                // The time box left empty, as when the user leaves it.
                Find<MaskedTextBox>(edit, "txtLocalTime").Focus();
                day.Focus();
                Assert.Equal(-1, pump.DDCSaveTime);
                tree.SelectedNode = Node(tree, "Panncentral", "Värme VS1");
                tree.SelectedNode = Node(tree, "Panncentral", "Pump P1");
                Assert.True(Find<RadioButton>(edit, "rdbDayTime").Checked);
                Assert.Equal(2, day.SelectedIndex);
            });
        }

        [Fact]
        public void AFilterThatNamesNoRootSelectsNothingInTheTrees()
        {
            try
            {
                WithSetupPage(new[] { "Filter=Hus" }, (host, ax, tree, data) =>
                {
                    FlexTimeUI ui = Find<FlexTimeUI>(ax);
                    TreeView tagTree = Get<TreeView>(Get<FlexTime.Helpers.TSCTagTree>(Get<LocalTimeSchedule>(ui, "localTimeSchedule"), "tscTagTree1"), "treeView1");
                    TreeView filterTree = Get<TreeView>(Get<FilterTree>(Get<GlobalTimeSchedule>(ui, "globalTimeSchedule"), "filterTree1"), "treeView1");
                    PumpUntil(() => tagTree.Nodes.Count == 2 && filterTree.Nodes.Count == 2, "the other pages' trees");
                    Assert.Equal("", FTClient.Client.CurrentTagFilter);
                    Assert.Null(tree.SelectedNode);
                    Assert.Null(tagTree.SelectedNode);
                    Assert.Null(filterTree.SelectedNode);
                });
            }
            finally
            {
                ClientParameters.Parameters.SetParameter(ParameterTypes.Filter, "");
            }
        }
    }
}
