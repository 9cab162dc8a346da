/*
 * A list of CitectVariableTag items, adding no members of its own.
 */
using System.Collections.Generic;

namespace FlexTime.Client
{
    public class CitectVariableTagCollection : List<CitectVariableTag>
    {
    }
}
