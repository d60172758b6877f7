// Stand-in for the ZeroFormatter serializer library: the tracker object that Deserialize passes
// down through every formatter. This replacement reads values eagerly (no lazy segments), so
// there is nothing to track; the object only travels through the formatters' calls.
namespace ZeroFormatter
{
    public class DirtyTracker
    {
    }
}
