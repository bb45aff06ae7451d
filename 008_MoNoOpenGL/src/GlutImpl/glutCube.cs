/*
 * Draws an axis-aligned cube of edge length size centred on the origin, with one glBegin/glEnd
 * pair per face. The wire form draws closed face outlines and the solid form draws filled quads.
 * Entries of normals and faces pair by index, so face i uses outward normal i. For example, face 0
 * holds vertices 0 to 3, all at X = -size/2, with normal -X.
 */
namespace MoNo.OpenGL.GlutImpl
{
  static class glutCube
  {
    static Vector3f[] normals = new Vector3f[]{
      -Vector3f.Ex, Vector3f.Ey, Vector3f.Ex,-Vector3f.Ey, Vector3f.Ez, -Vector3f.Ez};

    static int[,] faces = new int[,]{
      {0, 1, 2, 3}, {3, 2, 6, 7}, {7, 6, 5, 4},
      {4, 5, 1, 0}, {5, 6, 2, 1}, {7, 4, 0, 3}};

    struct Point
    {
      public float X;
      public float Y;
      public float Z;
    }

    public static void glutWireCube(double size)
    {
      drawBox((float)size, GL.GL_LINE_LOOP);
    }

    public static void glutSolidCube(double size)
    {
       drawBox((float)size, GL.GL_QUADS);
    }

    private unsafe static void drawBox(float size, uint type)
    {
      // X, Y and Z are laid out one after another in Point, so &vertices[k].X works as a
      // three-float pointer for glVertex3fv. With size 2, every coordinate comes out as +1 or -1.
      Point* vertices = stackalloc Point[8];

      vertices[0].X = vertices[1].X = vertices[2].X = vertices[3].X = -size / 2;
      vertices[4].X = vertices[5].X = vertices[6].X = vertices[7].X = size / 2;
      vertices[0].Y = vertices[1].Y = vertices[4].Y = vertices[5].Y = -size / 2;
      vertices[2].Y = vertices[3].Y = vertices[6].Y = vertices[7].Y = size / 2;
      vertices[0].Z = vertices[3].Z = vertices[4].Z = vertices[7].Z = -size / 2;
      vertices[1].Z = vertices[2].Z = vertices[5].Z = vertices[6].Z = size / 2;

      for (int i = 5; i >= 0; i--)
      {
        GL.glBegin(type);
        GL.glNormal3fv((float[])normals[i]); 
        GL.glVertex3fv(&vertices[faces[i, 0]].X); 
        GL.glVertex3fv(&vertices[faces[i, 1]].X);
        GL.glVertex3fv(&vertices[faces[i, 2]].X);
        GL.glVertex3fv(&vertices[faces[i, 3]].X);
        GL.glEnd(); 
      }
    }
  }
}
