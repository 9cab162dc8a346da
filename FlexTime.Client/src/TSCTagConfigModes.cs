/*
 * Config modes numbered in declaration order, from NONE (0) to OVERRIDE_AND_FLAG (5).
 */
namespace FlexTime.Client
{
    public enum TSCTagConfigModes
    {
        NONE = 0
        , LOCAL
        , LOCAL_AND_FLAG
        , FLAG
        , OVERRIDE
        , OVERRIDE_AND_FLAG
    }
}
