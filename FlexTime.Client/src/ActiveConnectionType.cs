/*
 * Names the active connection: NONE (0), PRIMARY (1) or REDUNDANT (2).
 */
namespace FlexTime.Client
{
    public enum ActiveConnectionType
    {
        NONE = 0,
        PRIMARY = 1,
        REDUNDANT = 2
    }
}
