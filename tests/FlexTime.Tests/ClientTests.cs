/*
 * Unit tests of the client library that need no server. They set parameters by name, load, read
 * and save a language file, and check the date index. Most of them write an object to bytes with
 * PacketToData, read the bytes into a fresh object with DataToPacket, and compare the fields and
 * the final read position. ClientParameters.Parameters and LS.Lang are reached through static
 * members, so the tests end with fixed parameter values or work on a temporary language file.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using FlexTime.Client;
using Xunit;

namespace FlexTime.Tests
{
    public class ClientTests
    {
        [Fact]
        public void ParametersAreSetAndReadBackByName()
        {
            // The lookup is expected to ignore case, so "primaryPORT" must give PrimaryPort.
            ClientParameters p = ClientParameters.Parameters;
            ParameterTypes port = ClientParameters.GetParameterType("primaryPORT");
            Assert.Equal(ParameterTypes.PrimaryPort, port);

            // The space after the comma is dropped on read-back, so the stored form is the parsed
            // ports joined by commas.
            p.SetParameter(port, "2070, 2071");
            Assert.Equal("2070,2071", p.GetParameterDataAsString(port));
            // A port list that does not parse is ignored and the old list stays.
            p.SetParameter(port, "20x0");
            Assert.Equal("2070,2071", p.GetParameterDataAsString(port));

            // Only some texts count as true: "true" reads back as "1", while "yes" sets "0" rather
            // than keeping the old value.
            p.SetParameter(ClientParameters.GetParameterType("ShowLocal"), "true");
            Assert.Equal("1", p.GetParameterDataAsString(ParameterTypes.ShowLocal));
            p.SetParameter(ParameterTypes.ShowLocal, "yes");
            Assert.Equal("0", p.GetParameterDataAsString(ParameterTypes.ShowLocal));

            // The saved text of ServerMode sets it again.
            p.SetParameter(ParameterTypes.ServerMode, "2");
            string mode = p.GetParameterDataAsString(ParameterTypes.ServerMode);
            p.SetParameter(ParameterTypes.ServerMode, "1");
            p.SetParameter(ParameterTypes.ServerMode, mode);
            // Mode "2" is expected to be Redundant, and its text must carry it through the switch
            // to "1".
            Assert.Equal(ServerModeTypes.Redundant, p.ServerMode);
            // Leaves the port list, ShowLocal and ServerMode at fixed values, since other tests
            // read the same static parameters.
            p.SetParameter(port, "2068");
            p.SetParameter(ParameterTypes.ShowLocal, "1");
            p.SetParameter(ParameterTypes.ServerMode, "0");
        }

        [Fact]
        public void LanguageFileIsLoadedReadAndSaved()
        {
            // A new Guid in the name keeps runs from sharing a file, and the finally block deletes
            // the file even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "ft-lang-" + Guid.NewGuid() + ".txt");
            File.WriteAllLines(file, new[] { "[Save] = \"Spara\"", "[Exit] = \"Avsluta\"", "[Empty] = \"\"" });
            try
            {
                Assert.True(LS.Lang.Load(file, true));
                Assert.Equal("Spara", LS.Lang["Save"]);
                // A missing key and a key with empty text both give "[missing]".
                Assert.Equal("[missing]", LS.Lang["NoSuchKey"]);
                Assert.Equal("[missing]", LS.Lang["Empty"]);
                // The two-argument indexer returns its default for a missing key. After Save and a
                // reload the key reads "Hjälp" with no default given, so the default is expected
                // to be written to the file.
                Assert.Equal("Hjälp", LS.Lang["Help", "Hjälp"]);

                LS.Lang.Save();
                Assert.True(LS.Lang.Load(file, false));
                Assert.Equal("Avsluta", LS.Lang["Exit"]);
                Assert.Equal("Hjälp", LS.Lang["Help"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TagIsWrittenAndReadBack()
        {
            TSCTag tag = new TSCTag();
            tag.Location = "Hus A_Plan 1";
            tag.Description = "Fläkt";
            tag.ExpressionOn = "Fan_Start";
            tag.ExpressionOff = "Fan_Stop";
            tag.Behaviour = TSCTagBehaviourTypes.AUTO;
            tag.WeekSchedule = 3;
            tag.TagNoPar = "DDC1";
            tag.SetSpecialDay(1, 17);
            // Start holds minutes after midnight, so 420 is 07:00.
            tag.ChannelSpecificWeekSchedule.Days[1].StartStopTime[0].Start = 420;
            tag.UpdateEverything();

            byte[] data = tag.PacketToData();
            int pos = 0;
            TSCTag read = new TSCTag();
            read.DataToPacket(data, ref pos);

            // The reader must stop exactly where PacketToData's bytes end, or a record after it in
            // the same buffer would be read from the wrong offset.
            Assert.Equal(data.Length, pos);
            Assert.Equal("Hus A_Plan 1", read.Location);
            Assert.Equal("Fläkt", read.Description);
            Assert.Equal(TSCTagBehaviourTypes.AUTO, read.Behaviour);
            Assert.Equal(3, read.WeekSchedule);
            Assert.Equal("DDC1", read.TagNoPar);
            Assert.Equal(17, read.SpecialDays[1]);
            Assert.Equal(420, read.ChannelSpecificWeekSchedule.Days[1].StartStopTime[0].Start);
        }

        [Fact]
        public void WeekScheduleIsWrittenAndReadBack()
        {
            WeekSchedule week = new WeekSchedule();
            week.InUse = true;
            week.Name = "Kontor";
            week.Description = "Vardagar";
            // In minutes after midnight these are 07:30 and 17:00.
            week.Days[2].StartStopTime[0].Start = 450;
            week.Days[2].StartStopTime[0].Stop = 1020;

            byte[] data = week.PacketToData();
            int pos = 0;
            WeekSchedule read = new WeekSchedule();
            read.DataToPacket(data, ref pos);

            Assert.True(read.InUse);
            Assert.Equal("Kontor", read.Name);
            Assert.Equal(450, read.Days[2].StartStopTime[0].Start);
            Assert.Equal(1020, read.Days[2].StartStopTime[0].Stop);
        }

        [Fact]
        public void UpdatedTagKeepsItsSchedulesAfterTheIncomingTagIsCollected()
        {
            TSCTag live = new TSCTag();
            // The incoming tag lives only in a non-inlined helper, so the forced collection and
            // the wait for finalizers can reclaim it before the asserts. UpdateFromPacket must
            // leave live with its own times and special-day arrays, not ones that depend on
            // incoming staying alive.
            UpdateFromTemporaryTag(live);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.Equal(480, live.ChannelSpecificWeekSchedule.Days[3].StartStopTime[0].Start);
            Assert.NotNull(live.ChannelSpecificSpecialDaySchedule[0].StartStopTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateFromTemporaryTag(TSCTag live)
        {
            TSCTag incoming = new TSCTag();
            incoming.ChannelSpecificWeekSchedule.Days[3].StartStopTime[0].Start = 480;
            incoming.UpdateEverything();
            live.UpdateFromPacket(incoming);
        }

        [Fact]
        public void PeriodDayPointsAtTimeScheduleMinusSixteen()
        {
            FlexTimeSchedules schedules = new FlexTimeSchedules();
            schedules.timeSchedules = new TimeSchedule[240];
            schedules.timeSchedules[2] = new TimeSchedule();
            schedules.timeSchedules[2].InUse = true;
            TSCTag tag = new TSCTag(ref schedules);
            // The day value 18 points at time schedule 18 − 16 = 2, which is the only one filled
            // and is in use, so day 100 is active. The value 2 is expected to give no active
            // period.
            tag.SetPeriodSchedule(100, 18);
            tag.SetPeriodSchedule(101, 2);

            Assert.True(tag.CheckForActivePeriod(100));
            Assert.False(tag.CheckForActivePeriod(101));
        }

        [Fact]
        public void CompressedDataRoundTrips()
        {
            // The first buffer is zeros with one 300-byte run of 2 and must pack below 100 bytes.
            // The 64 random bytes come from a fixed seed, so every run tests the same data without
            // runs.
            byte[] runs = new byte[7320];
            for (int i = 100; i < 400; i++) runs[i] = 2;
            byte[] mixed = new byte[64];
            new Random(1).NextBytes(mixed);

            foreach (byte[] data in new[] { runs, mixed })
            {
                byte[] packed = Useful.CompressData(data);
                // DecompressData reads from pos and must leave it at the end of the packed bytes.
                int pos = 0;
                Assert.Equal(data, Useful.DecompressData(packed, ref pos));
                Assert.Equal(packed.Length, pos);
            }
            Assert.True(Useful.CompressData(runs).Length < 100);
        }

        [Fact]
        public void DateIndexOfKnownDates()
        {
            Assert.Equal(1, Useful.Date2Index(new DateTime(2008, 1, 1)));
            Assert.Equal(6575, Useful.Date2Index(new DateTime(2026, 1, 1)));
            // Within a year the index grows by one a day. The March day is 31 + 28 + 14 days after
            // the first of January, because February has 28 days that year.
            Assert.Equal(6575 + 31 + 28 + 14, Useful.Date2Index(new DateTime(2026, 3, 15)));
        }
    }
}
