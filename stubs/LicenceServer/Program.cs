// Console host of the licence-server stand-in (see LicenceServer.cs): run it, then start the
// program with REGISTRIERUNGSSERVER set to the printed address.
using System;

namespace NetInfoman.Stubs
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var server = new LicenceServer(args.Length > 0 ? int.Parse(args[0]) : 8765))
            {
                Console.WriteLine("Licence server stand-in (refuses every request) at " + server.Url);
                Console.WriteLine("set REGISTRIERUNGSSERVER=" + server.Url);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
