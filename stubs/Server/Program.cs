// Starts the back-end stand-in (see StubServer.cs) on the address given, by default the one
// src/App.config names.
using System;
using System.Threading;

namespace talbeno.Server
{
    class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            StubServer.Start(prefix);
            Console.WriteLine("Server stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
