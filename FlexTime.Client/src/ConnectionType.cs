/*
 * Names the connection setup: NONE (0), SINGLE (1) or REDUNDANT (2).
 */
namespace FlexTime.Client
{
    public enum ConnectionType
    {
        NONE = 0
        , SINGLE = 1
        , REDUNDANT = 2
    }
}
