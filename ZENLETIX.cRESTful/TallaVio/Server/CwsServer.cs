/*
 * Serves status and control points over the Crestron web server under /{root path}/{segment}.
 * Configure stores the server ID and root path and registers the server with RegistrarUtil.
 * Nothing is exposed until both RegistrationProcessComplete has run and Enable has received a
 * non-zero state, in either order. RegisterCWS then builds one HttpCwsServer with two routes for
 * each segment plus an "All" segment, all sharing one WSRouteHandler whose event lands in
 * handler_OnProcessResonse. GET reads points through RegistrarUtil.GetStatusPoints, POST forwards
 * a JSON object to RegistrarUtil.ProcessControlPoint, and each reply is a serialized WSResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Crestron.SimplSharp;
using Crestron.SimplSharp.WebScripting;
using TallaVio.EventArguments;
using System.Text.RegularExpressions;
using TallaVio.WS;

using ZENLETIX_Library.WebScripting;
using System.IO;

namespace TallaVio.Server
{
    public class CwsServer : IServer
    {
        #region Delegates
        public event TallaVio.EventArguments.StringEventHandler OnDebug;
        public event TallaVio.EventArguments.UInt16EventHandler OnRegistrationChange;
        public event TallaVio.EventArguments.UInt16EventHandler OnModuleCountChange;
        #endregion

        #region Private Members Variables
        private ushort ServerID { get; set; }

        private String CWSRootPathSegment { get; set; }

        /// <summary>
        /// Set once by RegistrationProcessComplete; until then Enable only records IsEnabled and
        /// RegisterCWS does nothing.
        /// </summary>
        private bool RegistrationIsComplete = false;
        private bool IsEnabled = false;

        /// <summary>
        /// Null whenever no CWS server is registered. RegisterCWS creates one only while this is
        /// null and UnRegisterCWS sets it back, so repeated enables do not build a second server.
        /// </summary>
        private HttpCwsServer myServer = null;
        #endregion


        #region Constructors
        public CwsServer()
	    {
	    }
        #endregion

        #region INitializable
        public void Configure(ushort ServerID, string CWSRootPathSegment)
        {
            this.ServerID = ServerID;
            this.CWSRootPathSegment = CWSRootPathSegment;

            RegistrarUtil.Register(this);
        }
        #endregion

        private enum DebugLevel : int
        {
            Info = 0,
            Error = 1
        }

        #region Public Methods
        /// <summary>
        /// Any non-zero state enables and 0 disables. Before registration completes only the flag
        /// changes, and RegistrationProcessComplete acts on it later.
        /// </summary>
        public void Enable(UInt16 state)
        {
            IsEnabled = (state > 0) ? true : false;

            if (RegistrationIsComplete)
            {
                if (IsEnabled)
                    RegisterCWS();
                else
                    UnRegisterCWS();
            }
        }
        #endregion

        #region Private Functions
        private void Debug(DebugLevel Level, String Msg)
        {
            // For example, ServerID 3 and the message "Registering Server: api" give "TallaVio3[
            // Registering Server: api ]". Errors also go to ErrorLog, and every level goes to
            // OnDebug.
            var output = String.Format("TallaVio{0}[ {1} ]", ServerID, Msg);

            if (Level == DebugLevel.Error)
                ErrorLog.Error(output);

            if (OnDebug != null)
                OnDebug(this, new StringEventArgs(String.Empty, output));
        }

        private void Debug(DebugLevel Level, String Msg, params Object[] args)
        {
            Debug(Level, String.Format(Msg, args));
        }

        private void ProcessModuleCount(ushort Count)
        {
            if (OnModuleCountChange != null)
                OnModuleCountChange(this, new UInt16EventArgs(String.Empty, Count));
        }

        /// <summary>
        /// Raises OnRegistrationChange with 1 for registered and 0 for unregistered, and an empty
        /// point name.
        /// </summary>
        private void ProcessRegistrationChange(bool State)
        {
            if (OnRegistrationChange != null)
                OnRegistrationChange(this, new UInt16EventArgs(String.Empty, State == true ? (ushort)1 : (ushort)0));
        }

        private void RegisterCWS()
        {
            if (RegistrationIsComplete && myServer == null)
            {
                try
                {
                    Debug(DebugLevel.Info, "Registering Server: {0}", CWSRootPathSegment);

                    // The root path becomes the server prefix; for example, "api" gives "/api".
                    myServer = new HttpCwsServer(String.Format("/{0}", CWSRootPathSegment));

                    var Segments = RegistrarUtil.GetCwsRouteSegments(this.ServerID);

                    // The "All" entry is placed first and gets the same pair of routes as the
                    // registered segments. Its bare route is answered by the GetStatusPoints call
                    // that takes only the server ID.
                    Segments.Insert(0, "All");

                    if (Segments != null)
                    {
                        // One handler instance serves every route, so handler_OnProcessResonse
                        // tells the routes apart by their URL template.
                        var router = new WSRouteHandler();
                        router.OnProcessResonse += new ProcessResponseHandler(handler_OnProcessResonse);

                        HttpCwsRoute myRouteObj = null;

                        foreach (var item in Segments)
                        {
                            // With root "api" and segment "Lights", the two routes are named
                            // "api.Lights.All" and "api.Lights.Individual".
                            Debug(DebugLevel.Info, "Registering Routes: {0}/{1}", CWSRootPathSegment, item);

                            //Build Routes in the Format of /CWSRootPathSegment/item/{optional}
                            //both routes will be made and respond the same.

                            //Optional
                            myRouteObj = new HttpCwsRoute(item)
                            {
                                Name = String.Format("{0}.{1}.{2}", CWSRootPathSegment, item, "All"),
                                RouteHandler = router
                            };

                            if (myServer.Routes != null)
                            {
                                myServer.AddRoute(myRouteObj);
                            }

                            myRouteObj = new HttpCwsRoute(item + "/{sp}")
                            {
                                Name = String.Format("{0}.{1}.{2}", CWSRootPathSegment, item, "Individual"),
                                RouteHandler = router
                            };

                            if (myServer.Routes != null)
                            {
                                myServer.AddRoute(myRouteObj);
                            }
                        }
                    }

                    // Register is called after every route is added, and only then is
                    // OnRegistrationChange raised with 1. An exception anywhere in this block is
                    // logged and no change is reported.
                    myServer.Register();

                    ProcessRegistrationChange(true);
                }
                catch (Exception e)
                {
                    Debug(DebugLevel.Error, "RegisterCWS.Exception: {0}", e.Message);
                }
            }
        }

        private void UnRegisterCWS()
        {
            if (RegistrationIsComplete && myServer != null)
            {
                Debug(DebugLevel.Info, "Unregistering Server: {0}", CWSRootPathSegment);
                myServer.Unregister();
                myServer.Dispose();
                // Clearing the reference lets a later RegisterCWS build a fresh server.
                myServer = null;

                ProcessRegistrationChange(false);
            }
        }

        /// <summary>
        /// Every outcome writes one JSON WSResponse: Success true with a payload, or Success false
        /// with the exception message when any step throws, including for methods other than GET
        /// and POST.
        /// </summary>
        void handler_OnProcessResonse(object sender, HttpCwsContext context)
        {
            WSResponse myResponse = new WSResponse();

            try
            {
                Debug(DebugLevel.Info, "Received RouteHandlerEvent: {0}|{1}", context.Request.HttpMethod, context.Request.RouteData.Route.Url);

                if (context.Request.HttpMethod == "GET")
                {
                    if (context.Request.RouteData.Route.Url.EndsWith("{sp}"))
                    {
                        //Individual Point
                        var match = Regex.Match(context.Request.RouteData.Route.Url, @"(?<route>.+)\/{sp}");

                        // For the template "Lights/{sp}" and a request path ending in
                        // /Lights/Kitchen, the route group is "Lights" and sp is "Kitchen", and
                        // both go to GetStatusPoints.
                        if (match.Success && context.Request.RouteData.Values.ContainsKey("sp"))
                        {
                            var realStatusPoint = context.Request.RouteData.Values["sp"];
                            var StatusPoints = RegistrarUtil.GetStatusPoints(this.ServerID, match.Groups["route"].Value, realStatusPoint.ToString());

                            myResponse.Success = true;
                            myResponse.ErrorMessage = String.Empty;
                            myResponse.Payload = StatusPoints;

                            context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(myResponse), true);
                        }
                        else
                        {
                            throw new Exception("Failed to get StatusPointName!");
                        }
                    }
                    else
                    {
                        //Optional

                        System.Collections.IDictionary StatusPoints = null;

                        // This is a suffix test, so any route template ending in "All" takes this
                        // branch and calls GetStatusPoints with the server ID alone. Other
                        // templates pass the template itself, which is the segment name.
                        if (context.Request.RouteData.Route.Url.EndsWith("All"))
                            StatusPoints = RegistrarUtil.GetStatusPoints(this.ServerID);
                        else
                            StatusPoints = RegistrarUtil.GetStatusPoints(this.ServerID, context.Request.RouteData.Route.Url);


                        myResponse.Success = true;
                        myResponse.ErrorMessage = String.Empty;
                        myResponse.Payload = StatusPoints;

                        context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(myResponse), true);
                    }
                }
                else if (context.Request.HttpMethod == "POST")
                {
                    // A body with no length is answered as an error rather than parsed.
                    if (context.Request.ContentLength > 0)
                    {
                        //Read the Stream into a byte array
                        byte[] data = new byte[context.Request.ContentLength];

                        // The whole body is read with one Read call into a buffer sized from
                        // ContentLength.
                        context.Request.InputStream.Read(data, 0, data.Length);

                        // The body must be a JSON object. It is decoded with Encoding.Default, and
                        // a literal null yields a null query.
                        var query = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(Encoding.Default.GetString(data, 0, data.Length));

                        if (query != null)
                        {

                            // The route template is passed as is, so for an individual route it
                            // still ends in "/{sp}".
                            RegistrarUtil.ProcessControlPoint(this.ServerID, context.Request.RouteData.Route.Url, query);

                            myResponse.Success = true;
                            myResponse.ErrorMessage = String.Empty;
                            // The reply echoes the parsed request body as its payload.
                            myResponse.Payload = query;

                            context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(myResponse), true);
                        }
                        else
                        {
                            throw new Exception(String.Format("Payload is Invalid: {0}", query));
                        }
                    }
                    else
                    {
                        throw new Exception("Not Content Found");
                    }

                }
                else
                {
                    throw new Exception(String.Format("{0} is not Allowed!", context.Request.HttpMethod));
                }
            }
            catch (Exception e)
            {
                Debug(DebugLevel.Error, "Exception RouteHandlerEvent: {0}", e.Message);

                myResponse.Success = false;
                myResponse.ErrorMessage = e.Message;

                context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(myResponse), true);
            }

        }
        #endregion

        /// <summary>
        /// Records completion, reports RegistrarUtil's module count for this server, then registers
        /// the routes if Enable has already turned the server on.
        /// </summary>
        public void RegistrationProcessComplete()
        {
            RegistrationIsComplete = true;
            ProcessModuleCount(RegistrarUtil.GetModuleCount(this.ServerID));

            if (IsEnabled == true)
                RegisterCWS();
        }
    }
}
