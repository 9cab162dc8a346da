/*
 * Integration tests that start Server instances on loopback and drive the process-wide
 * FTClient.Client against them. They cover loading the server's data, keeping saved changes across
 * a reconnect, connecting twice, refusing a server with an unknown protocol, and a redundant pair
 * of servers. Each test connects through Load, which waits for ClientInitialized and then for the
 * special days. Each test ends in a finally block with Close and Stop, so a failed assert still
 * frees the client for the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FlexTime.Client;
using FlexTime.Holidays;
using FlexTimeServer;
using Xunit;

// FTClient.Client and the server version that sets the tag layout are process-wide, so the tests
// of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlexTime.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// Every Server is built from this file, so each server starts with the same tags and
        /// schedules.
        /// </summary>
        private static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTimeServer.dat");

        /// <summary>
        /// Connects FTClient.Client and waits for ClientInitialized and the special days after it.
        /// </summary>
        private static FTClient Load(ConnectionSettings settings)
        {
            FTClient client = FTClient.Client;
            ManualResetEvent initialized = new ManualResetEvent(false);
            ManualResetEvent specialDays = new ManualResetEvent(false);
            // The handlers go on before Connect, so events raised while the link comes up are not
            // missed.
            client.ClientInitialized += m => initialized.Set();
            client.AllSpecialDaysRecieved += m => specialDays.Set();
            client.Connect(settings);
            Assert.True(initialized.WaitOne(10000), "ClientInitialized did not come");
            Assert.True(specialDays.WaitOne(5000), "the special days did not come");
            return client;
        }

        /// <summary>
        /// Drops the connection and the client, so the next FTClient.Client starts afresh.
        /// </summary>
        private static void Close()
        {
            FTClient.Client.Disconnect(false);
            FTClient.ClearResources();
        }

        private static ConnectionSettings Single(int port)
        {
            return ConnectionSettings.SingleSetup(new[] { "127.0.0.1" }, new[] { port }, new[] { "stand-in" }, 0);
        }

        [Fact]
        public void ClientLoadsTheServersDataAndItsSavedChangesComeBack()
        {
            Server server = new Server(0, 0, DataFile);
            // The test reads the port from server.Port after Start rather than fixing one.
            server.Start();
            try
            {
                FTClient client = Load(Single(server.Port));

                // As in stubs/FlexTimeServer/FlexTimeServer.dat.
                Assert.Equal(5, client.TagCollection.Count);
                TSCTag corridor = client.TagCollection.Single(t => t.Description == "Belysning korridor");
                Assert.Equal(-2, corridor.WeekSchedule);
                // 390 minutes after midnight is 06:30.
                Assert.Equal(390, corridor.ChannelSpecificWeekSchedule.Days[1].StartStopTime[0].Start);
                TSCTag heating = client.TagCollection.Single(t => t.Description == "Värme VS1");
                Assert.Equal("DDC1:VS1", heating.TagNoPar);
                Assert.Equal(TSCTagBehaviourTypes.AUTO, heating.Behaviour);
                Assert.Equal(new[] { "Hus A", "Plan 1", "Plan 2", "Hus B" }, client.FilterTreeNodes.Select(n => n.Name));
                WeekSchedule office = client.Schedules.weekSchedules[0];
                Assert.Equal("Kontor", office.Name);
                Assert.Equal(420, office.Days[1].StartStopTime[0].Start);
                Assert.Equal("Halvdag", client.Schedules.timeSchedules[0].Name);
                Assert.Equal(1, client.Schedules.globalPeriodSchedules[0].PeriodSchedule[Useful.Date2Index(new DateTime(2026, 7, 20))]);
                Assert.Equal(new[] { "EXO" }, ClientParameters.Parameters.DDCdrivers.Select(d => d.Driver));

                List<SpcDay> days = new List<SpcDay>();
                AHGen.GetEveAndHoliday(ref days, DateTime.Now.Year);
                AHGen.GetEveAndHoliday(ref days, DateTime.Now.Year + 1);
                // ServerData builds its special days the same way for this year and the next and
                // drops DayType.INGET, so the client must get exactly that many days. The checks
                // below use day type 0 for an eve and day type 1 for a holiday.
                Assert.Equal(days.Count(d => d.Type != DayType.INGET), client.SpecialDays.Count);
                Assert.True(client.SpecialDays.IsSpecialDay(0, new DateTime(DateTime.Now.Year, 12, 24)));
                Assert.True(client.SpecialDays.IsSpecialDay(1, new DateTime(DateTime.Now.Year + 1, 12, 25)));

                // A week schedule edit, then a new tag: its handle comes after the edit is stored.
                office.Days[6].StartStopTime[0].SetStartTime(900);
                office.Days[6].StartStopTime[0].SetStopTime(1300);
                client.SaveChanges();
                TSCTag pump = new TSCTag();
                pump.Location = "Hus B";
                pump.Description = "Pump P2";
                client.AddNewTSCTag(pump);
                // The handle stays -1 until the server answers for the new tag.
                Assert.True(SpinWait.SpinUntil(() => pump.Handle != -1, 5000), "the new tag got no handle");

                // Reconnecting to the same running server must bring back the schedule edit and
                // the new tag's handle, both kept in the server's memory.
                Close();
                client = Load(Single(server.Port));
                Assert.Equal(540, client.Schedules.weekSchedules[0].Days[6].StartStopTime[0].Start);
                Assert.Equal(780, client.Schedules.weekSchedules[0].Days[6].StartStopTime[0].Stop);
                Assert.Equal(pump.Handle, client.TagCollection.Single(t => t.Description == "Pump P2").Handle);
            }
            finally
            {
                Close();
                server.Stop();
            }
        }

        [Fact]
        public void ConnectWhileConnectedClosesTheLinkAndLoadsAgain()
        {
            Server server = new Server(0, 0, DataFile);
            server.Start();
            try
            {
                // The second Load connects while the first link is open. A count of 5 rather than
                // 10 shows that the tags were loaded afresh and not added to the old ones.
                Load(Single(server.Port));
                FTClient client = Load(Single(server.Port));
                Assert.Equal(5, client.TagCollection.Count);
            }
            finally
            {
                Close();
                server.Stop();
            }
        }

        [Fact]
        public void WelcomeOfAnUnsupportedProtocolVersionRaisesErrorAndLoadsNothing()
        {
            // Port 0 gets a free port from the system, and this bare listener plays the server by
            // hand.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                FTClient client = FTClient.Client;
                string error = null;
                client.Error += m => error = m;
                client.Connect(Single(((IPEndPoint)listener.LocalEndpoint).Port));
                // Pending turns true once the client's connection arrives, so AcceptSocket does
                // not block.
                Assert.True(SpinWait.SpinUntil(() => listener.Pending(), 5000));
                using (Socket server = listener.AcceptSocket())
                {
                    // WELCOME of a protocol 8197 server: message and version only.
                    RequestPacket welcome = new RequestPacket((RequestPacketTypes)PacketTypes.WELCOME);
                    welcome.AddPiggyData(Useful.StringToBytes("old server"));
                    welcome.AddPiggyData(BitConverter.GetBytes(8197));
                    server.Send(Useful.JoinByteArray(new Header(welcome).PacketToData(), welcome.PacketToData()));

                    Assert.True(SpinWait.SpinUntil(() => error != null, 5000), "no Error");
                    Assert.Contains("8197", error);
                    Assert.False(client.ClientInitialization);
                    // The client asks such a server for nothing.
                    Assert.False(server.Poll(500000, SelectMode.SelectRead));
                }
            }
            finally
            {
                Close();
                listener.Stop();
            }
        }

        [Fact]
        public void RedundantClientLoadsWithBothServersUp()
        {
            Server primary = new Server(0, 0, DataFile);
            Server redundant = new Server(0, 0, DataFile);
            primary.Start();
            redundant.Start();
            try
            {
                // Both servers read the same data file, so the pair must still give 5 tags.
                FTClient client = Load(ConnectionSettings.RedundantSetup(new[] { "127.0.0.1" }, new[] { primary.Port }, new[] { "127.0.0.1" }, new[] { redundant.Port }, new[] { "stand-in" }, 0));
                Assert.Equal(5, client.TagCollection.Count);
            }
            finally
            {
                Close();
                primary.Stop();
                redundant.Stop();
            }
        }
    }
}
