// Shared part of the server stand-ins (UpdateServer, WebService): an HttpListener on one URL of this
// machine that answers each request on a worker thread. Start throws when the port is taken.
using System;
using System.Net;
using System.Threading;

namespace Servers
{
    public abstract class HttpStandIn : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        protected HttpStandIn(string url)
        {
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Answer(context.Request, context.Response); context.Response.Close(); }
                    catch (Exception) { context.Response.Abort(); }
                });
            }
        }

        protected abstract void Answer(HttpListenerRequest request, HttpListenerResponse response);

        public void Dispose() => listener.Close();
    }
}
