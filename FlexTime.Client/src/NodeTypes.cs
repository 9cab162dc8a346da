/*
 * Node kinds: FILTER (0), CUSTOMFILTER (1) and FOLDER (2).
 */
namespace FlexTime.Client
{
    public enum NodeTypes
    {
        FILTER = 0,
        CUSTOMFILTER = 1,
        FOLDER = 2
    }
}
