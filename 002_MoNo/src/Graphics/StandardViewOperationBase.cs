/*
 * Maps mouse, wheel and touch input to camera rotation, pan, zoom, perspective angle, spin and
 * rectangle focus. A binding lookup checks the temporary bindings before the Setting's abstract
 * queries, and the chosen operation goes through ActiveOperation, which calls ExitOperation and
 * EnterOperation on each change. Button down, button up and the end of each wheel step reset it to
 * None, so OperationExit handlers, AutoFocus among them, run after each drag or wheel step that
 * ran an operation. Zoom bounds come from Setting as absolute scales or percentages of the world
 * sphere radius, and touch input goes to a replaceable TouchOperator.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MoNo.Graphics.Scenes;

namespace MoNo.Graphics
{
	public class StandardViewOperationBase : ViewOperation
	{
		internal override void AttachEventHandlers(IView view) {
			base.AttachEventHandlers(view);
			AdjustCameraForZKeptRotation();
		}
		protected readonly Setting _setting;
		protected TouchOperator TouchOp { get; set; }
		/// <summary>
		/// Last pointer position; move, down and up all update it, so each move handler gets only
		/// the delta since the previous event.
		/// </summary>
		Point2i _pos;
		/// <summary>
		/// Where the last press happened; drag zoom anchors on it, so the zoom centre stays where
		/// the drag began.
		/// </summary>
		Point2i _mouseDownPos;
		ViewOperations _active;
		
		public ViewOperationBindingCollection TemporaryBindings { get { return _tempBindings; } }
		/// <summary>
		/// Consulted before the Setting, so an entry here overrides the Setting's mapping for the
		/// same button and modifier.
		/// </summary>
		readonly ViewOperationBindingCollection _tempBindings = new ViewOperationBindingCollection();

		RubberRectScene _zoomRect = new RubberRectScene();
		
		/// <summary>
		/// Setters keep only the sign: zero and positives store 1, negatives store -1.
		/// </summary>
		public Int32 DragZoomSign { get { return _setting.DragZoomSign; }  set { _setting.DragZoomSign =  value>=0 ? 1 : -1; } }
		public Int32 WheelZoomSign { get { return _setting.WheelZoomSign; }  set { _setting.WheelZoomSign = value>=0 ? 1 : -1; } }
		public ZoomScale LowerZoomScale { get { return _setting.LowerZoomScale; }  set { _setting.LowerZoomScale = value; } }
		public ZoomScale UpperZoomScale { get { return _setting.UpperZoomScale; }  set { _setting.UpperZoomScale = value; } }
		public Double ZoomSpeed { get { return _setting.ZoomSpeed; }  set { _setting.ZoomSpeed = value; } }

		/// <summary>
		/// Used as the atan2 denominator in rotation, so a drag of this many camera units turns 45
		/// degrees. ViewingScale 10 and ViewingDepth 8 give 0.5 * min(10, 4) = 2.
		/// </summary>
		protected virtual Double RotationRadius {
			get { return 0.5 * Math.Min(Camera.ViewingScale, Camera.ViewingDepth/2); }
		}
		public Boolean AutoFocus { get { return _setting.AutoFocus; }  set { _setting.AutoFocus = value; } }
		public Boolean ZoomToMousePosition { get { return _setting.ZoomToMousePosition; }  set { _setting.ZoomToMousePosition = value; } }
		public Boolean ZKeptRotation { get { return _setting.ZKeptRotation; }  set { _setting.ZKeptRotation = value; } }

		protected void ClampViewingScale() {
			Camera.ViewingScale = ClampViewingScale( Camera.ViewingScale );
		}
		Double ClampViewingScale(Double scale) {
			var lower = GetScale( _setting.LowerZoomScale );
			var upper = GetScale( _setting.UpperZoomScale );
			
			var range = new Range(lower, upper);
			return range.Clamp(scale);
		}
		/// <summary>
		/// Zoom-to-pointer steps use this to skip a step whose predicted scale would leave the
		/// bounds, rather than zooming towards the pointer and then clamping.
		/// </summary>
		Boolean InViewingScaleRange(Double scale) {
			var lower = GetScale( _setting.LowerZoomScale );
			var upper = GetScale( _setting.UpperZoomScale );
			
			var range = new Range(lower, upper);
			return range.Interior(scale);
		}
		/// <summary>
		/// Percent values scale the world sphere radius, so the bounds follow the scene: 1000% with
		/// radius 5 gives 1000 * 0.01 * 5 = 50. Absolute values pass through unchanged.
		/// </summary>
		Double GetScale( ZoomScale scale ) {
			var s = scale.Value;
			if( scale.IsPercent )
				s *= 0.01 * Camera.WorldSphere.Radius;
			return s;
		}

		/// <summary>
		/// With ZKeptRotation on, rebuilds the frame from the axes Ez * N and N times that, keeping
		/// the origin and negating the second axis if its Z is negative. If the first product's
		/// length is 1e-6 or less, the frame is left unchanged.
		/// </summary>
		void AdjustCameraForZKeptRotation() {
			if( ZKeptRotation ) {
				var ps = Camera.ViewingPos;
				var ez = Vector3d.Ez * ps.N;
				if( ez.Length > 1e-6 ) {
					var v = ps.N * ez;
					if( v.Z < 0 )
						v = -v;

					Camera.ViewingPos = new CodSys3d(ez, v, ps.O);
				}
			}
		}
		
		#region Setting
		[TypeConverter( typeof(ZoomScaleTypeConverter) )]
		public struct ZoomScale {
			public Double Value;
			public Boolean IsPercent;

			public override string ToString() {
				return IsPercent ? String.Format("{0}%",Value) : Value.ToString();
			}
		}

		class ZoomScaleTypeConverter : TypeConverter {
			public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType) {
				if (sourceType == typeof(string))
					return true;

				return base.CanConvertFrom(context, sourceType);
			}
			/// <summary>
			/// Trims, strips a trailing % and parses the rest: "50%" gives 50 as a percentage, and
			/// "2.5" gives an absolute 2.5. On a parse failure it returns the property's current
			/// value through the context, leaving the setting unchanged.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
				if( value is string ) {
					var text = ((string)value).Trim();
					var zs = new ZoomScale { IsPercent = text.EndsWith("%") };
					if( zs.IsPercent ) text = text.Substring(0, text.Length - 1);

					var converted = Double.TryParse(text, out zs.Value);
					return converted ? zs : context.PropertyDescriptor.GetValue(context.Instance);
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		public abstract class Setting
		{
			public Int32 DragZoomSign = 1;
			public Int32 WheelZoomSign = 1;
			public ZoomScale LowerZoomScale = new ZoomScale { Value = 0.01, IsPercent = true };
			public ZoomScale UpperZoomScale = new ZoomScale { Value = 1000, IsPercent = true };
			public Boolean AutoFocus = true;
			public Boolean ZoomToMousePosition = true;

			
			public abstract ViewOperations QueryOperation(MouseButtons button, Keys modifier);
			public abstract ViewOperations QueryWheelOperation(Keys modifier);

			private Boolean _zKeptRotation;
			public Boolean ZKeptRotation {
				get { return _zKeptRotation; }
				set {
					if( _zKeptRotation != value ) {
						_zKeptRotation = value;
						if( ZKeptRotationChanged != null )
							ZKeptRotationChanged(this, EventArgs.Empty);
					}
				}
			}
			internal event EventHandler ZKeptRotationChanged;

			public Double ZoomSpeed = 1.0;
		}
		#endregion

		public StandardViewOperationBase(Setting setting) {
			_setting = setting;
			TouchOp = new DefaultTouchOperator(this);
			
			_setting.ZKeptRotationChanged += delegate { AdjustCameraForZKeptRotation(); };
			// With AutoFocus on, after any non-rotation operation on an orthographic camera, the
			// frame origin moves to the world point under the screen centre and orientation R is
			// kept; an 800x600 screen gives the centre (400, 300). If no point is found, the
			// camera stays.
			OperationExit += delegate {
				if( AutoFocus && !Camera.Perspective && _active != ViewOperations.Rotation )
				{
					var scrSize = Camera.ScreenSize;
					var scrCentre = GeomUT.P(scrSize.X / 2, scrSize.Y / 2);

					var onp = GraphicsUT.GetWorldPosition(View, scrCentre);
					if( onp.HasValue ) {
						Camera.ViewingPos = new CodSys3d(Camera.ViewingPos.R, onp.Value);
						View.Invalidate();
					}
				}
			};
		}

		/// <summary>
		/// Exits the old operation before entering the new one. Assigning the current value does
		/// nothing, so a drag that re-assigns on every move enters only once.
		/// </summary>
		ViewOperations ActiveOperation
		{
			get { return _active; }
			set {
				if( _active != value ) {
					if( _active != ViewOperations.None )
						ExitOperation();
					_active = value;
					if( _active != ViewOperations.None )
						EnterOperation();
				}
			}
		}
		
		ViewOperations QueryOperation( MouseButtons button, Keys modifier ) {
			var op = _tempBindings.QueryOperation(button, modifier);
			return op == null ? _setting.QueryOperation(button,modifier) : op.Operation;
		}
		ViewOperations QueryWheelOperation( Keys modifier ) {
			var op = _tempBindings.QueryWheelOperation(modifier);
			return op == null ? _setting.QueryWheelOperation(modifier) : op.Operation;
		}

		/// <summary>
		/// With ZKeptRotation, horizontal drag turns about world Z in camera coordinates and
		/// vertical drag about camera X, and when V's Z goes negative the frame is rebuilt from U
		/// and V.To2d().To3d(). Otherwise the axis is Ez * drag and the angle is atan2(drag length,
		/// RotationRadius).
		/// </summary>
		protected virtual void Rotation( Vector2i mouseMove )
		{
			if( ZKeptRotation ) {
				var mmc = Camera.ScreenToCamera(mouseMove);
				var ez = Camera.WorldToCamera(Vector3d.Ez);
				Camera.Rotate(ez, -Math.Atan2(mmc.X, RotationRadius));
				Camera.Rotate( Vector3d.Ex, Math.Atan2(mmc.Y, RotationRadius));
				if( Camera.ViewingPos.V.Z < 0 ) {
					var u = Camera.ViewingPos.U;
					var v = Camera.ViewingPos.V.To2d().To3d();
					Camera.ViewingPos = new CodSys3d( u,  v, Camera.ViewingPos.O );
				}
			} else {
				var mmc = Camera.ScreenToCamera(mouseMove);
				var k = (Vector3d.Ez * mmc).Normalize();
				Camera.Rotate(k, -Math.Atan2(mmc.Length, RotationRadius) );
			}
		}
		protected virtual void Pan(Vector2i mouseMove) {
			Camera.Pan(-mouseMove);
		}
		/// <summary>
		/// The factor is (height + sign * dy * speed) / height, so 600, 30, 1 and 1 give 1.05. With
		/// ZoomToMousePosition the step is skipped when ViewingScale / fac would leave the bounds;
		/// the clamp runs in both modes.
		/// </summary>
		protected virtual void Zoom(Vector2i mouseMove) {
			Double wh = Camera.ScreenSize.Y;
			var fac = (wh + DragZoomSign * mouseMove.Y * ZoomSpeed)/wh;
			if( ZoomToMousePosition ) {
				if( InViewingScaleRange(Camera.ViewingScale / fac) )
					Camera.Zoom(fac, _mouseDownPos);
			} else
				Camera.Zoom(fac);

			ClampViewingScale();
		}
		/// <summary>
		/// Acts only in perspective mode: the tangent of the viewing angle is scaled by (height +
		/// dy) / height, so tangent 0.5 with height 600 and dy 60 becomes 0.55.
		/// </summary>
		protected virtual void Perspective(Vector2i mouseMove) {
			if( Camera.Perspective ) {
				var angle = Math.Tan(Camera.ViewingAngle);
				Double wh = Camera.ScreenSize.Y;
				angle *= (wh + mouseMove.Y)/wh;
				Camera.ViewingAngle = Math.Atan(angle);				
			}
		}
		/// <summary>
		/// Without ZKeptRotation, U and V turn about the view normal N by the angle between from
		/// and to as seen from the screen centre, with the origin kept. With it, spin is a plain
		/// Rotation.
		/// </summary>
		protected virtual void Spin( Point2i from, Point2i to ) {
			if( ZKeptRotation )
				Rotation(to - from);
			else {
				var h = Camera.ScreenSize;
				var p0 = GeomUT.P( 0.5*(h.X), 0.5*(h.Y) );
				var fromVec = (Point2d)from - p0;
				var toVec = (Point2d)to - p0;
				var csys = Camera.ViewingPos;
				var rot = new Rotation3d( csys.N, Vector2d.AngleOf(fromVec,toVec) );
				var newCSys = new CodSys3d( rot.Rotate( csys.U ), rot.Rotate( csys.V ), csys.O );
				Camera.ViewingPos = newCSys;
			}
		}

		/// <summary>
		/// Each wheel event is a whole operation: the finally block resets to None and repaints
		/// even if a step throws, so exit handlers still run after a failed step.
		/// </summary>
		protected override void OnMouseWheel(Keys modifier, Int32 delta)
		{
			try {
				var op = QueryWheelOperation(modifier);
				switch( op ) {
				case ViewOperations.Zoom : {   ActiveOperation =ViewOperations.Zoom;
						// The factor is 0.9 to the power sign * sign(delta): delta +120 with sign
						// 1 gives 0.9, -120 gives about 1.111, and 0 gives 1. The zoom is anchored
						// on _pos, the last pointer position.
						var fac = Math.Pow(0.9, WheelZoomSign * Math.Sign(delta));
						
						if( ZoomToMousePosition ) {
							if( InViewingScaleRange(Camera.ViewingScale / fac) )
								Camera.Zoom(fac, _pos);
						}
						else
							Camera.Zoom(fac);
						ClampViewingScale();
					} break;
				case ViewOperations.Perspective : {     ActiveOperation =ViewOperations.Perspective;
						var angle = Math.Tan(Camera.ViewingAngle) * (delta > 0 ? 0.9 : 1.1);
						Camera.ViewingAngle = Math.Atan(angle);
					} break;
				default:
					Console.WriteLine("StandardViewOperation: Not Implemented");
					break;
				}
			}
			finally {
				ActiveOperation = ViewOperations.None;
				View.Invalidate();
			}
		}

		/// <summary>
		/// The operation is re-queried on each move, so changing buttons or modifiers mid-drag
		/// exits the old operation and enters the new one. Events at the same position are dropped.
		/// </summary>
		protected override void OnMouseMove(MouseButtons button, Keys modifier, Point2i pos) {
			if( pos == _pos )
				return;

			ActiveOperation = QueryOperation(button, modifier);
			
			switch( ActiveOperation ) {
			case ViewOperations.Zoom :       Zoom(pos - _pos);        View.Invalidate();  break;
			case ViewOperations.Pan :        Pan(pos - _pos);         View.Invalidate();  break;
			case ViewOperations.Perspective :    Perspective(pos - _pos); View.Invalidate(); break;
			case ViewOperations.Rotation :   Rotation(pos - _pos);    View.Invalidate();  break;
			case ViewOperations.Spin :       Spin(_pos,pos); View.Invalidate(); break;
			case ViewOperations.Focus :
				if( _zoomRect.Active ) {
					_zoomRect.OnMouseMove(pos);
					View.DrawScreenScene(_zoomRect);
				}
				break;
			}
			_pos = pos;
		}
		protected override void OnMouseDown(MouseButtons button, Keys modifier, Point2i pos) {
			ActiveOperation = ViewOperations.None;
			if( QueryOperation(button, modifier) == ViewOperations.Focus )
				_zoomRect.OnMouseDown(pos);
			_pos = pos;
			_mouseDownPos = pos;
		}
		protected override void OnMouseUp(MouseButtons button, Keys modifier, Point2i pos)
		{
			if( _zoomRect.Active && QueryOperation(button,modifier) == ViewOperations.Focus ) {
				ActiveOperation = ViewOperations.Focus;
				_zoomRect.OnMouseUp(pos);
				
				var depth = View.SceneContext.GetDepth( _zoomRect.Rectangle );
				// GetDepth gives uint.MaxValue when nothing lies in the rectangle, and then only
				// the rectangle is erased.
				if( depth != uint.MaxValue ) {
					var frame = new CameraData(Camera);

					var center = _zoomRect.Rectangle.Center;
					frame.ViewingPos = new CodSys3d(frame.ViewingPos.R, Camera.ScreenToWorld(center,depth));

					var scrSize = Camera.ScreenSize;
					var rectSize = _zoomRect.Rectangle.Size;
					
					// Scale shrinks by the rectangle's larger relative side: 200x100 on 800x600
					// gives max(0.25, 0.167) = 0.25. Ratios of 0.01 or less only recentre.
					var ratio = Math.Max((Double)rectSize.X/(Double)scrSize.X, (Double)rectSize.Y/(Double)scrSize.Y);
					if( ratio > 0.01 )
						frame.ViewingScale *= ratio;

					frame.ViewingScale = ClampViewingScale(frame.ViewingScale);
					
					GraphicsUT.RunViewAnimation(View, frame, 400);
				}
				else {
					// doesn't zoom just remove zoom rectangle
					View.Invalidate();
				}
			}

			ActiveOperation = ViewOperations.None;
			_pos = pos;
		}
		protected override void OnPaint() {
			if( _zoomRect.Active ) {
				_zoomRect.OnPaint();
				View.DrawScreenScene(_zoomRect);
			}
		}

		#region Touch
		/// <summary>
		/// Truncating integer average: (1,1) and (2,2) give (1,1). An empty array divides by zero,
		/// so callers pass at least one point.
		/// </summary>
		static Point2i GetCentroid( params Point2i[] points ) {
			int x=0, y=0;
			foreach( var p in points ) {
				x += p.X;
				y += p.Y;
			}
			return new Point2i(x/points.Length, y/ points.Length);
		}
		protected override bool OnTouched(TouchOperation op, Point2i p) {
			return TouchOp.OnTouched(op,p);
		}
		protected override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2) {
			return TouchOp.OnTouched(op,p1,p2);
		}
		protected override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2, Point2i p3) {
			return TouchOp.OnTouched(op,p1,p2,p3);
		}

		protected class TouchOperator {
			public virtual Boolean OnTouched( TouchOperation op, Point2i p ) { return false; }
			public virtual Boolean OnTouched( TouchOperation op, Point2i p1, Point2i p2 ) { return false; }
			public virtual Boolean OnTouched( TouchOperation op, Point2i p1, Point2i p2, Point2i p3) { return false; }
		}
		class TouchOperatorBase : TouchOperator{
			protected readonly StandardViewOperationBase _self;
			protected TouchOperatorBase( StandardViewOperationBase self ) {
				_self = self;
			}
		}
		// default
		class DefaultTouchOperator : TouchOperatorBase
		{
			/// <summary>
			/// Previous finger positions. Its length (0, 2 or 3) marks the active gesture, and
			/// moves are ignored until a Down with the same finger count fills it.
			/// </summary>
			Point2i[] _touchPos = new Point2i[0];

			public DefaultTouchOperator(StandardViewOperationBase self) : base(self) {	}

			/// <summary>
			/// Two fingers pan, spin and zoom at once: pan follows the centroid, spin turns about
			/// the eye line through the new centroid, and zoom uses the change in finger distance
			/// over the mean screen side. With 800x600 that side is 700, and a distance growing
			/// from 100 to 135 at speed 1 gives (700 + 70) / 700 = 1.1.
			/// </summary>
			public override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2) {
				switch( op ) {
				case TouchOperation.Move:
					if( _touchPos.Length == 2 ) {
						var zoomPos = GetCentroid( p1, p2);
						
						var nextCentroid = zoomPos - GetCentroid(_touchPos); // mv vec
						_self.Pan(nextCentroid);

						
						var line3d = _self.Camera.GetEyeshotLine( GraphicsUT.ToDrawingPoint(zoomPos) );
						var rotateAt = new Rotation3d( -line3d.Direction, Vector2d.AngleOf( _touchPos[0]-zoomPos, p1-nextCentroid-zoomPos) );
						var csys = _self.Camera.ViewingPos;
						csys = new CodSys3d(
							rotateAt.Rotate(csys.U),
							rotateAt.Rotate(csys.V),
							line3d.Origin + rotateAt.Rotate(csys.O - line3d.Origin)
						);
						_self.Camera.ViewingPos = csys;
						
						var wh = (_self.Camera.ScreenSize.X + _self.Camera.ScreenSize.Y) / 2.0;
						var fac = (wh + 2 * _self.ZoomSpeed * ((p2-p1).Length - (_touchPos[1] - _touchPos[0]).Length)) / wh;
						_self.Camera.Zoom(fac, zoomPos);
						_self.ClampViewingScale();
					
						_touchPos[0] = p1;
						_touchPos[1] = p2;

						_self.View.Invalidate();
					}
					break;
				case TouchOperation.Down:
					_touchPos = new[] { p1, p2 };
					_self._zoomRect.Clear();
					_self.EnterOperation();
					break;
				case TouchOperation.Up :
					_touchPos = new Point2i[0];
					_self.ExitOperation();
					break;
				}
				return true;
			}
			public override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2, Point2i p3) {
				switch( op ) {
				case TouchOperation.Move:
					if( _touchPos.Length == 3 ) {
						_self.Rotation(GetCentroid(p1, p2, p3) - GetCentroid(_touchPos));
						_touchPos[0] = p1;
						_touchPos[1] = p2;
						_touchPos[2] = p3;
						_self.View.Invalidate();
					}
					break;
				case TouchOperation.Down:
					_touchPos = new[] { p1, p2, p3 };
					_self._zoomRect.Clear();
					_self.EnterOperation();
					break;
				case TouchOperation.Up :
					_touchPos = new Point2i[0];
					_self.ExitOperation();
					break;
				}
				return true;
			}
		}


		class TouchOperator1 : TouchOperatorBase
		{
			Point2i[] _touchPos = new Point2i[0];

			public TouchOperator1(StandardViewOperationBase self) : base(self) {	}

			enum TwoFingerViewOpType { Rotation, Spin, Zoom, None }
			TwoFingerViewOpType _twoFingerViewOpType;
			/// <summary>
			/// v0 and v1 are the finger displacements and v is their difference, re-expressed along
			/// and across the finger line. Under 50 units of total travel gives None; a difference
			/// under 0.7 of the travel means the fingers moved together, so Rotation; otherwise the
			/// larger component picks Zoom or Spin. Fingers at (0,0) and (100,0) moving by (-30,0)
			/// and (30,0) give v = (60,0) and ratio 1, so Zoom.
			/// </summary>
			static TwoFingerViewOpType JudgeTwoFingerViewOpType( Point2d p1, Point2d p2, Point2d q1, Point2d q2) {
				var v0 = q1-p1;
				var v1 = q2-p2;
				var v = v1 - v0;

				var p0 = (p2-p1).Normalize();
				var u0 = new Vector2d(-p0.Y, p0.X);
				v = new Vector2d( Vector2d.Dot(v, p0), Vector2d.Dot(v, u0) );

				// no move
				if( v0.Length+v1.Length < 50 )
					return TwoFingerViewOpType.None;
				// ratio of perpendicular
				if( v.Length / (v0.Length + v1.Length) < 0.7 )
					return TwoFingerViewOpType.Rotation;

				if( Math.Abs(v.X) > Math.Abs(v.Y) )
					return TwoFingerViewOpType.Zoom;
				else
					return TwoFingerViewOpType.Spin;
			}
			
			public override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2) {
				switch( op ) {
				case TouchOperation.Move:
					if( _touchPos.Length == 2 ) {
						// Stored positions update only once a type is chosen, so travel
						// accumulates from the touch-down points until it passes the 50-unit
						// threshold.
						if( _twoFingerViewOpType == TwoFingerViewOpType.None )
							_twoFingerViewOpType = JudgeTwoFingerViewOpType( _touchPos[0], _touchPos[1], p1, p2 );
						if( _twoFingerViewOpType != TwoFingerViewOpType.None ) {
							var c = GetCentroid(p1, p2);
							switch( _twoFingerViewOpType ) {
							case TwoFingerViewOpType.Rotation :
								_self.Rotation(c - GetCentroid(_touchPos));
								break;
							case TwoFingerViewOpType.Spin : {
								var ncent = c - GetCentroid(_touchPos[0], _touchPos[1]);
								var line3d = _self.Camera.GetEyeshotLine( GraphicsUT.ToDrawingPoint(c) );
								var rotate = new Rotation3d( -line3d.Direction, Vector2d.AngleOf( _touchPos[0]-c, p1-ncent-c) );
								var csys = _self.Camera.ViewingPos;
								csys = new CodSys3d(
									rotate.Rotate(csys.U),
									rotate.Rotate(csys.V),
									line3d.Origin + rotate.Rotate(csys.O - line3d.Origin)
								);
								_self.Camera.ViewingPos = csys;
							} break;
							case TwoFingerViewOpType.Zoom : {
								var wh = (_self.Camera.ScreenSize.X + _self.Camera.ScreenSize.Y) / 2.0;
								var fac = (wh + 2 * _self.ZoomSpeed * ((p2-p1).Length - (_touchPos[1] - _touchPos[0]).Length)) / wh;
								_self.Camera.Zoom(fac, c);
								_self.ClampViewingScale();
							} break;
							}

							_touchPos[0] = p1;
							_touchPos[1] = p2;
							
							_self.View.Invalidate();
						}
					}
					else {
						_touchPos = new[] { p1, p2 };
						_self._zoomRect.Clear();
						_self.EnterOperation();
					}
					break;
				case TouchOperation.Down:
					_touchPos = new[] { p1, p2 };
					_twoFingerViewOpType = TwoFingerViewOpType.None;
					_self._zoomRect.Clear();
					_self.EnterOperation();
					break;
				case TouchOperation.Up :
					_touchPos = new Point2i[0];
					_self.ExitOperation();
					break;
				}
				return true;
			}
			public override bool OnTouched(TouchOperation op, Point2i p1, Point2i p2, Point2i p3) {
				switch( op ) {
				case TouchOperation.Move:
					if( _touchPos.Length == 3 ) {
						// Three fingers pan here, where the default operator rotates.
						_self.Pan(GetCentroid(p1, p2, p3) - GetCentroid(_touchPos));
						_touchPos[0] = p1;
						_touchPos[1] = p2;
						_touchPos[2] = p3;
						_self.View.Invalidate();
					}
					else {
						_touchPos = new[] { p1, p2, p3 };
						_self.EnterOperation();
					}
					break;
				case TouchOperation.Down:
					_touchPos = new[] { p1, p2, p3 };
					_self._zoomRect.Clear();
					_self.EnterOperation();
					break;
				case TouchOperation.Up :
					_touchPos = new Point2i[0];
					_self.ExitOperation();
					break;
				}
				return true;
			}
		}
		#endregion
	}
}
