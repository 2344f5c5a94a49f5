// Stands in for the data-platform backend: starts it on http://127.0.0.1:<port>/ (default 8080),
// loading the seed file when one is given, and serves until the process is ended.
using System;
using System.Threading;

namespace RALVANO.Server
{
    static class Program
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var server = new BackendServer(port, args.Length > 1 ? args[1] : null);
            server.Start();
            Console.WriteLine("backend stand-in listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
