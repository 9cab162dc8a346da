using FlexTime.Client;

namespace FlexTime
{
    /// <summary>
    /// Conversions between the client's start/stop times (minutes 0..1440) and the pages' on/off
    /// lists (hhmm), and the week day names.
    /// </summary>
    public static class Common
    {
        public static OnOffList StartStop2OnOff(StartStopTime[] startStop)
        {
            return StartStop2OnOff(startStop, Constants.MAX_START_STOP);
        }

        /// <summary>
        /// Empty pairs (start not before stop) are skipped; at most max pairs are taken.
        /// </summary>
        public static OnOffList StartStop2OnOff(StartStopTime[] startStop, int max)
        {
            OnOffList ool = new OnOffList(max);
            foreach (StartStopTime sst in startStop)
            {
                if (sst != null && sst.Start < sst.Stop && !ool.IsFull())
                {
                    ool.Add(new OnOff(Useful.TimeShort2TimeInt(sst.Start), Useful.TimeShort2TimeInt(sst.Stop)));
                }
            }
            return ool;
        }

        /// <summary>
        /// Always MAX_START_STOP pairs, as the schedules hold them; pairs beyond the list are 0-0.
        /// </summary>
        public static StartStopTime[] OnOff2StartStop(OnOffList ool)
        {
            StartStopTime[] ret = new StartStopTime[Constants.MAX_START_STOP];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new StartStopTime();
                if (i < ool.Count)
                {
                    ret[i].Start = Useful.TimeInt2TimeShort(ool[i].On);
                    ret[i].Stop = Useful.TimeInt2TimeShort(ool[i].Off);
                }
            }
            return ret;
        }

        /// <summary>
        /// Day 0 is Sunday, as in WeekSchedule.Days.
        /// </summary>
        public static string GetWeekString(int day)
        {
            switch (day)
            {
                case 0: return LS.Lang["Sunday", "Söndag"];
                case 1: return LS.Lang["Monday", "Måndag"];
                case 2: return LS.Lang["Tuesday", "Tisdag"];
                case 3: return LS.Lang["Wednesday", "Onsdag"];
                case 4: return LS.Lang["Thursday", "Torsdag"];
                case 5: return LS.Lang["Friday", "Fredag"];
                case 6: return LS.Lang["Saturday", "Lördag"];
                default: return "";
            }
        }
    }
}
