// Stand-in for the Crestron control system: the SIMPL+ runtime (Crestron.Logos.SplusObjects) that the compiled
// SIMPL+ modules of this repo derive from and call. SimplProgram.cs is the host that loads and drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using Crestron.Host;
using Crestron.SimplSharp;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine { get; set; }
    }

    public class SignalEventArgs : EventArgs
    {
        internal uint ArrayIndex { get; private set; }

        internal SignalEventArgs(uint arrayIndex)
        {
            ArrayIndex = arrayIndex;
        }
    }

    public class InputChangeHandlerWrapper
    {
        internal Func<Object, Object> Handler { get; private set; }

        public InputChangeHandlerWrapper(Func<Object, Object> handler, bool isArray)
        {
            Handler = handler;
        }
    }

    public abstract class SplusObject
    {
        protected internal Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        protected internal Dictionary<uint, AnalogInput> m_AnalogInputList = new Dictionary<uint, AnalogInput>();
        protected internal Dictionary<uint, StringInput> m_StringInputList = new Dictionary<uint, StringInput>();
        protected internal Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        protected internal Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        protected internal Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();
        protected internal Dictionary<uint, Object> m_ParameterList = new Dictionary<uint, Object>();

        internal String InstanceName { get; private set; }
        internal SimplProgram Program { get; set; }
        internal HashSet<Object> WiredSignals { get; private set; }

        public SplusStructureBase NVRAM { get; set; }

        protected SplusObject(String InstanceName, String ReferenceID, CrestronStringEncoding nEncodingType)
        {
            this.InstanceName = InstanceName;
            WiredSignals = new HashSet<Object>();
        }

        public abstract void LogosSplusInitialize();
        public abstract void LogosSimplSharpInitialize();
        public abstract Object FunctionMain(Object __obj__);

        internal IDictionary[] SignalLists()
        {
            return new IDictionary[] { m_DigitalInputList, m_AnalogInputList, m_StringInputList, m_DigitalOutputList, m_AnalogOutputList, m_StringOutputList };
        }

        internal void OutputChanged(String kind, uint number, Object value)
        {
            if (Program != null)
                Program.ReportOutput(InstanceName, kind, number + 1, value.ToString());
        }

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args)
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode()
        {
            return new SplusExecutionContext();
        }

        protected SplusExecutionContext SplusFunctionMainStartCode()
        {
            return new SplusExecutionContext();
        }

        protected void ObjectCatchHandler(Exception e)
        {
            ErrorLog.Exception(InstanceName, e);
        }

        protected void ObjectFinallyHandler()
        {
        }

        protected void ObjectFinallyHandler(SignalEventArgs args)
        {
        }

        protected void WaitForInitializationComplete()
        {
            Program.WaitForInitializationComplete();
        }

        protected int IsSignalDefined(Object signal)
        {
            return WiredSignals.Contains(signal) ? 1 : 0;
        }

        protected void Trace(String format, params Object[] args)
        {
            Program.ReportTrace(InstanceName, String.Format(format, args));
        }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject caller)
        {
        }

        public void PopulateCustomAttributeList(bool value)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int size, bool isNVRAM, bool isArray)
        {
        }
    }

    public class SocketInfo
    {
        public bool ResolveHostName { get; set; }

        public SocketInfo(int count, SplusObject owner)
        {
        }
    }

    public static class InitialParametersClass
    {
        public static bool ResolveHostName { get; set; }
    }

    public class InOutArray<T>
    {
        private readonly T[] myItems;

        public InOutArray(uint size, SplusObject owner)
        {
            myItems = new T[size + 1];
        }

        public T this[uint index]
        {
            get { return myItems[index]; }
            set { myItems[index] = value; }
        }
    }

    // Inputs: the host sets their values and runs their change handlers.
    public class DigitalInput
    {
        internal uint ArrayIndex { get; private set; }
        public ushort Value { get; internal set; }
        public List<InputChangeHandlerWrapper> OnDigitalPush { get; private set; }
        public List<InputChangeHandlerWrapper> OnDigitalRelease { get; private set; }

        public DigitalInput(uint number, SplusObject owner)
        {
            OnDigitalPush = new List<InputChangeHandlerWrapper>();
            OnDigitalRelease = new List<InputChangeHandlerWrapper>();
        }

        public DigitalInput(uint number, uint arrayBase, SplusObject owner)
            : this(number, owner)
        {
            ArrayIndex = number - arrayBase + 1;
        }
    }

    public class AnalogInput
    {
        internal uint ArrayIndex { get; private set; }
        public ushort UshortValue { get; internal set; }
        public List<InputChangeHandlerWrapper> OnAnalogChange { get; private set; }

        public AnalogInput(uint number, uint arrayBase, SplusObject owner)
        {
            ArrayIndex = number - arrayBase + 1;
            OnAnalogChange = new List<InputChangeHandlerWrapper>();
        }
    }

    public class StringInput
    {
        private String myValue = String.Empty;
        private readonly int myMaxLength;

        internal uint ArrayIndex { get; private set; }
        public List<InputChangeHandlerWrapper> OnSerialChange { get; private set; }

        public StringInput(uint number, uint arrayBase, int maxLength, SplusObject owner)
        {
            ArrayIndex = number - arrayBase + 1;
            myMaxLength = maxLength;
            OnSerialChange = new List<InputChangeHandlerWrapper>();
        }

        internal void SetValue(String value)
        {
            myValue = value.Length > myMaxLength ? value.Substring(0, myMaxLength) : value;
        }

        public override String ToString()
        {
            return myValue;
        }
    }

    // Outputs: every value set is told to the host's listener.
    public abstract class UShortOutput
    {
        private readonly String myKind;
        private readonly uint myNumber;
        private readonly SplusObject myOwner;
        private ushort myValue;

        protected UShortOutput(String kind, uint number, SplusObject owner)
        {
            myKind = kind;
            myNumber = number;
            myOwner = owner;
        }

        public ushort Value
        {
            get { return myValue; }
            set { myValue = value; myOwner.OutputChanged(myKind, myNumber, value); }
        }
    }

    public class DigitalOutput : UShortOutput
    {
        public DigitalOutput(uint number, SplusObject owner)
            : base("digital", number, owner)
        { }
    }

    public class AnalogOutput : UShortOutput
    {
        public AnalogOutput(uint number, SplusObject owner)
            : base("analog", number, owner)
        { }
    }

    public class StringOutput
    {
        private readonly uint myNumber;
        private readonly SplusObject myOwner;

        public StringOutput(uint number, SplusObject owner)
        {
            myNumber = number;
            myOwner = owner;
        }

        public void UpdateValue(String value)
        {
            myOwner.OutputChanged("serial", myNumber, value);
        }
    }

    // Parameters: the host sets them by number before FunctionMain runs.
    public class UShortParameter
    {
        public ushort Value { get; internal set; }

        public UShortParameter(uint number, SplusObject owner)
        { }
    }

#pragma warning disable CS0660, CS0661 // compared by its text only, as the modules do
    public class StringParameter
    {
        internal String Value { get; set; }

        public StringParameter(uint number, SplusObject owner)
            : this(number, number, owner)
        { }

        public StringParameter(uint number, uint arrayBase, SplusObject owner)
        {
            Value = String.Empty;
        }

        public static bool operator ==(StringParameter parameter, String text)
        {
            return parameter.Value == text;
        }

        public static bool operator !=(StringParameter parameter, String text)
        {
            return parameter.Value != text;
        }

        public override String ToString()
        {
            return Value;
        }
    }
#pragma warning restore CS0660, CS0661
}
