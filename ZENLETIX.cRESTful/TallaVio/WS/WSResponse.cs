/*
 * Reply envelope serialized to JSON for every web request: a success flag, error text and a
 * payload.
 */
using System;

namespace TallaVio.WS
{
    public class WSResponse
    {
        public bool Success { get; set; }
        public String ErrorMessage { get; set; }
        public Object Payload { get; set; }

        public WSResponse () { }
    }
}
