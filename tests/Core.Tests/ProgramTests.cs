/*
 * Tests the console-facing paths: Main with and without arguments, and PRM output. Each runs
 * inside Capture, which swaps Console.Out for a StringWriter.
 */
using System;
using System.IO;
using Xunit;

namespace Core
{
    // Every test that captures the console stays in this class, so they never run at once.
    public class ProgramTests
    {
        /// <summary>
        /// The finally block restores the real console even when the action throws, so later output
        /// is not left redirected.
        /// </summary>
        private static string Capture(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            // WriteLine ends lines with Environment.NewLine, which is CRLF on Windows. Turning it
            // into LF lets the expected strings use bare newlines.
            return output.ToString().Replace("\r\n", "\n");
        }

        [Fact]
        public void RunsProgramFileAndWritesDump()
        {
            // A fresh temporary folder keeps this run's program and dump files apart from other
            // runs.
            string folder = Directory.CreateTempSubdirectory().FullName;
            string program = Path.Combine(folder, "sum.asm");
            string dump = Path.Combine(folder, "sum.dump");
            File.WriteAllText(program, "NVAR a 5\nSEA a\nLDX\nSEA 7\nLDY\nADD\nPRA\nPRX\nPRY\n");

            int code = 0;
            string output = Capture(() => code = Program.Main(new[] { program, dump }));

            Assert.Equal(0, code);
            Assert.Equal("12\n5\n7\n", output);
            string[] lines = File.ReadAllLines(dump);
            // Dump lines begin with the zero-based instruction index in brackets. The sum then
            // traces as 5 + 7 = 12.
            Assert.Equal("[0] NVAR a 5             :: Create 'a' with value of '5'", lines[0]);
            Assert.EndsWith(":: Add X (5) and Y (7) and store into the Accumulator (12)", lines[5]);
            Assert.EndsWith(":: Print Accumulator (12)", lines[6]);
        }

        [Fact]
        public void NoArgumentPrintsUsage()
        {
            int code = 0;
            string output = Capture(() => code = Program.Main(new string[0]));

            Assert.Equal(1, code);
            Assert.Equal("Usage: Core <program file> [dump file]\n", output);
        }

        [Fact]
        public void PrmPrintsTheMemoryCellThatStaFilled()
        {
            Operations operations = new Operations(0);
            string output = Capture(() => operations.EquParserLoop("SEA 42\nSTA 7\nPRM 7\nPRM 8"));

            // PRM 8 reads a cell never written and is expected to print 0.
            Assert.Equal("42\n0\n", output);
        }
    }
}
