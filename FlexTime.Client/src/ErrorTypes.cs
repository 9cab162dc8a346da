/*
 * Classifies errors as None (0), Connection or General, numbered upward.
 */
namespace FlexTime.Client
{
    public enum ErrorTypes
    {
        None = 0
        , Connection
        , General
    }
}
