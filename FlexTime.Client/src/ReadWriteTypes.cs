/*
 * DEFAULT (-1) sits below WRITE_ON_CHANGE (0) and READ_FIRST_THEN_WRITE (1).
 */
namespace FlexTime.Client
{
    public enum ReadWriteTypes
    {
        DEFAULT = -1
        , WRITE_ON_CHANGE = 0
        , READ_FIRST_THEN_WRITE = 1
    }
}
