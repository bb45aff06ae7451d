/*
 * Draws spheres and cones through one GLU quadric that is created when the class is first used and
 * shared by every call. Draw style and normal mode stay set on that quadric, so each method sets
 * both before drawing. A cone is gluCylinder with top radius 0, base radius bas at z = 0 and its
 * apex at z = height.
 */
using System;

namespace MoNo.OpenGL.GlutImpl
{
  static class glutShapes
  {
    static IntPtr quadObj = GLU.gluNewQuadric();

    public static void glutWireSphere(double radius, int slices, int stacks)
    {
      GLU.gluQuadricDrawStyle(quadObj, GLU.GLU_LINE);
      GLU.gluQuadricNormals(quadObj, GLU.GLU_SMOOTH);
      GLU.gluSphere(quadObj, radius, slices, stacks);
    }

    public static void glutSolidSphere(double radius, int slices, int stacks)
    {
       
      GLU.gluQuadricDrawStyle(quadObj, GLU.GLU_FILL);
      GLU.gluQuadricNormals(quadObj, GLU.GLU_SMOOTH);
      GLU.gluSphere(quadObj, radius, slices, stacks);
    }

    public static void glutWireCone(double bas, double height, int slices, int stacks)
    {
      GLU.gluQuadricDrawStyle(quadObj, GLU.GLU_LINE);
      GLU.gluQuadricNormals(quadObj, GLU.GLU_SMOOTH);
      GLU.gluCylinder(quadObj, bas, 0.0, height, slices, stacks);
    }

    public static void glutSolidCone(double bas, double height, int slices, int stacks)
    {
      GLU.gluQuadricDrawStyle(quadObj, GLU.GLU_FILL);
      GLU.gluQuadricNormals(quadObj, GLU.GLU_SMOOTH);
      GLU.gluCylinder(quadObj, bas, 0.0, height, slices, stacks);
    }
  }
}
