// Stand-in for the Crestron control system: the host's part of one SIMPL program. It loads the compiled SIMPL+
// modules as the control system does, says which signals are wired, drives their inputs and tells every output
// change and trace line to its listeners. Used by the example and the tests.
using System;
using System.Collections.Generic;
using System.Threading;
using Crestron.Logos.SplusObjects;

namespace Crestron.Host
{
    public class SimplProgram
    {
        private readonly Dictionary<String, SplusObject> myModules = new Dictionary<String, SplusObject>();
        private readonly List<Thread> myMains = new List<Thread>();
        private readonly ManualResetEvent myInitialized = new ManualResetEvent(false);

        // instance name, "digital" | "analog" | "serial", output position (from 1), value
        public event Action<String, String, uint, String> OnOutputChange;
        // instance name, trace line
        public event Action<String, String> OnTrace;

        // Loads a module: constructs it, initializes it, sets its parameters by number, wires the inputs and
        // outputs at the given positions (from 1) and runs its FunctionMain on its own thread.
        public void Load<T>(String instanceName, Dictionary<uint, String> parameters, params uint[] wiredPositions) where T : SplusObject
        {
            var module = (T)Activator.CreateInstance(typeof(T), instanceName, instanceName, CrestronStringEncoding.eEncodingASCII);
            module.Program = this;
            module.LogosSplusInitialize();
            module.LogosSimplSharpInitialize();

            foreach (var parameter in parameters)
            {
                var target = module.m_ParameterList[parameter.Key];
                if (target is UShortParameter)
                    ((UShortParameter)target).Value = ushort.Parse(parameter.Value);
                else
                    ((StringParameter)target).Value = parameter.Value;
            }

            foreach (var position in wiredPositions)
                foreach (var list in module.SignalLists())
                    if (list.Contains(position - 1))
                        module.WiredSignals.Add(list[position - 1]);

            myModules.Add(instanceName, module);
            var main = new Thread(() => module.FunctionMain(null)) { IsBackground = true };
            myMains.Add(main);
            main.Start();
        }

        // Says that every module is loaded: WaitForInitializationComplete returns, and this returns once every
        // FunctionMain has run.
        public void InitializationComplete()
        {
            myInitialized.Set();
            foreach (var main in myMains)
                main.Join();
        }

        // Sets the input at a position (from 1) and runs its change handlers; false when the instance has no such
        // input or the value does not suit it.
        public bool SetInput(String instanceName, uint position, String value)
        {
            SplusObject module;
            if (!myModules.TryGetValue(instanceName, out module))
                return false;

            DigitalInput digital;
            AnalogInput analog;
            StringInput serial;
            ushort number;
            if (module.m_DigitalInputList.TryGetValue(position - 1, out digital) && ushort.TryParse(value, out number))
            {
                var state = (ushort)(number > 0 ? 1 : 0);
                if (state != digital.Value)
                {
                    digital.Value = state;
                    Run(state == 1 ? digital.OnDigitalPush : digital.OnDigitalRelease, digital.ArrayIndex);
                }
            }
            else if (module.m_AnalogInputList.TryGetValue(position - 1, out analog) && ushort.TryParse(value, out number))
            {
                analog.UshortValue = number;
                Run(analog.OnAnalogChange, analog.ArrayIndex);
            }
            else if (module.m_StringInputList.TryGetValue(position - 1, out serial))
            {
                serial.SetValue(value);
                Run(serial.OnSerialChange, serial.ArrayIndex);
            }
            else
                return false;
            return true;
        }

        internal void WaitForInitializationComplete()
        {
            myInitialized.WaitOne();
        }

        internal void ReportOutput(String instanceName, String kind, uint position, String value)
        {
            if (OnOutputChange != null)
                OnOutputChange(instanceName, kind, position, value);
        }

        internal void ReportTrace(String instanceName, String line)
        {
            if (OnTrace != null)
                OnTrace(instanceName, line);
        }

        private static void Run(List<InputChangeHandlerWrapper> handlers, uint arrayIndex)
        {
            foreach (var wrapper in handlers)
                wrapper.Handler(new SignalEventArgs(arrayIndex));
        }
    }
}
