/*
 * Specializes the generic status component for ushort values and adds only a parameterless
 * constructor.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.CrestronLogger;
using TallaVio;
using TallaVio.Server;
using TallaVio.Model;
using TallaVio.EventArguments;

namespace TallaVio.Components
{
    public class DigitalStatusComponent : GenericStatusComponent<ushort>
    {
        public DigitalStatusComponent() { }
    }
}
