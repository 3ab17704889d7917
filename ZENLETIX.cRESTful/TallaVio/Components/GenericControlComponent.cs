/*
 * Receives control requests as name-to-value dictionaries and raises a typed event for each entry
 * whose name was added as a control point. GenericControlComponent<T> holds a BaseModel<T> with
 * the server ID, the route segment and the point names. Configure stores the first two and hands
 * the component to RegistrarUtil, and AddPointName fills the point table under a lock. Each
 * subclass's ProcessControl converts matching values to ushort or string and raises its own
 * OnControlRequest event. Keys with no matching point are skipped, and every key is skipped when
 * no handler is attached.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using TallaVio.Model;

namespace TallaVio.Components
{
    public abstract class GenericControlComponent<T> : IControlComponent
    {
        private BaseModel<T> myModel;
        public BaseModel<T> Config
        {
            get { return myModel; }
            private set { myModel = value; }
        }
        /// <summary>
        /// Guards changes to Config.ControlPoints made by AddPointName.
        /// </summary>
        private CCriticalSection myLock = null;

        #region Constructors
        public GenericControlComponent()
        {
            Config = new BaseModel<T>();
            myLock = new CCriticalSection();
        }
        #endregion

        #region INitializable
        /// <summary>
        /// ServerID and CwsRouteSegment are set before RegistrarUtil.Register, so both are already
        /// on Config when the component is handed over.
        /// </summary>
        public void Configure(ushort ServerID, string CwsRouteSegment)
        {
            Config.ServerID = ServerID;
            Config.CwsRouteSegment = CwsRouteSegment;
            RegistrarUtil.Register(this);
        }
        #endregion

        public void AddPointName(string Name)
        {
            try
            {
                myLock.Enter();

                if (Config != null)
                {
                    // Duplicate names are ignored, and a new point starts at default(T): 0 for
                    // ushort and null for string.
                    if (!Config.ControlPoints.ContainsKey(Name))
                        Config.ControlPoints.Add(Name, default(T));
                }
            }
            catch (Exception e)
            {
                ErrorLog.Exception("GenericControlComponent.AddPointName.Exception", e);
            }
            finally
            {
                myLock.Leave();
            }
        }

        #region Abstract Functions
        public abstract void ProcessControl(Dictionary<string, object> Items);


        #endregion

        #region IComponent
        public string GetCwsRouteSegment()
        {
            return Config.CwsRouteSegment;
        }

        public ushort GetServerID()
        {
            return Config.ServerID;
        }
        #endregion
    }

    public class AnalogControlComponent : GenericControlComponent<ushort>
    {

        public event TallaVio.EventArguments.UInt16EventHandler OnControlRequest;

        #region Public Functions
        public override void ProcessControl(Dictionary<string, object> Items)
        {
            foreach (var point in Items)
            {
                if (Config.ControlPoints.ContainsKey(point.Key) && OnControlRequest != null)
                {
                    //Offset Correctly
                    try
                    {
                        // Int16 is tried first so that a signed value can pass: -1 casts to 65535.
                        // A null value converts to 0, and a value outside the Int16 range, such as
                        // 40000, throws and falls through to the UInt16 attempt.
                        var input = Convert.ToInt16(point.Value);
                        OnControlRequest(this, new EventArguments.UInt16EventArgs(point.Key, (ushort)input));
                        continue;
                    }
                    catch { }

                    // Reached only when the Int16 conversion failed; if this one fails too, the
                    // point is skipped without any error.
                    try
                    {
                        var input = Convert.ToUInt16(point.Value);
                        OnControlRequest(this, new EventArguments.UInt16EventArgs(point.Key, input));
                        continue;
                    }
                    catch { }
                }
            }
        }
        #endregion

    }

    public class StringControlComponent : GenericControlComponent<string>
    {
        public event TallaVio.EventArguments.StringEventHandler OnControlRequest;

        #region Public Functions
        public override void ProcessControl(Dictionary<string, object> Items)
        {
            foreach (var point in Items)
            {
                if (Config.ControlPoints.ContainsKey(point.Key) && OnControlRequest != null)
                {
                    try
                    {
                        // A null value becomes an empty string, and the key passes through
                        // unchanged as the control point name.
                        var input = Convert.ToString(point.Value);
                        OnControlRequest(this, new EventArguments.StringEventArgs(point.Key, input));
                    }
                    catch { }
                }

            }
        }
        #endregion


    }

    public class DigitalControlComponent : GenericControlComponent<string>
    {
        public event TallaVio.EventArguments.StringEventHandler OnControlRequest;

        #region Public Functions
        public override void ProcessControl(Dictionary<string, object> Items)
        {
            foreach (var point in Items)
            {
                if (Config.ControlPoints.ContainsKey(point.Key) && OnControlRequest != null)
                {
                    try
                    {
                        // Same path as StringControlComponent: the value goes out as text, with
                        // null becoming an empty string.
                        var input = Convert.ToString(point.Value);
                        OnControlRequest(this, new EventArguments.StringEventArgs(point.Key, input));
                    }
                    catch { }
                }
            }
        }
        #endregion

    }
}
