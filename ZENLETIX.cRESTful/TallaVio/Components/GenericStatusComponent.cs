/*
 * Holds the latest value of each named status point and hands the values out on request.
 * GenericStatusComponent<T> keeps a BaseModel<T> behind the IModel-typed Config. AddPointName
 * declares points, SetPointValue stores a new value and reports it to
 * RegistrarUtil.UpdateStatusPoint, and GetStatusPoints returns a copy of the table, all three
 * under the same lock. Configure stores the server ID and route segment and registers the
 * component with RegistrarUtil.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using TallaVio.Model;

namespace TallaVio.Components
{
    public class GenericStatusComponent<T> : IStatusComponent
    {
        /// <summary>
        /// Typed as IModel, so each point operation checks for and casts to BaseModel&lt;T&gt;; the
        /// constructor is the only place that sets it and it stores a BaseModel&lt;T&gt;, so the
        /// check passes.
        /// </summary>
        private IModel myModel;
        public IModel Config
        {
            get { return myModel; }
            private set { myModel = value; }
        }
        private CCriticalSection myLock = null;

        #region Constructors
        public GenericStatusComponent ()
	    {
            Config = new BaseModel<T>();
            myLock = new CCriticalSection();
	    }
        #endregion

        #region INitializable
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

                if (Config is BaseModel<T>)
                {
                    // An existing name keeps its current value, and a new one starts at
                    // default(T).
                    if (!((BaseModel<T>)Config).ControlPoints.ContainsKey(Name))
                        ((BaseModel<T>)Config).ControlPoints.Add(Name, default(T));
                }
            }
            catch (Exception e)
            {
                ErrorLog.Exception("GenericStatusComponent.AddPointName.Exception", e);
            }
            finally
            {
                myLock.Leave();
            }
        }
        /// <summary>
        /// Under the lock, the value is stored only for a name already added, then passed to
        /// RegistrarUtil.UpdateStatusPoint with the model and the name. An exception is logged and
        /// not rethrown.
        /// </summary>
        public void SetPointValue(string Name, T Value)
        {
            try
            {
                myLock.Enter();

                if (Config is BaseModel<T>)
                {
                    //Allow Init even if we don't have the Name for ControlPoint
                    if (((BaseModel<T>)Config).ControlPoints.ContainsKey(Name))
                        ((BaseModel<T>)Config).ControlPoints[Name] = Value;

                    RegistrarUtil.UpdateStatusPoint(Config, Name, Value);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Exception("GenericStatusComponent.SetPointValue.Exception", e);
            }
            finally
            {
                myLock.Leave();
            }
            
        }

        #region IStatusComponent
        public Dictionary<string, object> GetStatusPoints()
        {
            var output = new Dictionary<string, object>();
            try
            {
                myLock.Enter();

                if (Config is BaseModel<T>)
                {
                    // Values are copied into a new Dictionary<string, object> while the lock is
                    // held, so the caller gets a snapshot that later SetPointValue calls do not
                    // change.
                    foreach (var point in ((BaseModel<T>)Config).ControlPoints)
                        output.Add(point.Key, point.Value);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Exception("GenericStatusComponent.GetStatusPoints.Exception", e);
            }
            finally
            {
                myLock.Leave();
            }

            // If copying throws, the exception is logged and whatever was added before it is
            // returned.
            return output;
        }
        #endregion

        #region IComponent Implementation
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

    public class AnalogStatusComponent : GenericStatusComponent<ushort>
    { }
}
