/*
 * WRITE_DAY is 60 × 24 = 1440; WRITE_EVERY_CYCLE, though declared last, equals 1.
 */
namespace FlexTime.Client
{
    public enum WriteCycleTypes
    {
        DEFAULT = -1
        , WRITE_ON_CHANGE_ONLY = 0
        , WRITE_FIVE_MIN = 5
        , WRITE_TEN_MIN = 10
        , WRITE_THIRTY_MIN = 30
        , WRITE_HOUR = 60
        , WRITE_DAY = WRITE_HOUR * 24
        , WRITE_EVERY_CYCLE = 1
    }
}
