/*
 * Unit tests for the interpreter in Operations. Each test feeds program text to EquParserLoop and
 * then checks what is left in the accumulator, the X and Y registers, variables or memory cells.
 * One test runs DebugDumper instead and reads the description lines it writes.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Core
{
    public class OperationsTests
    {
        /// <summary>
        /// Builds an interpreter with the same constructor argument Program.Main uses, and runs the
        /// whole text before returning, so assertions see only the final state.
        /// </summary>
        private static Operations Run(string code)
        {
            Operations operations = new Operations(0);
            operations.EquParserLoop(code);
            return operations;
        }

        /// <summary>
        /// The last case expects an unknown name to resolve to 0 rather than fail. The register
        /// cases set the accumulator to 0 first, so the expected value can only come from RAX or
        /// RAY.
        /// </summary>
        [Theory]
        [InlineData("SEA -3", -3)]
        [InlineData("NVAR a 5\nSEA a", 5)]
        [InlineData("SEA 4\nSEA ACC", 4)]
        [InlineData("SEA 6\nLDX\nSEA 0\nSEA RAX", 6)]
        [InlineData("SEA 8\nLDY\nSEA 0\nSEA RAY", 8)]
        [InlineData("SEA 9\nSEA unknown", 0)]
        public void ValuesResolveToNumbersVariablesAndRegisters(string code, int accumulator)
        {
            Assert.Equal(accumulator, Run(code).Accumulator);
        }

        [Fact]
        public void VariablesAreCreatedSetAndRemoved()
        {
            // Trace: a becomes 4; b starts at 2 and then takes a's value, 4; SVAR on the missing
            // name c is expected to create it from b; RVAR then removes a.
            Operations operations = Run("NVAR a 1\nSVAR a 4\nNVAR b 2\nNVAR b a\nSVAR c b\nRVAR a");

            Assert.False(operations.Variables.ContainsKey("a"));
            Assert.Equal(4, operations.Variables["b"]);
            Assert.Equal(4, operations.Variables["c"]);
        }

        [Fact]
        public void StaAndLdaMoveTheAccumulatorThroughMemory()
        {
            // p holds 7, so STA p must store 42 in cell 7 through the variable, which LDA 7 then
            // reads back by its number.
            Operations operations = Run("NVAR p 7\nSEA 42\nSTA p\nSEA 0\nLDA 7");

            Assert.Equal(42, operations.Memory[7]);
            Assert.Equal(42, operations.Accumulator);
        }

        [Fact]
        public void RegisterMovesCopyBetweenAccumulatorAndRegisters()
        {
            // Memory[0] ending at 3 shows that STX copies X into the accumulator before STA 0
            // saves it. STY then overwrites the accumulator with Y's 4.
            Operations operations = Run("SEA 3\nLDX\nSEA 4\nLDY\nSTX\nSTA 0\nSTY");

            Assert.Equal(3, operations.StackX);
            Assert.Equal(4, operations.StackY);
            Assert.Equal(3, operations.Memory[0]);
            Assert.Equal(4, operations.Accumulator);
        }

        [Theory]
        [InlineData("ADD", 19)]
        [InlineData("SUB", 11)]
        [InlineData("MUL", 60)]
        [InlineData("DIV", 3)]
        public void ArithmeticPutsTheResultOfXAndYInTheAccumulator(string operation, int accumulator)
        {
            // X is 15 and Y is 4, so the expected values trace as 15+4, 15-4, 15*4 and integer
            // 15/4 = 3.
            Assert.Equal(accumulator, Run("SEA 15\nLDX\nSEA 4\nLDY\n" + operation).Accumulator);
        }

        [Fact]
        public void JmpGoesToItsLineAndCommentsAndBlankLinesAreSkipped()
        {
            // The target counts from zero and includes the comment and blank lines, so 5 is LDX
            // and SEA 99 is skipped.
            Operations operations = Run(":: start\n\nSEA 1\nJMP 5\nSEA 99\nLDX");

            Assert.Equal(1, operations.Accumulator);
            Assert.Equal(1, operations.StackX);
        }

        [Fact]
        public void HltEndsTheProgram()
        {
            // Runs on a worker task with a five-second limit, so a program that keeps going past
            // HLT fails the test instead of hanging it. Accumulator 1 shows SEA 2 never ran.
            Task<Operations> run = Task.Run(() => Run("SEA 1\nHLT\nSEA 2"));

            Assert.True(run.Wait(5000));
            Assert.Equal(1, run.Result.Accumulator);
        }

        [Theory]
        [InlineData("SFG ZERO", 1)]
        [InlineData("SFG ZERO\nRFG ZERO", 2)]
        [InlineData("", 2)]
        public void JzeJumpsOnlyWhenTheZeroFlagIsSet(string flags, int accumulator)
        {
            Assert.Equal(accumulator, Run(flags + "\nSEA 1\nJZE 99\nSEA 2").Accumulator);
        }

        [Fact]
        public void DumpKeepsTheAccumulatorOnDivisionByZeroAndNamesUnknownCommands()
        {
            string dump = Path.GetTempFileName();
            // Y is never set, so DIV divides 5 by 0. The dump is expected to show the accumulator
            // kept at 5 and FOO reported as unknown.
            DebugDumper.GenerateDumpFile("SEA 5\nLDX\nDIV\nFOO 1", dump);

            string[] lines = File.ReadAllLines(dump);
            Assert.EndsWith(":: Divide X (5) by Y (0) and store into the Accumulator (5)", lines[2]);
            Assert.EndsWith(":: Unknown command", lines[3]);
        }
    }
}
