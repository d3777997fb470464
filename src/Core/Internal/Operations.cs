/*
 * Interprets a small line-oriented assembly language. EquParserLoop splits the program into lines,
 * tokenizes the line at pointer, maps its mnemonic to a ComponentType and calls ExecuteCommand,
 * which changes the shared accumulator, X and Y registers, 256-cell memory, variables and flags.
 * Operands go through ResolveValue. Jumps and HLT write pointer one below the line they want next,
 * because the loop then advances it by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Core
{
    
    public class Operations
    {
        /// <summary>
        /// Static, so each constructor call overwrites it for every instance, and the pixel buffer
        /// initializers below read whatever it held before the constructor assigns it, 0 at first.
        /// </summary>
        public static int WindowSize;
        public string Filename;

        public Dictionary<string, int> Variables = new Dictionary<string, int>();
        public Dictionary<string, bool> Flags = new Dictionary<string, bool>();
        public int Accumulator = 0;
        public int StackX = 0;
        public int StackY = 0;
        /// <summary>
        /// Addressable cells 0 to 255; LDA and STA with an address outside that range throw
        /// IndexOutOfRangeException.
        /// </summary>
        public int[] Memory = new int[256];
        /// <summary>
        /// Zero-based index of the line being executed, counting every line of the program text
        /// including blank and comment lines.
        /// </summary>
        public int pointer = 0;

        public int[] PixBufferR = new int[WindowSize];
        public int[] PixBufferG = new int[WindowSize];
        public int[] PixBufferB = new int[WindowSize];

        public Operations(int pixBufSize)
        {
            WindowSize = pixBufSize;
            // Math.Max turns a negative size into an empty buffer instead of an exception.
            PixBufferR = new int[Math.Max(WindowSize, 0)];
            PixBufferG = new int[Math.Max(WindowSize, 0)];
            PixBufferB = new int[Math.Max(WindowSize, 0)];
        }

        private int ResolveValue(string operand)
        {
            // Operands containing any letter are treated as names, everything else as a literal;
            // e.g. "-5" has no letter and parses to -5, while "5a" is looked up as a variable and
            // gives 0 unless defined.
            int value;

            // Is it a variable?
            if (operand.Any(char.IsLetter))
            {
                // is it a special name?
                switch (operand)
                {
                    // Register names are checked before variables, so a variable named ACC, RAX or
                    // RAY can be set but never read back.
                    case "ACC":
                        return Accumulator;
                    case "RAX":
                        return StackX;
                    case "RAY":
                        return StackY;
                    default:
                        Variables.TryGetValue(operand, out value); // no matter what, we are returning 'value', whether it being 0 by default or not
                        return value;
                }
                
            }
            // Not a variable, so parse normally
            int.TryParse(operand, out value);
            // A failed parse leaves value at 0, e.g. "1.5" gives 0.
            return value;

        }


        public void ExecuteCommand(ComponentType type, string[] args)
        {
            switch (type)
            {
                case ComponentType.NVAR:
                    // NVAR and SVAR behave the same: both create the variable or overwrite an
                    // existing one.
                    Variables[args[1]] = ResolveValue(args[2]);
                    break;
                case ComponentType.RVAR:
                    Variables.Remove(args[1]);
                    break;
                case ComponentType.SVAR:
                    Variables[args[1]] = ResolveValue(args[2]);
                    break;
                case ComponentType.LDA:
                    Accumulator = Memory[ResolveValue(args[1])];
                    break;
                case ComponentType.STA:
                    Memory[ResolveValue(args[1])] = Accumulator;
                    break;
                // copy ACC -> RAX
                case ComponentType.LDX:
                    StackX = Accumulator;
                    break;
                // copy ACC -> RAY
                case ComponentType.LDY:
                    StackY = Accumulator;
                    break;
                // copy RAX -> ACC
                case ComponentType.STX:
                    Accumulator = StackX;
                    break;
                // copy RAY -> ACC
                case ComponentType.STY:
                    Accumulator = StackY;
                    break;
                case ComponentType.SEA:
                    Accumulator = ResolveValue(args[1]);
                    break;
                case ComponentType.JZE:
                    // Only the flag named ZERO is consulted, and only SFG and RFG change it; no
                    // arithmetic sets it, and an unset flag means no jump.
                    if (Flags.TryGetValue("ZERO", out bool zero) && zero)
                    {
                        // Stores one less than the target because EquParserLoop increments pointer
                        // after every command; JMP 3 sets 2, the loop advances to 3, and lines[3]
                        // runs next.
                        pointer = ResolveValue(args[1]) - 1;
                    }
                    break;
                case ComponentType.JMP:
                    // Unconditional form of the jump above; a target past the last line ends the
                    // loop.
                    pointer = ResolveValue(args[1]) - 1;
                    break;
                case ComponentType.SFG:
                    Flags[args[1]] = true;
                    break;
                case ComponentType.RFG:
                    Flags[args[1]] = false;
                    break;
                case ComponentType.ADD:
                    Accumulator = StackX + StackY;
                    break;
                case ComponentType.SUB:
                    Accumulator = StackX - StackY;
                    break;
                case ComponentType.MUL:
                    Accumulator = StackX * StackY;
                    break;
                case ComponentType.DIV:
                    // Integer division truncating toward zero, e.g. 7 / 2 gives 3 and -7 / 2 gives
                    // -3; a zero StackY throws DivideByZeroException.
                    Accumulator = StackX / StackY;
                    break;
                case ComponentType.PRA:
                    Console.WriteLine(Accumulator);
                    break;
                case ComponentType.PRX:
                    Console.WriteLine(StackX);
                    break;
                case ComponentType.PRY:
                    Console.WriteLine(StackY);
                    break;
                case ComponentType.PRM:
                    // Unlike LDA and STA the address is parsed as a literal only, so a variable
                    // name or unparsable text reads Memory[0].
                    int.TryParse(args[1], out int tmpMemory);
                    Console.WriteLine(Memory[tmpMemory]);
                    break;
                case ComponentType.HLT:
                    // the loop's step takes the pointer past the last line, so the program ends
                    pointer = int.MaxValue - 1;
                    break;
            }
        }
        
        // EQUPARSERLOOP
        // 1) Get number of lines in equ / how many commands
        // 2) we will be running the commands in a loop, and we will keep track of the pointer
        //    well, increment it whenever a command is done

        public void EquParserLoop(string equ)
        {
            var lines = equ.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);


            while (pointer < lines.Length)
            {
                // Only spaces and commas separate tokens, so "LDA,5" and "LDA 5" are equivalent.
                string[] args = lines[pointer].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (args.Length == 0)
                {
                    pointer ++;
                    continue;
                }

                // Matching is case-sensitive; lowercase or unknown mnemonics fall through every
                // case and the line is skipped, just like a :: comment line.
                var command = args[0];
                
                // Probably the most horrible way of determining execution, ever.
                switch (command)
                {
                    case "::":
                        break;
                    case "NVAR":
                        ExecuteCommand(ComponentType.NVAR, args);
                        break;
                    case "RVAR":
                        ExecuteCommand(ComponentType.RVAR, args);
                        break;
                    case "SVAR":
                        ExecuteCommand(ComponentType.SVAR, args);
                        break;
                    case "LDA":
                        ExecuteCommand(ComponentType.LDA, args);
                        break;
                    case "STA":
                        ExecuteCommand(ComponentType.STA, args);
                        break;
                    case "LDX":
                        ExecuteCommand(ComponentType.LDX, args);
                        break;
                    case "LDY":
                        ExecuteCommand(ComponentType.LDY, args);
                        break;
                    case "STX":
                        ExecuteCommand(ComponentType.STX, args);
                        break;
                    case "STY":
                        ExecuteCommand(ComponentType.STY, args);
                        break;
                    case "SEA":
                        ExecuteCommand(ComponentType.SEA, args);
                        break;
                    case "JMP":
                        ExecuteCommand(ComponentType.JMP, args);
                        break;
                    case "JZE":
                        ExecuteCommand(ComponentType.JZE, args);
                        break;
                    case "SFG":
                        ExecuteCommand(ComponentType.SFG, args);
                        break;
                    case "RFG":
                        ExecuteCommand(ComponentType.RFG, args);
                        break;
                    case "ADD":
                        ExecuteCommand(ComponentType.ADD, args);
                        break;
                    case "SUB":
                        ExecuteCommand(ComponentType.SUB, args);
                        break;
                    case "MUL":
                        ExecuteCommand(ComponentType.MUL, args);
                        break;
                    case "DIV":
                        ExecuteCommand(ComponentType.DIV, args);
                        break;
                    case "PRA":
                        ExecuteCommand(ComponentType.PRA, args);
                        break;
                    case "PRX":
                        ExecuteCommand(ComponentType.PRX, args);
                        break;
                    case "PRY":
                        ExecuteCommand(ComponentType.PRY, args);
                        break;
                    case "PRM":
                        ExecuteCommand(ComponentType.PRM, args);
                        break;
                    case "HLT":
                        ExecuteCommand(ComponentType.HLT, args);
                        break;
                }

                pointer ++;
            }
            
        }
    }
}
