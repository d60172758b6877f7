// Stand-in for the ZeroFormatter serializer library: the formatter base that the generated
// formatters derive from, with its per-resolver, per-type static slot (Default/Register), and
// the resolver that supplies the built-in formatters for types nobody registered.
using System;

namespace ZeroFormatter.Formatters
{
    /// <summary>Supplies a formatter for a type that has none registered, or null.</summary>
    public interface ITypeResolver
    {
        object ResolveFormatter(Type type);
    }

    /// <summary>The resolver 002's initializer registers with: primitives, string, byte[], DateTime, arrays and nullables.</summary>
    public class DefaultResolver : ITypeResolver
    {
        public object ResolveFormatter(Type type)
        {
            return BuiltinFormatters.Resolve<DefaultResolver>(type);
        }
    }

    public abstract class Formatter<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
    {
        static Formatter<TTypeResolver, T> defaultFormatter;

        /// <summary>The registered formatter for T, else the one the resolver builds (kept for later calls).</summary>
        public static Formatter<TTypeResolver, T> Default
        {
            get
            {
                var formatter = defaultFormatter;
                if (formatter == null)
                {
                    formatter = new TTypeResolver().ResolveFormatter(typeof(T)) as Formatter<TTypeResolver, T>;
                    if (formatter == null)
                    {
                        throw new InvalidOperationException("No formatter registered or built in for type " + typeof(T).FullName + ".");
                    }
                    defaultFormatter = formatter;
                }
                return formatter;
            }
        }

        public static void Register(Formatter<TTypeResolver, T> formatter)
        {
            defaultFormatter = formatter;
        }

        /// <summary>True when the formatter needs no change tracking; every formatter here reads eagerly.</summary>
        public virtual bool NoUseDirtyTracker
        {
            get { return true; }
        }

        /// <summary>The fixed byte length of every value, or null when it varies.</summary>
        public abstract int? GetLength();

        /// <summary>Writes value at offset (growing bytes as needed) and returns the bytes written.</summary>
        public abstract int Serialize(ref byte[] bytes, int offset, T value);

        public abstract T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);
    }

    public static class Formatter
    {
        /// <summary>Registers the T[] formatter; it writes each element with T's current Default.</summary>
        public static void RegisterArray<TTypeResolver, T>()
            where TTypeResolver : ITypeResolver, new()
        {
            Formatter<TTypeResolver, T[]>.Register(new Segments.ArrayFormatter<TTypeResolver, T>());
        }
    }
}
