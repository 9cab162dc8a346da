/*
 * Tests for the trace viewer: an INI integer reader and the main form acting as a socket client.
 * The form test runs on its own STA thread and opens a loopback listener on a free port. It points
 * the form at that port through a static address field, then plays the server: it sends trace
 * text, checks the list box, presses a key and expects it echoed, and checks that closing the form
 * ends the connection. PumpUntil runs the message loop so the form can react while the test waits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FlexTimeTrace;
using Xunit;

namespace FlexTime.Tests
{
    public class TraceTests
    {
        [Fact]
        public void IniFileIntIsDefaultZeroOrTheValue()
        {
            string file = Path.Combine(Path.GetTempPath(), "ft-ini-" + Guid.NewGuid() + ".ini");
            // The file does not exist yet, so the caller's default of -1 comes back.
            Assert.Equal(-1, PrivateProfile.GetIniFileInt(file, "General", "TraceToSocketListenPort", -1));

            File.WriteAllLines(file, new[] { "[Other]", "TraceToSocketListenPort=1", "[General]", "Something=5" });
            try
            {
                // The key appears only under [Other], and [General] lacks it; the expected result
                // is 0, not the default.
                Assert.Equal(0, PrivateProfile.GetIniFileInt(file, "General", "TraceToSocketListenPort", -1));

                // The appended key falls under [General], the last section. It differs in case and
                // has spaces around '=', yet it must still read as 11777.
                File.AppendAllText(file, "traceToSocketListenPort = 11777\r\n");
                Assert.Equal(11777, PrivateProfile.GetIniFileInt(file, "General", "TraceToSocketListenPort", -1));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FormShowsTheServersTraceAndSendsKeyPressesBack()
        {
            RunOnSta(() =>
            {
                // Port 0 lets the system pick a free port, which is read back when building the
                // address.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                FlexTimeTrace_Main form = new FlexTimeTrace_Main();
                try
                {
                    global::FlexTimeTrace.FlexTimeTrace.sIPAddress = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                    form.Show();
                    Assert.True(PumpUntil(() => listener.Pending()));
                    using (TcpClient server = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = server.GetStream();
                        // The timeout makes a missing echo fail the test instead of hanging it.
                        stream.ReadTimeout = 5000;

                        // A line split over two sends is still one line.
                        Send(stream, "Trace started\r\nline ");
                        Thread.Sleep(50);
                        Send(stream, "two\r\n");
                        Assert.True(PumpUntil(() => form.listBox_Trace.Items.Count == 2));
                        // The list stays hidden while lines arrive.
                        Assert.False(form.listBox_Trace.Visible);
                        Assert.Equal("Trace started", form.listBox_Trace.Items[0]);
                        Assert.Equal("line two", form.listBox_Trace.Items[1]);

                        // A line holding only a form feed is expected to reveal the list without
                        // adding an item.
                        Send(stream, "\f\r\n");
                        Assert.True(PumpUntil(() => form.listBox_Trace.Visible));
                        Assert.Equal(2, form.listBox_Trace.Items.Count);

                        // 'i' goes to the server and moves the selection to the last line.
                        form.listBox_Trace.SelectedIndex = 0;
                        // OnKeyPress is protected, so reflection simulates typing without giving
                        // the control focus.
                        typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(form.listBox_Trace, new object[] { new KeyPressEventArgs('i') });
                        Assert.Equal('i', stream.ReadByte());
                        Assert.Equal(1, form.listBox_Trace.SelectedIndex);

                        // Closing the form closes the connection.
                        form.Close();
                        // -1 means end of stream: the form closed its side of the socket.
                        Assert.Equal(-1, stream.ReadByte());
                    }
                }
                finally
                {
                    form.Dispose();
                    listener.Stop();
                }
            });
        }

        private static void Send(NetworkStream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        private static bool PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // This gives up after five seconds, and the final check lets callers assert on a
            // timeout.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                // Lets the form handle pending window messages on this thread between checks.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private static void RunOnSta(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            // As a background thread, a hung form cannot keep the test process alive after the
            // join times out.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "The form test did not finish.");
            if (error != null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the stack trace from the STA
                // thread.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
