/*
 * Draws a torus in immediate mode as one quad strip per ring, each joining two neighbouring ring
 * angles and going around the tube. The wire variant saves the polygon state, sets both faces to
 * line mode, draws, then restores that state. The solid variant draws in the current polygon mode.
 */
using System;
namespace MoNo.OpenGL.GlutImpl
{
    internal static class glutTorus
    {
        public static void glutWireTorus(double innerRadius, double outerRadius, int nsides, int rings)
        {
            GL.glPushAttrib(GL.GL_POLYGON_BIT);
            GL.glPolygonMode(GL.GL_FRONT_AND_BACK, GL.GL_LINE);
            doughnut((float)innerRadius, (float)outerRadius, nsides, rings);
            GL.glPopAttrib();
        }

        public static void glutSolidTorus(double innerRadius, double outerRadius, int nsides, int rings)
        {
            doughnut((float)innerRadius, (float)outerRadius, nsides, rings);
        }

        private static void doughnut(float r, float R, int nsides, int rings)
        {
            // The full circle is split evenly; with rings = 4, ringDelta is π/2.
            float ringDelta = (float)(2.0 * Math.PI / rings);
            float sideDelta = (float)(2.0 * Math.PI / nsides);
            float theta = 0.0f, cosTheta = 1.0f, sinTheta = 0.0f;
            for (int i = rings - 1; i >= 0; i--)
            {
                float theta1 = theta + ringDelta;
                var cosTheta1 = (float)Math.Cos(theta1);
                var sinTheta1 = (float)Math.Sin(theta1);
                GL.glBegin(GL.GL_QUAD_STRIP);
                float phi = 0.0f;
                // This loop runs nsides + 1 times with phi starting at sideDelta. The last pair
                // therefore falls at 2π + sideDelta, repeating the first pair so the strip closes.
                for (int j = nsides; j >= 0; j--)
                {
                    phi += sideDelta;
                    var cosPhi = (float)Math.Cos(phi);
                    var sinPhi = (float)Math.Sin(phi);
                    // Distance from the torus axis: R + r on the outer edge and R − r on the inner
                    // edge.
                    float dist = R + r * cosPhi;

                    // The vertex on the next ring is emitted before the one on the current ring.
                    // The normal has unit length because its squared parts sum to cos²φ + sin²φ =
                    // 1.
                    GL.glNormal3f(cosTheta1 * cosPhi, -sinTheta1 * cosPhi, sinPhi);
                    GL.glVertex3f(cosTheta1 * dist, -sinTheta1 * dist, r * sinPhi);
                    GL.glNormal3f(cosTheta * cosPhi, -sinTheta * cosPhi, sinPhi);
                    GL.glVertex3f(cosTheta * dist, -sinTheta * dist, r * sinPhi);
                }
                GL.glEnd();
                // Reusing these values makes each ring share its edge exactly with the next one.
                theta = theta1;
                cosTheta = cosTheta1;
                sinTheta = sinTheta1;
            }
        }
    }
}
