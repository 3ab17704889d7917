/*
 * Checks the error texts and serving rules by sending requests through the shared fixture and
 * reading the JSON answer or the new output lines. Because the program is shared, each test reads
 * only lines after its own mark and restores any input it changes.
 */
using System.Net;
using System.Threading;
using Xunit;

namespace ZENLETIX.cRESTful.Tests
{
    // The error answers and the rules that the jobs rest on.
    [Collection("program")]
    public class RuleTests
    {
        private readonly ProgramFixture program;

        public RuleTests(ProgramFixture program)
        {
            this.program = program;
        }

        private string Error(string method, string path, string body)
        {
            // Answer already requires status 200, so an error must come back as Success false
            // rather than as an HTTP failure.
            var answer = program.Answer(method, path, body);
            Assert.False((bool)answer["Success"]);
            return (string)answer["ErrorMessage"];
        }

        [Fact]
        public void ErrorsAnswerWithoutSuccess()
        {
            // An empty body, the JSON literal null and malformed JSON each give a different
            // message.
            Assert.Equal("Not Content Found", Error("POST", "api/lights", ""));
            Assert.Equal("Payload is Invalid: ", Error("POST", "api/lights", "null"));
            Assert.StartsWith("Unexpected end", Error("POST", "api/lights", "{bad"));
            Assert.Equal("PUT is not Allowed!", Error("PUT", "api/lights", "{}"));
        }

        [Fact]
        public void UnknownNamesAreNotServed()
        {
            // An unknown name under a served root answers an empty payload, while a path under no
            // root is 404.
            program.AssertPayload("{}", program.Answer("GET", "api/levels/treble"));
            Assert.Equal(HttpStatusCode.NotFound, program.Send("GET", "api/nothing").StatusCode);
        }

        [Fact]
        public void AnInputWithAnEmptyNameIsNotServed()
        {
            // Input 1 feeds "named" and input 2 has no name, so the 5 must not appear in the
            // payload.
            program.Program.SetInput("unnamed", 1, "9");
            program.Program.SetInput("unnamed", 2, "5");

            program.AssertPayload(@"{""named"":9}", program.Answer("GET", "api/unnamed"));
        }

        [Fact]
        public void PostsThatMatchNoControlPointOrTriggerChangeNoOutput()
        {
            var mark = program.Mark();
            program.Answer("POST", "api/lights", @"{""brightness"":""on""}");
            program.Answer("POST", "api/lights", @"{""power"":""dim""}");
            program.Answer("POST", "api/display", @"{""volume"":""Hello""}");
            program.Answer("POST", "api/levels", @"{""volume"":""on""}");
            // A missing line cannot be waited for, so a short pause gives any output time to
            // arrive before the check.
            Thread.Sleep(200);

            // Trace lines are allowed; only output changes count.
            Assert.DoesNotContain(program.Since(mark), line => line.Contains(" output "));
        }

        [Fact]
        public void ServerAnswersOnlyWhileEnableIsHigh()
        {
            var mark = program.Mark();
            program.Program.SetInput("server2", 1, "0");
            Assert.True(program.WaitFor(mark, "server2 digital output 1 = 0"));
            Assert.Equal(HttpStatusCode.NotFound, program.Send("GET", "api2/display").StatusCode);

            program.Program.SetInput("server2", 1, "1");
            // Waiting from the same mark still works, since the earlier "= 1" line predates the
            // mark; re-enabling leaves server2 served for later tests.
            Assert.True(program.WaitFor(mark, "server2 digital output 1 = 1"));
            program.AssertPayload("{}", program.Answer("GET", "api2/display"));
        }
    }
}
