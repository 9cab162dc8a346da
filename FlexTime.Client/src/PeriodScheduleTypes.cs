/*
 * Period schedule types: AUTO (0), OFFALLDAY (1) and ONALLDAY (2).
 */
namespace FlexTime.Client
{
    public enum PeriodScheduleTypes
    {
        AUTO = 0,
        OFFALLDAY = 1,
        ONALLDAY = 2
    }
}
