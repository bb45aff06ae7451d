/*
 * Holds a text label's lines, font, 3D coordinate system, alignment and drawing mode as plain
 * settable properties. The constructors fill in centered alignment, outline drawing and the unit
 * coordinate system.
 */
using System;
using GDI = System.Drawing;
using M = MoNo;

namespace MoNo {
  public class Text {

    public Text(string text, GDI.Font font) {
      Content = new string[] { text };
      Font    = font;
      CodSys3d  = M.CodSys3d.Unit;
      Vertical   = VerticalAlignment  .VCenter;
      Horizontal = HorizontalAlignment.HCenter;
      Type       = DrawType           .Outline;
    }

    /// <summary>
    /// Uses a fixed default font family at size 1.0.
    /// </summary>
    public Text(string text)
        : this(text, new GDI.Font("Meiryo UI", 1.0f)) {
    }

    /// <summary>
    /// The single-string constructor wraps its text as a one-element array.
    /// </summary>
    public string[] Content {
      get;
      set;
    }

    public GDI.Font Font {
      get;
      set;
    }

    public CodSys3d CodSys3d {
      get;
      set;
    }

    public VerticalAlignment Vertical {
      get;
      set;
    }

    public HorizontalAlignment Horizontal {
      get;
      set;
    }

    public DrawType Type {
      get;
      set;
    }

    public enum VerticalAlignment {
      VTop    = 0,
      VCenter = 1,
      VBaseline = 2,
      VBottom = 3,
    }

    public enum HorizontalAlignment  {
      HLeft   = 0,
      HCenter = 1,
      HRight  = 2,
    }

    public enum DrawType {
      Outline = 0,
      Bitmap  = 1,
    }
  }
}
