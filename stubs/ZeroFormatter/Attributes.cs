// Stand-in for the ZeroFormatter serializer library: the attributes that mark the wire types of
// VolleyballChampionshipsMultiCommonTypes. The formatters are hand-written/generated in that
// project, so these attributes only mark the types and members.
using System;

namespace ZeroFormatter
{
    /// <summary>Marks a type whose layout a formatter writes.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class ZeroFormattableAttribute : Attribute
    {
    }

    /// <summary>The position of a member in the written layout.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class IndexAttribute : Attribute
    {
        public int Index { get; }

        public IndexAttribute(int index)
        {
            Index = index;
        }
    }

    /// <summary>A member that is not written.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class IgnoreFormatAttribute : Attribute
    {
    }
}
