/*
 * Writes a readable trace of a program in the interpreter's assembly-like language without
 * executing it. Each line is tokenized, matched to its mnemonic and written with its index and a
 * one-line explanation. A simulated accumulator, X, Y and variable table are updated in textual
 * order, so quoted register values follow straight-line order. Jumps are described but not
 * followed, and memory loads and stores are only described.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public class DebugDumper
{
    public static void GenerateDumpFile(string asmCode, string outputPath)
    {
        // Accepts Windows, old Mac and Unix line endings, splitting exactly as
        // Operations.EquParserLoop does, so indices in the dump match the line indices used as
        // jump targets.
        string[] lines = asmCode.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        StringBuilder sb = new StringBuilder();

        // Local state simulation to track variables defined in the loop
        var simulatedVariables = new Dictionary<string, int>();
        int sA = 0, sX = 0, sY = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            string rawLine = lines[i].Trim();
            // Blank lines and lines starting with :: are echoed with their index but no
            // explanation, keeping output indices aligned with the source.
            if (string.IsNullOrEmpty(rawLine) || rawLine.StartsWith("::")) {
                sb.AppendLine($"[{i}] {rawLine}");
                continue;
            }

            // Split by spaces or commas, removing empty entries
            string[] args = rawLine.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Reached only for a line made of commas alone, e.g. ",,"; it produces no output, so
            // that index is absent from the dump.
            if (args.Length == 0) continue;
            // Mnemonics are matched case-insensitively here, so "lda" is explained as LDA.
            string cmd = args[0].ToUpper();
            string explanation = "";

            switch (cmd)
            {
                // --- Variables ---
                case "NVAR": // NVAR name value
                    // The operand resolves through GetVal, so NVAR b a copies a's simulated value;
                    // a missing operand token throws IndexOutOfRangeException, as in every case
                    // reading args[1] or args[2].
                    simulatedVariables[args[1]] = GetVal(args[2], simulatedVariables);
                    explanation = $"Create '{args[1]}' with value of '{simulatedVariables[args[1]]}'";
                    break;
                case "SVAR": // SVAR name value
                    simulatedVariables[args[1]] = GetVal(args[2], simulatedVariables);
                    explanation = $"Set variable '{args[1]}' to '{simulatedVariables[args[1]]}'";
                    break;
                case "RVAR": // RVAR name
                    simulatedVariables.Remove(args[1]);
                    explanation = $"Remove variable '{args[1]}'";
                    break;

                // --- Memory & Load/Store ---
                case "LDA":
                    explanation = $"Load memory address {args[1]} into Accumulator";
                    break;
                case "STA":
                    explanation = $"Store the Accumulator ({sA}) into Memory address {args[1]}";
                    break;
                case "LDX": // Load X from ACC
                    sX = sA;
                    explanation = $"Load Accumulator ({sA}) into X";
                    break;
                case "LDY": // Load Y from ACC
                    sY = sA;
                    explanation = $"Load Accumulator ({sA}) into Y";
                    break;
                case "STX": // Store X into ACC
                    sA = sX;
                    explanation = $"Store X ({sX}) into Accumulator";
                    break;
                case "STY": // Store Y into ACC
                    sA = sY;
                    explanation = $"Store Y ({sY}) into Accumulator";
                    break;
                case "SEA": // Set Acc with value/variable
                    {
                        // Whether the operand is a known variable only changes the wording; the
                        // value comes from GetVal either way, e.g. SEA 7 gives "Set Accumulator to
                        // 7".
                        int val = GetVal(args[1], simulatedVariables);
                        sA = val;
                        explanation = simulatedVariables.ContainsKey(args[1]) 
                            ? $"Set Accumulator to '{args[1]}' ({val})" 
                            : $"Set Accumulator to {val}";
                        break;
                    }

                // --- Math Operations ---
                case "ADD":
                    sA = sX + sY;
                    explanation = $"Add X ({sX}) and Y ({sY}) and store into the Accumulator ({sA})";
                    break;
                case "SUB":
                    sA = sX - sY;
                    explanation = $"Subtract Y ({sY}) from X ({sX}) and store into the Accumulator ({sA})";
                    break;
                case "MUL":
                    sA = sX * sY;
                    explanation = $"Multiply X ({sX}) and Y ({sY}) and store into the Accumulator ({sA})";
                    break;
                case "DIV":
                    // When Y is zero the accumulator keeps its previous value, and the explanation
                    // quotes that unchanged value.
                    if (sY != 0) sA = sX / sY;
                    explanation = $"Divide X ({sX}) by Y ({sY}) and store into the Accumulator ({sA})";
                    break;

                // --- Flow Control ---
                case "JZE":
                    // No flags are simulated, so the jump is only described and the trace
                    // continues with the next line.
                    explanation = $"Jump to line {args[1]} if Zero flag is true";
                    break;
                case "JMP":
                    explanation = $"Jump to line {args[1]}";
                    break;
                case "SFG":
                    explanation = $"Set flag '{args[1]}' to true";
                    break;
                case "RFG":
                    explanation = $"Set flag '{args[1]}' to false";
                    break;

                // --- I/O & System ---
                case "PRA":
                    explanation = $"Print Accumulator ({sA})";
                    break;
                case "PRX":
                    explanation = $"Print X ({sX})";
                    break;
                case "PRY":
                    explanation = $"Print Y ({sY})";
                    break;
                case "PRM":
                    explanation = $"Print value of memory address {args[1]}";
                    break;
                case "HLT":
                    explanation = "Halt execution";
                    break;
                default:
                    explanation = "Unknown command";
                    break;
            }

            // Left-aligns the source text in a 20-character column so explanations line up, e.g.
            // "LDX" is followed by 17 spaces before "::"; longer lines push the explanation
            // further right.
            sb.AppendLine($"[{i}] {rawLine,-20} :: {explanation}");
        }

        File.WriteAllText(outputPath, sb.ToString());
    }

    /// <summary>
    /// Variable names win over literals, so an entry named "12" would shadow the number; anything
    /// neither defined nor an integer gives 0, e.g. "x" is 5 after NVAR x 5 and "foo" is 0 when
    /// undefined.
    /// </summary>
    private static int GetVal(string val, Dictionary<string, int> vars)
    {
        if (vars.ContainsKey(val)) return vars[val];
        if (int.TryParse(val, out int result)) return result;
        return 0;
    }
}
