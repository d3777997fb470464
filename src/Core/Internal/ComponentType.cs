/*
 * Enumerates the instruction mnemonics; Operations.EquParserLoop maps each text mnemonic to one of
 * these values and ExecuteCommand switches on it.
 */
namespace Core
{
    public enum ComponentType
    {
        NVAR = 0,
        RVAR = 1,
        SVAR = 2,
        LDA = 3,
        STA = 4,
        LDX = 5,
        LDY = 6,
        STX = 7,
        STY = 8,
        SEA = 9,
        ADD = 10,
        SUB = 11,
        MUL = 12,
        DIV = 13,
        JZE = 14,
        JMP = 15,
        SFG = 16,
        RFG = 17,
        PRA = 18,
        PRX = 19,
        PRY = 20,
        PRM = 21,
        HLT = 22
    }
}
