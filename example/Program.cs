// The start: does the control system's part for one SIMPL program. It loads the sample program, says that
// initialization is complete, ties the server's ENABLE high, then reads typed commands
// "<instance> <input position> <value>" and prints every output change and the server's trace lines.
using System;
using System.Threading;
using Crestron.Host;

namespace Example
{
    public class Program
    {
        static void Main()
        {
            var program = new SimplProgram();
            program.OnOutputChange += (instance, kind, position, value) => Console.WriteLine("{0} {1} output {2} = {3}", instance, kind, position, value);
            program.OnTrace += (instance, line) => Console.WriteLine("{0} trace {1}", instance, line);

            SampleProgram.Load(program);
            program.InitializationComplete();
            program.SetInput("server", 1, "1");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                uint position;
                if (words.Length < 3 || !uint.TryParse(words[1], out position))
                    Console.WriteLine("not a command, expected <instance> <input position> <value>: {0}", line);
                else if (!program.SetInput(words[0], position, words[2]))
                    Console.WriteLine("no such instance, input or value: {0}", line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
