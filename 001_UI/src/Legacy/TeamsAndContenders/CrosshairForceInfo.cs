/*
 * Adds the force value to the shared timing data. The default constructor turns on wrap-around
 * timing.
 */
namespace Legacy.TeamsAndContenders
{
    public class CrosshairForceInfo : CrosshairDataBase
    {
        public float Value;

        public CrosshairForceInfo()
        {
            OverflowPossible = true;
        }

        public CrosshairForceInfo(CrosshairForceInfo other)
        {
            Copy(other);
            
            Value = other.Value;
        }
    }
}
