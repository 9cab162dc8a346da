/*
 * Handler signature for tag status events, which passes the TSCTag itself.
 */
namespace FlexTime.Client
{
    public delegate void TSCTagStatusEventHandler(TSCTag tag);
}
