/*
 * Wraps the GLSL entry points. It covers single-value queries on shader and program objects,
 * compiling from a source string, linking, and reading info logs, source and attached shaders back
 * into managed arrays sized by a prior length query. Compile and link return the GL status read
 * right after the call. The factory methods build shader and program objects from source strings
 * and leave out any stage whose source is null.
 */
using System;
using System.Linq;
using System.Text;
using Impl   = MoNo.OpenGL.Impl;

namespace MoNo.OpenGL
{
	public static partial class MGL
	{
		#region -- GLSL --

		/// <summary>
		/// True only when the GL version is strictly above 2.0 and the glCreateShader entry point
		/// was loaded; Version parses the first word of the version string.
		/// </summary>
		public static bool GLSLIsAvailable { get { return Version > new Version(2, 0) && GL.glCreateShader != null; } }

		#region GetXxxxValue

		/// <summary>
		/// Both helpers return the single integer GL writes for pname; the typed queries below
		/// treat nonzero as true or cast the value to an enum.
		/// </summary>
		public static int GetShaderValue(uint shader, uint pname) { int val; GL.glGetShaderiv(shader, pname, out val); return val; }
		public static int GetProgramValue(uint program, uint pname) { int val; GL.glGetProgramiv(program, pname, out val); return val; }

		#endregion // GetXxxxValue

		#region IsXxxYyyyy

		public static GLShaderType GetShaderType(uint shader) { return (GLShaderType)GetShaderValue(shader, (uint)GLShaderStatus.ShaderType); }
		public static bool IsShaderDeleted(uint shader) { return GetShaderValue(shader, (uint)GLShaderStatus.DeleteStatus) != 0; }
		public static bool IsShaderCompiled(uint shader) { return GetShaderValue(shader, (uint)GLShaderStatus.CompileStatus) != 0; }
		public static int GetShaderSourceLength(uint shader) { return GetShaderValue(shader, (uint)GLShaderStatus.SourceLength); }
		public static int GetShaderInfoLogLength(uint shader) { return GetShaderValue(shader, (uint)GLShaderStatus.InfoLogLength); }

		public static bool IsProgramDeleted(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.DeleteStatus) != 0; }
		public static bool IsProgramLinked(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.LinkStatus) != 0; }
		public static bool IsProgramValid(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.ValidateStatus) != 0; }
		public static int GetProgramInfoLogLength(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.InfoLogLength); }
		public static int GetAttachedShaderCount(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.AttachedShaders); }
		public static int GetActiveAttributeCount(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.ActiveAttributes); }
		public static int GetActiveAttributeMaxLength(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.ActiveAttributeMaxLength); }
		public static int GetActiveUniformCount(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.ActiveUniforms); }
		public static int GetActiveUniformMaxLength(uint program) { return GetProgramValue(program, (uint)GLProgramStatus.ActiveUniformMaxLength); }

		#endregion // IsXxxxYyyy

		#region  CompileShader

		/// <summary>
		/// Returns false on a compile error, and GetShaderInfoLog then holds the reason.
		/// </summary>
		public static bool CompileShader(uint shader) { GL.glCompileShader(shader); return (IsShaderCompiled(shader)); }

		public static bool CompileShader(uint shader, string source) { ShaderSource(shader, source); return CompileShader(shader); }

		/// <summary>
		/// Hands the source over as one string with its length given, so no terminating null is
		/// needed.
		/// </summary>
		public static unsafe void ShaderSource(uint shader, string source)
		{
			// Encoding.ASCII turns any non-ASCII character into '?', so the source must be plain
			// ASCII for GL to see it as written.
			byte[] src = Encoding.ASCII.GetBytes(source); int len = src.Length;
			// glShaderSource takes an array of string pointers; ps is that one-element array, and
			// fixed keeps src in place for the call.
			fixed (byte* p = src) { byte* ps = p; GL.glShaderSource(shader, 1, &ps, &len); }
		}

		#endregion // CompileShader

		#region LinkProgram

		public static bool LinkProgram(uint program) { GL.glLinkProgram(program); return IsProgramLinked(program); }

		#endregion // LinkProgram

		#region GetXxxInfoLog

		/// <summary>
		/// The buffer is sized by the reported log length, which counts the terminating null. GL
		/// writes the length without the null into len, so the decoded string drops it. Example: a
		/// reported length of 12 yields an 11-character string.
		/// </summary>
		public static unsafe string GetShaderInfoLog(uint shader)
		{
			int len; byte[] infolog = new byte[GetShaderInfoLogLength(shader)];
			fixed (byte* infologptr = infolog) { GL.glGetShaderInfoLog(shader, infolog.Length, out len, infologptr); }
			return Encoding.ASCII.GetString(infolog, 0, len);
		}

		public static unsafe string GetProgramInfoLog(uint program)
		{
			int len; byte[] infolog = new byte[GetProgramInfoLogLength(program)];
			fixed (byte* infologptr = infolog) { GL.glGetProgramInfoLog(program, infolog.Length, out len, infologptr); }
			return Encoding.ASCII.GetString(infolog, 0, len);
		}

		public static unsafe string GetShaderSource(uint shader)
		{
			int len; byte[] source = new byte[GetShaderSourceLength(shader)];
			fixed (byte* sourceptr = source) { GL.glGetShaderSource(shader, source.Length, out len, sourceptr); }
			return Encoding.ASCII.GetString(source, 0, len);
		}

		#endregion // GetXxxInfoLog

		#region GetAttachedShaders

		/// <summary>
		/// The array is sized by the attached-shader count. The count GL writes into len is not
		/// used, so the result has exactly the queried length.
		/// </summary>
		public static unsafe uint[] GetAttachedShaders(uint program)
		{
			int len; uint[] values = new uint[GetAttachedShaderCount(program)];
			fixed (uint* valuesptr = values) { GL.glGetAttachedShaders(program, values.Length, out len, valuesptr); }
			return values;
		}

		#endregion // GetAttachedShaders

		#region CurrentProgram

		public static uint CurrentProgram { get { return (uint)GetInteger((uint)GLSLStateVariable.CurrentProgram); } }

		#endregion // CurrentProgram

		#region IProgramObject

		/// <summary>
		/// Builds a vertex-plus-fragment program, or a single-stage program when only one source is
		/// given; with both sources null it throws.
		/// </summary>
		public static IProgramObject CreateProgramObject(string shadersrcV, string shadersrcF)
		{
			if ((shadersrcV != null) && (shadersrcF != null))
				return CreateProgramObject(
					CreateShaderObject(GLShaderType.VertexShader, shadersrcV),
					CreateShaderObject(GLShaderType.FragmentShader, shadersrcF));
			else if (shadersrcV != null)
				return CreateProgramObject(CreateShaderObject(GLShaderType.VertexShader, shadersrcV));
			else if (shadersrcF != null)
				return CreateProgramObject(CreateShaderObject(GLShaderType.FragmentShader, shadersrcF));
			else
				throw new Exception("Both the vertex-shader and the fragment-shader are null");
		}

		/// <summary>
		/// Each null source is skipped, so with all three null the program gets no shaders and
		/// nothing throws.
		/// </summary>
		public static IProgramObject CreateProgramObject(string shadersrcV, string shadersrcG, string shadersrcF)
		{
			var shader_V_object = (shadersrcV != null) ? CreateShaderObject(GLShaderType.VertexShader, shadersrcV) : null;
			var shader_G_object = (shadersrcG != null) ? CreateShaderObject(GLShaderType.GeometryShader, shadersrcG) : null;
			var shader_F_object = (shadersrcF != null) ? CreateShaderObject(GLShaderType.FragmentShader, shadersrcF) : null;

			return CreateProgramObject(shader_V_object, shader_G_object, shader_F_object);
		}

		/// <summary>
		/// Nulls are filtered out here, which is what lets the overloads above pass null for an
		/// absent stage.
		/// </summary>
		public static IProgramObject CreateProgramObject(params IShaderObject[] shaders) { return new Impl.GLProgramObject(shaders.Where(s => s != null).ToArray()); }

		#endregion // IProgramObject

		#region IShaderObject

		public static IShaderObject CreateShaderObject(GLShaderType type, string source) { return new Impl.GLShaderObject(type, source); }

		#endregion // IShaderObject

		#region IShader

		public static IShader CreateShader(GLShaderType type) { return new Impl.GLShader(type); }

		#endregion // IShader

		#region IProgram

		public static IProgram CreateProgram() { return Impl.GLProgram.Create(); }

		#endregion // IProgram

		#endregion // -- GLSL --
	}
}
