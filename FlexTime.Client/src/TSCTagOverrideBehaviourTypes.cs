/*
 * Values 0 to 2 are fixed behaviours; 0x10 and 0xFF equal the time schedule index bounds 16 and
 * 255 in Constants.
 */
namespace FlexTime.Client
{

    public enum TSCTagOverrideBehaviourTypes
    {
        OVERRIDEPERIOD_NOTINUSE = 0
        , OFFWITHINPERIOD
        , ONWITHINPERIOD
        , TIMESCHEDULE_MININDEX = 0x10
        , TIMESCHEDULE_MAXINDEX = 0xFF
    }
}
