/*
 * A decoration that switches the scene context's polygon mode while something is drawn and puts
 * the earlier mode back afterwards. PreDraw and PostDraw must be called as a pair.
 */
namespace MoNo.Graphics
{
	public class PolygonStyle : IDecoration {
		/// <summary>
		/// Read only in the constructor, so changing it affects only styles created afterwards.
		/// </summary>
		internal static PolygonStyles DefaultShaderApplicableFlag = PolygonStyles.Face;
		
		public PolygonStyle() : this(PolygonStyles.Face) { }
		
		public PolygonStyle(PolygonStyles flag) {
			Flag = flag;
			ShaderApplicableFlag = DefaultShaderApplicableFlag;
		}

		public PolygonStyles Flag { get; set; }

		public bool DrawFace {
			get { return (Flag & PolygonStyles.Face) != 0; }
			set {
				if(value) Flag |= PolygonStyles.Face;
				else Flag &= ~PolygonStyles.Face;
			}
		}

		public bool DrawEdge {
			get { return (Flag & PolygonStyles.Edge) != 0; }
			set {
				if(value) Flag |= PolygonStyles.Edge;
				else Flag &= ~PolygonStyles.Edge;
			}
		}
		
		public bool DrawVertex {
			get { return (Flag & PolygonStyles.Vertex) != 0; }
			set {
				if(value) Flag |= PolygonStyles.Vertex;
				else Flag &= ~PolygonStyles.Vertex;
			}
		}
		
		public PolygonStyles ShaderApplicableFlag { get; set; }

		/// <summary>
		/// Holds a single saved mode, so a second PreDraw before PostDraw overwrites it.
		/// </summary>
		PolygonMode _mode;
		
		public void PreDraw(ISceneContext sc) {
			_mode = sc.PolygonMode;
			// Face wins over Edge. Point is chosen whenever neither Face nor Edge is set, whether
			// or not Vertex is on.
			sc.PolygonMode = DrawFace ? PolygonMode.Fill : DrawEdge ? PolygonMode.Line : PolygonMode.Point;
		}
		
		public void PostDraw(ISceneContext sc) {
			sc.PolygonMode = _mode;
		}
	}
}
