// Stand-in: starts the stand-in schedule server (see Server.cs), not the real FlexTime server.
// mono FlexTimeServer.exe [port] [tracePort] [dataFile]
using System;
using System.IO;
using System.Threading;

namespace FlexTimeServer
{
    class Program
    {
        static void Main(string[] args)
        {
            // Defaults: ClientParameters.PrimaryPort's 2068, the trace viewer's 11666, the data
            // file beside the program.
            int port = args.Length > 0 ? int.Parse(args[0]) : 2068;
            int tracePort = args.Length > 1 ? int.Parse(args[1]) : 11666;
            string dataFile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTimeServer.dat");

            new Server(port, tracePort, dataFile).Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
