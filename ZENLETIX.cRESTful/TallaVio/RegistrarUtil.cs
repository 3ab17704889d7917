/*
 * Keeps a process-wide registry of servers, status components and control components, plus a cache
 * of status point values keyed by server ID, then route segment, then point name. Components
 * register themselves, and status registration also merges their points into the cache. Each
 * registration restarts a five-second timer, so servers are told registration is complete only
 * once five seconds pass with no new registration. Servers then query route segments, module
 * counts and cached points, and forward incoming control data to matching control components.
 * Status updates write new values into the cache.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.CrestronLogger;
using TallaVio.Components;
using TallaVio.Server;
using TallaVio.Model;

namespace TallaVio
{
    public class RegistrarUtil
    {
        /// <summary>
        /// Guards the lists and the cache during Register and UpdateStatusPoint; the query and
        /// dispatch methods read without taking it.
        /// </summary>
        static CCriticalSection mylock = null;
        static List<IStatusComponent> StatusComponents = null;
        static List<IControlComponent> ControlComponents = null;
        static List<IServer> Servers = null;
        /// <summary>
        /// Nested as server ID, then route segment, then point name, mapping to the current value.
        /// BuildStatusPoints fills it, and later changes only touch names already present.
        /// </summary>
        static Dictionary<ushort, Dictionary<string, Dictionary<string, object>>> StatusControlPoints = null;
        /// <summary>
        /// Null whenever no registration countdown is pending.
        /// </summary>
        static CTimer RegistrationTimer = null;

        /// <summary>
        /// Runs before any static member is first used, so every collection and the lock exist
        /// before Register is called.
        /// </summary>
        static RegistrarUtil()
        {
            StatusComponents = new List<IStatusComponent>();
            ControlComponents = new List<IControlComponent>();
            Servers = new List<IServer>();
            StatusControlPoints = new Dictionary<ushort, Dictionary<string, Dictionary<string, object>>>();
            mylock = new CCriticalSection();
        }

        /// <summary>
        /// A server already in the list (by Equals) is not added again, but the call still restarts
        /// the countdown. Exceptions are swallowed and the lock is still released.
        /// </summary>
        public static void Register(IServer Server)
        {
            try
            {
                mylock.Enter();
                if (!Servers.Contains(Server))
                    Servers.Add(Server);
                RestartRegistrationTimer();
            }
            catch
            {
            }
            finally
            {
                mylock.Leave();
            }
        }

        public static void Register(IControlComponent Component)
        {
            try
            {
                mylock.Enter();
                if (!ControlComponents.Contains(Component))
                    ControlComponents.Add(Component);
                RestartRegistrationTimer();
            }
            catch
            {
            }
            finally
            {
                mylock.Leave();
            }
        }

        /// <summary>
        /// Points are merged even when the component was already registered, so registering again
        /// adds any new point names without overwriting cached values. Failures are printed to the
        /// console.
        /// </summary>
        public static void Register(IStatusComponent Component)
        {
            try
            {
                mylock.Enter();
                if (!StatusComponents.Contains(Component))
                    StatusComponents.Add(Component);
                BuildStatusPoints(Component.Config, Component.GetStatusPoints());
                RestartRegistrationTimer();
            }
            catch (Exception e)
            {
                CrestronConsole.PrintLine("Register.Exception: {0}", e.Message);
            }
            finally
            {
                mylock.Leave();
            }
        }

        /// <summary>
        /// Creates a timer that fires once after 5000 ms, and does nothing if one is already
        /// pending.
        /// </summary>
        static void StartRegistrationTimer()
        {
            if (RegistrationTimer == null)
            {
                RegistrationTimer = new CTimer(OnElapasedTime, 5000);
            }
        }

        /// <summary>
        /// Disposing and nulling the timer lets StartRegistrationTimer create a fresh one.
        /// </summary>
        static void StopRegistrationTimer()
        {
            if (RegistrationTimer != null)
            {
                RegistrationTimer.Stop();
                RegistrationTimer.Dispose();
                RegistrationTimer = null;
            }
        }

        /// <summary>
        /// Makes the five-second wait start over from the latest registration. For example,
        /// registrations at 0 s and 3 s lead to a single callback at about 8 s.
        /// </summary>
        static void RestartRegistrationTimer()
        {
            StopRegistrationTimer();
            StartRegistrationTimer();
        }

        /// <summary>
        /// Clears the timer first so that a later registration starts a new countdown, then
        /// notifies each registered server in the order it registered.
        /// </summary>
        static void OnElapasedTime(object sender)
        {
            StopRegistrationTimer();

            foreach (IServer server in Servers)
            {
                server.RegistrationProcessComplete();
            }
        }

        /// <summary>
        /// Returns each distinct segment once: status components' segments come first, then
        /// segments used only by control components, each group in registration order.
        /// </summary>
        public static List<string> GetCwsRouteSegments(ushort ServerID)
        {
            List<string> CwsRouteSegments = new List<string>();
            List<IStatusComponent> statusComponents = StatusComponents.FindAll(s => s.GetServerID().Equals(ServerID));
            if (statusComponents != null)
            {
                foreach (IStatusComponent component in statusComponents)
                {
                    string routeSegment = component.GetCwsRouteSegment();
                    if (!CwsRouteSegments.Contains(routeSegment))
                        CwsRouteSegments.Add(routeSegment);
                }
            }

            List<IControlComponent> controlComponents = ControlComponents.FindAll(c => c.GetServerID().Equals(ServerID));
            if (controlComponents != null)
            {
                foreach (IControlComponent component in controlComponents)
                {
                    string routeSegment = component.GetCwsRouteSegment();
                    if (!CwsRouteSegments.Contains(routeSegment))
                        CwsRouteSegments.Add(routeSegment);
                }
            }

            return CwsRouteSegments;
        }

        /// <summary>
        /// Counts components, not segments. A status component and a control component on one route
        /// each add one, and an object registered as both counts twice. A list count above 65535
        /// makes Convert throw, and the method returns 0.
        /// </summary>
        public static ushort GetModuleCount(ushort ServerID)
        {
            ushort count = 0;

            try
            {
                //add status components to module count
                var statusComponents = StatusComponents.FindAll(s => s.GetServerID().Equals(ServerID));
                if (statusComponents != null)
                    count += Convert.ToUInt16(statusComponents.Count);

                //add control components to module count
                var controlComponents = ControlComponents.FindAll(c => c.GetServerID().Equals(ServerID));
                if (controlComponents != null)
                    count += Convert.ToUInt16(controlComponents.Count);

                return count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Passes the same Items dictionary to every control component that matches both the server
        /// ID and the route segment, in registration order. If nothing matches, nothing happens.
        /// </summary>
        public static void ProcessControlPoint(ushort ServerID, string CwsRouteSegment, Dictionary<string, object> Items)
        {
            var controlComponents = ControlComponents.FindAll(c => c.GetServerID().Equals(ServerID) && c.GetCwsRouteSegment().Equals(CwsRouteSegment));
            if (controlComponents != null)
            {
                foreach(IControlComponent component in controlComponents)
                {
                    component.ProcessControl(Items);
                }
            }
        }

        /// <summary>
        /// Returns the cached dictionary itself, so callers see later updates. An unknown server or
        /// segment gives a new empty dictionary.
        /// </summary>
        public static Dictionary<string, object> GetStatusPoints(ushort ServerID, string CwsRouteSegment)
        {
            if (StatusControlPoints.ContainsKey(ServerID) && StatusControlPoints[ServerID].ContainsKey(CwsRouteSegment))
                return StatusControlPoints[ServerID][CwsRouteSegment];
            else
                return new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns a new dictionary holding at most the one named point, or an empty one if any key
        /// along the path is missing.
        /// </summary>
        public static Dictionary<string, object> GetStatusPoints(ushort ServerID, string CwsRouteSegment, string StatusPointName)
        {
            Dictionary<string, object> items = new Dictionary<string, object>();
         
            if (StatusControlPoints.ContainsKey(ServerID) && StatusControlPoints[ServerID].ContainsKey(CwsRouteSegment) && StatusControlPoints[ServerID][CwsRouteSegment].ContainsKey(StatusPointName))
                items.Add(StatusPointName, StatusControlPoints[ServerID][CwsRouteSegment][StatusPointName]);

            return items;
        }

        /// <summary>
        /// Also returns the live cached map for that server rather than a copy.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> GetStatusPoints(ushort ServerID)
        {
            if (StatusControlPoints.ContainsKey(ServerID))
                return StatusControlPoints[ServerID];
            else
                return new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Only replaces the value of a point that BuildStatusPoints already created. An unknown
        /// server, segment or name is ignored, so updates cannot add points.
        /// </summary>
        public static void UpdateStatusPoint(IModel Model, string Name, object Value)
        {
            try
            {
                mylock.Enter();
                if (StatusControlPoints.ContainsKey(Model.ServerID) && StatusControlPoints[Model.ServerID].ContainsKey(Model.CwsRouteSegment) && StatusControlPoints[Model.ServerID][Model.CwsRouteSegment].ContainsKey(Name))
                    StatusControlPoints[Model.ServerID][Model.CwsRouteSegment][Name] = Value;
            }
            catch
            {

            }
            finally
            {
                mylock.Leave();
            }
        }

        /// <summary>
        /// Merges without overwriting: an existing {power: 0} merged with {power: 1, level: 5}
        /// becomes {power: 0, level: 5}. It is called only from Register, inside the lock.
        /// </summary>
        static void BuildStatusPoints(IModel Model, Dictionary<string, object> ControlPoints)
        {
            if (StatusControlPoints.ContainsKey(Model.ServerID))
            {
                if (StatusControlPoints[Model.ServerID].ContainsKey(Model.CwsRouteSegment))
                {
                    foreach (KeyValuePair<string, object> point in ControlPoints)
                    {
                        if (!StatusControlPoints[Model.ServerID][Model.CwsRouteSegment].ContainsKey(point.Key))
                            StatusControlPoints[Model.ServerID][Model.CwsRouteSegment].Add(point.Key, point.Value);
                    }
                }
                else
                {
                    // The component's own dictionary is stored as is, so later merges for this
                    // segment add keys into that same object.
                    StatusControlPoints[Model.ServerID].Add(Model.CwsRouteSegment, ControlPoints);
                }
            }
            else
            {
                Dictionary<string, Dictionary<string, object>> points = new Dictionary<string, Dictionary<string, object>>();
                points.Add(Model.CwsRouteSegment, ControlPoints);
                StatusControlPoints.Add(Model.ServerID, points);
            }
        }
    }
}
