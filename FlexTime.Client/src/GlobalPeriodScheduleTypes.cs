/*
 * Defines NOTUSED (0) as the only global period schedule type.
 */
namespace FlexTime.Client
{
    public enum GlobalPeriodScheduleTypes
    {
        NOTUSED = 0
    }
}
