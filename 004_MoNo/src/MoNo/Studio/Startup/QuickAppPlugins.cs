/*
 * Holds four shared file-format descriptors, each pairing a display name with an F# list of one
 * wildcard extension pattern, plus a static counter; all are created once when the class
 * initializes.
 */
using Microsoft.FSharp.Collections;
using System.Diagnostics;
namespace MoNo.Studio.Startup
{
    internal static class QuickAppPlugins
    {
        /// <summary>
        /// Each pattern list is built by consing one pattern onto the empty F# list, so it holds
        /// exactly that pattern.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MoNo.Studio.QuickAppPlugins.Format RailBinaryFormat = new MoNo.Studio.QuickAppPlugins.Format("MoNo.RAIL Binary Format", FSharpList<string>.Cons("*.mono", FSharpList<string>.Empty));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MoNo.Studio.QuickAppPlugins.Format StlFormat = new MoNo.Studio.QuickAppPlugins.Format("STL - Standard Triangulated Language", FSharpList<string>.Cons("*.stl", FSharpList<string>.Empty));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MoNo.Studio.QuickAppPlugins.Format ObjFormat = new MoNo.Studio.QuickAppPlugins.Format("Wavefront OBJ", FSharpList<string>.Cons("*.obj", FSharpList<string>.Empty));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MoNo.Studio.QuickAppPlugins.Format OffFormat = new MoNo.Studio.QuickAppPlugins.Format("Object File Format", FSharpList<string>.Cons("*.off", FSharpList<string>.Empty));

        /// <summary>
        /// Nothing here assigns it, so it stays 0 until other code writes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int PluginCount;
    }
}
