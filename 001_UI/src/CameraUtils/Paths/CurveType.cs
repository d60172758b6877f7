/*
 * Curve choices for camera paths: ease in and out, linear or custom.
 */
namespace CameraUtils.Paths
{
    public enum CurveType
    {
        EaseInAndOut,
        Linear,
        Custom
    }
}
