using System;
using System.Windows.Forms;

namespace FlexTimeTrace
{
    public static class FlexTimeTrace
    {
        // The server's trace port as "ip:port". Empty means it is looked up in FlexTime.ini.
        public static string sIPAddress = "";

        // Start the program: FlexTimeTrace /ServerAddress:xxx.xxx.xxx.xxx:yyyyy
        [STAThread]
        public static void Main(string[] args)
        {
            const string sServerAddressArg = "/ServerAddress:";

            foreach (string sArg in args)
            {
                if (sArg.StartsWith(sServerAddressArg, StringComparison.OrdinalIgnoreCase))
                {
                    sIPAddress = sArg.Substring(sServerAddressArg.Length).Trim();
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FlexTimeTrace_Main());
        }
    }
}
