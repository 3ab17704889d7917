// The example's sample program: one SIMPL program's worth of modules, all on server ID 1.
using System.Collections.Generic;
using Crestron.Host;

namespace Example
{
    public static class SampleProgram
    {
        // Loads the six module instances with their parameters (by number) and wires inputs and outputs 1 and 2.
        public static void Load(SimplProgram program)
        {
            // Parameter 10 is "1" in all six instances; parameter 11 is "api" here, the server
            // path the tests request as api/..., and the segment name in the others. Only
            // positions 1 and 2 are wired.
            program.Load<UserModule_ZENLETIX_CRESTFUL_SERVER.UserModuleClass_ZENLETIX_CRESTFUL_SERVER>("server",
                new Dictionary<uint, string> { [10] = "1", [11] = "api" }, 1, 2);
            program.Load<UserModule_ZENLETIX_CRESTFUL_ANALOG_STATUS.UserModuleClass_ZENLETIX_CRESTFUL_ANALOG_STATUS>("levels",
                new Dictionary<uint, string> { [10] = "1", [11] = "levels", [12] = "volume", [13] = "bass" }, 1, 2);
            program.Load<UserModule_ZENLETIX_CRESTFUL_DIGITAL_STATUS.UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_STATUS>("lights",
                new Dictionary<uint, string> { [10] = "1", [11] = "lights", [12] = "power", [13] = "occupied" }, 1, 2);
            program.Load<UserModule_ZENLETIX_CRESTFUL_SERIAL_STATUS.UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_STATUS>("display",
                new Dictionary<uint, string> { [10] = "1", [11] = "display", [12] = "source", [13] = "title" }, 1, 2);
            // Shares segment "lights" and point "power" with the status instance, so GET and POST
            // on api/lights reach different modules; the tests post "off" (parameter 14) and see
            // digital output 2 pulse.
            program.Load<UserModule_ZENLETIX_CRESTFUL_DIGITAL_CONTROL.UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_CONTROL>("lightscontrol",
                new Dictionary<uint, string> { [10] = "1", [11] = "lights", [12] = "power", [13] = "on", [14] = "off" }, 1, 2);
            // Posting "title", parameter 13, sets serial output 2 in the tests.
            program.Load<UserModule_ZENLETIX_CRESTFUL_SERIAL_CONTROL.UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_CONTROL>("displaycontrol",
                new Dictionary<uint, string> { [10] = "1", [11] = "display", [12] = "source", [13] = "title" }, 1, 2);
        }
    }
}
