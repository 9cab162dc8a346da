/*
 * An empty internal class that declares no members and no behavior.
 */
using System.Windows.Forms;

namespace FlexTime.Client
{
    class Common
    {
    }
}
