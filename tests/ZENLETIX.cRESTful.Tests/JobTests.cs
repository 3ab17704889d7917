/*
 * Drives the loaded SIMPL program end to end: each test sets module inputs through the fixture's
 * SimplProgram, sends an HTTP request with Answer, and checks the JSON answer with AssertPayload
 * or the output and trace lines logged since a Mark. All tests share one fixture through the
 * "program" collection, so inputs set by one test persist into the next; each status test
 * therefore sets the inputs it reads before asking.
 */
using Xunit;

namespace ZENLETIX.cRESTful.Tests
{
    // One test a job, through the SIMPL+ modules as the sample program joins them.
    [Collection("program")]
    public class JobTests
    {
        private readonly ProgramFixture program;

        /// <summary>
        /// xUnit hands the collection's one ProgramFixture to this class, so every test here works
        /// on the same loaded program and the same HTTP server.
        /// </summary>
        public JobTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void ServerRegistersCountsItsModulesAndTracesWhileDebugIsHigh()
        {
            // Searched from mark 0 rather than a fresh Mark(), since these counts are reported at
            // load, which may come before this test runs.
            Assert.True(program.WaitFor(0, "server analog output 1 = 7"));
            Assert.True(program.WaitFor(0, "server2 analog output 1 = 1"));

            // With server input 2 high, a request yields a trace line naming the method and
            // segment joined by '|'; once the input is taken low below, the same request yields no
            // trace line at all.
            program.Program.SetInput("server", 2, "1");
            var mark = program.Mark();
            program.Answer("GET", "api/levels");
            Assert.Contains("server trace TallaVio1[ Received RouteHandlerEvent: GET|levels ]", program.Since(mark));

            program.Program.SetInput("server", 2, "0");
            mark = program.Mark();
            program.Answer("GET", "api/levels");
            Assert.DoesNotContain(program.Since(mark), line => line.Contains(" trace "));
        }

        [Fact]
        public void GetAllAnswersEveryStatusPointBySegment()
        {
            program.Program.SetInput("levels", 1, "40");
            program.Program.SetInput("levels", 2, "3");
            program.Program.SetInput("lights", 1, "1");
            program.Program.SetInput("lights", 2, "0");
            program.Program.SetInput("display", 1, "HDMI 1");
            program.Program.SetInput("display", 2, "News");
            program.Program.SetInput("unnamed", 1, "9");

            program.AssertPayload(@"{""levels"":{""volume"":40,""bass"":3},""lights"":{""power"":1,""occupied"":0},
                ""display"":{""source"":""HDMI 1"",""title"":""News""},""unnamed"":{""named"":9}}", program.Answer("GET", "api/All"));
            // Although every point above is set, api2/All answers {}, so each server path's All
            // covers only its own modules.
            program.AssertPayload("{}", program.Answer("GET", "api2/All"));
        }

        [Fact]
        public void GetSegmentAnswersItsPointsAndNoneForAControlOnlySegment()
        {
            program.Program.SetInput("lights", 1, "0");
            program.Program.SetInput("lights", 2, "1");

            program.AssertPayload(@"{""power"":0,""occupied"":1}", program.Answer("GET", "api/lights"));
            // A segment served only by a control module has no status points, so GET answers an
            // empty object rather than failing.
            program.AssertPayload("{}", program.Answer("GET", "api/dimmer"));
        }

        [Fact]
        public void GetPointAnswersThatPointOnly()
        {
            program.Program.SetInput("levels", 2, "12");

            // A third path level selects one point, answered as an object holding that key alone.
            program.AssertPayload(@"{""bass"":12}", program.Answer("GET", "api/levels/bass"));
        }

        [Fact]
        public void AnalogStatusFollowsEveryChange()
        {
            program.Program.SetInput("levels", 1, "25");
            program.AssertPayload(@"{""volume"":25}", program.Answer("GET", "api/levels/volume"));

            // 65535, the top of the ushort range, comes back unchanged, so the value is neither
            // clipped nor turned negative on its way to JSON.
            program.Program.SetInput("levels", 1, "65535");
            program.AssertPayload(@"{""volume"":65535}", program.Answer("GET", "api/levels/volume"));
        }

        [Fact]
        public void DigitalStatusFollowsPushAndRelease()
        {
            program.Program.SetInput("lights", 2, "1");
            program.AssertPayload(@"{""occupied"":1}", program.Answer("GET", "api/lights/occupied"));

            program.Program.SetInput("lights", 2, "0");
            program.AssertPayload(@"{""occupied"":0}", program.Answer("GET", "api/lights/occupied"));
        }

        [Fact]
        public void SerialStatusFollowsEveryChange()
        {
            program.Program.SetInput("display", 1, "Evening news");

            program.AssertPayload(@"{""source"":""Evening news""}", program.Answer("GET", "api/display/source"));
        }

        [Fact]
        public void DigitalControlPulsesTheTriggerOfThePostedValue()
        {
            var mark = program.Mark();
            program.AssertPayload(@"{""power"":""off""}", program.Answer("POST", "api/lights", @"{""power"":""off""}"));

            // The fall to 0 arrives later from a delayed task, so the test waits for it before
            // listing; exactly one rise and one fall must appear, and the POST answer echoes the
            // posted body.
            Assert.True(program.WaitFor(mark, "lightscontrol digital output 2 = 0"));
            Assert.Equal(new[] { "lightscontrol digital output 2 = 1", "lightscontrol digital output 2 = 0" },
                program.Since(mark).FindAll(line => line.StartsWith("lightscontrol")));
        }

        [Fact]
        public void SerialControlSetsTheOutputOfThePostedName()
        {
            var mark = program.Mark();
            program.AssertPayload(@"{""title"":""Hello""}", program.Answer("POST", "api/display", @"{""title"":""Hello""}"));

            // Only output 2 changes, matching "title", the second named point; output 1 for
            // "source" must stay silent.
            Assert.Equal(new[] { "displaycontrol serial output 2 = Hello" },
                program.Since(mark).FindAll(line => line.StartsWith("displaycontrol")));
        }

        [Fact]
        public void AnalogControlRaisesTheValueAsUshort()
        {
            // Cleared under its lock first, since the shared fixture may still hold values from
            // earlier tests.
            lock (program.DimmerValues)
                program.DimmerValues.Clear();

            program.Answer("POST", "api/dimmer", @"{""level"":-1}");
            // -1 must arrive as 65535, as (ushort)-1 does, which shows the value wraps rather than
            // being clamped to 0; 40000 passes through unchanged.
            program.Answer("POST", "api/dimmer", @"{""level"":40000}");

            lock (program.DimmerValues)
                Assert.Equal(new ushort[] { 65535, 40000 }, program.DimmerValues);
        }
    }
}
