/*
 * Request kinds passed to RequestEventHandler; None is 0 and the others follow in order.
 */
namespace FlexTime.Client
{
    public enum RequestTypes
    {
        None = 0
        , Save
        , WeekSchedule
        , Help
        , Close
        , GotoPage
    }
}
