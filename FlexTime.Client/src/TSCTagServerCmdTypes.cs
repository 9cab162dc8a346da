/*
 * Server commands: UNKNOWN (-1), then LOCAL (0), OFF (1) and ON (2).
 */
namespace FlexTime.Client
{
    public enum TSCTagServerCmdTypes
    {
        UNKNOWN = -1
        , LOCAL = 0
        , OFF = 1
        , ON = 2
    }
}
