/*
 * Converts a SerializableRigidBody to and from bytes as sixteen members written back to back: four
 * bools, then five floats, then seven vectors. The vectors are AngularVelocity, CenterOfMass,
 * InertiaTensorRotation, InertiaTensor, Position, Rotation and Velocity; InertiaTensorRotation and
 * Rotation use the four-component vector and the rest use the three-component one. The constructor
 * takes one default formatter per member from the type resolver, Serialize writes the members in
 * field order with a running offset, and Deserialize reads them back in the same order and builds
 * the body through its sixteen-argument constructor. Nothing in the bytes marks member boundaries,
 * so this order is the entire format.
 */
namespace VolleyballChampionshipsMultiCommonTypes
{
    // ZeroFormatter Extension
    public class SerializableRigidBodyFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableRigidBody> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// formatter0 to formatter3 are the bool members, written first in the order UseGravity,
        /// IsKinematic, FreezeRotation, DetectCollisions.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, bool> formatter0;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, bool> formatter1;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, bool> formatter2;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, bool> formatter3;
        /// <summary>
        /// formatter4 to formatter8 are the float members: Drag, AngularDrag, Mass,
        /// MaxDepenetrationVelocity and MaxAngularVelocity.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter4;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter5;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter6;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter7;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, float> formatter8;
        /// <summary>
        /// From here on the fields carry vectors; slots 11 and 14 take SerializableVector4 while
        /// slots 9, 10, 12, 13 and 15 take SerializableVector3.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter9;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter10;
        /// <summary>
        /// InertiaTensorRotation uses the four-component vector, so it takes 16 bytes, the fixed
        /// size its formatter declares.
        /// </summary>
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector4> formatter11;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter12;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter13;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector4> formatter14;
        readonly ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3> formatter15;
        /// <summary>
        /// Reports true only when all sixteen member formatters do; one member needing a tracker
        /// makes the whole body need it.
        /// </summary>
        public override bool NoUseDirtyTracker { get { return formatter0.NoUseDirtyTracker && formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker && formatter4.NoUseDirtyTracker && formatter5.NoUseDirtyTracker && formatter6.NoUseDirtyTracker && formatter7.NoUseDirtyTracker && formatter8.NoUseDirtyTracker && formatter9.NoUseDirtyTracker && formatter10.NoUseDirtyTracker && formatter11.NoUseDirtyTracker && formatter12.NoUseDirtyTracker && formatter13.NoUseDirtyTracker && formatter14.NoUseDirtyTracker && formatter15.NoUseDirtyTracker; } }

        /// <summary>
        /// Each field gets the resolver's default formatter for its type; the vector types are
        /// resolved through the same resolver as the outer type.
        /// </summary>
        public SerializableRigidBodyFormatter()
        {
            this.formatter0 = ZeroFormatter.Formatters.Formatter<TTypeResolver, bool>.Default;
            this.formatter1 = ZeroFormatter.Formatters.Formatter<TTypeResolver, bool>.Default;
            this.formatter2 = ZeroFormatter.Formatters.Formatter<TTypeResolver, bool>.Default;
            this.formatter3 = ZeroFormatter.Formatters.Formatter<TTypeResolver, bool>.Default;
            this.formatter4 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter5 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter6 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter7 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter8 = ZeroFormatter.Formatters.Formatter<TTypeResolver, float>.Default;
            this.formatter9 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter10 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter11 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector4>.Default;
            this.formatter12 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter13 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
            this.formatter14 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector4>.Default;
            this.formatter15 = ZeroFormatter.Formatters.Formatter<TTypeResolver, VolleyballChampionshipsMultiCommonTypes.SerializableVector3>.Default;
        }

        /// <summary>
        /// null marks the body's total size as not declared here, even though members such as the
        /// Vector4 ones declare fixed sizes themselves.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// With no capacity check of its own, this method relies on each member formatter to make
        /// room, possibly by replacing bytes through the ref parameter.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, VolleyballChampionshipsMultiCommonTypes.SerializableRigidBody value)
        {
            // The method returns the combined size of all sixteen members, measured from this
            // start.
            var startOffset = offset;
            // The bools go first; their sizes move offset before the first float is written.
            offset += this.formatter0.Serialize(ref bytes, offset, value.UseGravity);
            offset += this.formatter1.Serialize(ref bytes, offset, value.IsKinematic);
            offset += this.formatter2.Serialize(ref bytes, offset, value.FreezeRotation);
            offset += this.formatter3.Serialize(ref bytes, offset, value.DetectCollisions);
            // The five floats follow the bools; each returns its own size, so offset stays correct
            // whatever that size is.
            offset += this.formatter4.Serialize(ref bytes, offset, value.Drag);
            offset += this.formatter5.Serialize(ref bytes, offset, value.AngularDrag);
            offset += this.formatter6.Serialize(ref bytes, offset, value.Mass);
            offset += this.formatter7.Serialize(ref bytes, offset, value.MaxDepenetrationVelocity);
            offset += this.formatter8.Serialize(ref bytes, offset, value.MaxAngularVelocity);
            // The seven vectors come last; their order matters most, since a Vector3 and a Vector4
            // in swapped slots would shift every member after them.
            offset += this.formatter9.Serialize(ref bytes, offset, value.AngularVelocity);
            offset += this.formatter10.Serialize(ref bytes, offset, value.CenterOfMass);
            // The 16 bytes of InertiaTensorRotation sit between CenterOfMass and InertiaTensor.
            offset += this.formatter11.Serialize(ref bytes, offset, value.InertiaTensorRotation);
            offset += this.formatter12.Serialize(ref bytes, offset, value.InertiaTensor);
            offset += this.formatter13.Serialize(ref bytes, offset, value.Position);
            // Rotation, like InertiaTensorRotation, is a Vector4, so it takes 16 bytes where the
            // Vector3 members on either side take their own size.
            offset += this.formatter14.Serialize(ref bytes, offset, value.Rotation);
            offset += this.formatter15.Serialize(ref bytes, offset, value.Velocity);
            return offset - startOffset;
        }

        /// <summary>
        /// Reads the sixteen members in the exact order Serialize wrote them; offset advances by
        /// each member's reported size.
        /// </summary>
        public override VolleyballChampionshipsMultiCommonTypes.SerializableRigidBody Deserialize(ref byte[] bytes, int offset, ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // byteSize collects every member's size, so on return it equals what Serialize
            // returned for the same body.
            byteSize = 0;

            bool __UseGravity__ = default(bool); int __UseGravity__Size;
            // Each read continues from the offset the previous read left, so a change to the bool
            // count would shift every later member.
            __UseGravity__ = this.formatter0.Deserialize(ref bytes, offset, tracker, out __UseGravity__Size); offset += __UseGravity__Size; byteSize += __UseGravity__Size;
            bool __IsKinematic__ = default(bool); int __IsKinematic__Size;
            __IsKinematic__ = this.formatter1.Deserialize(ref bytes, offset, tracker, out __IsKinematic__Size); offset += __IsKinematic__Size; byteSize += __IsKinematic__Size;
            bool __FreezeRotation__ = default(bool); int __FreezeRotation__Size;
            __FreezeRotation__ = this.formatter2.Deserialize(ref bytes, offset, tracker, out __FreezeRotation__Size); offset += __FreezeRotation__Size; byteSize += __FreezeRotation__Size;
            bool __DetectCollisions__ = default(bool); int __DetectCollisions__Size;
            __DetectCollisions__ = this.formatter3.Deserialize(ref bytes, offset, tracker, out __DetectCollisions__Size); offset += __DetectCollisions__Size; byteSize += __DetectCollisions__Size;
            float __Drag__ = default(float); int __Drag__Size;
            // The floats are read in the same order they were written; all five share a type, so
            // swapping any two would exchange their values with no error.
            __Drag__ = this.formatter4.Deserialize(ref bytes, offset, tracker, out __Drag__Size); offset += __Drag__Size; byteSize += __Drag__Size;
            float __AngularDrag__ = default(float); int __AngularDrag__Size;
            __AngularDrag__ = this.formatter5.Deserialize(ref bytes, offset, tracker, out __AngularDrag__Size); offset += __AngularDrag__Size; byteSize += __AngularDrag__Size;
            float __Mass__ = default(float); int __Mass__Size;
            __Mass__ = this.formatter6.Deserialize(ref bytes, offset, tracker, out __Mass__Size); offset += __Mass__Size; byteSize += __Mass__Size;
            float __MaxDepenetrationVelocity__ = default(float); int __MaxDepenetrationVelocity__Size;
            __MaxDepenetrationVelocity__ = this.formatter7.Deserialize(ref bytes, offset, tracker, out __MaxDepenetrationVelocity__Size); offset += __MaxDepenetrationVelocity__Size; byteSize += __MaxDepenetrationVelocity__Size;
            float __MaxAngularVelocity__ = default(float); int __MaxAngularVelocity__Size;
            __MaxAngularVelocity__ = this.formatter8.Deserialize(ref bytes, offset, tracker, out __MaxAngularVelocity__Size); offset += __MaxAngularVelocity__Size; byteSize += __MaxAngularVelocity__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __AngularVelocity__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __AngularVelocity__Size;
            // AngularVelocity opens the vector section and must be read as a Vector3 to match
            // Serialize.
            __AngularVelocity__ = this.formatter9.Deserialize(ref bytes, offset, tracker, out __AngularVelocity__Size); offset += __AngularVelocity__Size; byteSize += __AngularVelocity__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __CenterOfMass__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __CenterOfMass__Size;
            __CenterOfMass__ = this.formatter10.Deserialize(ref bytes, offset, tracker, out __CenterOfMass__Size); offset += __CenterOfMass__Size; byteSize += __CenterOfMass__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector4 __InertiaTensorRotation__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector4); int __InertiaTensorRotation__Size;
            // Reading this as a Vector3 instead would leave offset short of where Serialize put
            // InertiaTensor and misread every later member.
            __InertiaTensorRotation__ = this.formatter11.Deserialize(ref bytes, offset, tracker, out __InertiaTensorRotation__Size); offset += __InertiaTensorRotation__Size; byteSize += __InertiaTensorRotation__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __InertiaTensor__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __InertiaTensor__Size;
            __InertiaTensor__ = this.formatter12.Deserialize(ref bytes, offset, tracker, out __InertiaTensor__Size); offset += __InertiaTensor__Size; byteSize += __InertiaTensor__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Position__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __Position__Size;
            // Position and Velocity share a type and sit on either side of Rotation, so their
            // order must match Serialize exactly.
            __Position__ = this.formatter13.Deserialize(ref bytes, offset, tracker, out __Position__Size); offset += __Position__Size; byteSize += __Position__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector4 __Rotation__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector4); int __Rotation__Size;
            __Rotation__ = this.formatter14.Deserialize(ref bytes, offset, tracker, out __Rotation__Size); offset += __Rotation__Size; byteSize += __Rotation__Size;
            VolleyballChampionshipsMultiCommonTypes.SerializableVector3 __Velocity__ = default(VolleyballChampionshipsMultiCommonTypes.SerializableVector3); int __Velocity__Size;
            // Velocity is the last member; once it is read, byteSize covers the whole body.
            __Velocity__ = this.formatter15.Deserialize(ref bytes, offset, tracker, out __Velocity__Size); offset += __Velocity__Size; byteSize += __Velocity__Size;

            // The sixteen arguments follow the read order and must match the SerializableRigidBody
            // constructor's parameter order.
            return new VolleyballChampionshipsMultiCommonTypes.SerializableRigidBody(__UseGravity__, __IsKinematic__, __FreezeRotation__, __DetectCollisions__, __Drag__, __AngularDrag__, __Mass__, __MaxDepenetrationVelocity__, __MaxAngularVelocity__, __AngularVelocity__, __CenterOfMass__, __InertiaTensorRotation__, __InertiaTensor__, __Position__, __Rotation__, __Velocity__);
        }
    }

}

#pragma warning restore 168, 219, 414
