using System;
using System.Windows.Forms;
using FlexTime.Client;

namespace FlexTime
{
    /// <summary>
    /// The control FlexTimeAx shows: holds the pages and joins them to the client library.
    /// </summary>
    public class FlexTimeUI : UserControl, IFlexTimeServer, IFlexTimeLocal
    {
        private static FlexTimeUI ftUI;

        public event ErrorEventHandler Error;
        public event RequestEventHandler Request;

        /// <summary>
        /// A new instance when the cached one is missing or disposed (FlexTimeAx disposes it on Close).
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

        public void Action(ActionTypes type)
        {
        }

        public void Connect()
        {
        }

        public void ReConnect()
        {
        }

        public void Disconnect()
        {
        }
    }
}
