using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MoNo.OpenGL
{
    public static partial class GL
    {
        /// <summary>
        /// Runs once, on the first use of any GL member, and binds every public field of delegate
        /// type to the driver entry point named exactly like the field. wglGetProcAddress resolves
        /// only against the rendering context current on the calling thread, so a context must be
        /// made current before GL is first touched. If the context is created later, the fields
        /// stay as they were left here, because a static constructor never runs again.
        /// </summary>
        static GL()
        {
            // GetFields() with no flags yields public fields only, static or instance. The
            // delegate types declared in this class are types, not fields, so they are never bound
            // themselves; only fields whose type is one of them are. A field name that is not the
            // exact driver export name will not resolve.
            foreach (var field in typeof(GL).GetFields().Where((field) => field.FieldType.IsSubclassOf(typeof(Delegate))))
            {
                // The exact name is tried first, so a driver exposing both the plain and a
                // suffixed entry point always gets the plain one.
                var fn = WGL.wglGetProcAddress(field.Name);
                // Fallback order matters. For a field named BindFramebuffer, BindFramebuffer is
                // tried first, then BindFramebufferEXT, BindFramebufferARB, BindFramebufferATI and
                // BindFramebufferNV. The first non-zero address wins, so moving a suffix earlier
                // changes which implementation is bound on drivers exporting several.
                var suffixes = new string[] { "EXT", "ARB", "ATI", "NV" };
                // The loop stops as soon as an address is found, so later suffixes are not queried
                // once a match exists.
                for (int i = 0; (i < suffixes.Length) && (fn == IntPtr.Zero); i++)
                {
                    fn = WGL.wglGetProcAddress(field.Name + suffixes[i]);
                }
                // A name that resolves under none of the five spellings leaves its field
                // untouched. Callers must check the field for null before invoking it, or the call
                // throws NullReferenceException. Entry points that opengl32.dll exports directly,
                // rather than through the driver, are typically not returned by wglGetProcAddress
                // and stay unbound this way.
                if (fn != IntPtr.Zero)
                {
                    // The wrapper is built from the field's own delegate type, so the parameter
                    // list and return type declared for that type must match the native signature.
                    // A mismatch corrupts the native call rather than failing here.
                    field.SetValue(null, Marshal.GetDelegateForFunctionPointer(fn, field.FieldType));
                }
            }
        }

        /// <summary>
        /// Suppressing the unmanaged-code security demand skips the stack walk on every call
        /// through this delegate. Delegates declared without the attribute still pay that check on
        /// each call.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void BindBuffer(int target, UInt32 buffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void BindFramebuffer(UInt32 target, UInt32 framebuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void BindRenderbuffer(UInt32 target, UInt32 renderbuffer);

        /// <summary>
        /// size is a byte count, not an element count. For example, 100 floats need 400. data may
        /// point at fewer bytes only if it is null; otherwise the driver reads size bytes from it.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void BufferData(int target, int size, void* data, int usage);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate UInt32 CheckFramebufferStatus(UInt32 target);

        /// <summary>
        /// n is the number of names read from buffers, so the pointer must cover at least n UInt32
        /// values.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void DeleteBuffers(int n, UInt32* buffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void DeleteFramebuffers(int n, UInt32* framebuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void DeleteRenderbuffers(UInt32 n, UInt32* renderbuffers);

        /// <summary>
        /// bufs must hold n attachment enums. n = 2 reads 8 bytes.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void DrawBuffers(int n, UInt32* bufs);

        /// <c>void glAttachShader(GLuint program, GLuint shader);</c>
        /// <summary>
        /// Attaches a shader object to a program object
        /// </summary>
        /// <param name="program">
        /// Specifies the program object to which a shader object will be attached.
        /// </param>
        /// <param name="shader">
        /// Specifies the shader object that is to be attached.
        /// </param>
        public delegate void F_glAttachShader(UInt32 program, UInt32 shader);

        /// <c>void glCompileShader(GLuint shader);</c>
        /// <summary>
        /// Compiles a shader object
        /// </summary>
        /// <param name="shader">
        /// Specifies the shader object to be compiled.
        /// </param>
        public delegate void F_glCompileShader(UInt32 shader);

        /// <c>GLuint glCreateProgram(void);</c>
        /// <summary>
        /// Creates a program object
        /// </summary>
        public delegate UInt32 F_glCreateProgram();

        /// <c>GLuint glCreateShader(GLenum shaderType);</c>
        /// <summary>
        /// Creates a shader object
        /// </summary>
        /// <param name="shaderType">
        /// Specifies the type of shader to be created.
        /// </param>
        public delegate UInt32 F_glCreateShader(UInt32 shaderType);

        /// <c>void glDeleteProgram(GLuint program);</c>
        /// <summary>
        /// Deletes a program object
        /// </summary>
        /// <param name="program">
        /// Specifies the program object to be deleted.
        /// </param>
        public delegate void F_glDeleteProgram(UInt32 program);

        /// <c>void glDeleteShader(GLuint shader);</c>
        /// <summary>
        /// Deletes a shader object
        /// </summary>
        /// <param name="shader">
        /// Specifies the shader object to be deleted.
        /// </param>
        public delegate void F_glDeleteShader(UInt32 shader);

        /// <c>void glDetachShader(GLuint program, GLuint shader);</c>
        /// <summary>
        /// Detaches a shader object from a program object to which it is attached
        /// </summary>
        /// <param name="program">
        /// Specifies the program object to which a shader object is attached.
        /// </param>
        /// <param name="shader">
        /// Specifies the shader object to be detached.
        /// </param>
        public delegate void F_glDetachShader(UInt32 program, UInt32 shader);

        /// <c>void glGetProgramiv(GLuint program, GLenum pname, GLint* params);</c>
        /// <summary>
        /// Returns a parameter from a program object
        /// </summary>
        /// <param name="program">
        /// Specifies the program object to be queried.
        /// </param>
        /// <param name="pname">
        /// Specifies the object parameter. Accepted symbolic names are GL_DELETE_STATUS, GL_LINK_STATUS, GL_VALIDATE_STATUS, GL_INFO_LOG_LENGTH, GL_ATTACHED_SHADERS, GL_ACTIVE_ATTRIBUTES, GL_ACTIVE_ATTRIBUTE_MAX_LENGTH, GL_ACTIVE_UNIFORMS, GL_ACTIVE_UNIFORM_MAX_LENGTH.
        /// </param>
        /// <param name="params">
        /// Returns the requested object parameter
        /// </param>
        public delegate void F_glGetProgramiv(UInt32 program, UInt32 pname, out Int32 param);

        /// <c>void glGetShaderSource(GLuint shader, GLsizei bufSize, GLsizei* length, GLchar* source);</c>
        /// <summary>
        /// Returns the source code string from a shader object
        /// </summary>
        /// <param name="shader">
        /// Specifies the shader object to be queried.
        /// </param>
        /// <param name="bufSize">
        /// Specifies the size of the character buffer for storing the returned source code string.
        /// </param>
        /// <param name="length">
        /// Returns the length of the string returned in source (excluding the null terminator).
        /// </param>
        /// <param name="source">
        /// Specifies an array of characters that is used to return the source code string.
        /// </param>
        public unsafe delegate void F_glGetShaderSource(UInt32 shader, Int32 bufSize, out Int32 length, Byte* source);

        /// <c>void glGetShaderiv(GLuint shader, GLenum pname, GLint* params);</c>
        /// <summary>
        /// Returns a parameter from a shader object
        /// </summary>
        /// <param name="shader">
        /// Specifies the shader object to be queried.
        /// </param>
        /// <param name="pname">
        /// Specifies the object parameter. Accepted symbolic names are GL_SHADER_TYPE, GL_DELETE_STATUS, GL_COMPILE_STATUS, GL_INFO_LOG_LENGTH, GL_SHADER_SOURCE_LENGTH.
        /// </param>
        /// <param name="params">
        /// Returns the requested object parameter
        /// </param>
        public delegate void F_glGetShaderiv(UInt32 shader, UInt32 pname, out Int32 param);

        /// <c>void glLinkProgram(GLuint program);</c>
        /// <summary>
        /// Links a program object
        /// </summary>
        /// <param name="program">
        /// Specifies the handle of the program object to be linked.
        /// </param>
        public delegate void F_glLinkProgram(UInt32 program);

        /// <c>void glShaderSource(GLuint shader, GLsizei count, const GLchar** string, const GLint* length);</c>
        /// <summary>
        /// Replaces the source code in a shader object
        /// </summary>
        /// <param name="shader">
        /// Specifies the handle of the shader object whose source code is to be replaced.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements in the string and length arrays.
        /// </param>
        /// <param name="string">
        /// Specifies an array of pointers to strings containing the source code to be loaded into the shader.
        /// </param>
        /// <param name="length">
        /// Specifies an array of string lengths.
        /// </param>
        public unsafe delegate void F_glShaderSource(UInt32 shader, Int32 count, Byte** source, Int32* length);

        /// <c>void glUniform1f(GLint location, GLfloat v0);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform1f(Int32 location, Single v0);

        /// <c>void glUniform1fv(GLint location, GLsizei count, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform1fv(Int32 location, Int32 count, Single* value);

        /// <c>void glUniform1i(GLint location, GLint v0);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform1i(Int32 location, Int32 v0);

        /// <c>void glUniform1iv(GLint location, GLsizei count, const GLint* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform1iv(Int32 location, Int32 count, Int32* value);

        /// <c>void glUniform2f(GLint location, GLfloat v0, GLfloat v1);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform2f(Int32 location, Single v0, Single v1);

        /// <c>void glUniform2fv(GLint location, GLsizei count, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform2fv(Int32 location, Int32 count, Single* value);

        /// <c>void glUniform2i(GLint location, GLint v0, GLint v1);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform2i(Int32 location, Int32 v0, Int32 v1);

        /// <c>void glUniform2iv(GLint location, GLsizei count, const GLint* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform2iv(Int32 location, Int32 count, Int32* value);

        /// <c>void glUniform3f(GLint location, GLfloat v0, GLfloat v1, GLfloat v2);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v2">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform3f(Int32 location, Single v0, Single v1, Single v2);

        /// <c>void glUniform3fv(GLint location, GLsizei count, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform3fv(Int32 location, Int32 count, Single* value);

        /// <c>void glUniform3i(GLint location, GLint v0, GLint v1, GLint v2);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v2">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform3i(Int32 location, Int32 v0, Int32 v1, Int32 v2);

        /// <c>void glUniform3iv(GLint location, GLsizei count, const GLint* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform3iv(Int32 location, Int32 count, Int32* value);

        /// <c>void glUniform4f(GLint location, GLfloat v0, GLfloat v1, GLfloat v2, GLfloat v3);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v2">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v3">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform4f(Int32 location, Single v0, Single v1, Single v2, Single v3);

        /// <c>void glUniform4fv(GLint location, GLsizei count, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform4fv(Int32 location, Int32 count, Single* value);

        /// <c>void glUniform4i(GLint location, GLint v0, GLint v1, GLint v2, GLint v3);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="v0">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v1">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v2">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        /// <param name="v3">
        /// Specifies the new values to be used to modify the uniform variable.
        /// </param>
        public delegate void F_glUniform4i(Int32 location, Int32 v0, Int32 v1, Int32 v2, Int32 v3);

        /// <c>void glUniform4iv(GLint location, GLsizei count, const GLint* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniform4iv(Int32 location, Int32 count, Int32* value);

        /// <c>void glUniformMatrix2fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix2fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix2x3fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix2x3fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix2x4fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix2x4fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix3fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix3fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix3x2fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix3x2fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix3x4fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix3x4fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix4fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix4fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix4x2fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix4x2fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUniformMatrix4x3fv(GLint location, GLsizei count, GLboolean transpose, const GLfloat* value);</c>
        /// <summary>
        /// Specify the value of a uniform variable for the current program object
        /// </summary>
        /// <param name="location">
        /// Specifies the location of the uniform variable to be modified.
        /// </param>
        /// <param name="count">
        /// Specifies the number of elements that are to be modified.  This should be 1 if the targeted uniform variable is not an array, and 1 or more if it is an array.
        /// </param>
        /// <param name="transpose">
        /// Specifies whether to transpose the matrix as the values are loaded into the uniform variable.
        /// </param>
        /// <param name="value">
        /// Specifies a pointer to an array of count values that will be used to update the specified uniform variable.
        /// </param>
        public unsafe delegate void F_glUniformMatrix4x3fv(Int32 location, Int32 count, Boolean transpose, Single* value);

        /// <c>void glUseProgram(GLuint program);</c>
        /// <summary>
        /// Installs a program object as part of current rendering state
        /// </summary>
        /// <param name="program">
        /// Specifies the handle of the program object whose executables are to be used as part of current rendering state.
        /// </param>
        public delegate void F_glUseProgram(UInt32 program);

        /// <c>void glValidateProgram(GLuint program);</c>
        /// <summary>
        /// Validates a program object
        /// </summary>
        /// <param name="program">
        /// Specifies the handle of the program object to be validated.
        /// </param>
        public delegate void F_glValidateProgram(UInt32 program);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void FramebufferRenderbuffer(UInt32 target, UInt32 attachment, UInt32 renderbuffertarget, UInt32 renderbuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void FramebufferTexture1D(UInt32 target, UInt32 attachment, UInt32 textarget, UInt32 texture, Int32 level);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void FramebufferTexture2D(UInt32 target, UInt32 attachment, UInt32 textarget, UInt32 texture, Int32 level);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void FramebufferTexture3D(UInt32 target, UInt32 attachment, UInt32 textarget, UInt32 texture, Int32 level, Int32 zoffset);

        /// <summary>
        /// The driver calls back through a function pointer made from a delegate of this type. That
        /// delegate must be kept reachable for as long as it is registered, or the garbage
        /// collector can reclaim it while the driver still calls it.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void* GLDEBUGPROC(UInt32 source, UInt32 type, UInt32 id, UInt32 severity, UInt32 length, Byte* message, void* userParam);

        /// <summary>
        /// Writes n freshly generated names into buffers, which must have room for n UInt32 values.
        /// For example, n = 4 needs 16 bytes.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void GenBuffers(int n, UInt32* buffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void GenFramebuffers(int n, UInt32* buffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void GenRenderbuffers(UInt32 n, UInt32* renderbuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void GetFramebufferAttachmentParameteriv(UInt32 target, UInt32 attachment, UInt32 pname, Int32* parameters);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void GetRenderbufferParameteriv(UInt32 target, UInt32 pname, Int32* parameters);

        [System.Security.SuppressUnmanagedCodeSecurity]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate Boolean IsFramebuffer(UInt32 framebuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate Boolean IsRenderbuffer(UInt32 renderbuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLACTIVESHADERPROGRAMPROC(UInt32 pipeline, UInt32 program);

        public delegate void PFNGLACTIVETEXTUREPROC(UInt32 texture);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLATTACHSHADERPROC(UInt32 program, UInt32 shader);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBEGINCONDITIONALRENDERPROC(UInt32 id, UInt32 mode);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBEGINQUERYINDEXEDPROC(UInt32 target, UInt32 index, UInt32 id);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBEGINTRANSFORMFEEDBACKPROC(UInt32 primitiveMode);

        public unsafe delegate void PFNGLBINDATTRIBLOCATIONPROC(UInt32 program, UInt32 index, Byte* name);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDBUFFERBASEPROC(UInt32 target, UInt32 index, UInt32 buffer);

        /// <summary>
        /// offset and size are pointer-sized to match the native GLintptr and GLsizeiptr, so they
        /// are 4 bytes in a 32-bit process and 8 bytes in a 64-bit one.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDBUFFERRANGEPROC(UInt32 target, UInt32 index, UInt32 buffer, IntPtr offset, IntPtr size);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDBUFFERSBASEPROC(UInt32 target, UInt32 first, UInt32 count, UInt32* buffers);

        /// <summary>
        /// offsets and sizes are arrays of pointer-sized values, one per buffer, each count entries
        /// long.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDBUFFERSRANGEPROC(UInt32 target, UInt32 first, UInt32 count, UInt32* buffers, IntPtr* offsets, IntPtr* sizes);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDFRAGDATALOCATIONINDEXEDPROC(UInt32 program, UInt32 colorNumber, UInt32 index, Byte* name);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDFRAGDATALOCATIONPROC(UInt32 program, UInt32 color, Byte* name);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDFRAMEBUFFERPROC(UInt32 target, UInt32 framebuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDIMAGETEXTUREPROC(UInt32 unit, UInt32 texture, Int32 level, Boolean layered, Int32 layer, UInt32 access, UInt32 format);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDIMAGETEXTURESPROC(UInt32 first, UInt32 count, UInt32* textures);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDPROGRAMPIPELINEPROC(UInt32 pipeline);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDRENDERBUFFERPROC(UInt32 target, UInt32 renderbuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDSAMPLERPROC(UInt32 unit, UInt32 sampler);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDSAMPLERSPROC(UInt32 first, UInt32 count, UInt32* samplers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDTEXTURESPROC(UInt32 first, UInt32 count, UInt32* textures);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDTEXTUREUNITPROC(UInt32 unit, UInt32 texture);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDTRANSFORMFEEDBACKPROC(UInt32 target, UInt32 id);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDVERTEXARRAYPROC(UInt32 array);

        /// <summary>
        /// offset is pointer-sized; stride is the byte distance between consecutive vertices. For
        /// example, 3 floats give 12.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBINDVERTEXBUFFERPROC(UInt32 bindingindex, UInt32 buffer, IntPtr offset, UInt32 stride);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBINDVERTEXBUFFERSPROC(UInt32 first, UInt32 count, UInt32* buffers, IntPtr* offsets, UInt32* strides);

        public delegate void PFNGLBLENDCOLORPROC(Single red, Single green, Single blue, Single alpha);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLENDEQUATIONIPROC(UInt32 buf, UInt32 mode);

        public delegate void PFNGLBLENDEQUATIONPROC(UInt32 mode);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLENDEQUATIONSEPARATEIPROC(UInt32 buf, UInt32 modeRGB, UInt32 modeAlpha);

        public delegate void PFNGLBLENDEQUATIONSEPARATEPROC(UInt32 modeRGB, UInt32 modeAlpha);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLENDFUNCIPROC(UInt32 buf, UInt32 src, UInt32 dst);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLENDFUNCSEPARATEIPROC(UInt32 buf, UInt32 srcRGB, UInt32 dstRGB, UInt32 srcAlpha, UInt32 dstAlpha);

        /// <summary>
        /// The source and destination rectangles are given by two corners each. For example, srcX0
        /// = 0 and srcX1 = 640 cover 640 columns. When the two rectangles differ in size, the copy
        /// is scaled using filter.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLITFRAMEBUFFERPROC(Int32 srcX0, Int32 srcY0, Int32 srcX1, Int32 srcY1, Int32 dstX0, Int32 dstY0, Int32 dstX1, Int32 dstY1, UInt32 mask, UInt32 filter);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLBLITNAMEDFRAMEBUFFERPROC(UInt32 readFramebuffer, UInt32 drawFramebuffer, Int32 srcX0, Int32 srcY0, Int32 srcX1, Int32 srcY1, Int32 dstX0, Int32 dstY0, Int32 dstX1, Int32 dstY1, UInt32 mask, UInt32 filter);

        /// <summary>
        /// size is pointer-sized and counts bytes. flags fix how the storage may be used for its
        /// whole lifetime, unlike the data uploaded with BufferData.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLBUFFERSTORAGEPROC(UInt32 target, IntPtr size, void* data, UInt32 flags);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate UInt32 PFNGLCHECKFRAMEBUFFERSTATUSPROC(UInt32 target);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate UInt32 PFNGLCHECKNAMEDFRAMEBUFFERSTATUSPROC(UInt32 framebuffer, UInt32 target);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCLAMPCOLORPROC(UInt32 target, UInt32 clamp);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARBUFFERDATAPROC(UInt32 target, UInt32 internalformat, UInt32 format, UInt32 type, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCLEARBUFFERFIPROC(UInt32 buffer, Int32 drawbuffer, Single depth, Int32 stencil);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARBUFFERFVPROC(UInt32 buffer, Int32 drawbuffer, Single* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARBUFFERIVPROC(UInt32 buffer, Int32 drawbuffer, Int32* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARBUFFERSUBDATAPROC(UInt32 target, UInt32 internalformat, IntPtr offset, IntPtr size, UInt32 format, UInt32 type, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARBUFFERUIVPROC(UInt32 buffer, Int32 drawbuffer, UInt32* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCLEARDEPTHFPROC(Single d);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARNAMEDBUFFERDATAPROC(UInt32 buffer, UInt32 internalformat, UInt32 format, UInt32 type, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARNAMEDBUFFERSUBDATAPROC(UInt32 buffer, UInt32 internalformat, IntPtr offset, IntPtr size, UInt32 format, UInt32 type, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCLEARNAMEDFRAMEBUFFERFIPROC(UInt32 framebuffer, UInt32 buffer, Int32 drawbuffer, Single depth, Int32 stencil);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARNAMEDFRAMEBUFFERFVPROC(UInt32 framebuffer, UInt32 buffer, Int32 drawbuffer, Single* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARNAMEDFRAMEBUFFERIVPROC(UInt32 framebuffer, UInt32 buffer, Int32 drawbuffer, Int32* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARNAMEDFRAMEBUFFERUIVPROC(UInt32 framebuffer, UInt32 buffer, Int32 drawbuffer, UInt32* value);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARTEXIMAGEPROC(UInt32 texture, Int32 level, UInt32 format, UInt32 type, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCLEARTEXSUBIMAGEPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 yoffset, Int32 zoffset, UInt32 width, UInt32 height, UInt32 depth, UInt32 format, UInt32 type, void* data);

        public delegate void PFNGLCLIENTACTIVETEXTUREPROC(UInt32 texture);

        /// <summary>
        /// timeout is in nanoseconds, so one millisecond is 1000000.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate UInt32 PFNGLCLIENTWAITSYNCPROC(GLsync* sync, UInt32 flags, UInt64 timeout);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCLIPCONTROLPROC(UInt32 origin, UInt32 depth);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOLORMASKIPROC(UInt32 index, Boolean r, Boolean g, Boolean b, Boolean a);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOMPILESHADERPROC(UInt32 shader);

        public unsafe delegate void PFNGLCOMPRESSEDTEXIMAGE1DPROC(UInt32 target, Int32 level, UInt32 internalformat, Int32 width, Int32 border, Int32 imageSize, void* data);

        public unsafe delegate void PFNGLCOMPRESSEDTEXIMAGE2DPROC(UInt32 target, Int32 level, UInt32 internalformat, Int32 width, Int32 height, Int32 border, Int32 imageSize, void* data);

        public unsafe delegate void PFNGLCOMPRESSEDTEXIMAGE3DPROC(UInt32 target, Int32 level, UInt32 internalformat, Int32 width, Int32 height, Int32 depth, Int32 border, Int32 imageSize, void* data);

        public unsafe delegate void PFNGLCOMPRESSEDTEXSUBIMAGE1DPROC(UInt32 target, Int32 level, Int32 xoffset, Int32 width, UInt32 format, Int32 imageSize, void* data);

        public unsafe delegate void PFNGLCOMPRESSEDTEXSUBIMAGE2DPROC(UInt32 target, Int32 level, Int32 xoffset, Int32 yoffset, Int32 width, Int32 height, UInt32 format, Int32 imageSize, void* data);

        public unsafe delegate void PFNGLCOMPRESSEDTEXSUBIMAGE3DPROC(UInt32 target, Int32 level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 width, Int32 height, Int32 depth, UInt32 format, Int32 imageSize, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCOMPRESSEDTEXTURESUBIMAGE1DPROC(UInt32 texture, Int32 level, Int32 xoffset, UInt32 width, UInt32 format, UInt32 imageSize, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCOMPRESSEDTEXTURESUBIMAGE2DPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 yoffset, UInt32 width, UInt32 height, UInt32 format, UInt32 imageSize, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCOMPRESSEDTEXTURESUBIMAGE3DPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 yoffset, Int32 zoffset, UInt32 width, UInt32 height, UInt32 depth, UInt32 format, UInt32 imageSize, void* data);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYBUFFERSUBDATAPROC(UInt32 readTarget, UInt32 writeTarget, IntPtr readOffset, IntPtr writeOffset, IntPtr size);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYIMAGESUBDATAPROC(UInt32 srcName, UInt32 srcTarget, Int32 srcLevel, Int32 srcX, Int32 srcY, Int32 srcZ, UInt32 dstName, UInt32 dstTarget, Int32 dstLevel, Int32 dstX, Int32 dstY, Int32 dstZ, UInt32 srcWidth, UInt32 srcHeight, UInt32 srcDepth);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYNAMEDBUFFERSUBDATAPROC(UInt32 readBuffer, UInt32 writeBuffer, IntPtr readOffset, IntPtr writeOffset, IntPtr size);

        public delegate void PFNGLCOPYTEXSUBIMAGE3DPROC(UInt32 target, Int32 level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 x, Int32 y, Int32 width, Int32 height);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYTEXTURESUBIMAGE1DPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 x, Int32 y, UInt32 width);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYTEXTURESUBIMAGE2DPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 yoffset, Int32 x, Int32 y, UInt32 width, UInt32 height);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLCOPYTEXTURESUBIMAGE3DPROC(UInt32 texture, Int32 level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 x, Int32 y, UInt32 width, UInt32 height);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATEBUFFERSPROC(UInt32 n, UInt32* buffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATEFRAMEBUFFERSPROC(UInt32 n, UInt32* framebuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATEPROGRAMPIPELINESPROC(UInt32 n, UInt32* pipelines);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate UInt32 PFNGLCREATEPROGRAMPROC();

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATEQUERIESPROC(UInt32 target, UInt32 n, UInt32* ids);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATERENDERBUFFERSPROC(UInt32 n, UInt32* renderbuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATESAMPLERSPROC(UInt32 n, UInt32* samplers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate UInt32 PFNGLCREATESHADERPROC(UInt32 type);

        /// <summary>
        /// strings must hold count pointers to source strings. The return value is the resulting
        /// program's name.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate UInt32 PFNGLCREATESHADERPROGRAMVPROC(UInt32 type, UInt32 count, Byte** strings);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATETEXTURESPROC(UInt32 target, UInt32 n, UInt32* textures);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATETRANSFORMFEEDBACKSPROC(UInt32 n, UInt32* ids);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLCREATEVERTEXARRAYSPROC(UInt32 n, UInt32* arrays);

        /// <summary>
        /// The callback delegate passed here is the one that must stay reachable while registered.
        /// userParam is handed back unchanged on every callback.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDEBUGMESSAGECALLBACKPROC(GLDEBUGPROC callback, void* userParam);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDEBUGMESSAGECONTROLPROC(UInt32 source, UInt32 type, UInt32 severity, UInt32 count, UInt32* ids, Boolean enabled);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDEBUGMESSAGEINSERTPROC(UInt32 source, UInt32 type, UInt32 id, UInt32 severity, UInt32 length, Byte* buf);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETEFRAMEBUFFERSPROC(UInt32 n, UInt32* framebuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETEPROGRAMPIPELINESPROC(UInt32 n, UInt32* pipelines);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDELETEPROGRAMPROC(UInt32 program);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETERENDERBUFFERSPROC(UInt32 n, UInt32* renderbuffers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETESAMPLERSPROC(UInt32 count, UInt32* samplers);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDELETESHADERPROC(UInt32 shader);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETESYNCPROC(GLsync* sync);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETETRANSFORMFEEDBACKSPROC(UInt32 n, UInt32* ids);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDELETEVERTEXARRAYSPROC(UInt32 n, UInt32* arrays);

        /// <summary>
        /// v holds count pairs of doubles, near then far, so count = 2 reads 4 values.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDEPTHRANGEARRAYVPROC(UInt32 first, UInt32 count, Double* v);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDEPTHRANGEFPROC(Single n, Single f);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDEPTHRANGEINDEXEDPROC(UInt32 index, Double n, Double f);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDETACHSHADERPROC(UInt32 program, UInt32 shader);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDISABLEIPROC(UInt32 target, UInt32 index);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDISABLEVERTEXARRAYATTRIBPROC(UInt32 vaobj, UInt32 index);

        public delegate void PFNGLDISABLEVERTEXATTRIBARRAYPROC(UInt32 index);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDISPATCHCOMPUTEINDIRECTPROC(IntPtr indirect);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDISPATCHCOMPUTEPROC(UInt32 num_groups_x, UInt32 num_groups_y, UInt32 num_groups_z);

        /// <summary>
        /// indirect is a byte offset into the bound indirect buffer when one is bound, and a client
        /// pointer otherwise.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWARRAYSINDIRECTPROC(UInt32 mode, void* indirect);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWARRAYSINSTANCEDBASEINSTANCEPROC(UInt32 mode, Int32 first, UInt32 count, UInt32 instancecount, UInt32 baseinstance);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWARRAYSINSTANCEDPROC(UInt32 mode, Int32 first, UInt32 count, UInt32 instancecount);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWBUFFERSPROC(UInt32 n, UInt32* bufs);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSBASEVERTEXPROC(UInt32 mode, UInt32 count, UInt32 type, void* indices, Int32 basevertex);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSINDIRECTPROC(UInt32 mode, UInt32 type, void* indirect);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSINSTANCEDBASEINSTANCEPROC(UInt32 mode, UInt32 count, UInt32 type, void* indices, UInt32 instancecount, UInt32 baseinstance);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSINSTANCEDBASEVERTEXBASEINSTANCEPROC(UInt32 mode, UInt32 count, UInt32 type, void* indices, UInt32 instancecount, Int32 basevertex, UInt32 baseinstance);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSINSTANCEDBASEVERTEXPROC(UInt32 mode, UInt32 count, UInt32 type, void* indices, UInt32 instancecount, Int32 basevertex);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWELEMENTSINSTANCEDPROC(UInt32 mode, UInt32 count, UInt32 type, void* indices, UInt32 instancecount);

        /// <summary>
        /// start and end bound the index values the driver may expect, before basevertex is added.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate void PFNGLDRAWRANGEELEMENTSBASEVERTEXPROC(UInt32 mode, UInt32 start, UInt32 end, UInt32 count, UInt32 type, void* indices, Int32 basevertex);

        public unsafe delegate void PFNGLDRAWRANGEELEMENTSPROC(UInt32 mode, UInt32 start, UInt32 end, Int32 count, UInt32 type, void* indices);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWTRANSFORMFEEDBACKINSTANCEDPROC(UInt32 mode, UInt32 id, UInt32 instancecount);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWTRANSFORMFEEDBACKPROC(UInt32 mode, UInt32 id);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWTRANSFORMFEEDBACKSTREAMINSTANCEDPROC(UInt32 mode, UInt32 id, UInt32 stream, UInt32 instancecount);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLDRAWTRANSFORMFEEDBACKSTREAMPROC(UInt32 mode, UInt32 id, UInt32 stream);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLENABLEIPROC(UInt32 target, UInt32 index);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLENABLEVERTEXARRAYATTRIBPROC(UInt32 vaobj, UInt32 index);

        public delegate void PFNGLENABLEVERTEXATTRIBARRAYPROC(UInt32 index);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLENDCONDITIONALRENDERPROC();

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLENDQUERYINDEXEDPROC(UInt32 target, UInt32 index);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLENDTRANSFORMFEEDBACKPROC();

        /// <summary>
        /// The returned handle is later passed to the wait and delete calls declared with the same
        /// GLsync pointer type.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        public unsafe delegate GLsync* PFNGLFENCESYNCPROC(UInt32 condition, UInt32 flags);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFLUSHMAPPEDBUFFERRANGEPROC(UInt32 target, IntPtr offset, IntPtr length);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFLUSHMAPPEDNAMEDBUFFERRANGEPROC(UInt32 buffer, IntPtr offset, IntPtr length);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFRAMEBUFFERPARAMETERIPROC(UInt32 target, UInt32 pname, Int32 param);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFRAMEBUFFERRENDERBUFFERPROC(UInt32 target, UInt32 attachment, UInt32 renderbuffertarget, UInt32 renderbuffer);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFRAMEBUFFERTEXTURE1DPROC(UInt32 target, UInt32 attachment, UInt32 textarget, UInt32 texture, Int32 level);

        [System.Security.SuppressUnmanagedCodeSecurity]
        public delegate void PFNGLFRAMEBUFFERTEXTURE2DPROC(UInt32 target, UInt32 attachment, UInt32 textarget, UInt32 texture, Int32 level);
    }
}
