/*
 * Exposes GL state as static properties: each getter queries GL through glGet*, glIsEnabled or
 * glGetString, and each setter issues the matching GL call. Nothing is cached, so every value
 * concerns the current context. Helpers such as GetVector3d, GetColor4f and GetHmMatrix3f read
 * into a local struct through a pointer, which requires those structs to match GL's component
 * layout. Lighting enables and color changes are also filtered by color-map selection mode. Some
 * setters change more than their name says: the matrix setters switch the matrix mode, and
 * ClearBuffers sets all three clear values.
 */
using System;
using System.Drawing;
using Impl = MoNo.OpenGL.Impl;

namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region GetString

        /// <summary>
        /// Returns and clears one recorded GL error flag; GL can hold several, so calling until the
        /// no-error code comes back reports them all.
        /// </summary>
        public static GLErrorCode GetError() { return (GLErrorCode)GL.glGetError(); }

        /// <summary>
        /// Marshal.PtrToStringAnsi copies GL's null-terminated string and gives null when GL
        /// returns a null pointer.
        /// </summary>
        private static string GetString(uint name) { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(GL.glGetString(name)); }

        public static string VendorString { get { return GetString((uint)GLStringName.Vendor); } }
        public static string RendererString { get { return GetString((uint)GLStringName.Renderer); } }
        public static string VersionString { get { return GetString((uint)GLStringName.Version); } }
        /// <summary>
        /// Trims both ends, then splits the extension list on single spaces.
        /// </summary>
        public static string[] ExtensionStrings { get { return GetString((uint)GLStringName.Extensions).Trim().Split(' '); } }
        /// <summary>
        /// Only the first space-separated word is parsed, so a version string such as "3.3.0 Build
        /// 1" gives 3.3.0; System.Version needs at least a major and a minor part.
        /// </summary>
        public static Version Version { get { return new Version(VersionString.Split(' ')[0]); } }

        public static string ShadingLangVersionString { get { return GetString((uint)GLStringName.ShadingLangVersion); } }
        public static Version ShadingLangVersion { get { return new Version(ShadingLangVersionString.Split(' ')[0]); } }

        #endregion // GetString

        #region IsEnabled

        public static bool IsEnabled(uint x) { return GL.glIsEnabled(x) != 0; }

        #endregion // IsEnabled

        #region Enable

        /// <summary>
        /// While color-map selection mode is on, any request to switch lighting, on or off, is
        /// dropped, and other capabilities pass through. ColorMapSelectionMode relies on this and
        /// changes lighting only while the flag is off.
        /// </summary>
        public static void Enable(uint x, bool value)
        {
            if (IsColorMapSelectionMode && (x == (uint)GLEnableCap.Lighting)) return;

            if (value) { GL.glEnable(x); }
            else { GL.glDisable(x); }
        }

        #endregion // Enable

        #region Get

        /// <summary>
        /// GL writes a single value for each scalar query, and a boolean result counts as true for
        /// any nonzero value.
        /// </summary>
        public static bool GetBoolean(uint pname) { uint buf; GL.glGetBooleanv(pname, out buf); return buf != 0; }

        public static int GetInteger(uint pname) { int buf; GL.glGetIntegerv(pname, out buf); return buf; }

        public static float GetFloat(uint pname) { float buf; GL.glGetFloatv(pname, out buf); return buf; }

        public static double GetDouble(uint pname) { double buf; GL.glGetDoublev(pname, out buf); return buf; }

        /// <summary>
        /// Reads three doubles into a Vector3d, which must therefore be three consecutive doubles
        /// X, Y, Z; Normal uses it for the current normal.
        /// </summary>
        public static unsafe Vector3d GetVector3d(uint pname) { Vector3d buf = Vector3d.Zero; GL.glGetDoublev(pname, (double*)&buf); return buf; }

        /// <summary>
        /// GL writes four floats, read here as R, G, B, A.
        /// </summary>
        public static unsafe Color4f GetColor4f(uint pname) { Color4f buf = new Color4f(); GL.glGetFloatv(pname, (float*)&buf); return buf; }

        /// <summary>
        /// GL returns the 16 values column-major, which is the field order of HmMatrix3f from XX on.
        /// </summary>
        public static unsafe HmMatrix3f GetHmMatrix3f(uint pname) { HmMatrix3f buf = new HmMatrix3f(); GL.glGetFloatv(pname, &buf.XX); return buf; }

        #endregion // Get

        #region -- State variables --

        #region GLEnableCap

        /// <summary>
        /// All these flags go through Enable and IsEnabled, so in color-map selection mode setting
        /// LightingEnabled is ignored while its getter still reports GL's state.
        /// </summary>
        public static bool LightingEnabled { get { return IsEnabled((uint)GLEnableCap.Lighting); } set { Enable((uint)GLEnableCap.Lighting, value); } }
        public static bool DepthTestEnabled { get { return IsEnabled((uint)GLEnableCap.DepthTest); } set { Enable((uint)GLEnableCap.DepthTest, value); } }
        public static bool StencilTestEnabled { get { return IsEnabled((uint)GLEnableCap.StencilTest); } set { Enable((uint)GLEnableCap.StencilTest, value); } }
        public static bool AlphaTestEnabled { get { return IsEnabled((uint)GLEnableCap.AlphaTest); } set { Enable((uint)GLEnableCap.AlphaTest, value); } }
        public static bool CullFaceEnabled { get { return IsEnabled((uint)GLEnableCap.CullFace); } set { Enable((uint)GLEnableCap.CullFace, value); } }
        public static bool ColorMaterialEnabled { get { return IsEnabled((uint)GLEnableCap.ColorMaterial); } set { Enable((uint)GLEnableCap.ColorMaterial, value); } }
        public static bool LineStippleEnabled { get { return IsEnabled((uint)GLEnableCap.LineStipple); } set { Enable((uint)GLEnableCap.LineStipple, value); } }
        public static bool PolygonOffsetFillEnabled { get { return IsEnabled((uint)GLEnableCap.PolygonOffsetFill); } set { Enable((uint)GLEnableCap.PolygonOffsetFill, value); } }
        public static bool PolygonOffsetLineEnabled { get { return IsEnabled((uint)GLEnableCap.PolygonOffsetLine); } set { Enable((uint)GLEnableCap.PolygonOffsetLine, value); } }
        public static bool PolygonOffsetPointEnabled { get { return IsEnabled((uint)GLEnableCap.PolygonOffsetPoint); } set { Enable((uint)GLEnableCap.PolygonOffsetPoint, value); } }

        public static bool NormalizeEnabled { get { return IsEnabled((uint)GLEnableCap.Normalize); } set { Enable((uint)GLEnableCap.Normalize, value); } }
        public static bool AutoNormalEnabled { get { return IsEnabled((uint)GLEnableCap.AutoNormal); } set { Enable((uint)GLEnableCap.AutoNormal, value); } }

        #endregion // GLEnableCap

        #region Masks

        /// <summary>
        /// GL takes the depth write mask as a byte: 1 enables depth writes and 0 disables them.
        /// </summary>
        public static bool DepthMask { get { return GetBoolean((uint)GLStateVariable.DepthWritemask); } set { GL.glDepthMask(value ? (byte)1 : (byte)0); } }
        /// <summary>
        /// StencilMask writes both faces, while StencilMaskFront and StencilMaskBack write one face
        /// each. GL keeps the front value in the unsuffixed StencilWritemask state, which is why
        /// StencilMask and StencilMaskFront read the same variable.
        /// </summary>
        public static uint StencilMask { get { return (uint)GetInteger((uint)GLStateVariable.StencilWritemask); } set { GL.glStencilMask(value); } }
        public static uint StencilMaskFront { get { return (uint)GetInteger((uint)GLStateVariable.StencilWritemask); } set { GL.glStencilMaskSeparate((uint)GLFace.Front, value); } }
        public static uint StencilMaskBack { get { return (uint)GetInteger((uint)GLStateVariable.StencilBackWritemask); } set { GL.glStencilMaskSeparate((uint)GLFace.Back, value); } }
        public static GLColorMask ColorMask
        {
            get
            {
                // GL writes four flags in R, G, B, A order, and a nonzero flag means that channel
                // is written.
                uint[] values = new uint[4]; GL.glGetBooleanv((uint)GLStateVariable.ColorWritemask, values);
                return new GLColorMask(values[0] != 0, values[1] != 0, values[2] != 0, values[3] != 0);
            }
            set
            {
                GL.glColorMask(value.R, value.G, value.B, value.A);
            }
        }

        #endregion // Masks

        #region DepthFunc

        public static GLTestFunc DepthFunc { get { return (GLTestFunc)GetInteger((uint)GLStateVariable.DepthFunc); } set { GL.glDepthFunc((uint)value); } }

        #endregion // DepthFunc

        #region StencilFunc

        /// <summary>
        /// The setter here applies to both faces, while StencilFuncFront and StencilFuncBack set
        /// one face each; reading StencilFunc reports the front face's values.
        /// </summary>
        public static GLStencilFunc StencilFunc
        {
            get { return GetStencilFunc((uint)GLStateVariable.StencilFunc, (uint)GLStateVariable.StencilRef, (uint)GLStateVariable.StencilValueMask); }
            set { GL.glStencilFunc((uint)value.Func, value.Ref, value.Mask); }
        }
        public static GLStencilFunc StencilFuncFront
        {
            get { return GetStencilFunc((uint)GLStateVariable.StencilFunc, (uint)GLStateVariable.StencilRef, (uint)GLStateVariable.StencilValueMask); }
            set { SetStencilFunc(GLFace.Front, value); }
        }
        public static GLStencilFunc StencilFuncBack
        {
            get { return GetStencilFunc((uint)GLStateVariable.StencilBackFunc, (uint)GLStateVariable.StencilBackRef, (uint)GLStateVariable.StencilBackValueMask); }
            set { SetStencilFunc(GLFace.Back, value); }
        }

        public static void SetStencilFunc(GLFace face, GLStencilFunc value)
        {
            GL.glStencilFuncSeparate((uint)face, (uint)value.Func, value.Ref, value.Mask);
        }

        /// <summary>
        /// Function, reference and mask come from three separate integer queries. The mask is
        /// reinterpreted as unsigned, so an all-ones mask read back as -1 becomes 0xFFFFFFFF.
        /// </summary>
        private static GLStencilFunc GetStencilFunc(uint funcparam, uint refparam, uint maskparam)
        {
            return new GLStencilFunc((GLTestFunc)GetInteger(funcparam), GetInteger(refparam), (uint)GetInteger(maskparam));
        }

        #endregion // StencilFunc

        #region AlphaFunc

        public static GLAlphaFunc AlphaFunc
        {
            get
            {
                // The reference is read as a float and wrapped in Clamp, and the setter writes
                // Ref.Value back as a float.
                return new GLAlphaFunc((GLTestFunc)GetInteger((uint)GLStateVariable.AlphaFunc), new Clamp((double)GetFloat((uint)GLStateVariable.AlphaRef)));
            }
            set
            {
                GL.glAlphaFunc((uint)value.Func, (float)value.Ref.Value);
            }
        }

        #endregion // AlphaFunc

        #region StencilOp

        /// <summary>
        /// StencilOp is split the same way as StencilFunc: the unsuffixed setter covers both faces,
        /// the Front and Back setters one face each, and the unsuffixed getter returns the front
        /// state.
        /// </summary>
        public static GLStencilOp StencilOp
        {
            get { return GetStencilOp((uint)GLStateVariable.StencilFail, (uint)GLStateVariable.StencilPassDepthFail, (uint)GLStateVariable.StencilPassDepthPass); }
            set { GL.glStencilOp((uint)value.Fail, (uint)value.ZFail, (uint)value.ZPass); }
        }
        public static GLStencilOp StencilOpFront
        {
            get { return GetStencilOp((uint)GLStateVariable.StencilFail, (uint)GLStateVariable.StencilPassDepthFail, (uint)GLStateVariable.StencilPassDepthPass); }
            set { SetStencilOp(GLFace.Front, value); }
        }
        public static GLStencilOp StencilOpBack
        {
            get { return GetStencilOp((uint)GLStateVariable.StencilBackFail, (uint)GLStateVariable.StencilBackPassDepthFail, (uint)GLStateVariable.StencilBackPassDepthPass); }
            set { SetStencilOp(GLFace.Back, value); }
        }

        public static void SetStencilOp(GLFace face, GLStencilOp value)
        {
            GL.glStencilOpSeparate((uint)face, (uint)value.Fail, (uint)value.ZFail, (uint)value.ZPass);
        }

        private static GLStencilOp GetStencilOp(uint failparam, uint zfailparam, uint zpassparam)
        {
            return new GLStencilOp((GLStencilAction)GetInteger(failparam), (GLStencilAction)GetInteger(zfailparam), (GLStencilAction)GetInteger(zpassparam));
        }

        #endregion // StencilOp

        #region Normal

        /// <summary>
        /// Reads the current normal as three doubles and sets it with glNormal3d; a new value
        /// applies to vertices issued after it.
        /// </summary>
        public static Vector3d Normal
        {
            get { return GetVector3d((uint)GLStateVariable.CurrentNormal); }
            set { GL.glNormal3d(value.X, value.Y, value.Z); }
        }

        #endregion // Normal

        #region Color

        /// <summary>
        /// In color-map selection mode the setter does nothing, so ordinary draw code cannot
        /// overwrite the selection color; the getter still reports GL's current color.
        /// </summary>
        public static Color4f Color
        {
            get { return GetColor4f((uint)GLStateVariable.CurrentColor); }
            set
            {
                if (IsColorMapSelectionMode) return;
                GL.glColor4f(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// The counterpart to the Color setter: it writes a byte color only in selection mode and
        /// does nothing otherwise, so selection colors never reach a normal render.
        /// </summary>
        public static void SetSelectionColor(Color3b color)
        {
            if (IsColorMapSelectionMode)
            {
                GL.glColor3ub(color.R, color.G, color.B);
            }
        }

        #endregion // Color

        #region ScreenBuffer

        /// <summary>
        /// SrcBuffer is the buffer glReadPixels and CopyTexImage read from, and DstBuffer is the
        /// buffer drawing goes to.
        /// </summary>
        public static GLScreenBuffer SrcBuffer { get { return (GLScreenBuffer)GetInteger((uint)GLStateVariable.ReadBuffer); } set { GL.glReadBuffer((uint)value); } }
        public static GLScreenBuffer DstBuffer { get { return (GLScreenBuffer)GetInteger((uint)GLStateVariable.DrawBuffer); } set { GL.glDrawBuffer((uint)value); } }

        #endregion // ScreenBuffer

        #region PolygonOffset

        /// <summary>
        /// GL sets factor and units in a single call, so each setter re-reads the other value to
        /// keep it. With factor 1 and units 2, setting PolygonOffsetUnits to 5 issues
        /// glPolygonOffset(1, 5).
        /// </summary>
        public static float PolygonOffsetFactor { get { return GetFloat((uint)GLStateVariable.PolygonOffsetFactor); } set { GL.glPolygonOffset(value, PolygonOffsetUnits); } }
        public static float PolygonOffsetUnits { get { return GetFloat((uint)GLStateVariable.PolygonOffsetUnits); } set { GL.glPolygonOffset(PolygonOffsetFactor, value); } }

        #endregion // PolygonOffset

        #region PolygonMode

        public static void SetPolygonMode(GLFace face, GLPolygonMode mode) { GL.glPolygonMode((uint)face, (uint)mode); }

        public static void GetPolygonMode(out GLPolygonMode front, out GLPolygonMode back)
        {
            // GL returns the front and back modes as two integers, front first.
            int[] modes = new int[2]; GL.glGetIntegerv((uint)GLStateVariable.PolygonMode, modes);
            front = (GLPolygonMode)modes[0]; back = (GLPolygonMode)modes[1];
        }

        public static GLPolygonMode FrontPolygonMode
        {
            // Front and back are read together and one is kept.
            get { GLPolygonMode f, b; GetPolygonMode(out f, out b); return f; }
            set { SetPolygonMode(GLFace.Front, value); }
        }

        public static GLPolygonMode BackPolygonMode
        {
            get { GLPolygonMode f, b; GetPolygonMode(out f, out b); return b; }
            set { SetPolygonMode(GLFace.Back, value); }
        }

        #endregion // PolygonMode

        #region CullFace

        public static GLFace CullFace { get { return (GLFace)GetInteger((uint)GLStateVariable.CullFaceMode); } set { GL.glCullFace((uint)value); } }

        #endregion // CullFace

        #region LightingTwoSide

        /// <summary>
        /// GL takes the flag as an integer: 1 for two-sided lighting, 0 for one-sided.
        /// </summary>
        public static bool LightingTwoSide { get { return GetBoolean((uint)GLStateVariable.LightModelTwoSide); } set { GL.glLightModeli((uint)GLStateVariable.LightModelTwoSide, value ? 1 : 0); } }

        #endregion // LightingTwoSide

        #region LineStippleFlags

        /// <summary>
        /// The setter always passes a repeat factor of 1, which replaces any other factor set
        /// earlier.
        /// </summary>
        public static ushort LineStipplePattern { get { return (ushort)GetInteger((uint)GLStateVariable.LineStipplePattern); } set { GL.glLineStipple(1, value); } }

        #endregion // LineStippleFlags

        #region PointSize / LineWidth

        public static float PointSize { get { return GetFloat((uint)GLStateVariable.PointSize); } set { GL.glPointSize(value); } }
        public static float LineWidth { get { return GetFloat((uint)GLStateVariable.LineWidth); } set { GL.glLineWidth(value); } }

        #endregion // PointSize / LineWidth

        #region Matrix

        public static GLMatrixMode MatrixMode { get { return (GLMatrixMode)GetInteger((uint)GLStateVariable.MatrixMode); } set { GL.glMatrixMode((uint)value); } }

        /// <summary>
        /// The setter switches MatrixMode to ModelView and leaves it there, and ProjectionMatrix
        /// likewise leaves the mode at Projection. Code that relies on the previous mode must set
        /// it again. The getters read the stored matrices without changing the mode.
        /// </summary>
        public static unsafe HmMatrix3f Matrix { get { return GetHmMatrix3f((uint)GLStateVariable.ModelviewMatrix); } set { MatrixMode = GLMatrixMode.ModelView; GL.glLoadMatrixf(&value.XX); } }
        public static unsafe HmMatrix3f ProjectionMatrix { get { return GetHmMatrix3f((uint)GLStateVariable.ProjectionMatrix); } set { MatrixMode = GLMatrixMode.Projection; GL.glLoadMatrixf(&value.XX); } }

        /// <summary>
        /// Multiplies the current matrix of whichever mode is active by mat, with mat on the right,
        /// as GL does.
        /// </summary>
        public static unsafe void MultMatrix(HmMatrix3f mat) { GL.glMultMatrixf(&mat.XX); }
        public static unsafe void MultMatrix(HmMatrix3d mat) { GL.glMultMatrixd(&mat.XX); }

        public static void MultMatrix(CodSys3d codsys)
        {
            MultMatrix(codsys.ToGlobalizeMatrix().Transpose());
        }

        /// <summary>
        /// Pushes the current matrix stack and returns a scope whose Dispose pops it. The pop acts
        /// on whichever stack is current at that moment, so switching MatrixMode inside the scope,
        /// for example by setting ProjectionMatrix, makes it pop a different stack.
        /// </summary>
        public static IDisposable PushMatrix() { GL.glPushMatrix(); return new MatrixPop(); }

        #endregion // Matrix

        #region Viewport

        /// <summary>
        /// GL reports x, y, width and height. The box's lower corner is (x, y) and its size is
        /// (width, height), and the setter sends them back in that order.
        /// </summary>
        public static Box2i Viewport { get { int[] r = new int[4]; GL.glGetIntegerv((uint)GLStateVariable.Viewport, r); return new Box2i(new Point2i(r[0], r[1]), new Size2i(r[2], r[3])); } set { GL.glViewport(value.Lower.X, value.Lower.Y, value.Size.X, value.Size.Y); } }

        #endregion // Viewport

        #region ClearValue

        public static Color4f ColorClearValue { get { return GetColor4f((uint)GLStateVariable.ColorClearValue); } set { GL.glClearColor(value.R, value.G, value.B, value.A); } }
        public static double DepthClearValue { get { return GetDouble((uint)GLStateVariable.DepthClearValue); } set { GL.glClearDepth(value); } }
        public static int StencilClearValue { get { return GetInteger((uint)GLStateVariable.StencilClearValue); } set { GL.glClearStencil(value); } }

        #endregion // ClearValue

        #region RenderMode

        public static GLRenderMode RenderMode { get { return (GLRenderMode)GetInteger((uint)GLStateVariable.RenderMode); } set { GL.glRenderMode((uint)value); } }

        #endregion // RenderMode

        #region ClearBuffers

        /// <summary>
        /// The clear values are stored in GL state and stay set after this call; then all three
        /// buffers are cleared together.
        /// </summary>
        public static void ClearBuffers(Color4f color, double depth, int stencil)
        {
            ColorClearValue = color;
            DepthClearValue = depth;
            StencilClearValue = stencil;
            GL.glClear((uint)(GLClearBufferMask.ColorBufferBit | GLClearBufferMask.DepthBufferBit | GLClearBufferMask.StencilBufferBit));
        }

        #endregion // ClearBuffers

        #region DrawPixels

        /// <summary>
        /// Each pointer type fixes the GL data type: byte is UByte, uint is UInt and float is
        /// Float. The buffer must hold s.X × s.Y pixels of the format; 640 × 480 RGBA bytes is
        /// 1,228,800 bytes.
        /// </summary>
        public static unsafe void DrawPixels(Size2i s, uint format, byte* pixels) { GL.glDrawPixels(s.X, s.Y, format, (uint)GLDataType.UByte, pixels); }
        public static unsafe void DrawPixels(Size2i s, uint format, uint* pixels) { GL.glDrawPixels(s.X, s.Y, format, (uint)GLDataType.UInt, pixels); }
        public static unsafe void DrawPixels(Size2i s, uint format, float* pixels) { GL.glDrawPixels(s.X, s.Y, format, (uint)GLDataType.Float, pixels); }

        /// <summary>
        /// The array overloads pin the array only for the call; glDrawPixels reads the pixels
        /// before it returns.
        /// </summary>
        public static unsafe void DrawPixels(Size2i s, uint format, byte[] pixels) { fixed (byte* p = pixels) { DrawPixels(s, format, p); } }
        public static unsafe void DrawPixels(Size2i s, uint format, uint[] pixels) { fixed (uint *p = pixels) { DrawPixels(s, format, p); } }
        public static unsafe void DrawPixels(Size2i s, uint format, float[] pixels) { fixed (float *p = pixels) { DrawPixels(s, format, p); } }

        public static unsafe void DrawColorPixels(Size2i s, Color4b* colors) { DrawPixels(s, (uint)GLPixelFormat.RGBA, (byte*)colors); }
        public static unsafe void DrawColorPixels(Size2i s, Color4b[] colors) { fixed (Color4b *p = colors) { DrawColorPixels(s, p); } }

        /// <summary>
        /// Depth as uint spans the full 32-bit range, and as float it spans 0 to 1.
        /// </summary>
        public static unsafe void DrawDepthPixels(Size2i s, uint* depth) { DrawPixels(s, (uint)GLPixelFormat.DepthComponent, depth); }
        public static void DrawDepthPixels(Size2i s, uint[] depth) { DrawPixels(s, (uint)GLPixelFormat.DepthComponent, depth); }
        public static unsafe void DrawDepthPixels(Size2i s, float* depth) { DrawPixels(s, (uint)GLPixelFormat.DepthComponent, depth); }
        public static void DrawDepthPixels(Size2i s, float[] depth) { DrawPixels(s, (uint)GLPixelFormat.DepthComponent, depth); }

        #endregion // DrawPixels

        #region StrokeCharacters

        /// <summary>
        /// Draws one GLUT stroke glyph per character; glutStrokeCharacter moves the modelview
        /// matrix on after each glyph, so the characters run left to right.
        /// </summary>
        public static void StrokeCharacters(GLStrokeFont font, string str)
        {
            foreach (char c in str)
            {
                GLUT.glutStrokeCharacter((uint)font, c);
            }
        }

        #endregion // StrokeCharacters

        #endregion // -- State variables --
   }
}
