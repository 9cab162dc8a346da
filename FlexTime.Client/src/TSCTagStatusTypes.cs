/*
 * Tag status values: UNKNOWN (-1) and OFF (0) only.
 */
namespace FlexTime.Client
{
    public enum TSCTagStatusTypes
    {
        UNKNOWN = -1
        , OFF = 0
    }
}
