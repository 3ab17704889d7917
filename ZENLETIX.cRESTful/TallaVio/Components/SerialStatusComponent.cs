/*
 * Status component whose points hold string values, using the generic base unchanged.
 */
using System;


namespace TallaVio.Components
{
    public class SerialStatusComponent : GenericStatusComponent<String>
    { }
}
