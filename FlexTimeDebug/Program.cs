using System;
using System.Windows.Forms;

namespace FlexTimeDebug
{
    static class Program
    {
        /// <summary>
        /// Each argument is a line for the control: Name=Value sets a parameter, a word is an action.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FlexTimeDebug_Main(args));
        }
    }
}
