/*
 * Event data carrying a control point name and a typed value, in string and UInt16 forms that the
 * control components and the server's events use.
 */
using System;

namespace TallaVio.EventArguments
{
    public class GenericEventArgs<T> : EventArgs
    {
        public String ControlPointName { get; private set; }
        public T Value { get; private set; }

        /// <summary>
        /// The empty form sets the name to String.Empty and the value to default(T).
        /// </summary>
        public GenericEventArgs() 
        {
            ControlPointName = String.Empty;
            Value = default(T);
        }
        public GenericEventArgs (String ControlPointName, T Value)
        {
            this.ControlPointName = ControlPointName;
            this.Value = Value;
        }
    }

    public class StringEventArgs : GenericEventArgs<String>
    {
        public StringEventArgs()
            : base()
        { }

        public StringEventArgs(String ControlPointName, String Value)
            : base(ControlPointName, Value) 
        { }
    }

    public class UInt16EventArgs : GenericEventArgs<UInt16>
    {
        public UInt16EventArgs()
            : base()
        { }

        public UInt16EventArgs(String ControlPointName, UInt16 Value)
            : base(ControlPointName, Value)
        { }
    }
}
