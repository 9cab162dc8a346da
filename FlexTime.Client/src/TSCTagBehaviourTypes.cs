/*
 * Tag behaviours numbered upward from INACTIVE (0) through CONTINOUSON (3).
 */
namespace FlexTime.Client
{
    public enum TSCTagBehaviourTypes
    {
        INACTIVE = 0
        , AUTO
        , CONTINOUSOFF
        , CONTINOUSON
    }
}
