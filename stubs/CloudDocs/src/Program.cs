// Stand-in of the cloud document API (hubs, projects, folders, item tips, commands) and of the
// web-hook relay, for runs and tests on this machine. Not the real service.
using System;

namespace CloudDocs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: CloudDocs <port> [data file, default clouddocs-seed.json beside the program]");
                return 2;
            }
            string data = args.Length > 1 ? args[1] : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clouddocs-seed.json");
            using (var server = new CloudDocsServer(int.Parse(args[0]), data))
            {
                server.Start();
                Console.WriteLine("CloudDocs listening on " + server.BaseUrl + " (Enter stops it)");
                if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
