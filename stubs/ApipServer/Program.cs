// Stands in for the outside usage-report (APIP) analytics server. It listens on this machine only and appends each
// record posted to it (one JSON object a request) as a line to a local store file.
// Run: mono ApipServer.exe [prefix, default http://localhost:8765/apip/] [store file, default apip-received.jsonl]
// and point the client at it with ServerUrl="http://localhost:8765/apip/" in the region file
// (commonfiles/etc/ApipRC.xml under the install root).
using System;
using System.IO;
using System.Net;

namespace ApipServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8765/apip/";
            string store = Path.GetFullPath(args.Length > 1 ? args[1] : "apip-received.jsonl");
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Keeping records posted to {0} in {1}", prefix, store);
            while (true)
            {
                var context = listener.GetContext();
                if (context.Request.HttpMethod == "POST")
                {
                    string record;
                    using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                        record = reader.ReadToEnd().Replace("\r", " ").Replace("\n", " ");
                    File.AppendAllText(store, record + Environment.NewLine);
                    context.Response.StatusCode = 200;
                }
                else
                {
                    context.Response.StatusCode = 405;
                }
                context.Response.Close();
            }
        }
    }
}
