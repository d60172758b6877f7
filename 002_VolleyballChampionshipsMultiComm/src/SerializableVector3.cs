using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    /// <summary>
    /// Wire form of an engine Vector3 (three floats, X, Y, Z).
    /// </summary>
    [ZeroFormattable]
    public struct SerializableVector3
    {
        [Index(0)]
        public float X;
        [Index(1)]
        public float Y;
        [Index(2)]
        public float Z;

        public SerializableVector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3 ToVector()
        {
            return new Vector3(X, Y, Z);
        }

        /// <summary>
        /// The position as seen from the other side of the court: X and Z are negated, Y is kept
        /// (the same turn as ContenderTouchBallInfoData.Revert).
        /// </summary>
        public Vector3 ToRevertVectorWithoutY()
        {
            return new Vector3(X * -1f, Y, Z * -1f);
        }

        public static implicit operator Vector3(SerializableVector3 vector)
        {
            return vector.ToVector();
        }

        public static implicit operator SerializableVector3(Vector3 vector)
        {
            return new SerializableVector3(vector.x, vector.y, vector.z);
        }
    }

    public static class SerializableVectorExtension
    {
        public static SerializableVector3 ToSerializable(this Vector3 vector)
        {
            return new SerializableVector3(vector.x, vector.y, vector.z);
        }
    }
}
