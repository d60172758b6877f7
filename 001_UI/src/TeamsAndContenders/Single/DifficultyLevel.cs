/*
 * Three enums: position names, starting-position codes numbered 0 to 13, and difficulty levels.
 * The difficulty levels EASY, NORMAL and HARD take the implicit values 0 to 2, so EASY is the
 * default.
 */
using System;

namespace TeamsAndContenders.Single
{
    public enum ContenderPositionName
    {
        LIBERO = 0,
        SETTER = 1,
        ATTACKER = 2,
        MIDDLE = 3,
        HITTER = 4,
    }

    public enum ContenderStartingPosition
    {
        FL = 0,
        FC = 1,
        FR = 2,
        BL = 3,
        BC = 4,
        BR = 5,
        BD = 6,
        R1 = 7,
        R2 = 8,
        R3 = 9,
        R4 = 10,
        R5 = 11,
        NONE1 = 12,
        NONE2 = 13
    }

    public enum DifficultyLevel
    {
        EASY, NORMAL, HARD
    }
}
