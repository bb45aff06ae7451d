/*
 * Factories that put vertex data into a GL vertex buffer object and wrap it in a renderer that
 * draws from that buffer. The array overloads call MGL.GenBuffer and pass the result to the VBO
 * overloads. Those return null when the buffer ID is 0, since OpenGL never hands out buffer name
 * 0, so callers must handle a null renderer. As with the array renderers, one family draws with a
 * primitive mode and the other through index lists. Point3f, Point3d and ColoredPoint3f renderers
 * set LightOff. Disposing a renderer deletes its buffer.
 */
using System;

namespace MoNo.OpenGL.Impl
{
  static class VertexBuffer
  {
    #region new vertex buffer instance

    /// <summary>
    /// The buffer comes from MGL.GenBuffer. If its ID is 0, the VBO overload returns null instead
    /// of a renderer.
    /// </summary>
    public static IRenderer NewInstance(GLPrimType mode, Point3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, Point3d[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, PointNormal3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, PointNormal3d[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, PointNormalUV3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, PointUV3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }


    public static IRenderer NewInstance(GLPrimType mode, ColoredPoint3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    public static IRenderer NewInstance(GLPrimType mode, ColoredPointNormal3f[] data)
    {
      return NewInstance(mode, MGL.GenBuffer(data));
    }

    /// <summary>
    /// Indexed form of the same path. The index lists are not placed in a buffer and are passed to
    /// the renderer as given.
    /// </summary>
    public static IRenderer NewInstance(Point3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(Point3d[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(PointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(PointNormal3d[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(PointNormalUV3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(PointUV3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(ColoredPoint3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }

    public static IRenderer NewInstance(ColoredPointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return NewInstance(MGL.GenBuffer(data), elements);
    }
    #endregion

    #region new vertex buffer instance
    /// <summary>
    /// A VBO with ID 0 yields null. A VBO passed in here becomes owned by the renderer, whose
    /// disposal deletes the buffer.
    /// </summary>
    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<Point3f> vbo)
    {
      return vbo.ID != 0 ? new Poin3ftBuffer() { VBO = vbo, Mode = mode,LightOff=true}: null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<Point3d> vbo)
    {
      return vbo.ID != 0 ? new Point3dBuffer() { VBO = vbo, Mode = mode, LightOff = true } : null;
    }

    /// <summary>
    /// Types with normals leave LightOff false, so lighting stays as the caller set it.
    /// </summary>
    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<PointNormal3f> vbo)
    {
      return vbo.ID != 0 ? new PointNormal3fBuffer() { VBO = vbo, Mode = mode } : null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<PointNormal3d> vbo)
    {
      return vbo.ID != 0 ? new PointNormal3dBuffer() { VBO = vbo, Mode = mode } : null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<PointNormalUV3f> vbo)
    {
      return vbo.ID != 0 ? new PointNormalUV3fBuffer() { VBO = vbo, Mode = mode } : null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<PointUV3f> vbo)
    {
      return vbo.ID != 0 ? new PointUV3fBuffer() { VBO = vbo, Mode = mode } : null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<ColoredPoint3f> vbo)
    {
      return vbo.ID != 0 ? new ColoredPoint3fBuffer() { VBO = vbo, Mode = mode,LightOff=true } : null;
    }

    public static IRenderer NewInstance(GLPrimType mode, MGL.VBO<ColoredPointNormal3f> vbo)
    {
      return vbo.ID != 0 ? new ColoredPointNormal3fBuffer() { VBO = vbo, Mode = mode } : null;
    }

    /// <summary>
    /// Indexed form: no primitive mode is stored, and drawing goes through the index lists.
    /// </summary>
    public static IRenderer NewInstance(MGL.VBO<Point3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new PointElmBuffer() { VBO = vbo, Elements = elements,LightOff=true } : null;
    }

    public static IRenderer NewInstance(MGL.VBO<Point3d> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new Point3dElmBuffer() { VBO = vbo, Elements = elements, LightOff = true } : null;
    }

    public static IRenderer NewInstance(MGL.VBO<PointNormal3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID!=0? new PointNormal3fElmBuffer() { VBO = vbo, Elements = elements }:null;
    }

    public static IRenderer NewInstance(MGL.VBO<PointNormal3d> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new PointNormal3dElmBuffer() { VBO = vbo, Elements = elements } : null;
    }

    public static IRenderer NewInstance(MGL.VBO<PointNormalUV3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new PointNormalUV3fElmBuffer() { VBO = vbo, Elements = elements } : null;
    }

    public static IRenderer NewInstance(MGL.VBO<PointUV3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new PointUV3fElmBuffer() { VBO = vbo, Elements = elements } : null;
    }
    /// <summary>
    /// Colored points without normals set LightOff, like the position-only types.
    /// </summary>
    public static IRenderer NewInstance(MGL.VBO<ColoredPoint3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new ColoredPointElmBuffer() { VBO = vbo, Elements = elements, LightOff = true } : null;
    }
    public static IRenderer NewInstance(MGL.VBO<ColoredPointNormal3f> vbo, params MGL.Array<int>[] elements)
    {
      return vbo.ID != 0 ? new ColoredPointNormalElmBuffer() { VBO = vbo, Elements = elements } : null;
    }
    #endregion

    #region implements

    /// <summary>
    /// The fields are filled by the factories' object initializers.
    /// </summary>
    abstract class VertexBufferOf<T> : Renderer
    {
      public GLPrimType Mode;
      public MGL.VBO<T> VBO;
      public bool LightOff;

      protected abstract void DrawBuffer();

      /// <summary>
      /// The renderer owns its buffer: disposal deletes VBO.ID, so that VBO must not be drawn or
      /// deleted elsewhere afterwards.
      /// </summary>
      protected override Action DisposingAction
      {
        get { return () => MGL.DeleteBuffer(VBO.ID); }
      }

      #region Render

      /// <summary>
      /// Unlike VertexArrayOf, this renderer checks for no GL error after drawing.
      /// </summary>
      protected override void RenderImpl()
      {
        // Lighting is turned off only for the draw and then restored to its prior value, so
        // geometry without normals is not lit with a stale normal.
        if (LightOff)
        {
          var l= MGL.LightingEnabled;
          MGL.LightingEnabled = false;
          DrawBuffer();
          MGL.LightingEnabled=l;
        }else
        DrawBuffer();
      }
      #endregion
    }

    /// <summary>
    /// There is one subclass per vertex type so that MGL.DrawBuffer binds at compile time to the
    /// overload for that type. A call on the generic T could not choose it.
    /// </summary>
    class Poin3ftBuffer:VertexBufferOf<Point3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO); 
      }
    }

     class Point3dBuffer : VertexBufferOf<Point3d>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO);
      }
    }

    class PointNormal3fBuffer:VertexBufferOf<PointNormal3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO); 
      }
    }

    class PointNormal3dBuffer : VertexBufferOf<PointNormal3d>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO);
      }
    }
    
    class PointNormalUV3fBuffer:VertexBufferOf<PointNormalUV3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO); 
      }
    }

    class PointUV3fBuffer : VertexBufferOf<PointUV3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO);
      }
    }

     class ColoredPoint3fBuffer : VertexBufferOf<ColoredPoint3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO); 
      }
    }

    class ColoredPointNormal3fBuffer : VertexBufferOf<ColoredPointNormal3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(Mode, VBO);
      }
    }

    /// <summary>
    /// Index-list counterpart of VertexBufferOf, with the same buffer ownership and the same
    /// lighting handling.
    /// </summary>
    abstract class VertexElmBufferOf<T> : Renderer
    {
      public MGL.VBO<T> VBO;
      public MGL.Array<int>[] Elements;
      public bool LightOff;

      protected abstract void DrawBuffer();

      protected override Action DisposingAction
      {
        get { return () => MGL.DeleteBuffer(VBO.ID); }
      }

      #region Render

      protected override void RenderImpl()
      {
        if (LightOff)
        {
          var l = MGL.LightingEnabled;
          MGL.LightingEnabled = false;
          DrawBuffer();
          MGL.LightingEnabled = l;
        }else
        DrawBuffer();
      }
      #endregion
    }

    /// <summary>
    /// As above, the concrete type picks the indexed MGL.DrawBuffer overload.
    /// </summary>
    class PointElmBuffer:VertexElmBufferOf<Point3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(VBO, Elements);
      }
    }

     class Point3dElmBuffer : VertexElmBufferOf<Point3d>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(VBO, Elements);
      }
    }

    class PointNormal3fElmBuffer : VertexElmBufferOf<PointNormal3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(VBO, Elements);
      }
    }

    class PointNormal3dElmBuffer : VertexElmBufferOf<PointNormal3d>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(VBO, Elements);
      }
    }

    class PointNormalUV3fElmBuffer : VertexElmBufferOf<PointNormalUV3f>
    {
      protected override void DrawBuffer()
      {
        MGL.DrawBuffer(VBO, Elements);
      }
    }

   class PointUV3fElmBuffer : VertexElmBufferOf<PointUV3f>
   {
     protected override void DrawBuffer()
     {
        MGL.DrawBuffer(VBO, Elements);
     }
   }

   class ColoredPointElmBuffer : VertexElmBufferOf<ColoredPoint3f>
   {
     protected override void DrawBuffer()
     {
       MGL.DrawBuffer(VBO, Elements);
     }
   }

   class ColoredPointNormalElmBuffer : VertexElmBufferOf<ColoredPointNormal3f>
   {
     protected override void DrawBuffer()
     {
       MGL.DrawBuffer(VBO, Elements);
     }
   }

    #endregion

  }
}
