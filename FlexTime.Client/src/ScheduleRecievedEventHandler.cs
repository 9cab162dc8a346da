/*
 * Handler signature that takes the integer index of a received schedule.
 */
namespace FlexTime.Client
{
    public delegate void ScheduleRecievedEventHandler(int index);
}
