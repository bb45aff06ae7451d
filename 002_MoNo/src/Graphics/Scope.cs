/*
 * Records and undoes changes to a scene context's render state for one drawing scope. Each setter
 * saves the context's current value only on its first write and then forwards the new value.
 * Dispose therefore restores what was in force before the scope touched a setting, whatever values
 * were set in between. The matrix is handled by pushing the GL matrix stack once, on the first
 * matrix change, and popping it in Dispose. Enabled decorations are run and pushed on the context,
 * then popped and finished in Dispose.
 */
using System.Collections.Generic;
using System.Drawing;
using gl = MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
    internal class Scope : IScope {
		readonly ISceneContext _sc;
		
		/// <summary>
		/// Null means the setting was not changed in this scope; a value is the one to restore.
		/// </summary>
		Vector3d? _normal;
		gl.Material? _frontMaterial, _backMaterial;
		Color? _color;
		PolygonMode? _polygonmode;
		LineStipple? _linestipple;
		float? _pointsize, _linewidth;
		bool? _depthtest, _depthmask, _stenciltest, _lighting
		, _normalization, _autoNormal, _backfaceculling, _colormaterial;
		/// <summary>
		/// Becomes true once glPushMatrix has run, so exactly one pop is owed.
		/// </summary>
		bool _matrixPushed;
		uint? _shader;
		
		readonly List<IDecoration> _decorations = new List<IDecoration>();

		internal Scope(ISceneContext sc) {
			_sc = sc;
		}
		
		#region IScope members.
		public ISceneContext SceneContext { get { return _sc; } }

		public Vector3d Normal {
			get { return _sc.Normal; }
			set {
				// Example: setting Normal to A and then to B saves the original once, and Dispose
				// restores the original, not A.
				if(!_normal.HasValue) { _normal = _sc.Normal; }
				_sc.Normal = value;
			}
		}
		
		public gl.Material FrontMaterial {
			get { return _sc.FrontMaterial; }
			set {
				if(!_frontMaterial.HasValue) {
					_frontMaterial = _sc.FrontMaterial;
				}
				_sc.FrontMaterial = value;
			}
		}

		public gl.Material BackMaterial {
			get { return _sc.BackMaterial; }
			set {
				if(!_backMaterial.HasValue) {
					_backMaterial = _sc.BackMaterial;
				}
				_sc.BackMaterial = value;
			}
		}

		/// <summary>
		/// Saves both the front and the back material so that Dispose can restore each, whichever
		/// one SetMaterial changes.
		/// </summary>
		public void SetMaterial(gl.Material material) {
			if(!_frontMaterial.HasValue) {
				_frontMaterial = _sc.FrontMaterial;
			}
			if(!_backMaterial.HasValue) {
				_backMaterial = _sc.BackMaterial;
			}
			_sc.SetMaterial(material);
		}

		public Color Color {
			get { return _sc.Color; }
			set {
				if(!_color.HasValue) { _color = _sc.Color; }
				_sc.Color = value;
			}
		}

		public float PointSize {
			get { return _sc.PointSize; }
			set {
				if(!_pointsize.HasValue) { _pointsize = _sc.PointSize; }
				_sc.PointSize = value;
			}
		}

		public float LineWidth {
			get { return _sc.LineWidth; }
			set {
				if(!_linewidth.HasValue) { _linewidth = _sc.LineWidth; }
				_sc.LineWidth = value;
			}
		}
		
		public PolygonMode PolygonMode {
			get { return _sc.PolygonMode; }
			set {
				if(!_polygonmode.HasValue) { _polygonmode = _sc.PolygonMode; }
				_sc.PolygonMode = value;
			}
		}
		
		
		public LineStipple LineStipple {
			get { return _sc.LineStipple; }
			set {
				if(!_linestipple.HasValue) { _linestipple = _sc.LineStipple; }
				_sc.LineStipple = value;
			}
		}
		
		public bool DepthTest {
			get { return _sc.DepthTest; }
			set {
				if(!_depthtest.HasValue) { _depthtest = _sc.DepthTest; }
				_sc.DepthTest = value;
			}
		}

		public bool DepthMask {
			get { return _sc.DepthMask; }
			set {
				if(!_depthmask.HasValue) { _depthmask = _sc.DepthMask; }
				_sc.DepthMask = value;
			}
		}
		
		public bool StencilTest {
			get { return _sc.StencilTest; }
			set {
				if(!_stenciltest.HasValue) { _stenciltest = _sc.StencilTest; }
				_sc.StencilTest = value;
			}
		}

		public bool Lighting {
			get { return _sc.Lighting; }
			set {
				if(!_lighting.HasValue) { _lighting = _sc.Lighting; }
				_sc.Lighting = value;
			}
		}
		
		public bool Normalization {
			get { return _sc.Normalization; }
			set {
				if(!_normalization.HasValue) { _normalization = _sc.Normalization; }
				_sc.Normalization = value;
			}
		}
		
		public bool AutoNormal {
			get { return _sc.AutoNormal; }
			set {
				if(!_autoNormal.HasValue) { _autoNormal = _sc.AutoNormal; }
				_sc.AutoNormal = value;
			}
		}
		
		public bool BackFaceCulling {
			get { return _sc.BackFaceCulling; }
			set {
				if(!_backfaceculling.HasValue) { _backfaceculling = _sc.BackFaceCulling; }
				_sc.BackFaceCulling = value;
			}
		}
		
		public bool ColorMaterial {
			get {
				return _sc.ColorMaterial;
			}
			set {
				if(!_colormaterial.HasValue) _colormaterial = _sc.ColorMaterial;
				_sc.ColorMaterial = value;
			}
		}

		public uint ShaderProgram {
			get {
				// Reads the program from GL directly rather than through the context.
				return gl.CurrentProgram;
			}
			set {
				// Without GLSL, the new program is ignored and nothing is saved.
				if(gl.GLSLIsAvailable) {
					if(!_shader.HasValue) _shader = gl.CurrentProgram;
					global::MoNo.OpenGL.GL.glUseProgram(value);
				}
			}
		}
		
		public HmMatrix3f Matrix {
			get { return _sc.Matrix; }
			set {
				// Pushes the matrix stack before the first change; Dispose pops it instead of
				// restoring the matrix through the context.
				if(!_matrixPushed) {
					global::MoNo.OpenGL.GL.glPushMatrix();
					_matrixPushed = true;
				}
				_sc.Matrix = value;
			}
		}
		
		/// <summary>
		/// Multiplies onto the current GL matrix after the same one-time push as Matrix.
		/// </summary>
		public void MultMatrix(HmMatrix3f mat) {
			if(!_matrixPushed) {
				global::MoNo.OpenGL.GL.glPushMatrix();
				_matrixPushed = true;
			}
			gl.MultMatrix(mat);
		}

		public void MultMatrix(HmMatrix3d mat) {
			if(!_matrixPushed) {
				global::MoNo.OpenGL.GL.glPushMatrix();
				_matrixPushed = true;
			}
			gl.MultMatrix(mat);
		}

		public void MultMatrix(CodSys3d codsys) {
			// Transposes the coordinate system's globalize matrix and multiplies it in.
			MultMatrix(codsys.ToGlobalizeMatrix().Transpose());
		}
		
		/// <summary>
		/// Runs the decoration's PreDraw at once and then pushes it on the context; the decoration
		/// object is kept for Dispose.
		/// </summary>
		public void EnableDecoration(IDecoration deco) {
			_decorations.Add(deco);
			deco.PreDraw(_sc);
			_sc.PushDecoration(deco);
		}
		#endregion
		
		public void Dispose() {
			// Decorations are popped by their type and finished in the order they were enabled.
			foreach(var deco in _decorations) {
				_sc.PopDecoration(deco.GetType());
				deco.PostDraw(_sc);
			}
			// Only settings written in this scope are restored.
			if(_normal.HasValue) { _sc.Normal = _normal.Value; }
			if(_color.HasValue) { _sc.Color = _color.Value; }
			if(_frontMaterial.HasValue) { _sc.FrontMaterial = _frontMaterial.Value; }
			if(_backMaterial.HasValue) { _sc.BackMaterial = _backMaterial.Value; }
			if(_polygonmode.HasValue) { _sc.PolygonMode = _polygonmode.Value; }
			if(_linestipple.HasValue) { _sc.LineStipple = _linestipple.Value; }
			if(_pointsize.HasValue) { _sc.PointSize = _pointsize.Value; }
			if(_linewidth.HasValue) { _sc.LineWidth = _linewidth.Value; }
			if(_depthtest.HasValue) { _sc.DepthTest = _depthtest.Value; }
			if(_depthmask.HasValue) { _sc.DepthMask = _depthmask.Value; }
			if(_stenciltest.HasValue) { _sc.StencilTest = _stenciltest.Value; }
			if(_lighting.HasValue) { _sc.Lighting = _lighting.Value; }
			if(_normalization.HasValue) { _sc.Normalization = _normalization.Value; }
			if(_autoNormal.HasValue) { _sc.AutoNormal = _autoNormal.Value; }
			if(_backfaceculling.HasValue) { _sc.BackFaceCulling = _backfaceculling.Value; }
			if(_colormaterial.HasValue) { _sc.ColorMaterial = _colormaterial.Value; }
			if(_shader.HasValue) { global::MoNo.OpenGL.GL.glUseProgram(_shader.Value); }
			// The matrix pop comes last, after all other state has been restored.
			if(_matrixPushed) { global::MoNo.OpenGL.GL.glPopMatrix(); }
		}
	}
}
