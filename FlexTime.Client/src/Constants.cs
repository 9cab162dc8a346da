/*
 * Holds shared compile-time limits: the packet size, protocol, server and tag-file version
 * numbers, the tag name length, the index ranges for each schedule kind, and the span of calendar
 * years.
 */
namespace FlexTime.Client
{
    public static class Constants
    {
        public const int MAX_PACKET_SIZE = 16384;               // 16 KByte;

        public const int TSCTAGFILEVERSION = 4096;
        public const int PROTOCOLVERSION = 8202;
        public const int MINSERVERVERSION = 8198;
        public const int TAGNAMELENGTH = 80;
        public const int TSCTAGFILEHEADERSIZE = 1024;

        /// <summary>
        /// Time and global period schedule indexes share the range 16 to 255, while week schedule
        /// indexes start at 0.
        /// </summary>
        public const int TIMESCHEDULE_MININDEX = 16;
        public const int TIMESCHEDULE_MAXINDEX = 255;
        public const int GLOBALPERIODSCHEDULE_MININDEX = 16;
        public const int GLOBALPERIODSCHEDULE_MAXINDEX = 255;
        public const int MAX_GLOBALPERIODSCHEDULES_PER_TSC = 256;
        public const int WEEKSCHEDULE_MININDEX = 0;
        public const int WEEKSCHEDULE_MAXINDEX = 255;

        // 16 starting points for weekschedule, timeschedule,
        // periodschedule, ddc specialday schedule times
        public const int MAX_START_STOP = 16;

        public const int MAX_DAYS = 7320;
        public const int MAX_YEARS = 20;
        public const int FIRST_YEAR = 2008;
        /// <summary>
        /// The minus one keeps the range inclusive: 20 + 2008 - 1 = 2027, which gives exactly
        /// MAX_YEARS years starting at FIRST_YEAR.
        /// </summary>
        public const int LAST_YEAR = MAX_YEARS + FIRST_YEAR - 1;

        public const int MAX_SPECIALDAYS = 8;
        public const int MAX_OVERRIDEPERIODS = 16;
    }
}
