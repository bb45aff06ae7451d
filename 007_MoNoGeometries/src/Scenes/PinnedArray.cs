using System;
using System.Runtime.InteropServices;
using MoNo;

namespace MoNo.Geometries.Scenes
{
    public static partial class CG
    {
        internal static class PinnedArray
        {
            /// <summary>
            /// Pins the array for good, so its address stays valid for as long as a drawer holds
            /// it; the array is wrapped, not copied.
            /// </summary>
            internal static PinnedArray<T> ofArray<T>(T[] array)
            {
                GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
                return new PinnedArray<T>(new Immutarray<T>(array), handle, handle.AddrOfPinnedObject());
            }
        }
    }
}
