using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using FlexTime;
using FlexTime.Client;
using Xunit;

// The client library keeps its state in process-wide singletons (FTClient.Client,
// ClientParameters.Parameters, LS.Lang), so the tests must not run side by side: ConnectTests.cs
// holds the assembly's CollectionBehavior.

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
                try
                {
                    using (Form form = new Form())
                    {
                        FlexTimeAx ax = new FlexTimeAx();
                        ax.Dock = DockStyle.Fill;
                        form.Controls.Add(ax);
                        form.Show();
                        body(ax);
                        FTClient.Client.Disconnect(false);
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(60000), "UI thread did not finish");
            if (failure != null) throw new Exception(failure.ToString());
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

        /// <summary>
        /// The server side here only records the frames the client sends (8-byte header: body
        /// length, type). Once the stand-in server (stubs/FlexTimeServer) is in the tree, this can
        /// start it instead and check its tree after a reconnect.
        /// </summary>
        [Fact]
        public void NewNodeSavedOnTheSetupPageReachesTheServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BlockingCollection<KeyValuePair<int, byte[]>> frames = new BlockingCollection<KeyValuePair<int, byte[]>>();
            Thread server = new Thread(() =>
            {
                try
                {
                    using (Socket s = listener.AcceptSocket())
                        while (true)
                        {
                            byte[] header = Read(s, 8);
                            frames.Add(new KeyValuePair<int, byte[]>(BitConverter.ToInt32(header, 4), Read(s, BitConverter.ToInt32(header, 0))));
                        }
                }
                catch (Exception) { }
            });
            server.IsBackground = true;
            server.Start();
            try
            {
                WithControl(ax =>
                {
                    foreach (string line in new[] { "ServerMode=1", "PrimaryIP=127.0.0.1", "PrimaryPort=" + ((IPEndPoint)listener.LocalEndpoint).Port })
                    {
                        ax.ParameterType = line.Split('=')[0];
                        ax.ParameterData = line.Split('=')[1];
                    }
                    ax.ActionType = "Connect";
                    ax.Action();
                    PumpUntil(() => FTClient.Client.IsConnected, "the connection");

                    // The Local page is shown first; the setup page is a button away.
                    ToolButton(ax, "tsbSystemSetup").PerformClick();
                    TreeView tree = Find<TreeView>(Find<FlexTimeSetup>(ax));
                    tree.ContextMenuStrip.Items["miAddNode"].PerformClick();
                    // A node without a name is refused with a message box when the box loses focus.
                    Find<TextBox>(Find<TreeNodeEdit>(ax), "txtName").Text = "House1";
                    Find<TextBox>(Find<TreeNodeEdit>(ax), "txtDescription").Text = "House 1";
                    Assert.True(ToolButton(ax, "tsbSave").Enabled);
                    ToolButton(ax, "tsbSave").PerformClick();
                    PumpUntil(() => frames.Any(f => f.Key == (int)RequestPacketTypes.ADD_TREENODE_END), "the end of the tree");
                });
            }
            finally
            {
                listener.Stop();
            }

            List<int> types = frames.Select(f => f.Key).ToList();
            int start = types.IndexOf((int)RequestPacketTypes.REMOVE_ALL_TREENODES);
            Assert.True(start >= 0);
            Assert.Equal((int)RequestPacketTypes.ADD_TREENODE, types[start + 1]);
            Assert.Equal((int)RequestPacketTypes.ADD_TREENODE_END, types[start + 2]);
            int pos = 0;
            FilterTreeNode node = new FilterTreeNode(frames.ElementAt(start + 1).Value, ref pos);
            Assert.Equal("House 1", node.Description);
            Assert.Equal(0, node.Level);
        }

        static byte[] Read(Socket s, int count)
        {
            byte[] data = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = s.Receive(data, got, count - got, SocketFlags.None);
                if (n == 0) throw new SocketException();
                got += n;
            }
            return data;
        }
    }
}
