/*
 * Special day types: NOTUSED (0) and USECHANNELSPECIFIC (1).
 */
namespace FlexTime.Client
{
    public enum SpecialDayTypes
    {
        NOTUSED = 0
        , USECHANNELSPECIFIC = 1
    }
}
