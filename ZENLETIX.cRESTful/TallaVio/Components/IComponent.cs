/*
 * Defines what the registrar needs from components: every component gives a server ID and a route
 * segment, status components give a model and a point dictionary, and control components accept
 * incoming items.
 */
using System.Collections.Generic;
using TallaVio.Model;

namespace TallaVio.Components
{
    public interface IComponent
    {
        ushort GetServerID();
        string GetCwsRouteSegment();
    }

    public interface IStatusComponent : IComponent
    {
        IModel Config { get; }
        Dictionary<string, object> GetStatusPoints();
    }

    public interface IControlComponent : IComponent
    {
        void ProcessControl(Dictionary<string, object> Items);
    }
}
