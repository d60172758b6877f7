/*
 * Whether a camera path continues or stops once its loop ends.
 */
namespace CameraUtils.Paths
{
    public enum AfterLoop
    {
        Continue,
        Stop
    }
}
