/*
 * Names the numeric codes that mark each kind of server packet, one enum member per code. Several
 * kinds come as a pair whose second member, ending in END, is the first value plus one, such as
 * TSCTAG 256 and TSCTAG_END 257.
 */
namespace FlexTime.Client
{
    /// <summary>
    /// Packet codes from the server. Members are not in numeric order, so go by the values.
    /// </summary>
    public enum PacketTypes
    {
        /// <summary>
        /// NONE is -1, and every other member is zero or above, so NONE equals no other listed
        /// code.
        /// </summary>
        NONE = -1
        , KEEPALIVE = 0
        , WELCOME = 16
        , SERVER_STATUS = 32
        , GLOBALPERIODSCHEDULE = 128
        , TIMESCHEDULE = 129
        , WEEKSCHEDULE = 130
        , FREE_GLOBALPERIODSCHEDULE_INDEX = 112
        , FREE_TIMESCHEDULE_INDEX = 113
        , FREE_WEEKSCHEDULE_INDEX = 114
        , TSCTAG = 256
        , TSCTAG_END = 257
        , TSCTAG_NEW_HANDLE = 258
        , TSCTAG_UPDATE = 259
        , CITECTTAG = 512
        , CITECTTAG_END = 513
        , INIFILE_PARAMETER = 768
        , FILE = 769
        , SPECIALDAY = 1024
        , SPECIALDAY_END = 1025
        , TREENODE = 1281
        , TREENODE_END = 1282
        , CICODE_RESULT = 1536
        , DDCDRIVER = 1793
        , DDCDRIVER_END = 1794
        , READ_LOCAL_TSC_RESULT = 1808
        , WRITE_LOCAL_TSC_RESULT = 1824
        , ADD_TREENODE = 17666
        , ADD_TREENODE_END = 17667
        , CUSTOM_FILTER = 36865
        , CUSTOM_INDEX = 36866
    }
}
