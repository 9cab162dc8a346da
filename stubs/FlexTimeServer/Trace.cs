// Stand-in: the trace port of the stand-in schedule server (stubs/FlexTimeServer), not the real
// FlexTime server's. Trace viewers (FlexTimeTrace) connect here and get one text line, CR LF
// ended, for each packet the server receives or sends and for each client that comes or leaves.
// After the first lines a lone form feed line tells the viewer to show its list. The characters a
// viewer sends back (its key presses) are reported as trace lines.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FlexTimeServer
{
    public class Trace
    {
        private readonly TcpListener listener;
        private readonly List<Socket> viewers = new List<Socket>();

        public Trace(int port)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; } }

        public void Start()
        {
            this.listener.Start();
            new Thread(AcceptViewers) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            this.listener.Stop();
            lock (this.viewers)
            {
                foreach (Socket viewer in this.viewers)
                {
                    viewer.Close();
                }
                this.viewers.Clear();
            }
        }

        /// <summary>
        /// Writes the line, with the time in front, to the console and to every viewer.
        /// </summary>
        public void Line(string text)
        {
            string line = DateTime.Now.ToString("HH:mm:ss.fff") + "  " + text;
            Console.WriteLine(line);
            byte[] bytes = Encoding.Default.GetBytes(line + "\r\n");
            lock (this.viewers)
            {
                foreach (Socket viewer in this.viewers.ToArray())
                {
                    Send(viewer, bytes);
                }
            }
        }

        private void Send(Socket viewer, byte[] bytes)
        {
            try
            {
                viewer.Send(bytes);
            }
            catch (Exception)
            {
                this.viewers.Remove(viewer);
                viewer.Close();
            }
        }

        private void AcceptViewers()
        {
            try
            {
                while (true)
                {
                    Socket viewer = this.listener.AcceptSocket();
                    lock (this.viewers)
                    {
                        this.viewers.Add(viewer);
                        Send(viewer, Encoding.Default.GetBytes("FlexTimeServer (stand-in) trace, port " + this.Port + "\r\n\f\r\n"));
                    }
                    Line("Trace viewer connected: " + viewer.RemoteEndPoint);
                    new Thread(() => ReadKeys(viewer)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void ReadKeys(Socket viewer)
        {
            byte[] key = new byte[1];
            try
            {
                while (viewer.Receive(key) == 1)
                {
                    Line("Trace viewer key: " + (key[0] < 32 ? "#" + key[0] : ((char)key[0]).ToString()));
                }
            }
            catch (Exception)
            {
            }
            lock (this.viewers)
            {
                this.viewers.Remove(viewer);
            }
            viewer.Close();
        }
    }
}
