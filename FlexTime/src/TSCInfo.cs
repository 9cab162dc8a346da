/*
 * Shows one schedule's state as a header strip of labels, a time line and a read-only schedule
 * control, all filled from outside through ShowTSCInfo, ClearTSCInfo and the properties. When one
 * of those two methods runs off the GUI thread, it calls itself again through a private event by
 * Invoke, so the controls are only touched on the GUI thread. ClearTSCInfo writes the emptyTag and
 * emptyText fields back into the labels. InitLanguage, run on each LS.Lang.Initialize, reloads
 * those two fields and the fixed label captions.
 */
using System;
using System.Drawing.Text;
using System.Windows.Forms;
using FlexTime.Client;
using System.Threading;

namespace FlexTime {
    public partial class TSCInfo : UserControl, ILanguageSupport {

        /// <summary>
        /// These events only hold ShowTSCInfo and ClearTSCInfo so that Invoke has a delegate to run
        /// on the GUI thread; they are wired in the constructor.
        /// </summary>
        private event ShowTSCInfoOOEventHandler ShowTSCInfoEvent;
        private event ClearTSCInfoEventHandler ClearTSCInfoEvent;
        /// <summary>
        /// Placeholder texts that ClearTSCInfo shows; InitLanguage overwrites both, so a value set
        /// through EmptyText or EmptyTag lasts only until the next language load.
        /// </summary>
        string emptyText = LS.Lang["InformationMissing", "Information saknas"];
        string emptyTag = LS.Lang["NoneSelected", "Ingen vald"];

        public TSCInfo() {
            LS.Lang.Initialize += new LanguageInitEventHandler(InitLanguage);
            ShowTSCInfoEvent += new ShowTSCInfoOOEventHandler(ShowTSCInfo);
            ClearTSCInfoEvent += new ClearTSCInfoEventHandler(ClearTSCInfo);
            InitializeComponent();
            timeLine1.Height = 30;
            // The children take the control's background so the strip blends into it.
            panInfo.BackColor = this.BackColor;
            lblSelectedSchedule.BackColor = this.BackColor;
            lblTSCTag.BackColor = this.BackColor;
            timeLine1.BackColor = this.BackColor;
        }

        public string EmptyText {
            get { return emptyText; }
            set { emptyText = value; }
        }
        public string EmptyTag {
            get { return emptyTag; }
            set { emptyTag = value; }
        }

        public string Header {
            get { return lblSelectedSchedule.Text; }
            set { lblSelectedSchedule.Text = value; }
        }
        public string Tidkanal {
            get { return lblTSCTag.Text; }
            set { lblTSCTag.Text = value; }
        }
        public bool Editable {
            get { return tidkanalCtrl1.Editable; }
            set { tidkanalCtrl1.Editable = value; }
        }
        /// <summary>
        /// Text reads and writes the info label, not the control's own caption.
        /// </summary>
        public override string Text {
            get { return lblTSCInfo.Text; }
            set { lblTSCInfo.Text = value; }
        }
        /// <summary>
        /// The setter keeps the current info text and goes through ShowTSCInfo, so it can be used
        /// from any thread and repaints.
        /// </summary>
        public OnOffList OnOff {
            get { return tidkanalCtrl1.Tidkanal.OnOff; }
            set { ShowTSCInfo(value, lblTSCInfo.Text); }
        }
        public int TimeLineHeight {
            get { return timeLine1.Height; }
            set { timeLine1.Height = value; }
        }

        public void ShowTSCInfo(OnOffList ool, string text) {
            // The thread ids are compared to find out whether this call came from a worker thread.
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(ShowTSCInfoEvent, ool, text);
            }
            else {
                lblTSCInfo.Text = text;
                tidkanalCtrl1.Tidkanal.OnOff = ool;
                // Refresh repaints now rather than waiting for the message loop.
                this.Refresh();
            }
        }
        public void ClearTSCInfo() {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(ClearTSCInfoEvent);
            }
            else {
                lblTSCTag.Text = emptyTag;
                lblTSCInfo.Text = emptyText;
                // An empty OnOffList leaves the schedule control showing no on/off periods.
                tidkanalCtrl1.Tidkanal.OnOff = new OnOffList();
                this.Refresh();
            }
        }

        /// <summary>
        /// Keeps all six child controls' backgrounds the same as the control's whenever it changes.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e) {
            panInfo.BackColor = this.BackColor;
            lblSelectedSchedule.BackColor = this.BackColor;
            lblTSCInfo.BackColor = this.BackColor;
            lblTSCTag.BackColor = this.BackColor;
            lblRunMode.BackColor = this.BackColor;
            timeLine1.BackColor = this.BackColor;
        }

        /// <summary>
        /// When called off the GUI thread, it runs itself again there and returns, so the labels
        /// are set only once.
        /// </summary>
        public void InitLanguage() {
            if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId) {
                this.Invoke(new LanguageInitEventHandler(InitLanguage));
                return;
            }
            lblRunMode.Text = LS.Lang["RunMode", "Driftläge:"];
            lblSelectedSchedule.Text = LS.Lang["SelectedSchedule", "Valt schema:"];
            emptyTag = LS.Lang["NoneSelected", "Ingen vald"];
            emptyText = LS.Lang["InformationMissing", "Information saknas"];
        }
    }
}
