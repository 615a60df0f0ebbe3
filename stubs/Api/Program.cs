// Stand-in for the app's back-end server: the command that runs it.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace SyreRa.Api
{
    /// <summary>
    /// <c>dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080 --data FILE</c>
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server and runs until stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            WebApplication app = ApiServer.Start(args);
            Console.WriteLine("SyreRa API stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }
}
