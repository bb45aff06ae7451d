/*
 * Wraps a program object built through MGL from vertex, optional geometry and fragment sources or
 * from shader objects, and names it after its runtime type, so a subclass reports its own class
 * name.
 */
using MoNo.OpenGL;
using static MoNo.OpenGL.MGL;
using MoNo.Graphics.Scenes;

namespace MoNo.Graphics
{
	public class ShaderProgram
		: IShaderProgram
	{
		public ShaderProgram( IProgramObject program ) {
			Name = GetType().Name;
			Program = program;
		}
		public ShaderProgram(string shadersrcV, string shadersrcF)
			: this( MGL.CreateProgramObject(shadersrcV,shadersrcF) ) { }
		public ShaderProgram(string shadersrcV, string shadersrcG, string shadersrcF)
			: this( MGL.CreateProgramObject(shadersrcV,shadersrcG,shadersrcF) ) { }
		public ShaderProgram( params IShaderObject[] shaders )
			: this( MGL.CreateProgramObject(shaders) ) { }

		public string Name { get; set; }
		public IProgramObject Program { get; set; }
		
		#region IShaderProgram メンバ
		/// <summary>
		/// No-op hook that subclasses override to push per-draw values through the open use.
		/// </summary>
		public virtual void SetParams( IProgramUse use, ISceneContext sc ) {}
		#endregion
	}
}
