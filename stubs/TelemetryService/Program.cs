// Stand-in for the maker's telemetry service: answers every POST with 200 and prints one line
// per request, its path and body.
using System;
using System.IO;
using System.Net;

namespace TelemetryService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:5080/");
            listener.Start();
            Console.WriteLine("Listening on " + string.Join(", ", listener.Prefixes));

            while (true)
            {
                var context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {reader.ReadToEnd()}");
                }
                context.Response.StatusCode = context.Request.HttpMethod == "POST" ? 200 : 405;
                context.Response.Close();
            }
        }
    }
}
