/*
 * Server modes: Local (0), Single (1) and Redundant (2), numbered implicitly.
 */
namespace FlexTime.Client
{
    public enum ServerModeTypes
    {
        Local = 0
        , Single
        , Redundant
    }
}
