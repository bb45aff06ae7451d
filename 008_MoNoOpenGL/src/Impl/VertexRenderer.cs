/*
 * Pairs an array renderer and a buffer renderer built from the same vertex data, and draws with
 * the buffer one when it exists. Each factory calls VertexArray and VertexBuffer with the same
 * arguments. The buffer side is null when no VBO could be made, and rendering then falls back to
 * the array side. Colored vertex types mark the renderer so color material is switched on around
 * the draw. Disposing releases both inner renderers.
 */
using System;

namespace MoNo.OpenGL.Impl
{
  class VertexRenderer:IRenderer
  {
    /// <summary>
    /// The buffer renderer may be null. The array renderer is always set by the factories shown
    /// here.
    /// </summary>
    IRenderer _array; 
    IRenderer _buffer;
    /// <summary>
    /// True only for ColoredPoint3f and ColoredPointNormal3f data.
    /// </summary>
    bool _colored;
    #region Instrance
   public static VertexRenderer NewInstance(GLPrimType mode, Point3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data)
      };
    }

   public static VertexRenderer NewInstance(GLPrimType mode, Point3d[] data)
   {
     return new VertexRenderer()
     {
       _array = VertexArray.NewInstance(mode, data),
       _buffer = VertexBuffer.NewInstance(mode, data)
     };
   }

   public static VertexRenderer NewInstance(GLPrimType mode, PointNormal3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data)
      };
    }

    public static VertexRenderer NewInstance(GLPrimType mode, PointNormal3d[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data)
      };
    }
    
    public static VertexRenderer NewInstance(GLPrimType mode, PointNormalUV3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data)
      };
    }

    public static VertexRenderer NewInstance(GLPrimType mode, PointUV3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data)
      };
    }


    /// <summary>
    /// Colored data turns on color material during rendering so the per-vertex colors drive the
    /// material.
    /// </summary>
    public static VertexRenderer NewInstance(GLPrimType mode, ColoredPoint3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data),
        _colored=true
      };
    }

    public static VertexRenderer NewInstance(GLPrimType mode, ColoredPointNormal3f[] data)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(mode, data),
        _buffer = VertexBuffer.NewInstance(mode, data),
        _colored=true
      };
    }
    public static VertexRenderer NewInstance(Point3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(Point3d[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(PointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(PointNormal3d[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(PointNormalUV3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(PointUV3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements)
      };
    }

    public static VertexRenderer NewInstance(ColoredPoint3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements),
        _colored=true
      };
    }

    public static VertexRenderer NewInstance(ColoredPointNormal3f[] data, params MGL.Array<int>[] elements)
    {
      return new VertexRenderer()
      {
        _array = VertexArray.NewInstance(data, elements),
        _buffer = VertexBuffer.NewInstance(data, elements),
        _colored=true
      };
    }
    #endregion
    #region IRenderer Members

    public void Render()
    {
      // enabled is true only when this call turns color material on, and it is turned off
      // afterwards only in that case. If the caller had already turned it on, it is left on.
      bool enabled = _colored && !MGL.ColorMaterialEnabled;
      if (enabled)
      {
        MGL.ColorMaterialEnabled = true;
      }

      // Only one path draws: the buffer renderer when it exists, otherwise the array renderer.
      if (_buffer != null)
        _buffer.Render();
      else if (_array != null)
        _array.Render();

      if (enabled)
      {
        MGL.ColorMaterialEnabled = false;
      }
    }
    
    /// <summary>
    /// Context is taken from the array renderer, even when drawing uses the buffer renderer.
    /// </summary>
    public MGL.IContext Context
    {
      get { return _array != null ? _array.Context : null; }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Both inner renderers are disposed. The buffer renderer deletes its VBO, while the array
    /// renderer's disposing action is empty.
    /// </summary>
    public void Dispose()
    {
    
     if (_buffer != null)
     _buffer.Dispose();
      if (_array != null)
      _array.Dispose();
    }

    #endregion
    
  }
}
