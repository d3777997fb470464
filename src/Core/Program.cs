/*
 * Reads the program file named by the first argument, optionally writes a debug dump of that same
 * text to the second path, then runs it on a new Operations instance.
 */
using System;
using System.IO;

namespace Core
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Core <program file> [dump file]");
                // Exit code 1 marks a missing program file argument; 0 follows a finished run.
                return 1;
            }

            string code = File.ReadAllText(args[0]);
            if (args.Length > 1)
            {
                DebugDumper.GenerateDumpFile(code, args[1]);
            }

            Operations operations = new Operations(0);
            operations.Filename = args[0];
            operations.EquParserLoop(code);
            return 0;
        }
    }
}
