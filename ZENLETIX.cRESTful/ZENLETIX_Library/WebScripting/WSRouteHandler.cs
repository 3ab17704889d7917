/*
 * Adapts CWS routing to an event: each request the server hands to ProcessRequest is raised
 * through OnProcessResonse to its subscribers; with none, nothing happens.
 */
using System;
using Crestron.SimplSharp.WebScripting;

namespace ZENLETIX_Library.WebScripting
{
    public delegate void ProcessResponseHandler(object sender, HttpCwsContext context);

    public class WSRouteHandler : IHttpCwsHandler
    {
        public event ProcessResponseHandler OnProcessResonse;

        #region IHttpCwsHandler
        public void ProcessRequest(HttpCwsContext context)
        {
            if (OnProcessResonse != null)
                OnProcessResonse(this, context);
        }
        #endregion
    }
}
