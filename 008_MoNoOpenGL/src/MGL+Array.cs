/*
 * Pairs an index array with the primitive type it is drawn as, and pins the array so native draw
 * calls can read it at a fixed address.
 */
using System;
using System.Runtime.InteropServices;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region -- Rendering primitive methods --

        #region MGL.Array

        public sealed class Array<T>
        {
            public readonly GLPrimType Type;

            public readonly T[] Data;

            private readonly GCHandle _pinnedHandle;

            public Array(GLPrimType type, params T[] data)
            {
                Type = type;
                Data = data;
                _pinnedHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            }

            /// <summary>
            /// The pin is freed only at finalization, so the array stays fixed in memory until the
            /// collector reclaims the wrapper.
            /// </summary>
            ~Array()
            {
                GCHandle handle = _pinnedHandle;
                handle.Free();
            }
        }

        #endregion // MGL.Array

        #endregion // -- Rendering primitive methods --
   }
}
