/*
 * Each call through these delegates reaches the driver's function for that entry point, in place
 * of a DllImport declaration. The fields are public and writable, so code calling one should test
 * it for null first. Storing to a field changes what every caller reaches.
 */
namespace MoNo.OpenGL
{
    public static partial class GL
    {
        /// <summary>
        /// Entry points after GL 1.1, bound by name in the static constructor; each stays null
        /// when the driver does not offer it.
        /// </summary>
        public static PFNGLACTIVETEXTUREPROC glActiveTexture;
        /// <summary>
        /// For shaders GL needs this order: glCreateShader, glShaderSource and glCompileShader for
        /// each stage, then glCreateProgram, glAttachShader, glLinkProgram and finally
        /// glUseProgram.
        /// </summary>
        public static F_glAttachShader glAttachShader;
        public static BindBuffer glBindBufferARB;
        /// <summary>
        /// A framebuffer must be bound before glFramebufferTexture2D or glFramebufferRenderbuffer
        /// attach anything, since those calls act on the framebuffer that is bound.
        /// </summary>
        public static BindFramebuffer glBindFramebuffer;
        public static BindRenderbuffer glBindRenderbuffer;
        public static BufferData glBufferDataARB;
        public static F_glCompileShader glCompileShader;
        public static F_glCreateProgram glCreateProgram;
        public static F_glCreateShader glCreateShader;
        public static DeleteBuffers glDeleteBuffersARB;
        public static DeleteFramebuffers glDeleteFramebuffers;
        public static F_glDeleteProgram glDeleteProgram;
        public static DeleteRenderbuffers glDeleteRenderbuffers;
        public static F_glDeleteShader glDeleteShader;
        public static F_glDetachShader glDetachShader;
        public static DrawBuffers glDrawBuffers;
        public static FramebufferRenderbuffer glFramebufferRenderbuffer;
        public static FramebufferTexture2D glFramebufferTexture2D;
        public static GenBuffers glGenBuffersARB;
        public static GenFramebuffers glGenFramebuffers;
        public static GenRenderbuffers glGenRenderbuffers;
        public static PFNGLGETATTACHEDSHADERSPROC glGetAttachedShaders;
        public static PFNGLGETPROGRAMINFOLOGPROC glGetProgramInfoLog;
        public static F_glGetProgramiv glGetProgramiv;
        public static PFNGLGETSHADERINFOLOGPROC glGetShaderInfoLog;
        public static F_glGetShaderSource glGetShaderSource;
        public static F_glGetShaderiv glGetShaderiv;
        /// <summary>
        /// The location returned here is what the glUniform setters take; GL gives -1 for a name
        /// that is not an active uniform, and the setters ignore -1.
        /// </summary>
        public static PFNGLGETUNIFORMLOCATIONPROC glGetUniformLocation;
        public static PFNGLGETUNIFORMFVPROC glGetUniformfv;
        public static PFNGLGETUNIFORMIVPROC glGetUniformiv;
        public static F_glLinkProgram glLinkProgram;
        public static RenderbufferStorage glRenderbufferStorage;
        public static F_glShaderSource glShaderSource;
        /// <summary>
        /// The Separate variants take a face argument, so front and back faces can get different
        /// stencil state.
        /// </summary>
        public static PFNGLSTENCILFUNCSEPARATEPROC glStencilFuncSeparate;
        public static PFNGLSTENCILMASKSEPARATEPROC glStencilMaskSeparate;
        public static PFNGLSTENCILOPSEPARATEPROC glStencilOpSeparate;
        public static PFNGLTEXIMAGE3DPROC glTexImage3D;
        /// <summary>
        /// Uniform setters act on the program that glUseProgram made current, so that call must
        /// come first.
        /// </summary>
        public static F_glUniform1f glUniform1f;
        public static F_glUniform1fv glUniform1fv;
        public static F_glUniform1i glUniform1i;
        public static F_glUniform2f glUniform2f;
        public static F_glUniform2i glUniform2i;
        public static F_glUniform3f glUniform3f;
        public static F_glUniform3fv glUniform3fv;
        public static F_glUniform3i glUniform3i;
        public static F_glUniform4f glUniform4f;
        public static F_glUniform4fv glUniform4fv;
        public static F_glUniform4i glUniform4i;
        public static F_glUniformMatrix4fv glUniformMatrix4fv;
        public static F_glUseProgram glUseProgram;
    }
}
