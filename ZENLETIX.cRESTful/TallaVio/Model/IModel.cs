/*
 * Describes a model that records the server ID and route segment it belongs to.
 */
using Crestron.SimplSharp.Cryptography;
using Newtonsoft.Json;

namespace TallaVio.Model
{
    public interface IModel 
    {
        ushort ServerID { get; set; }
        string CwsRouteSegment { get; set; }
    }
}
