/*
 * Defines enums naming the application's page kinds and its local, server or server-admin working
 * modes.
 */
using System.Windows.Forms;


namespace FlexTime {
    public enum PageTypes {
        Local,
        Global,
        ScheduleSetup,
        SystemSetup,
        Help,
        Debug
    }

    public enum WorkingModes {
        Local,
        Server,
        ServerAdmin
    }
}
