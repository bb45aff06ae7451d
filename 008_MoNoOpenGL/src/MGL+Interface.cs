/*
 * Declares the public contracts for GL resources. IContextual objects belong to one IContext, and
 * IObject objects expose their per-context instance through Current. It also covers framebuffers,
 * textures and their bindings, shaders, programs, program use and immediate-mode drawing.
 * Binding-style members return a disposable so callers can scope them with using, as GenTexture
 * does with ITextureBinding. The MGL factory methods hand out these interfaces backed by Impl
 * classes.
 */
namespace MoNo.OpenGL
{
    public static partial class MGL
    {
        #region IObject

        /// <summary>
        /// Current returns an IContextual. ITextureObject, IProgramObject and IShaderObject
        /// redeclare it with the narrower ITexture, IProgram and IShader types.
        /// </summary>
        public interface IObject : System.IDisposable
        {
            IContextual Current { get; }
        }

        #endregion // IObject

        #region IContextual

        public interface IContextual : System.IDisposable
        {
            IContext Context { get; }
        }

        #endregion // IContextual

        #region IFramebuffer

        /// <summary>
        /// GenFramebuffer creates the class behind this from a newly generated GL framebuffer name
        /// and a size.
        /// </summary>
        public interface IFramebuffer : IContextual
        {
            uint Handle { get; }
            bool IsBound { get; }

            Size2i Size { get; }

            /// <summary>
            /// Each attachment point can take a renderbuffer, named by a uint, or an ITexture, and
            /// the members come in one version for each kind.
            /// </summary>
            uint AssignRenderBuffer(GLAttachment attachment);
            void AttachRenderBuffer(GLAttachment attachment, uint renbuf);
            uint DetachRenderBuffer(GLAttachment attachment);
            uint GetRenderBuffer(GLAttachment attachment);

            ITexture AssignTexture(GLAttachment attachment, GLTextureType type);
            ITexture AssignTexture(GLAttachment attachment, GLTextureTarget target, GLTextureType type);

            void AttachTexture(GLAttachment attachment, ITexture texture);
            ITexture DetachTexture(GLAttachment attachment);
            ITexture GetTexture(GLAttachment attachment);

            /// <summary>
            /// swap is passed by ref, so the call can write a different texture back into the
            /// caller's variable.
            /// </summary>
            void SwapTexture(GLAttachment attachment, ref ITexture swap);

            /// <summary>
            /// Bind returns an IDisposable so the binding can be scoped with using.
            /// </summary>
            System.IDisposable Bind();
        }

        #endregion // IFramebuffer

        #region IBeginEnd

        /// <summary>
        /// MGL.Begin returns this, and MGL.BeginEnd disposes it after its callback, even when the
        /// callback throws.
        /// </summary>
        public interface IBeginEnd : System.IDisposable
        {
            GLPrimType PrimType { get; }

            void Vertex(double x, double y);

            void Vertex(float x, float y);
            void Vertex(Point2d p);
            void Vertex(double x, double y, double z);
            void Vertex(float x, float y, float z);
            void Vertex(Point3d p);
            void Vertex(Point3f p);
            void Vertex(PointNormal3f vtx);
            void Vertex(ColoredPoint3f vtx);
            void Vertex(ColoredPointNormal3f vtx);

            void Vertex(Point3d p, Vector3d n);
            void Vertex(Point3d p, Vector3d n, Color4b c);

            /// <summary>
            /// The four-component overloads and the HmCod3d and HmCod3f forms pass a homogeneous w
            /// along with x, y and z.
            /// </summary>
            void Vertex(double x, double y, double z, double w);
            void Vertex(float x, float y, float z, float w);
            void Vertex(HmCod3d c);
            void Vertex(HmCod3f c);

            void Color(float r, float g, float b, float a);
            void Color(byte r, byte g, byte b, byte a);
            void Color(Color4b color);
            void Color(Color4f color);
            void Color(System.Drawing.Color color);

            void Normal(double x, double y, double z);
            void Normal(float x, float y, float z);
            void Normal(Vector3d n);
            void Normal(Vector3f n);
            void Normal(Direction3d n);

            void MaterialColor(GLFace face, GLMaterialColor pname, Color4f color);
            void MaterialColor(GLMaterialColor pname, Color4f color);

            void MaterialShininess(GLFace face, float shininess);
            void MaterialShininess(float shininess);

            void TexCoord(double u, double v);
            void TexCoord(float u, float v);
            void TexCoord(Point2d uv);

            /// <summary>
            /// Each Vertices overload takes a sequence or params array of one of the point types
            /// that Vertex accepts.
            /// </summary>
            void Vertices(System.Collections.Generic.IEnumerable<Point2d> points);
            void Vertices(System.Collections.Generic.IEnumerable<Point3d> points);
            void Vertices(System.Collections.Generic.IEnumerable<Point3f> points);
            void Vertices(System.Collections.Generic.IEnumerable<PointNormal3f> points);
            void Vertices(System.Collections.Generic.IEnumerable<ColoredPoint3f> points);
            void Vertices(System.Collections.Generic.IEnumerable<ColoredPointNormal3f> points);
            void Vertices(System.Collections.Generic.IEnumerable<HmCod3d> points);
            void Vertices(System.Collections.Generic.IEnumerable<HmCod3f> points);

            void Vertices(params Point2d[] points);
            void Vertices(params Point3d[] points);
            void Vertices(params Point3f[] points);
            void Vertices(params PointNormal3f[] points);
            void Vertices(params ColoredPoint3f[] points);
            void Vertices(params ColoredPointNormal3f[] points);
            void Vertices(params HmCod3d[] points);
            void Vertices(params HmCod3f[] points);
        }

        #endregion // IBeginEnd
   }

   public static partial class MGL
   {
        #region Textures

        #region ITexture

        /// <summary>
        /// Target and Handle identify the GL texture. Bind with no unit and Bind with a
        /// GLTextureUnit both return an ITextureBinding, through which the image and parameters are
        /// set.
        /// </summary>
        public interface ITexture : IContextual
        {
            GLTextureTarget Target { get; }

            uint Handle { get; }

            ITextureBinding Bind();
            ITextureBinding Bind(GLTextureUnit texUnit);
        }

        #endregion ITexture

        #region ITextureBinding

        /// <summary>
        /// Unlike the static MGL versions of AssignTexImage, GetTexImage, SetTexFilterParams and
        /// SetTexWrapParams, these members take no texture target; Texture and TextureUnit expose
        /// what the binding refers to.
        /// </summary>
        public interface ITextureBinding : System.IDisposable
        {
            ITexture Texture { get; }

            GLTextureUnit TextureUnit { get; }

            void AssignTexImage(System.Drawing.Bitmap bmp);

            void AssignTexImage(GLTextureType type, Size2i size);

            void AssignTexImage(GLTextureType type, Size2i size, System.IntPtr image);

            void CopyTexImage(GLTextureType type, Box2i rect);

            void CopyTexImage(int level, GLTextureType type, Box2i rect, int border);

            /// <summary>
            /// The pointer overloads write into caller memory without a length argument, so the
            /// buffer must already be large enough for the whole image.
            /// </summary>
            unsafe void GetTexDepthImage(float* image);

            unsafe void GetTexDepthImage(uint* image);

            void GetTexDepthImage(float[] image);

            void GetTexDepthImage(uint[] image);

            unsafe void GetTexImage(Color3b* image);
            unsafe void GetTexImage(Color4b* image);

            void GetTexImage(Color3b[] image);
            void GetTexImage(Color4b[] image);

            unsafe void GetTexImage(GLTextureType type, void* image);

            unsafe void GetTexImage(int level, GLTextureType type, void* image);

            void SetTexFilterParams(GLTextureFilter minFilter, GLTextureFilter magFilter);

            void SetTexWrapParams(GLTextureWrap wrap_s, GLTextureWrap wrap_t);
            /// <summary>
            /// The three-argument form also sets the r coordinate, which 3D textures use.
            /// </summary>
            void SetTexWrapParams(GLTextureWrap wrap_s, GLTextureWrap wrap_t, GLTextureWrap wrap_r);
        }

        #endregion ITextureBinding

        #region ITextureObject

        public interface ITextureObject : IObject
        {
            ITexture Current { get; }

            ITextureBinding Bind();
            ITextureBinding Bind(GLTextureUnit texUnit);

            Size2i ImageSize { get; }
        }

        #endregion ITextureObject

        #region ITexture3DObject

        /// <summary>
        /// A 3D texture source made of a TextureType, a Size and the image data behind ImagePtr;
        /// MGL.CreateTexture3DObject makes one for each element type: byte, float, Color4b and
        /// Color3b.
        /// </summary>
        public interface ITexture3DObject : IObject
        {
            GLTextureType TextureType { get; }

            Size3i Size { get; }

            unsafe void* ImagePtr { get; }

            System.IDisposable Bind();
        }

        #endregion ITexture3DObject

        #region ITexture3DObject<T>

        /// <summary>
        /// Image gives the element array typed as T; MGL creates these with T as byte, float,
        /// Color4b or Color3b.
        /// </summary>
        public interface ITexture3DObject<T> : ITexture3DObject where T : struct
        {
            T[] Image { get; }
        }

        #endregion ITexture3DObject<T>

        #region IBitmapTextureObject

        public interface IBitmapTextureObject : ITextureObject
        {
            System.Drawing.Bitmap Image { get; }
        }

        #endregion IBitmapTextureObject

        #endregion Textures

        #region ShaderProgram

        #region IShader

        /// <summary>
        /// Its members match MGL's static shader functions in name and result (IsShaderDeleted,
        /// IsShaderCompiled, GetShaderInfoLog, CompileShader), applied to one Handle.
        /// </summary>
        public interface IShader : IContextual
        {
            uint Handle { get; }

            GLShaderType ShaderType { get; }

            bool IsDeleted { get; }
            bool IsCompiled { get; }

            int InfoLogLength { get; }

            string InfoLog { get; }

            int SourceLength { get; }

            string Source { get; }

            bool Compile();

            bool Compile(string source);
        }

        #endregion IShader

        #region IProgram

        /// <summary>
        /// AttachShader and DetachShader take either a raw GL name or an IShader. Link returns a
        /// bool like MGL.LinkProgram. GetUniform writes into caller memory with no length argument.
        /// </summary>
        public interface IProgram : IContextual
        {
            uint Handle { get; }

            bool IsDeleted { get; }

            bool IsLinked { get; }

            bool IsValid { get; }

            int AttachedShaderCount { get; }
            int ActiveAttributeCount { get; }
            int ActiveUniformCount { get; }

            int InfoLogLength { get; }

            string InfoLog { get; }

            uint[] AttachedShaders { get; }

            void AttachShader(uint shader);

            void AttachShader(IShader shader);

            void DetachShader(uint shader);

            void DetachShader(IShader shader);

            bool Link();

            int GetUniformLocation(string name);

            unsafe void GetUniform(int location, float* values);

            unsafe void GetUniform(int location, int* values);

            IProgramUse Use();
        }

        #endregion IProgram

        #region IProgramObject

        /// <summary>
        /// Shaders lists the shader objects the program is built from; CreateProgramObject passes
        /// them in after dropping nulls.
        /// </summary>
        public interface IProgramObject : IObject
        {
            IProgram Current { get; }

            IShaderObject[] Shaders { get; }

            IProgramUse Use();
        }

        #endregion IProgramObject

        #region IProgramUse

        /// <summary>
        /// Each location-based Uniform overload has a name-based twin taking the same values.
        /// </summary>
        public interface IProgramUse : System.IDisposable
        {
            IProgram Program { get; }

            void Uniform(int location, int v0);

            void Uniform(int location, int v0, int v1);

            void Uniform(int location, int v0, int v1, int v2);

            void Uniform(int location, int v0, int v1, int v2, int v3);

            void Uniform(int location, float v0);

            void Uniform(int location, float v0, float v1);

            void Uniform(int location, float v0, float v1, float v2);

            void Uniform(int location, float v0, float v1, float v2, float v3);

            void Uniform(string name, int v0);

            void Uniform(string name, int v0, int v1);

            void Uniform(string name, int v0, int v1, int v2);

            void Uniform(string name, int v0, int v1, int v2, int v3);

            void Uniform(string name, float v0);

            void Uniform(string name, float v0, float v1);

            void Uniform(string name, float v0, float v1, float v2);

            void Uniform(string name, float v0, float v1, float v2, float v3);

            void Uniform(int location, float[] values);

            void Uniform(int location, params Point3f[] values);

            void Uniform(int location, params Vector3f[] values);

            void Uniform(int location, params HmCod3f[] values);

            void Uniform(int location, bool transpose, params HmMatrix3f[] matrices);

            void Uniform(string name, float[] values);

            void Uniform(string name, params Point3f[] values);

            void Uniform(string name, params Vector3f[] values);

            void Uniform(string name, params HmCod3f[] values);

            void Uniform(string name, bool transpose, params HmMatrix3f[] matrices);
        }

        #endregion IProgramUse

        #region IShaderObject

        /// <summary>
        /// CreateShaderObject supplies ShaderType and Source.
        /// </summary>
        public interface IShaderObject : IObject
        {
            IShader Current { get; }

            GLShaderType ShaderType { get; }

            string Source { get; }
        }

        #endregion IShaderObject

        #endregion ShaderProgram
    }
}
