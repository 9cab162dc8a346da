using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace FlexTimeTrace
{
    // The connection to the server's trace port. Received text is split into lines and handed to the form.
    public class TcpSocketClient
    {
        private TcpClient tcpClient;
        private NetworkStream networkStream;
        private Thread receiveThread;
        private FlexTimeTrace_Main mainForm;
        private volatile bool bShutdown;

        // Connect to sAddress ("ip:port") within iTimeoutMs and start receiving.
        // A failure is shown to the user here and false is returned.
        public bool Startup(FlexTimeTrace_Main form, string sAddress, int iTimeoutMs)
        {
            mainForm = form;
            try
            {
                int iColon = sAddress.LastIndexOf(':');
                if (iColon <= 0)
                {
                    throw new FormatException("The address must be given as xxx.xxx.xxx.xxx:yyyyy");
                }
                IPAddress ipAddress = IPAddress.Parse(sAddress.Substring(0, iColon));
                int iPort = int.Parse(sAddress.Substring(iColon + 1));

                tcpClient = new TcpClient(ipAddress.AddressFamily);
                IAsyncResult result = tcpClient.BeginConnect(ipAddress, iPort, null, null);
                if (!result.AsyncWaitHandle.WaitOne(iTimeoutMs))
                {
                    throw new TimeoutException("No answer within " + iTimeoutMs.ToString() + " ms.");
                }
                tcpClient.EndConnect(result);
                networkStream = tcpClient.GetStream();
            }
            catch (Exception ex)
            {
                Shutdown();
                MessageBox.Show("Could not connect to the FlexTime server at \"" + sAddress + "\".\r\n\r\n" + ex.Message, "FlexTimeTrace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            receiveThread = new Thread(ReceiveLoop);
            receiveThread.IsBackground = true;
            receiveThread.Name = "FlexTimeTrace receive";
            receiveThread.Start();
            return true;
        }

        // Send the text to the server as it is.
        public void SendString(string sText)
        {
            try
            {
                byte[] data = Encoding.Default.GetBytes(sText);
                networkStream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                // Not connected any more: the text is lost.
            }
        }

        // Close the connection. The receive thread ends by itself, so nothing waits for it here.
        public void Shutdown()
        {
            bShutdown = true;
            if (tcpClient != null)
            {
                tcpClient.Close();
            }
        }

        // Runs on its own thread until the connection closes.
        private void ReceiveLoop()
        {
            Decoder decoder = Encoding.Default.GetDecoder();
            byte[] buffer = new byte[4096];
            char[] chars = new char[Encoding.Default.GetMaxCharCount(buffer.Length)];
            StringBuilder sbLine = new StringBuilder();

            try
            {
                int iRead;
                while (!bShutdown && (iRead = networkStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    int iChars = decoder.GetChars(buffer, 0, iRead, chars, 0);
                    for (int i = 0; i < iChars; i++)
                    {
                        if (chars[i] == '\n')
                        {
                            // Hand the line to the form on the GUI thread
                            mainForm.BeginInvoke(mainForm.DelegateAddTraceListItem, sbLine.ToString());
                            sbLine.Length = 0;
                        }
                        else if (chars[i] != '\r')
                        {
                            sbLine.Append(chars[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The connection was closed, or the form is gone.
            }
        }
    }
}
