// Stand-in for the servers that LicenseClient talks to (data store, lines, app version, service
// settings, downloads and the licence check). It is not the real service: it serves the files of
// a data folder by path, answers 404 for any other path, and its licence address always refuses.
// Start: mono StandIn.exe PORT [DATA_FOLDER]
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace App.Inventory.Stubs
{
    public class StandIn : IDisposable
    {
        public static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public StandIn(int port, string root)
        {
            this.root = root;
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Every method is answered alike, so whatever is posted to the licence address
                // gets the refusal that its file holds.
                string file = Path.Combine(this.root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        public static void Main(string[] args)
        {
            using (var standIn = new StandIn(int.Parse(args[0]), args.Length > 1 ? args[1] : DataFolder))
            {
                standIn.Start();
                Console.WriteLine("Stand-in serving on http://127.0.0.1:" + args[0] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
