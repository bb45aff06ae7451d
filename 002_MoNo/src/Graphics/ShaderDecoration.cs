/*
 * Activates a shader program around a draw: PreDraw opens a use of the program object and pushes
 * scene parameters, and PostDraw disposes that use and clears it. Selection-mode draws and a
 * missing program activate nothing.
 */
using static MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
	public class ShaderDecoration
		: IDecoration
	{
		IShaderProgram _program;
		IProgramUse _use;
		
		public ShaderDecoration( IShaderProgram program ) {
			_program = program;
		}
		public ShaderDecoration() {
		}
		
		public IShaderProgram ShaderProgram {
			get { return _program!=null ? _program : null; }
			set { _program = value; }
		}

		public void SetParams(ISceneContext sc) {
			if( _use != null )
				ShaderProgram.SetParams(_use, sc);
		}

		public IProgramUse ProgramUse { get { return _use; } }
		
		#region IDecoration メンバ
		public void PreDraw(ISceneContext sc) {
			if( sc.IsSelectionMode )
				return;

			// Checking _use first means a second PreDraw before PostDraw keeps the open use
			// instead of activating again.
			if( _use==null && ShaderProgram!=null && ShaderProgram.Program!=null ) {
				_use = ShaderProgram.Program.Use();
				ShaderProgram.SetParams(_use, sc);
			}
		}

		public void PostDraw(ISceneContext sc) {
			if( _use != null ) {
				_use.Dispose();
				_use = null;
			}
		}
		#endregion
	}
}
