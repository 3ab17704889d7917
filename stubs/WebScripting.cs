// Stand-in for the Crestron control system: its CWS (Crestron Web Scripting) server, serving real HTTP through
// System.Net.HttpListener on 127.0.0.1 (and localhost), port from the environment variable CWS_PORT (8080 unset),
// under /cws/<server path>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Crestron.SimplSharp.WebScripting
{
    public interface IHttpCwsHandler
    {
        void ProcessRequest(HttpCwsContext context);
    }

    public class HttpCwsRoute
    {
        public String Name { get; set; }
        public IHttpCwsHandler RouteHandler { get; set; }
        public String Url { get; private set; }

        public HttpCwsRoute(String url)
        {
            Url = url;
        }
    }

    public class HttpCwsRouteData
    {
        public HttpCwsRoute Route { get; internal set; }
        public Dictionary<String, Object> Values { get; internal set; }
    }

    public class HttpCwsRequest
    {
        public String HttpMethod { get; internal set; }
        public HttpCwsRouteData RouteData { get; internal set; }
        public int ContentLength { get; internal set; }
        public Stream InputStream { get; internal set; }
    }

    public class HttpCwsResponse
    {
        private readonly HttpListenerResponse myResponse;
        internal bool Ended { get; private set; }

        internal HttpCwsResponse(HttpListenerResponse response)
        {
            myResponse = response;
        }

        public void Write(String text, bool endResponse)
        {
            var data = Encoding.UTF8.GetBytes(text);
            myResponse.OutputStream.Write(data, 0, data.Length);
            if (endResponse)
                End();
        }

        internal void End()
        {
            if (!Ended)
                myResponse.Close();
            Ended = true;
        }
    }

    public class HttpCwsContext
    {
        public HttpCwsRequest Request { get; internal set; }
        public HttpCwsResponse Response { get; internal set; }
    }

    public class HttpCwsServer : IDisposable
    {
        private readonly String myPath;
        private HttpListener myListener;

        public List<HttpCwsRoute> Routes { get; private set; }

        public HttpCwsServer(String path)
        {
            myPath = path.Trim('/');
            Routes = new List<HttpCwsRoute>();
        }

        public void AddRoute(HttpCwsRoute route)
        {
            Routes.Add(route);
        }

        public void Register()
        {
            var port = Environment.GetEnvironmentVariable("CWS_PORT") ?? "8080";
            var listener = new HttpListener();
            listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/cws/{1}/", port, myPath));
            listener.Prefixes.Add(String.Format("http://localhost:{0}/cws/{1}/", port, myPath));
            listener.Start();
            myListener = listener;
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        }

        public void Unregister()
        {
            if (myListener != null)
                myListener.Close();
            myListener = null;
        }

        public void Dispose()
        {
            Unregister();
        }

        private void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private void Answer(HttpListenerContext listenerContext)
        {
            var response = new HttpCwsResponse(listenerContext.Response);
            try
            {
                // the listener also hands on paths that only begin with this server's path, such as /cws/api2 for /api
                var root = String.Format("/cws/{0}/", myPath);
                var path = listenerContext.Request.Url.AbsolutePath;
                var segments = path.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? path.Substring(root.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries) : null;

                foreach (var route in Routes.ToArray())
                {
                    var values = segments == null ? null : Match(route.Url, segments);
                    if (values == null)
                        continue;

                    var body = new MemoryStream();
                    listenerContext.Request.InputStream.CopyTo(body);
                    body.Position = 0;

                    route.RouteHandler.ProcessRequest(new HttpCwsContext
                    {
                        Request = new HttpCwsRequest
                        {
                            HttpMethod = listenerContext.Request.HttpMethod,
                            RouteData = new HttpCwsRouteData { Route = route, Values = values },
                            ContentLength = (int)body.Length,
                            InputStream = body
                        },
                        Response = response
                    });
                    return;
                }
                listenerContext.Response.StatusCode = 404;
            }
            catch (Exception e)
            {
                ErrorLog.Exception("HttpCwsServer.Answer", e);
            }
            finally
            {
                response.End();
            }
        }

        // Matches a route template segment by segment; {name} captures the segment under that name.
        private static Dictionary<String, Object> Match(String template, String[] segments)
        {
            var parts = template.Split('/');
            if (parts.Length != segments.Length)
                return null;

            var values = new Dictionary<String, Object>();
            for (int i = 0; i < parts.Length; i++)
            {
                var segment = Uri.UnescapeDataString(segments[i]);
                if (parts[i].StartsWith("{") && parts[i].EndsWith("}"))
                    values[parts[i].Substring(1, parts[i].Length - 2)] = segment;
                else if (parts[i] != segment)
                    return null;
            }
            return values;
        }
    }
}
