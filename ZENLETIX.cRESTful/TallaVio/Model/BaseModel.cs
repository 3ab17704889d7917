/*
 * Data shared by a component: its server ID, its route segment and a table of named point values.
 */
using System;
using System.Collections.Generic;


namespace TallaVio.Model
{
    public class BaseModel<T> : IModel
    {
        #region Public Member Variables
        public ushort ServerID { get; set; }
        public String CwsRouteSegment { get; set; }

        public Dictionary<String, T> ControlPoints { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with server ID 0, an empty segment and an empty point table.
        /// </summary>
        public BaseModel()
        {
            ServerID = 0;
            CwsRouteSegment = String.Empty;

            ControlPoints = new Dictionary<String, T>();
        }
        #endregion
    }


}
