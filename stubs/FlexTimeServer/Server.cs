// Stand-in: a plain stand-in for the FlexTime schedule server, not the real server. The real
// server drives the building's controllers through the SCADA system; this one keeps the data of
// its data file (ServerData) in memory and answers the client library's protocol
// (FlexTime.Client) so that the client and the UI can run
// here. Packets are read and written with the client library's own classes; only what the
// library cannot write (WELCOME, SERVER_STATUS, SPECIALDAY, CITECTTAG, DDCDRIVER, handles,
// indexes, controller results) is written here by hand. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using FlexTime.Client;

namespace FlexTimeServer
{
    public class Server
    {
        public const int ProtocolVersion = 8202;

        private readonly TcpListener listener;
        private readonly string dataFile;
        private readonly Trace trace;
        private readonly List<Connection> connections = new List<Connection>();
        private ServerData data;
        private Timer keepAliveTimer;

        public Server(int port, int tracePort, string dataFile)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.trace = new Trace(tracePort);
            this.dataFile = dataFile;
        }

        public int Port { get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; } }
        public int TracePort { get { return this.trace.Port; } }

        public void Start()
        {
            // TSCTag reads and writes its sort index and override periods only when the library's
            // static server version allows them. In this process the server is itself that version.
            typeof(FTClient).GetField("serverProtocolVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ProtocolVersion);
            this.data = ServerData.Load(this.dataFile);
            this.trace.Start();
            this.listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
            // The client reconnects when it has heard no KEEPALIVE for 30 s.
            this.keepAliveTimer = new Timer(state => SendToOthers(null, PacketTypes.KEEPALIVE, new byte[0]), null, 10000, 10000);
            this.trace.Line("FlexTimeServer (stand-in) on 127.0.0.1:" + this.Port + ", trace port " + this.TracePort + ", data " + this.dataFile);
        }

        public void Stop()
        {
            this.keepAliveTimer.Dispose();
            this.listener.Stop();
            foreach (Connection c in Clients())
            {
                c.Close();
            }
            this.trace.Stop();
        }

        private Connection[] Clients()
        {
            lock (this.connections)
            {
                return this.connections.ToArray();
            }
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    Connection c = new Connection(this.listener.AcceptSocket());
                    lock (this.connections)
                    {
                        this.connections.Add(c);
                    }
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        /// <summary>
        /// One thread a client: WELCOME and SERVER_STATUS, then each request in the order it comes.
        /// </summary>
        private void Serve(Connection c)
        {
            this.trace.Line("Client connected: " + c.Name);
            lock (this.data)
            {
                Send(c, PacketTypes.WELCOME, Welcome());
                // serverUp, serverType, state flags
                Send(c, PacketTypes.SERVER_STATUS, Join(Int(1), Int(0), Int((int)ServerStateTypes.RUNNING)));
            }
            byte[] head = new byte[8];
            while (c.Read(head))
            {
                int pos = 0;
                Header header = new Header(head, ref pos);
                byte[] body = new byte[header.Length];
                if (!c.Read(body))
                {
                    break;
                }
                this.trace.Line("<- " + c.Name + " " + TypeName((int)header.Type) + " (" + body.Length + " bytes)");
                try
                {
                    lock (this.data)
                    {
                        Handle(c, (RequestPacketTypes)header.Type, body);
                    }
                }
                catch (Exception e)
                {
                    this.trace.Line("Error in " + TypeName((int)header.Type) + " from " + c.Name + ": " + e.Message);
                }
            }
            lock (this.connections)
            {
                this.connections.Remove(c);
            }
            c.Close();
            this.trace.Line("Client left: " + c.Name);
        }

        private void Handle(Connection c, RequestPacketTypes type, byte[] body)
        {
            int pos = 0;
            switch (type)
            {
                case RequestPacketTypes.PROTOCOLVERSION:
                    this.trace.Line(c.Name + " speaks protocol version " + Useful.PacketToInt(body, ref pos));
                    break;
                case RequestPacketTypes.SET_COMMUNITY:
                    this.trace.Line(c.Name + " community " + Useful.PacketToInt(body, ref pos));
                    break;
                case RequestPacketTypes.SET_USERNAME:
                    c.Name = c.Name.Split(' ')[0] + " (" + Useful.PacketToString(body, ref pos) + ")";
                    break;
                case RequestPacketTypes.REQUEST_GLOBALPERIODSCHEDULE:
                    Send(c, PacketTypes.GLOBALPERIODSCHEDULE, AllSlots(this.data.Schedules.globalPeriodSchedules));
                    break;
                case RequestPacketTypes.REQUEST_TIMESCHEDULE:
                    Send(c, PacketTypes.TIMESCHEDULE, AllSlots(this.data.Schedules.timeSchedules));
                    break;
                case RequestPacketTypes.REQUEST_WEEKSCHEDULE:
                    Send(c, PacketTypes.WEEKSCHEDULE, AllSlots(this.data.Schedules.weekSchedules));
                    break;
                case RequestPacketTypes.REQUEST_FREE_GLOBALPERIODSCHEDULE_INDEX:
                    Send(c, PacketTypes.FREE_GLOBALPERIODSCHEDULE_INDEX, Int(Array.FindIndex(this.data.Schedules.globalPeriodSchedules, s => !s.InUse)));
                    break;
                case RequestPacketTypes.REQUEST_FREE_TIMESCHEDULE_INDEX:
                    Send(c, PacketTypes.FREE_TIMESCHEDULE_INDEX, Int(Array.FindIndex(this.data.Schedules.timeSchedules, s => !s.InUse)));
                    break;
                case RequestPacketTypes.REQUEST_FREE_WEEKSCHEDULE_INDEX:
                    Send(c, PacketTypes.FREE_WEEKSCHEDULE_INDEX, Int(Array.FindIndex(this.data.Schedules.weekSchedules, s => !s.InUse)));
                    break;
                case RequestPacketTypes.PLEASE_UPDATE_GLOBALPERIODSCHEDULE:
                    StoreSlot(this.data.Schedules.globalPeriodSchedules, body);
                    SendToOthers(c, PacketTypes.GLOBALPERIODSCHEDULE, body);
                    break;
                case RequestPacketTypes.PLEASE_UPDATE_TIMESCHEDULE:
                    StoreSlot(this.data.Schedules.timeSchedules, body);
                    SendToOthers(c, PacketTypes.TIMESCHEDULE, body);
                    break;
                case RequestPacketTypes.PLEASE_UPDATE_WEEKSCHEDULE:
                    StoreSlot(this.data.Schedules.weekSchedules, body);
                    SendToOthers(c, PacketTypes.WEEKSCHEDULE, body);
                    break;
                case RequestPacketTypes.REQUEST_TSCTAGS:
                    // Slot 0 filters on the location; the client always sends "*" in slot 1.
                    FilterPacket filter = new FilterPacket(2);
                    filter.DataToPacket(body, ref pos);
                    foreach (TSCTag tag in this.data.Tags)
                    {
                        if (Matches(filter.Filters[0], tag.Location))
                        {
                            Send(c, PacketTypes.TSCTAG, tag.PacketToData());
                        }
                    }
                    Send(c, PacketTypes.TSCTAG_END, new byte[0]);
                    break;
                case RequestPacketTypes.PLEASE_UPDATE_TSCTAG:
                    UpdateTag(c, body);
                    break;
                case RequestPacketTypes.REQUEST_CITECTTAGS:
                    string variableFilter = Useful.PacketToString(body, ref pos);
                    foreach (string[] v in this.data.VariableTags)
                    {
                        if (Matches(variableFilter, v[0]))
                        {
                            Send(c, PacketTypes.CITECTTAG, Join(Useful.StringToBytes(v[0]), Useful.StringToBytes(v[1]), Useful.StringToBytes(v[2]), Useful.StringToBytes(v[3])));
                        }
                    }
                    Send(c, PacketTypes.CITECTTAG_END, new byte[0]);
                    break;
                case RequestPacketTypes.REQUEST_SPECIALDAYS:
                    foreach (FlexTime.Holidays.SpcDay day in this.data.SpecialDays)
                    {
                        // name, day index, day type (0 eve, 1 holiday)
                        Send(c, PacketTypes.SPECIALDAY, Join(Useful.StringToBytes(day.Description), BitConverter.GetBytes((ushort)Useful.Date2Index(day.Day)), BitConverter.GetBytes((ushort)day.Type)));
                    }
                    Send(c, PacketTypes.SPECIALDAY_END, new byte[0]);
                    break;
                case RequestPacketTypes.REQUEST_TREENODES:
                    SendTree(c);
                    break;
                case RequestPacketTypes.REMOVE_ALL_TREENODES:
                    c.NewTree = new List<FilterTreeNode>();
                    break;
                case RequestPacketTypes.ADD_TREENODE:
                    if (c.NewTree == null)
                    {
                        c.NewTree = new List<FilterTreeNode>();
                    }
                    c.NewTree.Add(new FilterTreeNode(body, ref pos));
                    break;
                case RequestPacketTypes.ADD_TREENODE_END:
                    this.data.TreeNodes = c.NewTree ?? new List<FilterTreeNode>();
                    c.NewTree = null;
                    foreach (Connection other in Clients())
                    {
                        if (other != c)
                        {
                            SendTree(other);
                        }
                    }
                    break;
                case RequestPacketTypes.REQUEST_DDCDRIVER:
                    foreach (DDCdriver driver in this.data.Drivers)
                    {
                        Send(c, PacketTypes.DDCDRIVER, Join(Useful.StringToBytes(driver.Driver), Useful.StringToBytes(driver.Name)));
                    }
                    Send(c, PacketTypes.DDCDRIVER_END, new byte[0]);
                    break;
                case RequestPacketTypes.READ_LOCAL_TSC:
                    ReadControllerSchedule(c, Useful.PacketToInt(body, ref pos));
                    break;
                case RequestPacketTypes.WRITE_LOCAL_TSC:
                    int handle = Useful.PacketToInt(body, ref pos);
                    WriteControllerSchedule(c, handle, Useful.PacketToString(body, ref pos));
                    break;
                default:
                    // KEEPALIVE answers and requests the stand-in has no data for.
                    break;
            }
        }

        /// <summary>
        /// Handle -1: a new tag, which gets the next handle. REMOVE: the tag is removed. Else the
        /// flagged fields are stored. Every client hears of the change as a TSCTAG_UPDATE.
        /// </summary>
        private void UpdateTag(Connection c, byte[] body)
        {
            int pos = 0;
            TSCTag incoming = new TSCTag(ref this.data.Schedules);
            incoming.DataToPacket(body, ref pos);
            if (incoming.Handle == -1)
            {
                incoming.SetNewHandle(this.data.NextHandle++);
                incoming.UpdateEverything();
                this.data.Tags.Add(incoming);
                Send(c, PacketTypes.TSCTAG_NEW_HANDLE, Int(incoming.Handle));
                SendToOthers(c, PacketTypes.TSCTAG_UPDATE, incoming.PacketToData());
                return;
            }

            TSCTag stored = this.data.Tags.Find(t => t.Handle == incoming.Handle);
            if (stored == null)
            {
                this.trace.Line("No tag with handle " + incoming.Handle);
                return;
            }
            if ((incoming.UpdateFlags & (int)TSCTagUpdateFlags.REMOVE) != 0)
            {
                this.data.Tags.Remove(stored);
                this.data.ControllerSchedules.Remove(stored.Handle);
            }
            else
            {
                stored.UpdateFromPacket(incoming);
                stored.UpdateEverything();
            }
            SendToOthers(null, PacketTypes.TSCTAG_UPDATE, incoming.PacketToData());
        }

        /// <summary>
        /// Answers with the schedule text last written to the tag's controller, or the data file's;
        /// with none, an empty schedule and the reason.
        /// </summary>
        private void ReadControllerSchedule(Connection c, int handle)
        {
            string schedule;
            string result = "OK";
            if (!this.data.ControllerSchedules.TryGetValue(handle, out schedule))
            {
                schedule = "";
                result = this.data.Tags.Exists(t => t.Handle == handle) ? "No controller schedule for tag " + handle : "No tag with handle " + handle;
            }
            Send(c, PacketTypes.READ_LOCAL_TSC_RESULT, Join(Int(handle), Useful.StringToBytes(schedule), Useful.StringToBytes(result)));
        }

        private void WriteControllerSchedule(Connection c, int handle, string schedule)
        {
            TSCTag tag = this.data.Tags.Find(t => t.Handle == handle);
            if (tag == null)
            {
                Send(c, PacketTypes.WRITE_LOCAL_TSC_RESULT, Join(Int(1), Useful.StringToBytes("No tag with handle " + handle)));
            }
            else if (tag.TagNoPar.Length == 0)
            {
                Send(c, PacketTypes.WRITE_LOCAL_TSC_RESULT, Join(Int(2), Useful.StringToBytes("Tag " + handle + " has no controller (TagNoPar)")));
            }
            else
            {
                this.data.ControllerSchedules[handle] = schedule;
                Send(c, PacketTypes.WRITE_LOCAL_TSC_RESULT, Join(Int(0), Useful.StringToBytes("OK")));
            }
        }

        private void SendTree(Connection c)
        {
            foreach (FilterTreeNode node in this.data.TreeNodes)
            {
                Send(c, PacketTypes.TREENODE, node.PacketToData());
            }
            Send(c, PacketTypes.TREENODE_END, new byte[0]);
        }

        private byte[] Welcome()
        {
            byte[] b = Join(Useful.StringToBytes(this.data.Message), Int(ProtocolVersion), Int(this.data.AllowedTagCount));
            b = Join(b, Useful.StringToBytes(this.data.CitectRunPath), Useful.StringToBytes(this.data.TSCProjectPath), Useful.StringToBytes(this.data.TSCProjectPathFromFile));
            b = Join(b, Int(this.data.Communities.Count));
            foreach (string community in this.data.Communities)
            {
                b = Join(b, Useful.StringToBytes(community));
            }
            // useJavascriptForLocalTSC, two reserved ints, enableOverridePeriods
            return Join(b, Int(1), Int(0), Int(0), Int(1));
        }

        /// <summary>
        /// Index -1 and every slot, compressed, as the client asks for them at start-up.
        /// </summary>
        private static byte[] AllSlots(IPacketData[] slots)
        {
            MemoryStream all = new MemoryStream();
            foreach (IPacketData slot in slots)
            {
                byte[] bytes = slot.PacketToData();
                all.Write(bytes, 0, bytes.Length);
            }
            return Join(Int(-1), Useful.CompressData(all.ToArray()));
        }

        /// <summary>
        /// A PLEASE_UPDATE_* body: index and compressed slot.
        /// </summary>
        private static void StoreSlot(IPacketData[] slots, byte[] body)
        {
            int pos = 0;
            int index = Useful.PacketToInt(body, ref pos);
            byte[] slot = Useful.DecompressData(body, ref pos);
            int slotPos = 0;
            slots[index].DataToPacket(slot, ref slotPos);
        }

        /// <summary>
        /// "*" at the start and/or end of the filter stands for any text; no filter takes all.
        /// </summary>
        private static bool Matches(string filter, string value)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*")
            {
                return true;
            }
            return Regex.IsMatch(value, "^" + Regex.Escape(filter).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
        }

        private void Send(Connection c, PacketTypes type, byte[] body)
        {
            // RequestPacket carries any type code with its body; Header frames it.
            RequestPacket packet = new RequestPacket((RequestPacketTypes)type);
            packet.AddPiggyData(body);
            c.Send(Useful.JoinByteArray(new Header(packet).PacketToData(), packet.PacketToData()));
            this.trace.Line("-> " + c.Name + " " + type + " (" + body.Length + " bytes)");
        }

        /// <summary>
        /// To every client but the one given (null: to all).
        /// </summary>
        private void SendToOthers(Connection from, PacketTypes type, byte[] body)
        {
            foreach (Connection c in Clients())
            {
                if (c != from)
                {
                    Send(c, type, body);
                }
            }
        }

        private static string TypeName(int type)
        {
            return Enum.IsDefined(typeof(RequestPacketTypes), type) ? ((RequestPacketTypes)type).ToString() : ((PacketTypes)type).ToString();
        }

        private static byte[] Int(int value)
        {
            return BitConverter.GetBytes(value);
        }

        private static byte[] Join(params byte[][] parts)
        {
            byte[] all = new byte[0];
            foreach (byte[] part in parts)
            {
                all = Useful.JoinByteArray(all, part);
            }
            return all;
        }
    }

    /// <summary>
    /// One client's socket, and the tree it is sending (REMOVE_ALL_TREENODES .. ADD_TREENODE_END).
    /// </summary>
    public class Connection
    {
        private readonly Socket socket;
        private readonly object sendLock = new object();
        public string Name;
        public List<FilterTreeNode> NewTree;

        public Connection(Socket socket)
        {
            this.socket = socket;
            this.Name = socket.RemoteEndPoint.ToString();
        }

        /// <summary>
        /// Fills the buffer; false when the client has gone.
        /// </summary>
        public bool Read(byte[] buffer)
        {
            int read = 0;
            try
            {
                while (read < buffer.Length)
                {
                    int n = this.socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                    if (n == 0)
                    {
                        return false;
                    }
                    read += n;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Send(byte[] frame)
        {
            lock (this.sendLock)
            {
                try
                {
                    this.socket.Send(frame);
                }
                catch (Exception)
                {
                    // The client has gone; its reading thread ends and removes it.
                    this.socket.Close();
                }
            }
        }

        public void Close()
        {
            this.socket.Close();
        }
    }
}
