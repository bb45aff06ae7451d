/*
 * Holds an empty MeshObj and an empty Node, which has no children. The static constructor builds
 * both once, when the class is first used, so callers can share a single empty value.
 */
using System.Diagnostics;
using MoNo.Geometries.CG;
namespace MoNo.Geometries.Startup
{
  internal static class CG
  {
    #pragma warning disable 169
    #pragma warning disable 414
    #pragma warning disable 649
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MeshObj EmptyMeshObj;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Node EmptyNode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int Init;

    static CG()
    {
      CG.EmptyMeshObj = new MeshObj("", new MoNo.Immutarray<MoNo.Point3f>(new MoNo.Point3f[0]), new MoNo.Immutarray<MeshPart>(new MeshPart[0]));
      CG.EmptyNode = new Node(Content.NewChildren(new MoNo.Immutarray<Node>(new Node[0])), "", null);
    }
  }
}
