/*
 * Factories that wrap vertex data in renderers which call MGL.DrawArrays with that data on each
 * render. One family draws all of Data with a primitive mode, and the other draws it through one
 * or more index lists. Renderers for Point3f, Point3d and ColoredPoint3f set NoNormal, so lighting
 * is off during their draw and restored afterwards. Disposal releases nothing. Only the mode-based
 * family checks for GL errors, and it stops drawing after the first one unless MGL.IgnoreGLError
 * is set.
 */
using System;

namespace MoNo.OpenGL.Impl
{
  static class VertexArray
  {

    /// <summary>
    /// Data is stored by reference, so later changes to the caller's array show up on the next
    /// render.
    /// </summary>
    public static IRenderer NewInstance(GLPrimType mode, Point3f[] data)
    {
      return new Point3fArray() { Mode = mode, Data = data, NoNormal = true };
    }

     public static IRenderer NewInstance(GLPrimType mode, Point3d[] data)
    {
      return new Point3dArray() { Mode = mode, Data = data ,NoNormal=true};
    }

    public static IRenderer NewInstance(GLPrimType mode, PointNormal3f[] data)
    {
      return new PointNormal3fArray() { Mode = mode, Data = data };
    }

    public static IRenderer NewInstance(GLPrimType mode, PointNormal3d[] data)
    {
      return new PointNormal3dArray() { Mode = mode, Data = data };
    }
    
    public static IRenderer NewInstance(GLPrimType mode, PointNormalUV3f[] data)
    {
      return new PointNormalUV3fArray() { Mode = mode, Data = data };
    }

    public static IRenderer NewInstance(GLPrimType mode, PointUV3f[] data)
    {
      return new PointUV3fArray() { Mode = mode, Data = data };
    }

    
    public static IRenderer NewInstance(GLPrimType mode, ColoredPoint3f[] data)
    {
      return new ColoredPoint3fArray() { Mode = mode, Data = data,NoNormal=true };
    }

    public static IRenderer NewInstance(GLPrimType mode, ColoredPointNormal3f[] data)
    {
      return new ColoredPointNormal3fArray() { Mode = mode, Data = data };
    }

    /// <summary>
    /// params lets callers pass any number of index lists, which are handed to MGL.DrawArrays
    /// together with Data.
    /// </summary>
    public static IRenderer NewInstance(Point3f[] data, params MGL.Array<int>[] elements)
    {
      return new PointElements(){Data=data,Elements=elements,NoNormal=true};
    }

    public static IRenderer NewInstance(Point3d[] data, params MGL.Array<int>[] elements)
    {
      return new Point3dElements() { Data = data, Elements = elements, NoNormal = true };
    }

    public static IRenderer NewInstance(PointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return new PointNormal3fElements() { Data = data, Elements = elements };
    }

    public static IRenderer NewInstance(PointNormal3d[] data, params MGL.Array<int>[] elements)
    {
      return new PointNormal3dElements() { Data = data, Elements = elements };
    }

    public static IRenderer NewInstance(PointNormalUV3f[] data, params MGL.Array<int>[] elements)
    {
      return new PointNormalUVElements() { Data = data, Elements = elements };
    }

    public static IRenderer NewInstance(PointUV3f[] data, params MGL.Array<int>[] elements)
    {
      return new PointUVElements() { Data = data, Elements = elements };
    }

     public static IRenderer NewInstance(ColoredPoint3f[] data, params MGL.Array<int>[] elements)
     {
       return new ColoredPointElements() { Data = data, Elements = elements,NoNormal=true };
     }

    public static IRenderer NewInstance(ColoredPointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return new ColoredPointNormalElements(){Data=data,Elements=elements};
    }
#region Implements

    /// <summary>
    /// The fields are public so the factories can fill them with object initializers.
    /// </summary>
    abstract class VertexArrayOf<T>:Renderer
    {
      public GLPrimType Mode;
      public T[] Data;
      public bool NoNormal;

      /// <summary>
      /// Set after a GL error follows a draw. The field is private and only ever set to true here,
      /// so it stays set for the renderer's lifetime.
      /// </summary>
      bool _glerror;

      protected abstract void DrawArrays();

      /// <summary>
      /// No GL object is created, so disposal has nothing to release.
      /// </summary>
      protected override Action DisposingAction
      {
        get { return () => { }; }
      }

      protected override void RenderImpl()
      {
        // After an error, later renders draw nothing unless MGL.IgnoreGLError is on. If it is on,
        // the draw and the error check run again.
        if (_glerror && !MGL.IgnoreGLError)
          return;
        // Without per-vertex normals, lit geometry would use whatever normal is current. Lighting
        // is therefore turned off for the draw, and its previous state is put back afterwards.
        if (NoNormal)
        {
          var l=MGL.LightingEnabled;
          MGL.LightingEnabled=false;
          DrawArrays();
          MGL.LightingEnabled=l;
        }
        else
          DrawArrays();
        
        // Any error reported after drawing is logged to the console and sets the flag that
        // suppresses later draws.
        var err = MGL.GetError();
        if (err != GLErrorCode.NoError)
        {
          Console.WriteLine("Error @ MGL.VertexArrayScope: {0}", err);
          _glerror = true;
        }
      }
    }
    /// <summary>
    /// Each subclass fixes a concrete vertex type, because overload resolution for MGL.DrawArrays
    /// happens at compile time. A call with the generic T could not select the per-type overload.
    /// </summary>
    class Point3fArray : VertexArrayOf<Point3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }
    }

     class Point3dArray : VertexArrayOf<Point3d>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }
    }

    class PointNormal3fArray : VertexArrayOf<PointNormal3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }

    }

    class PointNormal3dArray : VertexArrayOf<PointNormal3d>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data); 
      }
    }
    class PointNormalUV3fArray : VertexArrayOf<PointNormalUV3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }
    }

    class PointUV3fArray : VertexArrayOf<PointUV3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }

    }

     class ColoredPoint3fArray : VertexArrayOf<ColoredPoint3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data); 
      }
    }
    
    class ColoredPointNormal3fArray : VertexArrayOf<ColoredPointNormal3f>
    {
      protected override void DrawArrays()
      {
        MGL.DrawArrays(Mode, Data);
      }
    }

    /// <summary>
    /// Index-list counterpart of VertexArrayOf. It has no error flag, so it draws on every render
    /// whatever errors occurred before.
    /// </summary>
    abstract class VertexElementsOf<T> : Renderer
    {
      public T[] Data;
      public MGL.Array<int>[] Elements;
      public bool NoNormal;


      protected abstract void DrawElements();

      protected override Action DisposingAction
      {
        get { return () => { }; }
      }

      protected override void RenderImpl()
      {
        if (NoNormal)
        {
          var l = MGL.LightingEnabled;
          MGL.LightingEnabled = false;
          DrawElements();
          MGL.LightingEnabled = l;
        }
        else
          DrawElements();

      }
    }

    /// <summary>
    /// As with the mode-based subclasses, the concrete type selects the MGL.DrawArrays overload
    /// that takes index lists.
    /// </summary>
    class PointElements : VertexElementsOf<Point3f>
    {

      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }

    class Point3dElements : VertexElementsOf<Point3d>
    {

      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }
    
    class PointNormal3fElements : VertexElementsOf<PointNormal3f>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }

    class PointNormal3dElements : VertexElementsOf<PointNormal3d>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }

    class PointNormalUVElements : VertexElementsOf<PointNormalUV3f>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }

    class PointUVElements : VertexElementsOf<PointUV3f>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }


     class ColoredPointElements : VertexElementsOf<ColoredPoint3f>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }
    class ColoredPointNormalElements : VertexElementsOf<ColoredPointNormal3f>
    {
      protected override void DrawElements()
      {
        MGL.DrawArrays(Data, Elements);
      }
    }
#endregion
    }
}
