/*
 * Carries a touch point as a ZeroFormatter-serializable struct and converts implicitly to and from
 * Unity's Touch, so touch input can be turned into bytes and rebuilt as a Touch.
 */
using System;
using UnityEngine;
using ZeroFormatter;

namespace VolleyballChampionshipsMultiCommonTypes
{
    [ZeroFormattable]
    public struct TouchData
    {
        /// <summary>
        /// The Index values set each field's slot in the serialized layout, so both sides must use
        /// the same numbers.
        /// </summary>
        [Index(0)]
        public SerializableVector3 Position;
        [Index(1)]
        public int FingerId;

        public TouchData(
            SerializableVector3 position,
            int fingerId)
        {
            this.Position = position;
            this.FingerId = fingerId;
        }

        public TouchData(
            Vector3 position,
            int fingerId)
        {
            this.Position = new SerializableVector3(position.x, position.y, position.z);
            this.FingerId = fingerId;
        }

        /// <summary>
        /// Assigning the Vector3 to Touch.position keeps only X and Y; all other Touch fields stay
        /// at their defaults.
        /// </summary>
        public static implicit operator Touch(VolleyballChampionshipsMultiCommonTypes.TouchData data)
        {
            return new Touch
            {
                position = new Vector3(data.Position.X, data.Position.Y, data.Position.Z),
                fingerId = data.FingerId
            };
        }

        /// <summary>
        /// Z is stored as 0 because a Touch position carries only x and y.
        /// </summary>
        public static implicit operator TouchData(Touch touch)
        {
            return new TouchData
            {
                Position = new SerializableVector3(touch.position.x, touch.position.y, 0),
                FingerId = touch.fingerId
            };
        }
    }
}
