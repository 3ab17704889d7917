// Stand-in for the Crestron control system: the SIMPL+ library functions (Crestron.Logos.SplusLibrary) that the
// compiled SIMPL+ modules of this repo call.
using System;
using System.Threading.Tasks;
using Crestron.Logos.SplusObjects;

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value)
        {
            return value != 0;
        }

        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static int Length(StringParameter text)
        {
            return text.ToString().Length;
        }

        public static int GetLastModifiedArrayIndex(SignalEventArgs args)
        {
            return (int)args.ArrayIndex;
        }

        // Drives the output to 1, then back to 0 after the given time in hundredths of a second.
        public static void Pulse(ushort hundredths, DigitalOutput output)
        {
            output.Value = 1;
            Task.Delay(hundredths * 10).ContinueWith(done => output.Value = 0);
        }
    }
}
