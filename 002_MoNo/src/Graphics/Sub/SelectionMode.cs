/*
 * Wraps OpenGL selection mode. BeginSelection points GL at a shared uint buffer, enters GL_SELECT
 * and saves the projection matrix. EndSelection restores the matrix, returns to GL_RENDER and
 * parses the hit records into SelectionItems sorted by Zmin. Run pairs the two so that the
 * callback receives the hits once the returned object is disposed.
 */
using System;
using MoNo.OpenGL;

namespace MoNo.Graphics.Sub
{
  static class SelectionMode
  {
    private static uint[] _buffer = new uint[0x400];

    internal static int BufferSize
    {
      get { return _buffer.Length; }
      set
      {
        // Resizing replaces the array and drops its contents.
        if (value != _buffer.Length)
        {
          _buffer = new uint[value];
        }
      }
    }

    // 選択モードを開始し、破棄されたときに選択された内容を通知する。
    public static IDisposable Run(Action<SelectionItem[]> selectionPerformed)
    {
      BeginSelection();
      return CoreUT.MakeDisposable(() => selectionPerformed(EndSelection()));
    }

    // GL writes to the buffer until glRenderMode(GL_RENDER) in EndSelection: it stays pinned till then.
    private static System.Runtime.InteropServices.GCHandle _pin;

    static unsafe void BeginSelection()
    {
      _pin = System.Runtime.InteropServices.GCHandle.Alloc(_buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
      fixed (uint* p = _buffer)
      {
        // GL needs the buffer set before it enters GL_SELECT.
        GL.glSelectBuffer(_buffer.Length, p);
        GL.glRenderMode(GLUT.GL_SELECT);

        GL.glInitNames(); // ネームスタックを初期化する。この処理は描画関数中で突然呼ばれると困る。
      }

      GL.glMatrixMode(GLUT.GL_PROJECTION);
      GL.glPushMatrix(); // 現在の行列を保存
      GL.glLoadIdentity();
    }

    static SelectionItem[] EndSelection()
    {
      GL.glMatrixMode(GLUT.GL_PROJECTION);
      GL.glPopMatrix(); // 保存した行列を復元
      GL.glMatrixMode(GLUT.GL_MODELVIEW);

      // Returns the hit count, or a negative number if the buffer overflowed; both zero and a
      // negative count give an empty result.
      var hits = GL.glRenderMode(GLUT.GL_RENDER);
      _pin.Free();
      if (hits <= 0)
      {
        return new SelectionItem[0];
      }
      else
      {
        var index = 0u;
        var res = new SelectionItem[hits];
        for (int i = 0; i < hits; i++)
        {
          // Each record is the name count, the minimum depth and the maximum depth, followed by
          // that many names; the record 2, z1, z2, 5, 7 yields names {5, 7}.
          uint nameCount = _buffer[index++], zmin = _buffer[index++], zmax = _buffer[index++];
          var names = new int[nameCount];
          for (int j = 0; j < (int)nameCount; j++)
          {
            names[j] = (int)_buffer[index++];
          }
          res[i] = new SelectionItem(zmin, zmax, names);
        }
        // The smallest Zmin comes first, so the nearest hit leads.
        Array.Sort(res, (s1, s2) => s1.Zmin.CompareTo(s2.Zmin));
        return res;
      }
    }
  }
}
