/*
 * A bounded, disposable scene that can export its vertices as arrays of Point3f.
 */
using System;
using static MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
	public interface IVertexArrayScene : IBoundedScene, IDisposable
    {
        Array<Point3f>[] ToPointArrays();
    }
}
