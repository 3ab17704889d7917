/*
 * Starts one shared test program, publishes a free local port to it and records every output
 * change and trace line it reports, so tests can wait on those lines and send HTTP requests to its
 * web server. The constructor loads the modules, then calls InitializationComplete, raises both
 * servers' enable inputs and blocks until each server reports its first digital output high. Tests
 * take a Mark before acting and read or wait for only the lines added after it. The line list is
 * locked on every access because the program's events may be raised on other threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Crestron.Host;
using Newtonsoft.Json.Linq;
using TallaVio.Components;
using Xunit;

namespace ZENLETIX.cRESTful.Tests
{
    // RegistrarUtil is static and waits 5 s after the last registration, so every test shares one program:
    // the example's sample program on server ID 1 (root api), an AnalogControlComponent and a module whose
    // second wired input has no name on that server, and a second server (ID 2, root api2) with one module.
    public class ProgramFixture
    {
        public readonly SimplProgram Program = new SimplProgram();
        public readonly List<ushort> DimmerValues = new List<ushort>();
        private readonly List<string> lines = new List<string>();
        private readonly HttpClient client;

        public ProgramFixture()
        {
            // Binding port 0 lets the system pick an unused port; the listener is stopped at once,
            // leaving the number for the program and the client to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("CWS_PORT", port.ToString());
            client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/cws/") };

            // Produces lines such as "server digital output 1 = 1", which is the exact text
            // WaitFor compares against.
            Program.OnOutputChange += (instance, kind, position, value) => Add(instance + " " + kind + " output " + position + " = " + value);
            Program.OnTrace += (instance, line) => Add(instance + " trace " + line);

            Example.SampleProgram.Load(Program);
            // Parameter 10 is the server ID and 11 the name served under that server's root, so
            // this module answers at api/unnamed, as server2's settings ("2", "api2") show for the
            // second server.
            Program.Load<UserModule_ZENLETIX_CRESTFUL_ANALOG_STATUS.UserModuleClass_ZENLETIX_CRESTFUL_ANALOG_STATUS>("unnamed",
                new Dictionary<uint, string> { [10] = "1", [11] = "unnamed", [12] = "named" }, 1, 2);
            Program.Load<UserModule_ZENLETIX_CRESTFUL_SERVER.UserModuleClass_ZENLETIX_CRESTFUL_SERVER>("server2",
                new Dictionary<uint, string> { [10] = "2", [11] = "api2" }, 1, 2);
            Program.Load<UserModule_ZENLETIX_CRESTFUL_SERIAL_CONTROL.UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_CONTROL>("display2",
                new Dictionary<uint, string> { [10] = "2", [11] = "display", [12] = "title" }, 1);

            var dimmer = new AnalogControlComponent();
            dimmer.AddPointName("level");
            // Additions take the list's own lock, so a test reading DimmerValues should take the
            // same lock.
            dimmer.OnControlRequest += (sender, args) => { lock (DimmerValues) DimmerValues.Add(args.Value); };
            dimmer.Configure(1, "dimmer");

            // Inputs are set only after initialization; both waits start at mark 0 because the
            // list holds nothing earlier.
            Program.InitializationComplete();
            Program.SetInput("server", 1, "1");
            Program.SetInput("server2", 1, "1");
            if (!WaitFor(0, "server digital output 1 = 1") || !WaitFor(0, "server2 digital output 1 = 1"))
                throw new Exception("the servers did not register: " + string.Join("\n", Since(0)));
        }

        private void Add(string line)
        {
            lock (lines)
                lines.Add(line);
        }

        // The number of output and trace lines so far, to read the new ones from.
        public int Mark()
        {
            lock (lines)
                return lines.Count;
        }

        public List<string> Since(int mark)
        {
            lock (lines)
                return lines.GetRange(mark, lines.Count - mark);
        }

        /// <summary>
        /// Polls every 20 ms for up to 15 s, longer than the 5 s registration delay, and returns
        /// false rather than throwing so callers can assert or report.
        /// </summary>
        public bool WaitFor(int mark, string line)
        {
            var clock = Stopwatch.StartNew();
            while (!Since(mark).Contains(line))
            {
                if (clock.ElapsedMilliseconds > 15000)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public HttpResponseMessage Send(string method, string path, string body = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), path);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8);
            // A relative path such as "api/lights" resolves under the base address to
            // /cws/api/lights; a null body sends no content, while "" sends an empty one.
            return client.Send(request);
        }

        public JObject Answer(string method, string path, string body = null)
        {
            var response = Send(method, path, body);
            // Failures are expected as 200 answers whose JSON has Success false, so every answer
            // must be OK.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        public void AssertPayload(string expected, JObject answer)
        {
            Assert.True((bool)answer["Success"], answer.ToString());
            // Compares parsed JSON, so whitespace in the expected text does not matter; the full
            // answer is the failure message.
            Assert.True(JToken.DeepEquals(JToken.Parse(expected), answer["Payload"]), answer.ToString());
        }
    }

    /// <summary>
    /// xUnit builds one ProgramFixture for every class in this collection and runs those classes
    /// one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
