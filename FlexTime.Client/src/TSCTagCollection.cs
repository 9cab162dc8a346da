/*
 * A list of TSCTag items, adding no members of its own.
 */
using System.Collections.Generic;

namespace FlexTime.Client
{
    public class TSCTagCollection : List<TSCTag>
    {
    }
}
