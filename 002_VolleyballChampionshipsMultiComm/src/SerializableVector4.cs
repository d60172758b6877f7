/*
 * Carries a rotation across the wire: the implicit operators let a Quaternion be assigned to this
 * struct and back, copying the four components in X, Y, Z, W order unchanged.
 */
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Wire form of an engine rotation (Quaternion) as four floats, X, Y, Z, W.
    /// </summary>
    [ZeroFormattable]
    public struct SerializableVector4
    {
        /// <summary>
        /// The Index numbers fix each field's place in the serialized form, so both peers must keep
        /// the same numbering.
        /// </summary>
        [Index(0)]
        public float X;
        [Index(1)]
        public float Y;
        [Index(2)]
        public float Z;
        [Index(3)]
        public float W;

        public SerializableVector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static implicit operator Quaternion(SerializableVector4 vector)
        {
            return new Quaternion(vector.X, vector.Y, vector.Z, vector.W);
        }

        public static implicit operator SerializableVector4(Quaternion quaternion)
        {
            return new SerializableVector4(quaternion.x, quaternion.y, quaternion.z, quaternion.w);
        }
    }
}
