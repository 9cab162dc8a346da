/*
 * Bit flags that name which parts of a tag an update carries; each member from BEHAVIOUR to REMOVE
 * holds a single distinct bit, so flags combine with bitwise OR and are tested with AND.
 */
namespace FlexTime.Client
{
    public enum TSCTagUpdateFlags
    {
        /// <summary>
        /// EVERYTHING is 0x0FFFFFFF, the low 28 bits covering BEHAVIOUR through SORTINDEX, so it
        /// never includes OVERRIDEPERIOD (0x10000000), ALLOW_DUPLICATE_LOCATIONS or REMOVE.
        /// </summary>
        NOTHING = 0

        , BEHAVIOUR = 0x00000001
        , EXPRESSIONON = 0x00000002
        , EXPRESSIONOFF = 0x00000004
        , EXPRESSIONLOCAL = 0x00000008
        , STATUSTAG = 0x00000010
        , LOCATION = 0x00000020
        , CATEGORY = 0x00000040
        , DESCRIPTION = 0x00000080
        , STATUS = 0x00000100
        , PICTURENAME = 0x00000200
        , WATCHDOGTAG = 0x00000400
        , WATCHDOGINTERVAL = 0x00000800
        , WATCHDOGBEHAVIOUR = 0x00001000
        , READCOMPAREWRITE = 0x00002000
        , WRITEEVERYCYCLE = 0x00004000
        , SERVERCOMMAND = 0x00008000
        , OVERRIDEPERIOD_ON = 0x00010000
        , OVERRIDEPERIOD_OFF = 0x00020000
        , WEEKSCHEDULE = 0x00040000
        , GLOBALPERIODSCHEDULE = 0x00080000
        , PERIODSCHEDULE = 0x00100000
        , DDCTIMEANDINTERVAL = 0x00200000
        , TAGNOPAR = 0x00400000
        , SPECIALDAY = 0x00800000
        , CHANNELSPECIFICSPECIALDAYSCHEDULE = 0x01000000
        , CHANNELSPECIFICWEEKDAYSCHEDULE = 0x02000000
        , DDCSPECIALDAYINFO = 0x04000000
        , SORTINDEX = 0x08000000
        , OVERRIDEPERIOD = 0x10000000
        /// <summary>
        /// Set by the server on tags that may stand in more than one place of the tree.
        /// </summary>
        , ALLOW_DUPLICATE_LOCATIONS = 0x20000000

        , REMOVE = 0x40000000
        , EVERYTHING = 0x0FFFFFFF
    }
}
