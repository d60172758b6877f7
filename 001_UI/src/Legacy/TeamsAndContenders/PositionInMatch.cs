/*
 * Match positions: six field slots from FL to BR, followed by six slots from R1 to R6.
 */
namespace Legacy.TeamsAndContenders
{
    public enum PositionInMatch
    {
        FL,
        FC,
        FR,
        BL,
        BC,
        BR,
        /// <summary>
        /// Libero 1
        /// </summary>
        R1,
        /// <summary>
        /// libero 2
        /// </summary>
        R2,
        R3,
        R4,
        R5,
        R6
    }
}
