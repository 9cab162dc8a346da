/*
 * Keeps one shared connection to a server and a local copy of the server's schedules, tags,
 * special days, tree nodes and categories. Connect dials one server, or two in redundant mode.
 * OnConnect keeps the first socket that connects and starts a read loop: OnRecievedData gathers a
 * header and then its body through a PacketBuffer, and ProcessData then acts on the packet type.
 * Loading runs as a chain while clientInitialization is true: WELCOME calls InitializeClient, each
 * later stage's packet sends the request for the next stage, and the tree node end packet
 * completes the chain through OnClientInitialized. Socket callbacks, timers and caller threads all
 * use the same fields, locking only conSettings, conTimer and categories, and every event handler
 * is started asynchronously with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading;

using System.Net;
using System.Net.Sockets;

using System.Timers;

namespace FlexTime.Client
{
    /// <summary>
    /// There is one shared instance, reached through Client; the constructor is private, so other
    /// code cannot make a second instance while the current one is alive.
    /// </summary>
    public sealed class FTClient
    {
        #region Publika variabler
        /// <summary>
        /// Returns the static instance and builds a fresh one when it is null or disposed. After
        /// ClearResources, the next read of Client constructs a new client with empty data and no
        /// connection. That new client also registers its own handler on
        /// ClientParameters.Parameters.Changed.
        /// </summary>
        public static FTClient Client
        {
            get
            {
                if (ftclient == null || ftclient.isDisposed)
                {
                    ftclient = new FTClient();
                }
                return ftclient;
            }
        }

        /// <summary>
        /// Set to true only as the last step of Dispose; the finalizer and the Client getter both
        /// test it.
        /// </summary>
        private bool isDisposed;

        public bool Initialized
        {
            get { return initialized; }
        }

        public bool Disconnecting
        {
            get { return disconnecting; }
        }

        /// <summary>
        /// The setter replaces the list object. ProcessData, RefreshTreeNodes and
        /// OnAllTreeNodesRecieved then work on whichever list the field holds at that moment.
        /// </summary>
        public List<FilterTreeNode> FilterTreeNodes
        {
            get { return filterTreeNodes; }
            set { filterTreeNodes = value; }
        }

        public bool IsConnected
        {
            // client is the socket that OnConnect accepted. Disconnect closes it but leaves the
            // field set, so after a disconnect this reads false rather than failing on null.
            get { return client != null && client.Connected; }
        }

        /// <summary>
        /// True from InitializeClient until OnClientInitialized. While it is true, the schedule and
        /// tag "received" handlers send the next load request instead of raising their events.
        /// </summary>
        public bool ClientInitialization
        {
            get { return clientInitialization; }
        }

        public List<String> Categories
        {
            get { return categories; }
        }

        public CitectVariableTagCollection CitectTags
        {
            get { return citectTags; }
        }

        /// <summary>
        /// TagSelection is the filtered and sorted subset built by GetTSCTagCollection, while
        /// TagCollection holds every tag the server sent. ClearAll and SetTagSelectionFilter swap
        /// in new collection objects, so a caller that keeps an old reference will not see later
        /// changes.
        /// </summary>
        public TSCTagCollection TagSelection
        {
            get { return tagSelection; }
        }

        public TSCTagCollection TagCollection
        {
            get { return tSCTags; }
        }

        public FlexTimeSchedules Schedules
        {
            get { return schedules; }
            set { schedules = value; }
        }

        public SpecialDayCollection SpecialDays
        {
            get { return specialDays; }
        }

        /// <summary>
        /// Set by HasChanges. It is cleared by ClearSave, or by SaveChanges once its connection
        /// test passes.
        /// </summary>
        public bool SaveNeeded
        {
            get { return saveNeeded; }
        }

        public void ClearSave()
        {
            saveNeeded = false;
        }

        /// <summary>
        /// Reads and writes the first entry of tSCFilter. ClearAll rebuilds that entry as
        /// Parameters.Filter + "*", and a Filter parameter change overwrites it too, so a value set
        /// here lasts only until one of those runs.
        /// </summary>
        public string FilterLocation
        {
            get
            {
                return tSCFilter.Filters[0];
            }
            set
            {
                tSCFilter.Filters[0] = value;
            }
        }

        public List<String> Communities { get { return communities; } }

        public String UserName
        {
            get
            {
                return userName;
            }
            // The name is stored locally and in ClientParameters, then sent as SET_USERNAME. If no
            // socket is connected, SendPacketToServer starts a reconnect and this packet is
            // dropped; InitializeClient sends the stored name again after the next WELCOME.
            set
            {
                userName = value;
                ClientParameters.Parameters.UserName = value;
                RequestPacket packet = new RequestPacket(RequestPacketTypes.SET_USERNAME);
                packet.AddPiggyData(Useful.StringToBytes(value));
                SendPacketToServer(packet);
            }
        }

        public int ActiveCommunity
        {
            get
            {
                return activeCommunity;
            }
            // An index outside the received community list is ignored without any message. Before
            // WELCOME the list is empty, so every value is ignored then. With three communities, 2
            // is accepted and 3 is not.
            set
            {
                if (value >= 0 && value < communities.Count)
                {
                    activeCommunity = value;
                    ClientParameters.Parameters.Community = value;
                    RequestPacket packet = new RequestPacket(RequestPacketTypes.SET_COMMUNITY);
                    packet.AddPiggyData(BitConverter.GetBytes(activeCommunity));
                    SendPacketToServer(packet);
                    // The stored parameter already equals activeCommunity at this point, so
                    // InitializeClient takes its reload branch and does not call back into this
                    // setter.
                    InitializeClient();
                }
            }
        }

        /// <summary>
        /// Static, so it keeps the value from the last WELCOME even after ClearResources builds a
        /// new instance.
        /// </summary>
        public static int ServerProtocolVersion
        {
            get { return serverProtocolVersion; }
        }
        #endregion

        #region Privata variabler
        private bool clientInitialization = false;
        private bool initialized = false;

        private bool disconnecting = false;
        private ConnectionSettings conSettings;
        private Socket client;
        private Socket primarySocket;
        private Socket redundantSocket;
        private AsyncCallback acConnect1;
        private System.Timers.Timer conTimer;
        private System.Timers.Timer keepAliveTimer;
        private AsyncCallback acConnect2;
        private AsyncCallback acRead;
        private AsyncCallback acSend;

        /// <summary>
        /// These fields form the handshake for free schedule indexes. GetScheduleIndex resets the
        /// flags and sends the request. A FREE_*_INDEX packet stores the index and sets validIndex,
        /// and indexTimeOutTimer sets indexTimeOut after 2 s. The GetFirstFree* loops wait for
        /// either flag. validIndex is shared by all three index kinds.
        /// </summary>
        private int newCalendarIndex = -1;
        private int newWeekIndex = -1;
        private int newTimeIndex = -1;
        private bool validIndex = false;
        private bool indexTimeOut = false;
        private System.Timers.Timer indexTimeOutTimer;

        /// <summary>
        /// Created when the type is first used, so the Client getter returns this instance until it
        /// is disposed.
        /// </summary>
        private static FTClient ftclient = new FTClient();
        private static int serverProtocolVersion = 0;
        /// <summary>
        /// Received in WELCOME; this file only stores it and exposes it through AllowedTSCTagCount.
        /// </summary>
        private int allowedTSCTagCount = 0;

        private string citectRunPath = "";
        private string tscProjectPath = "";
        private string tscProjectPathFromFile = "";
        private bool useJavascriptForLocalTSC = true;
        private bool enableOverridePeriods = true;
        public bool CurrentTagFilterIsTag = false;
        private string currentTagFilter = "";

        private TSCTagCollection tagSelection;
        private TagSelectionFilter tagSelectionFilter;

        private int activeCommunity = 0;
        private List<String> communities = new List<String>();
        private String userName = "";

        private List<FilterTreeNode> filterTreeNodes = new List<FilterTreeNode>();
        /// <summary>
        /// True while a tree node transfer is expected. The first TREENODE packet of a transfer
        /// that nobody requested clears the list itself, and TREENODE_END resets the flag.
        /// </summary>
        private bool filterTreeNodeRequest = false;
        private List<String> categories = new List<String>();

        private FlexTimeSchedules schedules;
        private TSCTagCollection tSCTags;
        /// <summary>
        /// Tags sent by AddNewTSCTag that are still waiting for a server handle. TSCTAG_NEW_HANDLE
        /// dequeues in first-in first-out order, so handles pair with tags in the order they were
        /// sent. While the queue is not empty, non-removing TSCTAG_UPDATE packets are ignored.
        /// </summary>
        private Queue<TSCTag> newTSCTags;
        private SpecialDayCollection specialDays;
        private CitectVariableTagCollection citectTags;
        /// <summary>
        /// Two filter entries, rebuilt by ClearAll; the first one follows the Filter client
        /// parameter.
        /// </summary>
        private FilterPacket tSCFilter;

        //Monitoring update tags
        private System.Timers.Timer tmrUpdateTscTags;
        /// <summary>
        /// Stays true until a TSCTAG_UPDATE carries flags other than STATUS. TSCTAG_END and the 1 s
        /// update timer raise their "all tags" events only when it is false, or during
        /// initialization, and then set it back to true.
        /// </summary>
        private Boolean onlyStatusUpdate = true;

        //Ändringar i schedules
        private Boolean saveNeeded = false;
        //Overridetid har uppdaterats, fånga upp i widget
        public Boolean OverridePeriodHasBeenUpdated = false;
        #endregion

        #region Publika events
        /// <summary>
        /// Every event below is raised by an On... method that starts each subscriber separately
        /// with BeginInvoke, so handlers run on pool threads, not on the socket or timer thread
        /// that raised them.
        /// </summary>
        public event NotificationEventHandler Connected;
        public event NotificationEventHandler Disconnected;

        public event NotificationEventHandler Initialization;
        public event NotificationEventHandler ClientInitialized;

        public event NotificationEventHandler RecievingData;
        public event NotificationEventHandler SendingData;

        public event PacketRecievedEventHandler PacketRecieved;
        public event PacketSentEventHandler PacketSent;

        public event NotificationEventHandler AllTreeNodesRecieved;

        public event NotificationEventHandler TagSelectionChanged;
        public event NotificationEventHandler AllTSCTagsRecieved;
        public event NotificationEventHandler AllTSCTagsUpdated;

        public event NotificationEventHandler CategoriesUpdated;

        public event NotificationEventHandler CitectTagsRecieved;

        public event NotificationEventHandler Changed;
        public event NotificationEventHandler Message;
        public event NotificationEventHandler Error;

        public event NotificationEventHandler CurrentTagFilterChanged;

        public event ServerStatusEventHandler ServerStatusChanged;
        public event TSCTagStatusEventHandler TSCTagStatusChanged;

        public event NotificationEventHandler AllSpecialDaysRecieved;

        public event ScheduleRecievedEventHandler GlobalPeriodScheduleRecieved;
        public event ScheduleRecievedEventHandler TimeScheduleRecieved;
        public event ScheduleRecievedEventHandler WeekScheduleRecieved;
        #endregion

        #region Egenskaper
        public int AllowedTSCTagCount
        {
            get { return this.allowedTSCTagCount; }
        }

        public bool UseJavascriptForLocalTSC
        {
            get
            {
                return this.useJavascriptForLocalTSC;
            }
            private set
            {
                this.useJavascriptForLocalTSC = value;
            }
        }

        public bool EnableOverridePeriods
        {
            get
            {
                return this.enableOverridePeriods;
            }
            set
            {
                this.enableOverridePeriods = value;
            }
        }


        public string CitectRunPath
        {
            get { return this.citectRunPath; }
        }

        public string TSCProjectPath
        {
            get { return this.tscProjectPath; }
        }

        public string TSCProjectPathFromFile
        {
            get { return this.tscProjectPathFromFile; }
        }

        public string CurrentTagFilter
        {
            get { return currentTagFilter; }
            set
            {
                currentTagFilter = value;
                if (currentTagFilter != "")
                {
                    OnCurrentTagFilterChanged(currentTagFilter);
                }
            }
        }

        public string ConnectedServer
        {
            get { return conSettings.ServerNameOnly; }
        }
        #endregion

        #region Konstruktor & Destruktor
        /// <summary>
        /// Creates the collections that ClearAll clears in place (specialDays, filterTreeNodes,
        /// categories) before calling it, because ClearAll calls Clear on them and would fail on
        /// null. The timers are made with their intervals and handlers but none is started here.
        /// </summary>
        private FTClient()
        {
            this.isDisposed = false;

            // Keeps the first entry of tSCFilter in step with the Filter client parameter; see
            // clientParameters_Changed.
            ClientParameters.Parameters.Changed += new ParameterChangeEventHandler(clientParameters_Changed);

            this.specialDays = new SpecialDayCollection();

            this.filterTreeNodes = new List<FilterTreeNode>();

            // After a free index request, this timer ends the GetFirstFree* wait loops after 2000
            // ms.
            this.indexTimeOutTimer = new System.Timers.Timer(2000);
            this.indexTimeOutTimer.Elapsed += new ElapsedEventHandler(indexTimeOutTimer_Elapsed);

            this.tagSelection = new TSCTagCollection();

            this.communities = new List<String>();
            this.filterTreeNodes = new List<FilterTreeNode>();
            this.categories = new List<String>();

            // Runs before conSettings is set, so ClearAll must not depend on connection settings.
            ClearAll();

            this.conSettings = ConnectionSettings.NoServerSetup();
            // The 5 passed to the constructor is replaced at once: the reconnect timer ticks every
            // 5000 ms and keeps repeating until a handler stops it.
            this.conTimer = new System.Timers.Timer(5);
            this.conTimer.Interval = 5 * 1000;
            this.conTimer.AutoReset = true;
            this.conTimer.Elapsed += new ElapsedEventHandler(conTimer_Elapsed);

            // Also replaced at once, by 30000 ms. If this long passes without a KEEPALIVE packet
            // from the server, the timer forces a reconnect.
            this.keepAliveTimer = new System.Timers.Timer(30);
            this.keepAliveTimer.Interval = 30 * 1000;
            this.keepAliveTimer.AutoReset = true;
            this.keepAliveTimer.Elapsed += new ElapsedEventHandler(keepAliveTimer_Elapsed);

            acConnect1 = new AsyncCallback(OnConnect);
            acConnect2 = new AsyncCallback(OnConnect);
            acRead = new AsyncCallback(OnRecievedData);
            acSend = new AsyncCallback(OnSentData);

            // A 1000 ms quiet period after the last TSCTAG_UPDATE before AllTSCTagsUpdated is
            // raised. Its handler stops the timer, so each burst of updates gives one tick.
            tmrUpdateTscTags = new System.Timers.Timer(1000);
            tmrUpdateTscTags.Elapsed += new ElapsedEventHandler(tmrUpdateTscTags_Elapsed);

            this.clientInitialization = false;
        }

        /// <summary>
        /// The finalizer runs Dispose only for an instance that was not disposed already.
        /// </summary>
        ~FTClient()
        {
            if (!this.isDisposed)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Disposes the shared instance and drops it, so the next read of Client builds a new one.
        /// </summary>
        public static void ClearResources()
        {
            ftclient.Dispose();
            ftclient = null;
        }

        /// <summary>
        /// Timers are stopped and their handlers detached first, so that no new tick starts against
        /// the fields that the later steps set to null. After this the instance must not be used,
        /// and Client will replace it.
        /// </summary>
        public void Dispose()
        {
            conTimer.Stop();
            keepAliveTimer.Stop();
            indexTimeOutTimer.Stop();
            tmrUpdateTscTags.Stop();

            this.indexTimeOutTimer.Elapsed -= new ElapsedEventHandler(indexTimeOutTimer_Elapsed);
            this.conTimer.Elapsed -= new ElapsedEventHandler(conTimer_Elapsed);
            this.keepAliveTimer.Elapsed -= new ElapsedEventHandler(keepAliveTimer_Elapsed);
            this.tmrUpdateTscTags.Elapsed -= new ElapsedEventHandler(tmrUpdateTscTags_Elapsed);
            // primarySocket and redundantSocket may be null or never connected. Any failure here is
            // swallowed so the rest of the teardown still runs.
            try
            {
                primarySocket.Disconnect(false);
                primarySocket = null;
            }
            catch (Exception)
            {
            }

            try
            {
                redundantSocket.Disconnect(false);
                redundantSocket = null;
            }
            catch (Exception)
            {
            }

            try
            {
                acConnect1 = null;
                acConnect2 = null;
                acRead = null;
                acSend = null;
            }
            catch (Exception)
            {
            }

            this.conSettings = null;
            this.conTimer.Dispose();
            this.conTimer = null;
            this.keepAliveTimer.Dispose();
            this.keepAliveTimer = null;

            this.indexTimeOutTimer.Dispose();
            this.indexTimeOutTimer = null;

            this.tagSelection.Clear();
            this.tagSelection = null;
            this.tagSelectionFilter = null;

            this.filterTreeNodes.Clear();
            this.filterTreeNodes = null;

            this.schedules.Dispose();
            this.schedules = null;

            this.tSCTags.Clear();
            this.tSCTags = null;
            this.newTSCTags.Clear();
            this.newTSCTags = null;

            this.specialDays.Clear();
            this.specialDays = null;

            this.citectTags.Clear();
            this.citectTags = null;

            this.tSCFilter = null;

            this.tmrUpdateTscTags.Dispose();
            this.tmrUpdateTscTags = null;

            this.isDisposed = true;
        }

        #endregion

        #region Event Handling FTClient
        /// <summary>
        /// Only the Filter parameter matters here. Unlike ClearAll, no "*" is appended: with filter
        /// "A.B", ClearAll stores "A.B*" but a parameter change stores "A.B".
        /// </summary>
        private void clientParameters_Changed(ParameterTypes type)
        {
            if (type == ParameterTypes.Filter)
            {
                tSCFilter.Filters[0] = ClientParameters.Parameters.Filter;
            }
        }

        /// <summary>
        /// Stops itself and sets the flag that ends a GetFirstFree* wait loop, which then returns
        /// -1.
        /// </summary>
        private void indexTimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            indexTimeOutTimer.Stop();
            indexTimeOut = true;
        }
        #endregion

        #region Anslutningar
        /// <summary>
        /// In REDUNDANT mode both servers are dialled at the same time. OnConnect keeps whichever
        /// socket connects first and disconnects the other. Connecting again while connected closes
        /// the current link and clears its data first; the new link loads it again.
        /// </summary>
        public void Connect()
        {
            try
            {
                if (this.client != null && this.client.Connected)
                {
                    Disconnect(false);
                }
                // Cleared after that Disconnect, which sets it, so OnConnect keeps the new socket.
                disconnecting = false;

                // With NONE nothing is dialled and no retry timer is started, so no connection
                // attempts follow until Connect is called with other settings.
                switch (this.conSettings.ConnectionType)
                {
                    case ConnectionType.SINGLE:
                        this.primarySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        IPEndPoint pEndPoint1 = new IPEndPoint(this.conSettings.PrimaryIP, this.conSettings.PrimaryPort);
                        // The socket itself is passed as the async state, so that OnConnect can
                        // tell which server answered by comparing it with primarySocket.
                        this.primarySocket.BeginConnect(pEndPoint1, acConnect1, primarySocket);
                        break;
                    case ConnectionType.REDUNDANT:
                        this.primarySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        IPEndPoint pEndPoint1a = new IPEndPoint(this.conSettings.PrimaryIP, this.conSettings.PrimaryPort);
                        this.primarySocket.BeginConnect(pEndPoint1a, acConnect1, primarySocket);
                        this.redundantSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        IPEndPoint pEndPoint2 = new IPEndPoint(this.conSettings.RedundantIP, this.conSettings.RedundantPort);
                        this.redundantSocket.BeginConnect(pEndPoint2, acConnect2, redundantSocket);
                        break;
                    case ConnectionType.NONE:
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// OnConnect accepts a socket only while ActiveConnection is NONE, so the new settings must
        /// begin in that state for any connection to be kept.
        /// </summary>
        public void Connect(ConnectionSettings settings)
        {
            this.conSettings = settings;
            this.Connect();
        }

        /// <summary>
        /// Sets disconnecting first, so that OnConnect ignores late connect callbacks and
        /// OnRecievedData does not start a reconnect when the closed socket returns 0 bytes. Both
        /// timers are stopped, so no retry or keep-alive timeout fires during teardown.
        /// </summary>
        public Boolean Disconnect(Boolean reconnect)
        {
            this.disconnecting = true;
            this.conTimer.Stop();
            this.keepAliveTimer.Stop();
            try
            {
                if (client != null && client.Connected)
                {
                    this.client.Shutdown(SocketShutdown.Both);
                    Thread.Sleep(10);
                    this.client.Close();
                }

                // Set back to NONE under the same lock OnConnect uses, so the next Connect can
                // accept a socket again.
                lock (this.conSettings)
                {
                    this.conSettings.ActiveConnection = ActiveConnectionType.NONE;
                }

                OnDisconnected("Connection closed.");

                // When reconnecting, the cached data is kept until the next WELCOME runs
                // InitializeClient, which clears it. Without reconnect it is cleared here. Connect
                // sees that client is no longer connected, so it does not call Disconnect again.
                if (reconnect)
                {
                    this.disconnecting = false;
                    this.Connect();
                }
                else
                {
                    ClearAll();
                }

                // Returns false only when one of the steps above throws; in that case the
                // reconnect or the clearing may not have happened.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Rensa för omuppstart
        /// <summary>
        /// Resets the cached server data. Some collections are cleared in place (filterTreeNodes,
        /// categories) and others are replaced by new objects (schedules, tags, tagSelection,
        /// specialDays), so references to the old objects held elsewhere keep their old contents.
        /// The categories event is raised with an empty message so that listeners reload the empty
        /// list.
        /// </summary>
        public void ClearAll()
        {
            this.initialized = false;
            this.filterTreeNodes.Clear();
            this.specialDays.Clear();
            this.validIndex = false;
            this.newCalendarIndex = -1;
            this.newTimeIndex = -1;
            this.newWeekIndex = -1;
            this.tagSelection = new TSCTagCollection();
            this.tagSelectionFilter = new TagSelectionFilter();
            this.categories.Clear();
            OnCategoriesUpdated("");

            this.schedules = new FlexTimeSchedules();
            // Fixed slot counts: 240 global period schedules, 240 time schedules and 256 week
            // schedules. Each slot stays null until a schedule packet fills it.
            this.schedules.globalPeriodSchedules = new GlobalPeriodSchedule[240];
            this.schedules.timeSchedules = new TimeSchedule[240];
            this.schedules.weekSchedules = new WeekSchedule[256];

            this.specialDays = new SpecialDayCollection();

            this.tSCTags = new TSCTagCollection();
            this.citectTags = new CitectVariableTagCollection();
            this.newTSCTags = new Queue<TSCTag>();

            // Two filter entries: the first is the client filter parameter with "*" appended, the
            // second matches everything.
            this.tSCFilter = new FilterPacket(2);
            this.tSCFilter.Filters[0] = ClientParameters.Parameters.Filter + "*";
            this.tSCFilter.Filters[1] = "*";
        }

        /// <summary>
        /// If the stored community differs from the active one, setting ActiveCommunity sends
        /// SET_COMMUNITY and calls back here, where the values now match. If the stored value is
        /// out of range (for example 5 when two communities exist), the setter ignores it and
        /// nothing is loaded. Otherwise this clears the data and starts the load chain, whose first
        /// request is for the global period schedules.
        /// </summary>
        public void InitializeClient()
        {
            if (this.activeCommunity != ClientParameters.Parameters.Community)
            {
                ActiveCommunity = ClientParameters.Parameters.Community;
            }
            else
            {
                ClearAll();

                this.clientInitialization = true;
                OnInitialization("Initializing client...");
                // DDC drivers are requested only in JavaScript mode, which WELCOME sets. The list
                // is emptied first because DDCDRIVER packets append to it.
                if (this.useJavascriptForLocalTSC)
                {
                    ClientParameters.Parameters.DDCdrivers.Clear();
                    SendRequestToServer(RequestPacketTypes.REQUEST_DDCDRIVER);
                }
                // Sends the stored user name to the server again through the UserName setter after
                // a reconnect or a community change.
                if (ClientParameters.Parameters.UserName != "")
                {
                    UserName = ClientParameters.Parameters.UserName;
                }
                SendRequestToServer(RequestPacketTypes.REQUEST_GLOBALPERIODSCHEDULE);
            }
        }

        #endregion

        #region Sparahantering
        public void HasChanges()
        {
            this.saveNeeded = true;
            OnChanged("Data has changed, save needed.");
        }

        /// <summary>
        /// Sends a keep-alive and, after 100 ms, checks ActiveConnection, trying twice, so a
        /// failing check blocks the caller for about 200 ms. ActiveConnection changes only in
        /// OnConnect and Disconnect, not when a keep-alive reply arrives. If no socket is
        /// connected, the send itself starts Disconnect(true), which sets NONE and dials again.
        /// </summary>
        public bool TestConnection()
        {
            bool conResult = false;
            int retries = 2;

            do
            {
                SendPacketToServer(new KeepAlivePacket());
                Thread.Sleep(100);

                lock (this.conSettings)
                {
                    if (this.conSettings.ActiveConnection != ActiveConnectionType.NONE)
                    {
                        conResult = true;
                    }
                }

                retries--;

            } while (!conResult && retries > 0);

            return conResult;
        }

        /// <summary>
        /// Sends only the items flagged as changed, in this order: tags, global period schedules,
        /// week schedules, time schedules. Each flag is cleared as soon as the send is queued,
        /// without waiting for any reply. If the connection test fails, nothing is sent and
        /// SaveNeeded stays true.
        /// </summary>
        public void SaveChanges()
        {
            if (TestConnection())
            {
                //Uppdatera enbart ändrade TSCTags
                foreach (TSCTag t in tSCTags)
                {
                    if (t.UpdateFlags != (int)TSCTagUpdateFlags.NOTHING)
                    {
                        RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_TSCTAG);
                        packet.AddPiggyData(t.PacketToData());
                        SendPacketToServer(packet);
                        t.ClearUpdateFlags();
                    }
                }

                //Uppdatera enbart ändrade GlobalPeriodSchedules
                for (int i = 0; i < schedules.globalPeriodSchedules.Length; i++)
                {
                    if (schedules.globalPeriodSchedules[i].Changed)
                    {
                        RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_GLOBALPERIODSCHEDULE);
                        // The schedule update body is the slot index as four bytes followed by the
                        // compressed schedule data, the same layout ProcessData reads for incoming
                        // schedules.
                        packet.AddPiggyData(BitConverter.GetBytes(i));
                        packet.AddPiggyData(Useful.CompressData(schedules.globalPeriodSchedules[i].PacketToData()));
                        SendPacketToServer(packet);
                        schedules.globalPeriodSchedules[i].Changed = false;
                    }
                }

                //Uppdatera enbart ändrade WeekSchedules
                for (int i = 0; i < schedules.weekSchedules.Length; i++)
                {
                    if (schedules.weekSchedules[i].Changed)
                    {
                        RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_WEEKSCHEDULE);
                        packet.AddPiggyData(BitConverter.GetBytes(i));
                        packet.AddPiggyData(Useful.CompressData(schedules.weekSchedules[i].PacketToData()));
                        SendPacketToServer(packet);
                        schedules.weekSchedules[i].Changed = false;
                    }
                }

                //Uppdatera enbart ändrade TimeSchedules
                for (int i = 0; i < schedules.timeSchedules.Length; i++)
                {
                    if (schedules.timeSchedules[i].Changed)
                    {
                        RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_TIMESCHEDULE);
                        packet.AddPiggyData(BitConverter.GetBytes(i));
                        packet.AddPiggyData(Useful.CompressData(schedules.timeSchedules[i].PacketToData()));
                        SendPacketToServer(packet);
                        schedules.timeSchedules[i].Changed = false;
                    }
                }

                this.saveNeeded = false;
            }
        }
        #endregion
    
        #region Hantering av data
        /// <summary>
        /// A null buffer starts a new packet. The receive fills only the free part of the buffer:
        /// with a 100-byte buffer holding 40 bytes, it asks for up to 60 more at offset 40. A
        /// failure is swallowed, and then no read is pending; only the keep-alive timeout would
        /// notice the silence.
        /// </summary>
        public void WaitForData(PacketBuffer pBuffer)
        {
            try
            {
                if (pBuffer == null)
                {
                    pBuffer = new PacketBuffer();
                }

                this.client.BeginReceive(pBuffer.Buffer, pBuffer.BytesRecieved, pBuffer.Buffer.Length - pBuffer.BytesRecieved, SocketFlags.None, acRead, pBuffer);                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the socket callback thread for each complete packet. Parsing starts at offset 0
        /// of Buffer, so after ProcessHeader the buffer holds only the packet body. A buffer whose
        /// header was not processed is ignored.
        /// </summary>
        public void ProcessData(PacketBuffer pBuffer)
        {
            if (pBuffer.HeaderRecieved)
            {
                TSCTag incomingTag;
                int index;
                int startPos;
                byte[] scheduleData;

                int bufferPos = 0;
                Header header = pBuffer.Header;
                byte[] buffer = pBuffer.Buffer;

                switch (header.Type)
                {
                    case PacketTypes.KEEPALIVE:
                        // The server's keep-alive is echoed and the 30 s watchdog restarts. A
                        // server that stops sending these makes keepAliveTimer_Elapsed reconnect.
                        this.keepAliveTimer.Stop();
                        SendPacketToServer(new KeepAlivePacket());
                        this.keepAliveTimer.Start();
                        break;
                    case PacketTypes.WELCOME:
                        // The server values are stored before the version check, so they are kept
                        // even when the versions do not match.
                        WelcomePacket packet = new WelcomePacket(buffer, ref bufferPos);
                        serverProtocolVersion = packet.ProtocolVersion;
                        this.allowedTSCTagCount = packet.AllowedTSCTagCount;
                        this.citectRunPath = packet.CitectRunPath;
                        this.tscProjectPath = packet.TSCProjectPath;
                        this.tscProjectPathFromFile = packet.TSCProjectPathFromFile;
                        this.communities = packet.Communities;
                        // The local AlwaysUseEventForLocalTSC parameter overrides the server's
                        // choice and forces JavaScript mode off.
                        if (ClientParameters.Parameters.AlwaysUseEventForLocalTSC)
                        {
                            UseJavascriptForLocalTSC = false;
                        }
                        else
                        {
                            UseJavascriptForLocalTSC = packet.UseJavascriptForLocalTSC;
                        }
                        EnableOverridePeriods = packet.EnableOverridePeriods;

                        // Accepted only when MINSERVERVERSION <= server version <=
                        // PROTOCOLVERSION. When accepted, the client reports its own version and
                        // starts loading. When not accepted, only the Error event is raised: the
                        // socket stays open and nothing is loaded.
                        if (serverProtocolVersion >= Constants.MINSERVERVERSION && serverProtocolVersion <= Constants.PROTOCOLVERSION)
                        {
                            this.OnPacketRecieved(packet);
                            RequestPacket requestPacket = new RequestPacket(RequestPacketTypes.PROTOCOLVERSION);
                            requestPacket.AddPiggyData(BitConverter.GetBytes(Constants.PROTOCOLVERSION));
                            SendRequestToServer(requestPacket);

                            InitializeClient();
                        }
                        else
                        {
                            OnError("Protokollversioner matchar inte.\nKlient-version: " + Constants.PROTOCOLVERSION.ToString() + "\nServer-version: " + serverProtocolVersion.ToString());
                        }
                        break;
                    case PacketTypes.SERVER_STATUS:
                        OnPacketRecieved(header);
                        OnServerStatusChanged(new ServerStatusPacket(buffer, ref bufferPos));
                        break;
                    case PacketTypes.GLOBALPERIODSCHEDULE:
                        OnPacketRecieved(header);
                        // The body is an int slot index followed by compressed data. Index -1
                        // means the data holds every slot in order, read one after another by
                        // moving startPos.
                        index = Useful.PacketToInt(buffer, ref bufferPos);
                        startPos = 0;
                        scheduleData = Useful.DecompressData(buffer, ref bufferPos);
                        if (index == -1)
                        {
                            for (int i = 0; i < schedules.globalPeriodSchedules.Length; i++)
                            {
                                if (schedules.globalPeriodSchedules[i] == null)
                                {
                                    // Empty slots are created when first needed. The shared
                                    // schedules object is passed by reference to each new entry.
                                    schedules.globalPeriodSchedules[i] = new GlobalPeriodSchedule(ref schedules);
                                }

                                schedules.globalPeriodSchedules[i].DataToPacket(scheduleData, ref startPos);
                            }
                        }
                        else if (index < 0 || index >= schedules.globalPeriodSchedules.Length)
                        {
                            break;
                        }
                        else
                        {
                            if (schedules.globalPeriodSchedules[index] == null)
                            {
                                schedules.globalPeriodSchedules[index] = new GlobalPeriodSchedule(ref schedules);
                            }

                            schedules.globalPeriodSchedules[index].DataToPacket(scheduleData, ref startPos);
                        }

                        OnGlobalPeriodScheduleRecieved(index);
                        break;
                    // Same layout and index rules as the global period schedules, over the 240
                    // time schedule slots.
                    case PacketTypes.TIMESCHEDULE:
                        OnPacketRecieved(header);
                        index = Useful.PacketToInt(buffer, ref bufferPos);
                        startPos = 0;
                        scheduleData = Useful.DecompressData(buffer, ref bufferPos);
                        if (index == -1)
                        {
                            for (int i = 0; i < schedules.timeSchedules.Length; i++)
                            {
                                if (schedules.timeSchedules[i] == null)
                                {
                                    schedules.timeSchedules[i] = new TimeSchedule();
                                }

                                schedules.timeSchedules[i].DataToPacket(scheduleData, ref startPos);
                            }
                        }
                        else if (index < 0 || index >= schedules.timeSchedules.Length)
                        {
                            break;
                        }
                        else
                        {
                            if (schedules.timeSchedules[index] == null)
                            {
                                schedules.timeSchedules[index] = new TimeSchedule();
                            }

                            schedules.timeSchedules[index].DataToPacket(scheduleData, ref startPos);
                        }

                        OnTimeScheduleRecieved(index);
                        break;
                    // Same layout and index rules, over the 256 week schedule slots.
                    case PacketTypes.WEEKSCHEDULE:
                        OnPacketRecieved(header);
                        index = Useful.PacketToInt(buffer, ref bufferPos);
                        startPos = 0;
                        scheduleData = Useful.DecompressData(buffer, ref bufferPos);
                        if (index == -1)
                        {
                            for (int i = 0; i < schedules.weekSchedules.Length; i++)
                            {
                                if (schedules.weekSchedules[i] == null)
                                {
                                    schedules.weekSchedules[i] = new WeekSchedule();
                                }

                                schedules.weekSchedules[i].DataToPacket(scheduleData, ref startPos);
                            }
                        }
                        else if (index < 0 || index >= schedules.weekSchedules.Length)
                        {
                            break;
                        }
                        else
                        {
                            if (schedules.weekSchedules[index] == null)
                            {
                                schedules.weekSchedules[index] = new WeekSchedule();
                            }

                            schedules.weekSchedules[index].DataToPacket(scheduleData, ref startPos);
                        }
                        OnWeekScheduleRecieved(index);
                        break;
                    case PacketTypes.FREE_GLOBALPERIODSCHEDULE_INDEX:
                        OnPacketRecieved(header);
                        // The value is stored as sent, without a range check, and validIndex ends
                        // the waiting GetFirstFree* loop.
                        this.newCalendarIndex = Useful.PacketToInt(buffer, ref bufferPos);
                        this.validIndex = true;
                        break;
                    case PacketTypes.FREE_TIMESCHEDULE_INDEX:
                        OnPacketRecieved(header);
                        this.newTimeIndex = Useful.PacketToInt(buffer, ref bufferPos);
                        this.validIndex = true;
                        break;
                    case PacketTypes.FREE_WEEKSCHEDULE_INDEX:
                        OnPacketRecieved(header);
                        this.newWeekIndex = Useful.PacketToInt(buffer, ref bufferPos);
                        this.validIndex = true;
                        break;
                    // Tags are matched by Handle. A known tag flagged REMOVE is deleted. Any other
                    // known tag is updated in place through UpdateFromPacket, so the same object
                    // in tagSelection sees the change. An unknown handle is added after its update
                    // flags are cleared, whatever they held.
                    case PacketTypes.TSCTAG:
                        OnPacketRecieved(header);
                        incomingTag = new TSCTag(ref schedules);
                        incomingTag.DataToPacket(buffer, ref bufferPos);
                        if (this.tSCTags.Exists(ans => ans.Handle == incomingTag.Handle))
                        {
                            if ((incomingTag.UpdateFlags & (int)TSCTagUpdateFlags.REMOVE) == (int)TSCTagUpdateFlags.REMOVE)
                            {
                                index = this.tSCTags.FindIndex(ans => ans.Handle == incomingTag.Handle);
                                this.tSCTags.RemoveAt(index);
                            }
                            else
                            {
                                index = this.tSCTags.FindIndex(ans => ans.Handle == incomingTag.Handle);
                                this.tSCTags[index].UpdateFromPacket(incomingTag);
                            }

                        }
                        else
                        {
                            incomingTag.ClearUpdateFlags();
                            this.tSCTags.Add(incomingTag);
                        }

                        // Runs for removed tags too, so a category seen only on a removed tag
                        // still enters the list.
                        CheckCategory(incomingTag.Category);
                        break;
                    case PacketTypes.TSCTAG_END:
                        OnPacketRecieved(header);
                        // During initialization this always advances the chain to the tree node
                        // request. Outside initialization it raises AllTSCTagsRecieved only if a
                        // non-status update came in since the flag was last reset.
                        if (clientInitialization || !onlyStatusUpdate)
                        {
                            OnAllTSCTagsRecieved("All TSCTags Have been recieved.");
                        }
                        onlyStatusUpdate = true;
                        break;
                    case PacketTypes.TSCTAG_UPDATE:
                        OnPacketRecieved(header);
                        // The timer is stopped here and started again at the end, so
                        // AllTSCTagsUpdated fires only once 1 s passes without another update.
                        // Five updates 200 ms apart give one event about 1 s after the last one.
                        tmrUpdateTscTags.Stop();

                        incomingTag = new TSCTag(ref schedules);
                        incomingTag.DataToPacket(buffer, ref bufferPos);

                        
                        // A removal deletes the tag from both the full list and the current
                        // selection, and does so even while new tags are waiting for handles.
                        if ((incomingTag.UpdateFlags & (int)TSCTagUpdateFlags.REMOVE) != (int)TSCTagUpdateFlags.NOTHING)
                        {
                            OnMessage("Remove Tag: " + incomingTag.Location + " " + incomingTag.Description);
                            index = this.tSCTags.FindIndex(ans => ans.Handle == incomingTag.Handle);
                            if (index != -1)
                            {
                                this.tSCTags.RemoveAt(index);
                            }
                            index = this.tagSelection.FindIndex(ans => ans.Handle == incomingTag.Handle);
                            if (index != -1)
                            {
                                this.tagSelection.RemoveAt(index);
                            }
                        }
                        else
                        {
                            // While any added tag still waits for its handle, other updates are
                            // dropped. A status-only update is passed on at once and does not make
                            // the later bulk event fire; any other flag does.
                            if (this.newTSCTags.Count == 0)
                            {
                                if (incomingTag.UpdateFlags != (int)TSCTagUpdateFlags.STATUS)
                                {
                                    onlyStatusUpdate = false;
                                }
                                else
                                {
                                    OnTSCTagStatusChanged(incomingTag);
                                }
                                index = this.tSCTags.FindIndex(ans => ans.Handle == incomingTag.Handle);
                                if (index != -1)
                                {
                                    this.tSCTags[index].UpdateFromPacket(incomingTag);
                                }
                                else
                                {
                                    // An update for an unknown handle adds the tag with its flags
                                    // as received; the TSCTAG case clears them instead.
                                    this.tSCTags.Add(incomingTag);
                                }
                            }
                        }

                        CheckCategory(incomingTag.Category);

                        tmrUpdateTscTags.Start();
                        break;
                    case PacketTypes.TSCTAG_NEW_HANDLE:
                        OnPacketRecieved(header);
                        // The oldest waiting tag gets the handle and only now joins tSCTags. With
                        // an empty queue the handle is ignored, but AllTSCTagsUpdated is still
                        // raised.
                        if (this.newTSCTags.Count > 0)
                        {
                            TSCTag newTag = this.newTSCTags.Dequeue();
                            newTag.SetNewHandle(Useful.PacketToInt(buffer, ref bufferPos));
                            newTag.ClearUpdateFlags();
                            this.tSCTags.Add(newTag);
                        }
                        OnAllTSCTagsUpdated("Handle recieved for new TSCTag.");
                        break;
                    case PacketTypes.CITECTTAG:
                        OnPacketRecieved(header);
                        // CitectTags are appended; GetCitectTags empties the collection before
                        // each request.
                        this.citectTags.Add(new CitectVariableTag(buffer, ref bufferPos));
                        break;
                    case PacketTypes.CITECTTAG_END:
                        OnPacketRecieved(header);
                        OnCitectTagsRecieved("All Citecttags have been recieved.");
                        break;
                    case PacketTypes.SPECIALDAY:
                        OnPacketRecieved(header);
                        // Special days are appended, and in this file the collection is emptied
                        // only by ClearAll.
                        this.specialDays.Add(new SpecialDay(buffer, ref bufferPos));
                        break;
                    case PacketTypes.SPECIALDAY_END:
                        OnPacketRecieved(header);
                        OnAllSpecialDaysRecieved("All SpecialDays have been recieved.");
                        break;
                    case PacketTypes.TREENODE:
                        // RefreshTreeNodes sets this flag and clears the list itself, so a
                        // transfer it asked for is not cleared again here. A transfer pushed by
                        // the server without a request clears the list on its first node.
                        if (!filterTreeNodeRequest)
                        {
                            filterTreeNodeRequest = true;
                            this.filterTreeNodes.Clear();
                        }
                        OnPacketRecieved(header);
                        this.filterTreeNodes.Add(new FilterTreeNode(buffer, ref bufferPos));
                        break;
                    case PacketTypes.TREENODE_END:
                        filterTreeNodeRequest = false;
                        OnPacketRecieved(header);
                        OnAllTreeNodesRecieved("All FilterTreeNodes have been recieved.");
                        break;
                    case PacketTypes.INIFILE_PARAMETER:
                        OnPacketRecieved(header);

                        break;
                    case PacketTypes.FILE:
                        OnPacketRecieved(header);
                        break;
                    case PacketTypes.DDCDRIVER:
                        OnPacketRecieved(header);
                        // Each driver packet carries two strings read in order, a driver name and
                        // its directories. DDCDRIVER_END then announces the full list as a
                        // DDCdriver parameter change.
                        string driver = Useful.PacketToString(buffer, ref bufferPos);
                        string dirs = Useful.PacketToString(buffer, ref bufferPos); 

                        ClientParameters.Parameters.DDCdrivers.Add(new DDCdriver(driver, dirs));
                        break;
                    case PacketTypes.DDCDRIVER_END:
                        OnPacketRecieved(header);
                        ClientParameters.Parameters.OnChanged(ParameterTypes.DDCdriver);
                        break;
                    case PacketTypes.CICODE_RESULT:
                        OnPacketRecieved(header);
                        break;
                    case PacketTypes.READ_LOCAL_TSC_RESULT:
                        OnPacketRecieved(header);
                        // PacketRecieved is raised twice for this packet: once with the bare
                        // header and once with the parsed result.
                        LocalTSCPacket localTSCPacket = new LocalTSCPacket();
                        localTSCPacket.DataToPacket(buffer, ref bufferPos);
                        OnPacketRecieved(localTSCPacket);
                        break;
                    case PacketTypes.WRITE_LOCAL_TSC_RESULT:
                        OnPacketRecieved(header);
                        int errorcode = Useful.PacketToInt(buffer, ref bufferPos);
                        string ErrorString = Useful.PacketToString(buffer, ref bufferPos);
                        break;
                    default:
                        OnPacketRecieved(header);
                        break;
                }
            }
        }

        public void SendRequestToServer(RequestPacketTypes request)
        {
            SendPacketToServer(new RequestPacket(request));
        }

        public void SendRequestToServer(RequestPacket request)
        {
            SendPacketToServer(request);
        }

        /// <summary>
        /// Builds one frame of header bytes, followed by the body when the packet implements
        /// IPacketData; any other packet goes out as its header alone. The header is the async
        /// state, so OnSentData can report which type was sent.
        /// </summary>
        public void SendPacketToServer(IPacket packet)
        {
            Header header = new Header(packet);
            if (client != null && client.Connected)
            {
                byte[] frame = header.PacketToData();

                if (packet is IPacketData)
                {
                    frame = Useful.JoinByteArray(frame, ((IPacketData)packet).PacketToData());
                }

                // The size error is thrown to the caller. In SaveChanges it stops the loop before
                // that item's Changed flag is cleared, so that item and the ones after it stay
                // marked.
                if (frame.Length > Constants.MAX_PACKET_SIZE)
                {
                    throw new Exception("Packetsize too big!");
                }

                try
                {
                    client.BeginSend(frame, 0, frame.Length, SocketFlags.None, new AsyncCallback(OnSentData), header);
                }
                catch (Exception e)
                {
                    OnMessage("Error in FTClient.SendpacketToServer: " + e.Message);
                }
            }
            else
            {
                // With no connected socket the packet is not queued. It is lost, and a reconnect
                // starts on this thread instead.
                Disconnect(true);
            }
        }
        #endregion

        #region Metoder
        #region Hantera eventtaggar
        /// <summary>
        /// Marks every field for sending, queues the tag until the server returns a handle, and
        /// sends it. The tag enters tSCTags only when TSCTAG_NEW_HANDLE arrives. Its flags are
        /// cleared after the packet data was taken, so SaveChanges does not send it again.
        /// </summary>
        public void AddNewTSCTag(TSCTag tag)
        {
            tag.UpdateEverything();
            
            this.newTSCTags.Enqueue(tag);
            
            OnMessage("New TSCTag added (" + this.newTSCTags.Count.ToString() + "): " + tag.Description);

            RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_TSCTAG);
            packet.AddPiggyData(tag.PacketToData());
            SendRequestToServer(packet);

            CheckCategory(tag.Category);
            tag.ClearUpdateFlags();
        }

        /// <summary>
        /// Sends at once instead of waiting for SaveChanges. Clearing the flags afterwards keeps
        /// SaveChanges from sending the same change again.
        /// </summary>
        public void UpdateTSCTag(TSCTag tag)
        {
            RequestPacket packet = new RequestPacket(RequestPacketTypes.PLEASE_UPDATE_TSCTAG);
            packet.AddPiggyData(tag.PacketToData());
            SendRequestToServer(packet);

            CheckCategory(tag.Category);
            tag.ClearUpdateFlags();
        }

        /// <summary>
        /// Adds a category only when no existing entry matches without regard to case, so "Pumps"
        /// is not added when "pumps" is present, and the first spelling stays. Null or empty names
        /// are ignored. The lock matters because socket callbacks and caller threads both get here.
        /// </summary>
        public void CheckCategory(String category)
        {
            lock(this.categories)
            {
                if (!string.IsNullOrEmpty(category))
                {
                    bool hasIt = false;
                    foreach (String cat in this.categories)
                    {
                        if (category.ToLower() == cat.ToLower())
                        {
                            hasIt = true;
                            break;
                        }
                    }
                    if (!hasIt)
                    {
                        this.categories.Add(category);
                        OnCategoriesUpdated("New Category: " + category);
                    }
                }
            }
        }

        #endregion

        #region TagSelection
        public void RefreshTreeNodes()
        {
            // The flag is set before the list is cleared and the request sent, so the first
            // incoming TREENODE does not clear the list a second time.
            filterTreeNodeRequest = true;

            filterTreeNodes.Clear();

            this.SendRequestToServer(new RequestPacket(RequestPacketTypes.REQUEST_TREENODES));
        }

        /// <summary>
        /// Stores the filter arguments so that RefreshTagSelection can rebuild the same selection
        /// after later tag changes.
        /// </summary>
        public void SetTagSelectionFilter(String filter, String categories, int weekSchedule, byte[] schedules)
        {
            this.tagSelectionFilter = new TagSelectionFilter(filter, categories, weekSchedule, schedules);
            this.tagSelection = GetTSCTagCollection(filter, categories, weekSchedule, schedules);
            
            OnTagSelectionChanged("Tag Selection Updated");
        }

        /// <summary>
        /// Repeats the last stored filter on the current tags. OnAllTSCTagsUpdated and
        /// OnAllTSCTagsRecieved call it, so the selection follows server updates.
        /// </summary>
        public void RefreshTagSelection()
        {
            this.tagSelection = GetTSCTagCollection(tagSelectionFilter.Filter, tagSelectionFilter.Categories, tagSelectionFilter.WeekSchedule, tagSelectionFilter.Schedules);

            OnTagSelectionChanged("Tag Selection Updated");
        }

        /// <summary>
        /// Empties the current selection in place but keeps the stored filter, so the next tag
        /// update fills it again.
        /// </summary>
        public void ClearTagSelection()
        {
            this.tagSelection.Clear();
            OnTagSelectionChanged("Tag Selection Updated");
        }
        #endregion

        #region CitectTags
        /// <summary>
        /// The old tags are removed before the request, so the CITECTTAG packets that follow build
        /// the list from empty.
        /// </summary>
        public void GetCitectTags(String filter)
        {
            this.citectTags.Clear();
            RequestPacket request = new RequestPacket(RequestPacketTypes.REQUEST_CITECTTAGS);
            request.AddPiggyData(Useful.StringToBytes(filter));
            SendRequestToServer(request);
        }
        #endregion

        #region Schedule index
        /// <summary>
        /// The location filter supports "*" only at the start and/or end, and every "*" is removed
        /// before matching. For example "A.B*" keeps locations starting with "A.B", "*B" keeps
        /// those ending with "B", "*B*" keeps those containing "B", and "A.B" keeps only an exact
        /// match. The categories argument is a comma list with spaces removed, matched exactly and
        /// case-sensitively. weekSchedule -1 means any; schedules null means any, else a tag must hold
        /// one of these calendar schedule ids (index + 16). Tags flagged as removed are left out, and
        /// the result is sorted by Description. categories and filter must not be null.
        /// </summary>
        public TSCTagCollection GetTSCTagCollection(String filter, String categories, int weekSchedule, byte[] schedules)
        {
            TSCTagCollection TSCFiltered = new TSCTagCollection();

            // Only spaces are removed before splitting, so "Pumps, Fans" gives Pumps and Fans,
            // while "Hot water" becomes "Hotwater" and cannot match a tag whose category contains
            // a space.
            string[] catarr = categories.Replace(" ", "").Split(',');
            string f = filter.Replace("*", "");

            foreach (TSCTag t in tSCTags.Where(t =>
                (string.IsNullOrEmpty(filter) || filter == "*" || (!filter.StartsWith("*") && !filter.EndsWith("*") && t.Location.Equals(f)) || (!filter.StartsWith("*") && filter.EndsWith("*") && t.Location.StartsWith(f)) || (filter.StartsWith("*") && !filter.EndsWith("*") && t.Location.EndsWith(f)) || (filter.StartsWith("*") && filter.EndsWith("*") && t.Location.Contains(f))) &&
                (string.IsNullOrEmpty(categories) || catarr.Contains(t.Category)) &&
                (weekSchedule == -1 || t.WeekSchedule == weekSchedule) &&
                (schedules == null || schedules.Any(s => t.GlobalPeriodSchedule.Contains(s))) &&
                (t.UpdateFlags & (int)TSCTagUpdateFlags.REMOVE) == (int)TSCTagUpdateFlags.NOTHING
            ).OrderBy(t => t.Description).ToList())
            {
                TSCFiltered.Add(t);
            }
            return TSCFiltered;
        }

        /// <summary>
        /// Blocks the calling thread, polling every 100 ms, until the server answers or the 2 s
        /// timeout fires, and returns -1 on timeout. On the socket read thread it would always time
        /// out, because that thread is the one that handles the answer.
        /// </summary>
        public int GetFirstFreeGlobalPeriodSchedule()
        {
            int result = -1;
 
            GetScheduleIndex(ScheduleIndexTypes.GLOBAL);

            while (!validIndex && !indexTimeOut)
            {
                Thread.Sleep(100);
            }

            if (validIndex)
            {
                result = this.newCalendarIndex;
            }

            return result;
        }

        /// <summary>
        /// Same request and wait as for global period schedules, for a free week schedule slot.
        /// </summary>
        public int GetFirstFreeWeekSchedule()
        {
            int result = -1;
            
            GetScheduleIndex(ScheduleIndexTypes.WEEK);

            while (!validIndex && !indexTimeOut)
            {
                Thread.Sleep(100);
            }

            if (validIndex)
            {
                result = this.newWeekIndex;
            }

            return result;
        }

        /// <summary>
        /// Same request and wait, for a free time schedule slot.
        /// </summary>
        public int GetFirstFreeTimeSchedule()
        {
            int result = -1;

            GetScheduleIndex(ScheduleIndexTypes.TIME);

            while (!validIndex && !indexTimeOut)
            {
                Thread.Sleep(100);
            }

            if (validIndex)
            {
                result = this.newTimeIndex;
            }

            return result;
        }
        #endregion

        #region Förgrening
        // skapa strängavvgränsade med egendefinierat avgränsartecken.
        public String GetFilterTreePathDescription(string sLocation)
        {
            // Builds a readable path from the tree node descriptions. With divider "." and
            // location "A.B.C", it looks up nodes "A", "A.B" and "A.B.C" in turn and joins their
            // descriptions with " / ". If a prefix has no node, the null lookup throws inside the
            // try, and the part built so far is returned.
            String sResult = "";
            try
            {
                // Only the first character of Divider is used to split, but the whole Divider
                // string is used to join prefixes again.
                string[] arrFilterPath = (sLocation).Split(ClientParameters.Parameters.Divider.ToCharArray()[0]);
                String sLocationToFind = "";

                foreach (String fp in arrFilterPath)
                {
                    if (sLocationToFind != "")
                    {
                        sLocationToFind += ClientParameters.Parameters.Divider;
                    }
                    sLocationToFind += fp;
                    FilterTreeNode fNode = this.FilterTreeNodes.Find(ft => ft.Filter == sLocationToFind);
                    if (sResult != "")
                    {
                        sResult += " / ";
                    }
                    sResult += fNode.Description;
                }
            }
            catch
            {
            }
            return sResult;
        }
        #endregion
        #endregion

        #region Metoder
        #region Buffer metoder
        /// <summary>
        /// Both flags are reset before the request goes out, so that an answer or a timeout from an
        /// earlier request does not end the next wait. The 2 s timer starts only after the send.
        /// </summary>
        public void GetScheduleIndex(ScheduleIndexTypes type)
        {
            this.indexTimeOutTimer.Stop();
            this.indexTimeOut = false;
            this.validIndex = false;
            switch (type)
            {
                case ScheduleIndexTypes.GLOBAL:
                    this.SendRequestToServer(new RequestPacket(RequestPacketTypes.REQUEST_FREE_GLOBALPERIODSCHEDULE_INDEX));
                    this.indexTimeOutTimer.Start();
                    break;
                case ScheduleIndexTypes.TIME:
                    this.SendRequestToServer(new RequestPacket(RequestPacketTypes.REQUEST_FREE_TIMESCHEDULE_INDEX));
                    this.indexTimeOutTimer.Start();
                    break;
                case ScheduleIndexTypes.WEEK:
                    this.SendRequestToServer(new RequestPacket(RequestPacketTypes.REQUEST_FREE_WEEKSCHEDULE_INDEX));
                    this.indexTimeOutTimer.Start();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Fires 5 s after a failed attempt, stops itself and dials again. A new failure in
        /// OnConnect starts it again, so retries go on every 5 s until a socket connects.
        /// </summary>
        private void conTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.OnMessage("Connection Timer Timeout");
            this.conTimer.Stop();
            Connect();
        }

        /// <summary>
        /// No KEEPALIVE packet arrived within 30 s. The link is treated as lost and a reconnect
        /// starts.
        /// </summary>
        private void keepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnMessage("Keep Alive Timer Timeout");
            this.keepAliveTimer.Stop();
            Disconnect(true);
        }

        /// <summary>
        /// Called once for each dialled socket, possibly on two threads at once in redundant mode.
        /// Success is read from pSocket.Connected, and the retry timer is stopped first so it does
        /// not dial again while this result is handled.
        /// </summary>
        public void OnConnect(IAsyncResult ar)
        {
            if (this.conTimer != null)
            {
                lock (this.conTimer)
                {
                    this.conTimer.Stop();
                }
            }

            Socket pSocket = (Socket)ar.AsyncState;
            try
            {
                // Callbacks that arrive after Disconnect began are ignored, so a connect finishing
                // late cannot revive a link being closed.
                if (!disconnecting)
                {
                    if (pSocket.Connected)
                    {
                        lock (this.conSettings)
                        {
                            // First socket wins: whichever callback takes the lock while
                            // ActiveConnection is still NONE becomes client.
                            if (this.conSettings.ActiveConnection == ActiveConnectionType.NONE)
                            {
                                if (pSocket == this.primarySocket)
                                {
                                    this.conSettings.ActiveConnection = ActiveConnectionType.PRIMARY;
                                    OnConnected("Primary Connection established.");
                                    this.keepAliveTimer.Start();
                                }
                                else
                                {
                                    this.conSettings.ActiveConnection = ActiveConnectionType.REDUNDANT;
                                    OnConnected("Redundant Connection established.");
                                    this.keepAliveTimer.Start();
                                }

                                this.client = pSocket;
                                // Only the socket that won starts the read loop. Reading always
                                // uses this.client, so a losing socket must not start one.
                                this.WaitForData(null);
                            }
                            else //Connection was already established on the other socket
                            {
                                pSocket.Disconnect(false);
                            }
                        }
                    }
                    else
                    {
                        // Each failed socket reports which server failed and is closed. The retry
                        // timer is started at most once, even when both redundant sockets fail.
                        if (pSocket == this.primarySocket)
                        {
                            OnDisconnected("Primary Connection failed.");
                        }
                        else
                        {
                            OnDisconnected("Redundant Connection failed.");
                        }
                        pSocket.Close();

                        lock (this.conSettings)
                        {
                            lock (this.conTimer)
                            {
                                //Only do this if we're not connected or if the other socket hasn't started the timer yet
                                if (this.conSettings.ActiveConnection == ActiveConnectionType.NONE && !this.conTimer.Enabled)
                                {
                                    this.conTimer.Start(); //Start the timer which will try to connect again
                                    this.keepAliveTimer.Stop();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception while handling the result is reported as a failed connection, and
                // the keep-alive watchdog is stopped.
                OnDisconnected("Connection failed: " + e.Message);
                if (this.keepAliveTimer != null)
                {
                    this.keepAliveTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Reads one packet in two phases through the same PacketBuffer. First the header is
        /// gathered until the buffer is full; then ProcessHeader runs and, if the header gives a
        /// body length, the body is gathered the same way. A 100-byte body arriving as 60 and then
        /// 40 bytes waits after the first callback and is processed after the second.
        /// </summary>
        public void OnRecievedData(IAsyncResult ar)
        {
            PacketBuffer pBuffer = (PacketBuffer)ar.AsyncState;
            try
            {
                int bytesRecieved = this.client.EndReceive(ar);

                if (bytesRecieved > 0)
                {
                    pBuffer.BytesRecieved += bytesRecieved;

                    if (pBuffer.BytesRecieved == pBuffer.Buffer.Length) //Packet is complete
                    {
                        if (pBuffer.HeaderRecieved) //We've already received the header for this packet
                        {
                            this.ProcessData(pBuffer);
                            // Each packet gets a fresh buffer, so no bytes of one packet carry
                            // over into the next.
                            pBuffer = new PacketBuffer();
                            WaitForData(pBuffer);
                        }
                        else //We've not received the header
                        {
                            pBuffer.ProcessHeader();
                            if (pBuffer.Header.Length > 0) //We've received the header and expect the packet data to be longer than 0 bytes, otherwise ignore
                            {
                                WaitForData(pBuffer);
                            }
                            else //Packet contains no data, process now
                            {
                                // A header whose length is not above zero has no body to wait for,
                                // so it is handled right away.
                                this.ProcessData(pBuffer);
                                pBuffer = new PacketBuffer();
                                WaitForData(pBuffer);
                            }
                        }
                    }
                    else //Vänta på mer data
                    {
                        WaitForData(pBuffer);
                    }
                }
                else //An incoming connection needs to be closed
                {
                    // Zero bytes means the server closed the link. A reconnect starts unless this
                    // client is the one disconnecting.
                    if (!disconnecting)
                    {
                        Disconnect(true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes a send started in SendPacketToServer and reports its header type, except for
        /// NONE. Errors are swallowed.
        /// </summary>
        public void OnSentData(IAsyncResult ar)
        {
            try
            {
                Header h = (Header)ar.AsyncState;
                this.client.EndSend(ar);

                if (h.Type != PacketTypes.NONE)
                {
                    OnPacketSent(h);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs 1 s after the last TSCTAG_UPDATE. The bulk event is raised only if a non-status
        /// update came in, then the flag is reset for the next burst.
        /// </summary>
        private void tmrUpdateTscTags_Elapsed(object sender, ElapsedEventArgs e)
        {
            tmrUpdateTscTags.Stop();

            if (!onlyStatusUpdate)
            {
                OnAllTSCTagsUpdated("TSCTags have been updated.");
            }
            onlyStatusUpdate = true;
        }
        #endregion

        #region Raise Events
        /// <summary>
        /// Each subscriber is started separately with BeginInvoke, so a slow handler does not hold
        /// up the socket thread or the other handlers. EndInvoke is never called, so exceptions
        /// thrown by handlers do not come back here. The other On... methods follow this same
        /// pattern.
        /// </summary>
        public void OnConnected(String message)
        {
            if (Connected != null)
            {
                foreach (NotificationEventHandler hnd in Connected.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnDisconnected(String message)
        {
            if (Disconnected != null)
            {
                foreach (NotificationEventHandler hnd in Disconnected.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        /// <summary>
        /// Takes both bare headers and parsed packets; ProcessData raises it once for almost every
        /// incoming packet.
        /// </summary>
        public void OnPacketRecieved(IPacket packet)
        {
            if (PacketRecieved != null)
            {
                foreach (PacketRecievedEventHandler hnd in PacketRecieved.GetInvocationList())
                {
                    hnd.BeginInvoke(packet, null, null);
                }     
            }
        }

        public void OnPacketSent(IPacket packet)
        {
            if (PacketSent != null)
            {
                foreach (PacketSentEventHandler hnd in PacketSent.GetInvocationList())
                {
                    hnd.BeginInvoke(packet, null, null);
                }
            }
        }

        public void OnInitialization(String message)
        {
            if (Initialization != null)
            {
                foreach (NotificationEventHandler hnd in Initialization.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        /// <summary>
        /// Marks loading as done before raising the event, so handlers already see Initialized as
        /// true and ClientInitialization as false. The keep-alive watchdog is started again.
        /// </summary>
        public void OnClientInitialized(String message)
        {
            this.clientInitialization = false;
            this.initialized = true;
            if (ClientInitialized != null)
            {
                foreach (NotificationEventHandler hnd in ClientInitialized.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }

            this.keepAliveTimer.Start();
        }

        /// <summary>
        /// Outside initialization the event is raised and the selection refreshed only when someone
        /// subscribes. During initialization no event is raised; the tree nodes are requested as
        /// the next load step.
        /// </summary>
        public void OnAllTSCTagsRecieved(String message)
        {
            if (!clientInitialization)
            {
                if (AllTSCTagsRecieved != null)
                {
                    foreach (NotificationEventHandler hnd in AllTSCTagsRecieved.GetInvocationList())
                    {
                        hnd.BeginInvoke(message, null, null);
                    }

                    RefreshTagSelection();
                }
            }
            else
            {
                SendRequestToServer(RequestPacketTypes.REQUEST_TREENODES);
            }
        }

        /// <summary>
        /// Called after a handle arrives and after a burst of updates. The selection is refreshed
        /// whether or not anyone subscribes.
        /// </summary>
        public void OnAllTSCTagsUpdated(String message)
        {
            if (AllTSCTagsUpdated != null)
            {
                foreach (NotificationEventHandler hnd in AllTSCTagsUpdated.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }

            RefreshTagSelection();
        }

        public void OnTagSelectionChanged(String message)
        {
            if (TagSelectionChanged != null)
            {
                foreach (NotificationEventHandler hnd in TagSelectionChanged.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnCitectTagsRecieved(String message)
        {
            if (CitectTagsRecieved != null)
            {
                foreach (NotificationEventHandler hnd in CitectTagsRecieved.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnServerStatusChanged(ServerStatusPacket status)
        {
            if (ServerStatusChanged != null)
            {
                foreach (ServerStatusEventHandler hnd in ServerStatusChanged.GetInvocationList())
                {
                    hnd.BeginInvoke(status, null, null);
                }
            }
        }

        /// <summary>
        /// During initialization, every global period schedule packet advances the chain by
        /// requesting the time schedules.
        /// </summary>
        public void OnGlobalPeriodScheduleRecieved(int index)
        {
            if (!clientInitialization)
            {
                if (GlobalPeriodScheduleRecieved != null)
                {
                    foreach (ScheduleRecievedEventHandler hnd in GlobalPeriodScheduleRecieved.GetInvocationList())
                    {
                        hnd.BeginInvoke(index, null, null);
                    }
                }
            }
            else
            {
                SendRequestToServer(RequestPacketTypes.REQUEST_TIMESCHEDULE);
            }
        }

        /// <summary>
        /// During initialization, every time schedule packet requests the week schedules.
        /// </summary>
        public void OnTimeScheduleRecieved(int index)
        {
            if (!clientInitialization)
            {
                if (TimeScheduleRecieved != null)
                {
                    foreach (ScheduleRecievedEventHandler hnd in TimeScheduleRecieved.GetInvocationList())
                    {
                        hnd.BeginInvoke(index, null, null);
                    }
                }
            }
            else
            {
                SendRequestToServer(RequestPacketTypes.REQUEST_WEEKSCHEDULE);
            }
        }

        /// <summary>
        /// During initialization, every week schedule packet requests all tags. Both filter entries
        /// are "*" here rather than the client filter in tSCFilter, so the full tag list is loaded.
        /// </summary>
        public void OnWeekScheduleRecieved(int index)
        {
            if (!clientInitialization)
            {
                if (WeekScheduleRecieved != null)
                {
                    foreach (ScheduleRecievedEventHandler hnd in WeekScheduleRecieved.GetInvocationList())
                    {
                        hnd.BeginInvoke(index, null, null);
                    }
                }
            }
            else
            {
                RequestPacket packet = new RequestPacket(RequestPacketTypes.REQUEST_TSCTAGS);
                FilterPacket fPacket = new FilterPacket(2);
                fPacket.Filters[0] = "*";
                fPacket.Filters[1] = "*";
                packet.AddPiggyData(fPacket.PacketToData());
                SendRequestToServer(packet);
            }
        }

        public void OnSendingData(String message)
        {
            if (SendingData != null)
            {
                foreach (NotificationEventHandler hnd in SendingData.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnRecievingData(String message)
        {
            if (RecievingData != null)
            {
                foreach (NotificationEventHandler hnd in RecievingData.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnAllSpecialDaysRecieved(String message)
        {
            if (AllSpecialDaysRecieved != null)
            {
                foreach (NotificationEventHandler hnd in AllSpecialDaysRecieved.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        /// <summary>
        /// Nodes with an empty Name are removed, and an error box is shown, only when someone
        /// subscribes to AllTreeNodesRecieved. The loop advances i only when nothing was removed,
        /// so for names "x", "", "y" it checks index 0, removes index 1 and then checks "y" at
        /// index 1.
        /// </summary>
        public void OnAllTreeNodesRecieved(String message)
        {
            if (AllTreeNodesRecieved != null)
            {
                Boolean hasError = false;
                for (int i = 0; i < filterTreeNodes.Count; )
                {
                    if (filterTreeNodes[i].Name == "")
                    {
                        filterTreeNodes.RemoveAt(i);
                        hasError = true;
                    }
                    else
                    {
                        i++;
                    }
                }
                if (hasError)
                {
                    // The message box is modal and runs on the thread handling this packet,
                    // usually the socket read thread. No further packets are read until it is
                    // closed.
                    System.Windows.Forms.MessageBox.Show(FlexTime.Client.LS.Lang["ErrorOccurred", "Ett fel har uppstått: "] + "Node name is missing. Node tree needs to be repaired", FlexTime.Client.LS.Lang["ErrorMessage", "Felmeddelande"], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                foreach (NotificationEventHandler hnd in AllTreeNodesRecieved.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }

            // The tree node list is the last stage of the load chain. Loading is marked complete
            // here, and the special days are then requested outside that chain.
            if (clientInitialization)
            {
                OnClientInitialized("Initialization Complete");
                this.SendRequestToServer(RequestPacketTypes.REQUEST_SPECIALDAYS);
            }
        }

        public void OnChanged(String message)
        {
            if (Changed != null)
            {
                foreach (NotificationEventHandler hnd in Changed.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnCategoriesUpdated(String message)
        {
            if (CategoriesUpdated != null)
            {
                foreach (NotificationEventHandler hnd in CategoriesUpdated.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnMessage(String message)
        {
            if (Message != null)
            {
                foreach (NotificationEventHandler hnd in Message.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        public void OnError(String message)
        {
            if (Error != null)
            {
                foreach (NotificationEventHandler hnd in Error.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
             
        }

        public void OnCurrentTagFilterChanged(string message)
        {
            if (CurrentTagFilterChanged != null)
            {
                foreach (NotificationEventHandler hnd in CurrentTagFilterChanged.GetInvocationList())
                {
                    hnd.BeginInvoke(message, null, null);
                }
            }
        }

        /// <summary>
        /// Raised only for updates that carry the STATUS flag alone, and before the tag list is
        /// updated.
        /// </summary>
        public void OnTSCTagStatusChanged(TSCTag tag)
        {
            if (TSCTagStatusChanged != null)
            {
                foreach (TSCTagStatusEventHandler hnd in TSCTagStatusChanged.GetInvocationList())
                {
                    hnd.BeginInvoke(tag, null, null);
                }
            }
        }
        #endregion
        #endregion
    }
}
