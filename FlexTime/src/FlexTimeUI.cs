/*
 * Hosts the program's pages in one panel, switched from a toolbar, and joins them to the shared
 * client, parameter and language objects. The host drives it through Action and Connect and hears
 * back through the Error and Request events. Client events arrive on worker threads and are passed
 * to the GUI thread with BeginInvokeIfAlive before they touch controls or reach the host. Page
 * edits flow through their Changed events to CheckSave, which enables Save; Save has every page
 * push its edits and then the client send them. Every handler added in the constructor is removed
 * in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FlexTime.Client;

namespace FlexTime
{
    /// <summary>
    /// The control FlexTimeAx shows: holds the pages and joins them to the client library. Events
    /// to the host (Error, Request) are raised on the GUI thread.
    /// </summary>
    public class FlexTimeUI : UserControl, IFlexTimeServer, IFlexTimeLocal, ILanguageSupport
    {
        /// <summary>
        /// The one instance FtUI hands out; it is replaced only after it has been disposed.
        /// </summary>
        private static FlexTimeUI ftUI;

        /// <summary>
        /// Language files lie beside the assembly, one per language: the Language parameter's
        /// value with this extension, e.g. sv-se.lng.
        /// </summary>
        private const string LANGUAGE_EXTENSION = ".lng";

        private ToolStrip toolStrip1;
        private ToolStripButton tsbLocal;
        private ToolStripButton tsbGlobal;
        private ToolStripButton tsbSystemSetup;
        private ToolStripButton tsbDebug;
        private ToolStripButton tsbSchedules;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbSave;
        private ToolStripButton tsbHelp;
        private ToolStripButton tsbExit;
        private ToolStripComboBox tscbCommunity;
        private ToolStripComboBox tscbLanguage;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel tsslStatus;
        private ToolStripProgressBar tspbLoad;
        private Panel pnlPage;

        private LocalTimeSchedule localTimeSchedule;
        private GlobalTimeSchedule globalTimeSchedule;
        private FlexTimeSetup flexTimeSetup;
        private DebugCtrl debugCtrl;
        private SchedulePage schedulePage;
        /// <summary>
        /// The pages whose SaveNeeded, SaveChanges and Changed take part in saving; debugCtrl can
        /// be shown but is not listed, so it never counts as unsaved.
        /// </summary>
        private IFlexTimeUIComponent[] pages;
        /// <summary>
        /// True while code refills the two combo boxes, so their SelectedIndexChanged handlers do
        /// not write the filled-in selection back to the client or the parameters.
        /// </summary>
        private bool filling = false;

        /// <summary>
        /// Both events are raised only on the GUI thread, through OnError and OnRequest.
        /// </summary>
        public event ErrorEventHandler Error;
        public event RequestEventHandler Request;

        /// <summary>
        /// A new instance when the cached one is missing or disposed (FlexTimeAx disposes it on
        /// Close and asks again).
        /// </summary>
        public static FlexTimeUI FtUI
        {
            get
            {
                if (ftUI == null || ftUI.IsDisposed)
                {
                    ftUI = new FlexTimeUI();
                }
                return ftUI;
            }
        }

        public FlexTimeUI()
        {
            // Every control that re-enters itself with Invoke compares against this id, so it is
            // set before any page is made.
            ClientParameters.Parameters.GUIThreadID = Thread.CurrentThread.ManagedThreadId;

            InitializeComponent();
            // Reading Handle creates the window handle now, on this thread, so Invoke and
            // BeginInvoke work for events that arrive before the control is first shown, and
            // BeginInvokeIfAlive sees IsHandleCreated as true; p itself is not used.
            IntPtr p = this.Handle;

            debugCtrl = new DebugCtrl();
            // The pages' handles are made here as well, so they belong to the GUI thread and not
            // to whichever thread first touches them.
            p = debugCtrl.Handle;
            localTimeSchedule = new LocalTimeSchedule();
            p = localTimeSchedule.Handle;
            localTimeSchedule.Request += new FlexTimeEventHandler(localTimeSchedule_Request);
            localTimeSchedule.Save += new FlexTimeEventHandler(localTimeSchedule_Save);
            // ForceSave goes to the same handler, so it too writes only when the local page
            // reports SaveNeeded.
            localTimeSchedule.ForceSave += new FlexTimeEventHandler(localTimeSchedule_Save);
            globalTimeSchedule = new GlobalTimeSchedule();
            p = globalTimeSchedule.Handle;
            flexTimeSetup = new FlexTimeSetup();
            schedulePage = new SchedulePage();
            p = schedulePage.Handle;
            pages = new IFlexTimeUIComponent[] { localTimeSchedule, globalTimeSchedule, flexTimeSetup, schedulePage };
            foreach (IFlexTimeUIComponent page in pages)
            {
                // Any page edit refreshes the Save button.
                page.Changed += new FlexTimeEventHandler(CheckSave);
            }

            // The client, the parameters and the language object are reached through static
            // members and outlive this control, so each of these subscriptions is undone in
            // Dispose; otherwise a disposed instance would keep receiving their events.
            FTClient.Client.Changed += new NotificationEventHandler(client_Changed);
            FTClient.Client.Error += new NotificationEventHandler(client_Error);
            FTClient.Client.Message += new NotificationEventHandler(client_Message);
            FTClient.Client.Connected += new NotificationEventHandler(client_Status);
            FTClient.Client.Disconnected += new NotificationEventHandler(client_Status);
            FTClient.Client.RecievingData += new NotificationEventHandler(client_Status);
            FTClient.Client.SendingData += new NotificationEventHandler(client_Status);
            FTClient.Client.Initialization += new NotificationEventHandler(client_Initialization);
            FTClient.Client.ClientInitialized += new NotificationEventHandler(client_ClientInitialized);
            LS.Lang.Error += new LanguageErrorEventHandler(client_Error);
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            ClientParameters.Parameters.Request += new Client.RequestEventHandler(parameters_Request);

            // LayoutToolStrip runs only after all pages exist, because it calls
            // schedulePage.LayoutPage and may put any page in the panel.
            InitLanguage();
            LayoutToolStrip();
        }

        #region IFlexTimeLocal Members

        public void Action(ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.InitActiveX:
                    // The name is the Language parameter plus the extension, in the assembly's
                    // folder; with no such file nothing is loaded and the current texts stay.
                    string file = Path.Combine(LanguageFolder, ClientParameters.Parameters.Language + LANGUAGE_EXTENSION);
                    if (File.Exists(file))
                    {
                        LS.Lang.Load(file, false);
                    }
                    // Runs again so the toolbar, the language list and the start page follow the
                    // parameters as they are at this point.
                    LayoutToolStrip();
                    break;
                case ActionTypes.Connect:
                    Connect();
                    break;
                case ActionTypes.Disconnect:
                    Disconnect();
                    break;
                case ActionTypes.LoadTree:
                    FTClient.Client.RefreshTreeNodes();
                    break;
                case ActionTypes.LoadSchedule:
                    // The host has written Monday..Holiday after Request(WeekSchedule).
                    localTimeSchedule.LoadTidkanal();
                    break;
                case ActionTypes.Close:
                    CloseUI();
                    break;
            }
        }

        #endregion

        #region IFlexTimeServer Members

        /// <summary>
        /// ServerMode Single and Redundant connect to the servers the parameters name; Local makes
        /// no connection.
        /// </summary>
        public void Connect()
        {
            // Any other ServerMode returns before the try, so no connection is made and no error
            // is raised.
            ClientParameters par = ClientParameters.Parameters;
            ConnectionSettings settings;
            switch (par.ServerMode)
            {
                case ServerModeTypes.Single:
                    settings = ConnectionSettings.SingleSetup(par.PrimaryIP, par.PrimaryPort, par.ServerNames, par.SelectedServer);
                    break;
                case ServerModeTypes.Redundant:
                    settings = ConnectionSettings.RedundantSetup(par.PrimaryIP, par.PrimaryPort, par.RedundantIP, par.RedundantPort, par.ServerNames, par.SelectedServer);
                    break;
                default:
                    return;
            }
            try
            {
                // The setups give NoServerSetup when an address or port cannot be read.
                if (settings.ConnectionType == ConnectionType.NONE)
                {
                    throw new Exception(LS.Lang["NoServerAddress", "Serverns adress kan inte läsas."]);
                }
                FTClient.Client.Connect(settings);
            }
            catch (Exception ex)
            {
                // Failures, including a client Connect that throws, reach the host as a Connection
                // error and are not rethrown.
                OnError(new ClientError(ErrorTypes.Connection, ex.Message));
            }
        }

        public void ReConnect()
        {
            // Differs from Disconnect only in the flag passed to the client.
            FTClient.Client.Disconnect(true);
        }

        public void Disconnect()
        {
            FTClient.Client.Disconnect(false);
        }

        #endregion

        #region Local page: the controller's schedule

        /// <summary>
        /// The controller's schedule goes through the server when it offers that, else through the
        /// host (RequestString names the controller).
        /// </summary>
        private bool LocalScheduleThroughServer
        {
            // Both must hold, the client's UseJavascriptForLocalTSC and no
            // AlwaysUseEventForLocalTSC parameter; if either fails the request goes to the host
            // instead.
            get { return FTClient.Client.UseJavascriptForLocalTSC && !ClientParameters.Parameters.AlwaysUseEventForLocalTSC; }
        }

        private void localTimeSchedule_Request()
        {
            if (LocalScheduleThroughServer)
            {
                // The read goes to the server as a request packet carrying the page's own read
                // data.
                RequestPacket packet = new RequestPacket(RequestPacketTypes.READ_LOCAL_TSC);
                packet.AddPiggyData(localTimeSchedule.GetLocalReadPacketData());
                FTClient.Client.SendRequestToServer(packet);
            }
            else
            {
                OnRequest(new ClientRequest(RequestTypes.WeekSchedule, localTimeSchedule.RequestString));
            }
        }

        /// <summary>
        /// Only an edited controller schedule is written: Save runs every page's SaveChanges.
        /// </summary>
        private void localTimeSchedule_Save()
        {
            if (!localTimeSchedule.SaveNeeded)
                return;
            if (LocalScheduleThroughServer)
            {
                RequestPacket packet = new RequestPacket(RequestPacketTypes.WRITE_LOCAL_TSC);
                packet.AddPiggyData(localTimeSchedule.GetLocalSavePacketData());
                FTClient.Client.SendRequestToServer(packet);
            }
            else
            {
                OnRequest(new ClientRequest(RequestTypes.Save, localTimeSchedule.RequestString));
            }
        }

        #endregion

        #region Save, Help, Close

        /// <summary>
        /// True as soon as one page reports unsaved edits, else whatever the client reports; the
        /// client is asked last.
        /// </summary>
        private bool SaveNeeded
        {
            get
            {
                foreach (IFlexTimeUIComponent page in pages)
                {
                    if (page.SaveNeeded) return true;
                }
                return FTClient.Client.SaveNeeded;
            }
        }

        private void CheckSave()
        {
            // Page and client events may come from a worker thread; BeginInvoke queues the refresh
            // without making that thread wait.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                BeginInvokeIfAlive(new FlexTimeEventHandler(CheckSave));
                return;
            }
            tsbSave.Enabled = SaveNeeded;
        }

        private void client_Changed(string message)
        {
            CheckSave();
        }

        private void Save()
        {
            // Pages write their edits first, so the client's SaveChanges below sends them too;
            // ClearSave runs before that send, even when the send then fails.
            foreach (IFlexTimeUIComponent page in pages)
            {
                page.SaveChanges();
            }
            flexTimeSetup.ClearSave();
            try
            {
                FTClient.Client.SaveChanges();
            }
            catch (Exception ex)
            {
                // A failed send becomes an Error event for the host, and CheckSave still runs, so
                // the button shows what remains unsaved.
                OnError(new ClientError(ErrorTypes.General, ex.Message));
            }
            CheckSave();
        }

        /// <summary>
        /// Asks whether to save when something is unsaved (Cancel keeps the control open), then
        /// disconnects and asks the host to close.
        /// </summary>
        private void CloseUI()
        {
            // No closes without saving. Yes saves and then closes even if the save failed, since
            // Save reports failures as an event and does not throw.
            if (SaveNeeded)
            {
                DialogResult answer = MessageBox.Show(this, LS.Lang["SaveChanges", "Vill du spara ändringarna?"], LS.Lang["SaveChangesCaption", "Spara?"], MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel) return;
                if (answer == DialogResult.Yes) Save();
            }
            Disconnect();
            // The Close request goes last, after the connection is closed.
            OnRequest(new ClientRequest(RequestTypes.Close, ""));
        }

        private void tsbSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            OnRequest(new ClientRequest(RequestTypes.Help, ""));
        }

        /// <summary>
        /// The host disposes this control on Close, so the close runs after the click is done.
        /// </summary>
        private void tsbExit_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(CloseUI));
        }

        #endregion

        #region Pages, community and language

        /// <summary>
        /// Reads the parameters' Show flags, refills the two combo boxes and picks the start page;
        /// it runs at construction and again on InitActiveX.
        /// </summary>
        private void LayoutToolStrip()
        {
            ClientParameters par = ClientParameters.Parameters;
            tsbLocal.Visible = par.ShowLocal;
            tsbGlobal.Visible = par.ShowServer;
            tsbSystemSetup.Visible = par.ShowSettings;
            // The debug page has no flag of its own and follows ShowSettings.
            tsbDebug.Visible = par.ShowSettings;
            tsbSchedules.Visible = par.ShowSchedules;
            schedulePage.LayoutPage();
            tsbExit.Visible = par.ShowExitButton;
            tscbCommunity.Visible = par.ShowCommunitySwitch;
            tscbLanguage.Visible = par.ShowLanguage;

            filling = true;
            tscbLanguage.Items.Clear();
            // Every file with the extension beside the assembly becomes a language choice, named
            // without the extension.
            foreach (string file in Directory.GetFiles(LanguageFolder, "*" + LANGUAGE_EXTENSION))
            {
                tscbLanguage.Items.Add(Path.GetFileNameWithoutExtension(file));
            }
            // Set while filling is true, so showing the current language does not load it again.
            tscbLanguage.SelectedItem = par.Language;
            filling = false;
            FillCommunities();

            // The first page whose flag is set opens, in the order setup, local, global,
            // schedules; with none set, the panel is emptied. The debug page is never chosen here.
            if (par.ShowSettings)
            {
                ShowPage(flexTimeSetup, tsbSystemSetup);
            }
            else if (par.ShowLocal)
            {
                ShowPage(localTimeSchedule, tsbLocal);
            }
            else if (par.ShowServer)
            {
                ShowPage(globalTimeSchedule, tsbGlobal);
            }
            else if (par.ShowSchedules)
            {
                ShowPage(schedulePage, tsbSchedules);
            }
            else
            {
                pnlPage.Controls.Clear();
            }
            CheckSave();
        }

        private string LanguageFolder
        {
            // The assembly's own folder, so the language files are found whatever the working
            // folder is.
            get { return Path.GetDirectoryName(typeof(FlexTimeUI).Assembly.Location); }
        }

        private void ShowPage(Control page, ToolStripButton button)
        {
            // Showing the page already in the panel only refreshes the buttons. Clear takes the
            // old page out without disposing it, so it keeps its state for the next time it is
            // shown.
            if (!pnlPage.Controls.Contains(page))
            {
                pnlPage.Controls.Clear();
                page.Dock = DockStyle.Fill;
                pnlPage.Controls.Add(page);
            }
            tsbLocal.Checked = (button == tsbLocal);
            tsbGlobal.Checked = (button == tsbGlobal);
            // The Global page takes edits (its tag menu, picked days) only while it is shown.
            globalTimeSchedule.Active = (page == globalTimeSchedule);
            tsbSystemSetup.Checked = (button == tsbSystemSetup);
            tsbDebug.Checked = (button == tsbDebug);
            tsbSchedules.Checked = (button == tsbSchedules);
        }

        private void tsbLocal_Click(object sender, EventArgs e)
        {
            ShowPage(localTimeSchedule, tsbLocal);
        }

        private void tsbGlobal_Click(object sender, EventArgs e)
        {
            ShowPage(globalTimeSchedule, tsbGlobal);
        }

        private void tsbSystemSetup_Click(object sender, EventArgs e)
        {
            ShowPage(flexTimeSetup, tsbSystemSetup);
        }

        private void tsbDebug_Click(object sender, EventArgs e)
        {
            ShowPage(debugCtrl, tsbDebug);
        }

        private void tsbSchedules_Click(object sender, EventArgs e)
        {
            ShowPage(schedulePage, tsbSchedules);
        }

        private void FillCommunities()
        {
            filling = true;
            tscbCommunity.Items.Clear();
            foreach (string community in FTClient.Client.Communities)
            {
                tscbCommunity.Items.Add(community);
            }
            // An active community beyond the list, e.g. 3 with three names, leaves no selection
            // instead of setting an index that is out of range.
            if (FTClient.Client.ActiveCommunity < tscbCommunity.Items.Count)
            {
                tscbCommunity.SelectedIndex = FTClient.Client.ActiveCommunity;
            }
            filling = false;
        }

        private void tscbCommunity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!filling)
            {
                // Only a user's choice reaches the client.
                FTClient.Client.ActiveCommunity = tscbCommunity.SelectedIndex;
            }
        }

        private void tscbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!filling && tscbLanguage.SelectedItem != null)
            {
                // The parameter is set first, so the file name below is built from the new
                // language; that name was listed from a file found in the same folder.
                ClientParameters.Parameters.SetParameter(ParameterTypes.Language, (string)tscbLanguage.SelectedItem);
                LS.Lang.Load(Path.Combine(LanguageFolder, ClientParameters.Parameters.Language + LANGUAGE_EXTENSION), false);
            }
        }

        public void InitLanguage()
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                // Invoke, not BeginInvoke, so the texts are set before the thread that raised the
                // language event goes on.
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            tsbLocal.Text = LS.Lang["LocalSchedules", "Tidkanaler"];
            tsbGlobal.Text = LS.Lang["GlobalSchedules", "Globala tidkanaler"];
            tsbSystemSetup.Text = LS.Lang["SystemSetup", "Systeminställningar"];
            tsbDebug.Text = LS.Lang["Debug", "Felsökning"];
            tsbSchedules.Text = LS.Lang["ScheduleSetup", "Scheman"];
            tsbSave.Text = LS.Lang["Save", "Spara"];
            tsbHelp.Text = LS.Lang["Help", "Hjälp"];
            tsbExit.Text = LS.Lang["Exit", "Avsluta"];
            tscbCommunity.ToolTipText = LS.Lang["Community", "Community"];
            tscbLanguage.ToolTipText = LS.Lang["Language", "Språk"];
        }

        #endregion

        #region Client events

        private void client_Status(string message)
        {
            // Connection and data events show their message with no image and no load bar.
            BeginInvokeIfAlive(new ChangeStatus(SetStatus), null, message, false, 0);
        }

        private void client_Initialization(string message)
        {
            // Initialization messages show the running load bar.
            BeginInvokeIfAlive(new ChangeStatus(SetStatus), null, message, true, 0);
        }

        private void client_ClientInitialized(string message)
        {
            // Once the client is initialized the load bar is hidden and the community list is
            // refilled from the client.
            BeginInvokeIfAlive(new ChangeStatus(SetStatus), null, message, false, 0);
            BeginInvokeIfAlive(new MethodInvoker(FillCommunities));
        }

        /// <summary>
        /// Fits ChangeStatus: the status text, its image and whether the load bar runs.
        /// </summary>
        private void SetStatus(Image image, string status, bool loadbar, int buttons)
        {
            tsslStatus.Image = image;
            tsslStatus.Text = status;
            tspbLoad.Visible = loadbar;
        }

        private void client_Message(string message)
        {
            // The debug page may already be disposed while client events still come in.
            if (!debugCtrl.IsDisposed) debugCtrl.AddToLog(message);
        }

        private void client_Error(string message)
        {
            if (!debugCtrl.IsDisposed) debugCtrl.AddToLog(message);
            // Client and language errors go both to the debug log and, as General errors, to the
            // host.
            OnError(new ClientError(ErrorTypes.General, message));
        }

        private void parameters_Request(RequestTypes type, string data)
        {
            // Requests raised by the parameters go to the host unchanged.
            OnRequest(new ClientRequest(type, data));
        }

        private void OnError(ClientError error)
        {
            // Called from worker threads too; the event is then raised later on the GUI thread,
            // and not at all once the control is disposed. OnRequest below follows the same rule.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                BeginInvokeIfAlive(new ErrorEventHandler(OnError), error);
                return;
            }
            // With no handler the host did not subscribe and the error is dropped.
            if (Error != null) Error(error);
        }

        private void OnRequest(ClientRequest request)
        {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                BeginInvokeIfAlive(new RequestEventHandler(OnRequest), request);
                return;
            }
            if (Request != null) Request(request);
        }

        /// <summary>
        /// Client events keep coming on worker threads while the host tears this control down.
        /// </summary>
        private void BeginInvokeIfAlive(Delegate method, params object[] args)
        {
            try
            {
                // The check and the catches both matter, because the handle can go between the
                // check and BeginInvoke; either exception then drops the call quietly.
                if (!this.IsDisposed && this.IsHandleCreated) this.BeginInvoke(method, args);
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing runs whether or not disposing is true, so the shared objects stop
            // calling this instance in both cases. A new delegate with the same target and method
            // removes the one that was added.
            FTClient.Client.Changed -= new NotificationEventHandler(client_Changed);
            FTClient.Client.Error -= new NotificationEventHandler(client_Error);
            FTClient.Client.Message -= new NotificationEventHandler(client_Message);
            FTClient.Client.Connected -= new NotificationEventHandler(client_Status);
            FTClient.Client.Disconnected -= new NotificationEventHandler(client_Status);
            FTClient.Client.RecievingData -= new NotificationEventHandler(client_Status);
            FTClient.Client.SendingData -= new NotificationEventHandler(client_Status);
            FTClient.Client.Initialization -= new NotificationEventHandler(client_Initialization);
            FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_ClientInitialized);
            LS.Lang.Error -= new LanguageErrorEventHandler(client_Error);
            LS.Lang.Initialize -= new LanguageInitEventHandler(InitLanguage);
            ClientParameters.Parameters.Request -= new Client.RequestEventHandler(parameters_Request);
            // Only the page in pnlPage is a child control that base.Dispose reaches, so every page
            // is disposed here explicitly.
            if (disposing)
            {
                localTimeSchedule.Dispose();
                globalTimeSchedule.Dispose();
                flexTimeSetup.Dispose();
                debugCtrl.Dispose();
                schedulePage.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlPage is added before the two strips, so the strips dock first at the edges and the
        /// panel fills the space between them. Save starts disabled until CheckSave enables it, and
        /// the load bar stays hidden until an initialization message.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.tsbLocal = new ToolStripButton();
            this.tsbGlobal = new ToolStripButton();
            this.tsbSystemSetup = new ToolStripButton();
            this.tsbDebug = new ToolStripButton();
            this.tsbSchedules = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsbSave = new ToolStripButton();
            this.tsbHelp = new ToolStripButton();
            this.tsbExit = new ToolStripButton();
            this.tscbCommunity = new ToolStripComboBox();
            this.tscbLanguage = new ToolStripComboBox();
            this.statusStrip1 = new StatusStrip();
            this.tsslStatus = new ToolStripStatusLabel();
            this.tspbLoad = new ToolStripProgressBar();
            this.pnlPage = new Panel();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.tsbLocal,
            this.tsbGlobal,
            this.tsbSystemSetup,
            this.tsbDebug,
            this.tsbSchedules,
            this.toolStripSeparator1,
            this.tsbSave,
            this.tsbHelp,
            this.tsbExit,
            this.tscbLanguage,
            this.tscbCommunity});
            this.toolStrip1.Name = "toolStrip1";
            this.tsbLocal.Name = "tsbLocal";
            this.tsbLocal.Click += new EventHandler(this.tsbLocal_Click);
            this.tsbGlobal.Name = "tsbGlobal";
            this.tsbGlobal.Click += new EventHandler(this.tsbGlobal_Click);
            this.tsbSystemSetup.Name = "tsbSystemSetup";
            this.tsbSystemSetup.Click += new EventHandler(this.tsbSystemSetup_Click);
            this.tsbDebug.Name = "tsbDebug";
            this.tsbDebug.Click += new EventHandler(this.tsbDebug_Click);
            this.tsbSchedules.Name = "tsbSchedules";
            this.tsbSchedules.Click += new EventHandler(this.tsbSchedules_Click);
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Enabled = false;
            this.tsbSave.Click += new EventHandler(this.tsbSave_Click);
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Click += new EventHandler(this.tsbHelp_Click);
            this.tsbExit.Name = "tsbExit";
            this.tsbExit.Alignment = ToolStripItemAlignment.Right;
            this.tsbExit.Click += new EventHandler(this.tsbExit_Click);
            this.tscbLanguage.Name = "tscbLanguage";
            this.tscbLanguage.Alignment = ToolStripItemAlignment.Right;
            this.tscbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tscbLanguage.SelectedIndexChanged += new EventHandler(this.tscbLanguage_SelectedIndexChanged);
            this.tscbCommunity.Name = "tscbCommunity";
            this.tscbCommunity.Alignment = ToolStripItemAlignment.Right;
            this.tscbCommunity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tscbCommunity.SelectedIndexChanged += new EventHandler(this.tscbCommunity_SelectedIndexChanged);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.tsslStatus,
            this.tspbLoad});
            this.statusStrip1.Name = "statusStrip1";
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Spring = true;
            this.tsslStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.tspbLoad.Name = "tspbLoad";
            this.tspbLoad.Style = ProgressBarStyle.Marquee;
            this.tspbLoad.Visible = false;
            // 
            // pnlPage
            // 
            this.pnlPage.Dock = DockStyle.Fill;
            this.pnlPage.Name = "pnlPage";
            // 
            // FlexTimeUI
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.PowderBlue;
            this.Controls.Add(this.pnlPage);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "FlexTimeUI";
            this.Size = new Size(850, 509);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
