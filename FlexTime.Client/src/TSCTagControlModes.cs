/*
 * Control modes numbered in declaration order, from LOCAL (0) to SPECIALDAY (6).
 */
namespace FlexTime.Client
{
    public enum TSCTagControlModes
    {
        LOCAL = 0
        , CONTINOUS_OFF
        , CONTINOUS_ON
        , GLOBALPERIOD
        , PERIODSCHEDULE
        , WEEKSCHEDULE
        , SPECIALDAY
    }

}
