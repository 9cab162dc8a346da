/*
 * Schedule index kinds: GLOBAL (0), WEEK (1) and TIME (2).
 */
namespace FlexTime.Client
{
    public enum ScheduleIndexTypes
    {
        GLOBAL = 0,
        WEEK = 1,
        TIME = 2
    }
}
