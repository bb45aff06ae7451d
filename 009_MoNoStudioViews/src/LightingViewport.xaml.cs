/*
 * Hosts a 3D viewport that shows a unit sphere and an arrow for the light direction, and exposes
 * background, light and material values as dependency properties for binding. The static
 * constructor registers every property through PropertyHelper. All eleven colour, strength and
 * shininess properties share OnViewRefresh, which only repaints; LightDirection instead updates
 * the read-only LightPosition, and LightPosition has no callback. Dragging with the mouse rotates
 * LightDirection step by step and repaints, and the arrow is rebuilt from LightDirection on every
 * draw.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Forms;
using MoNo.Ctrl;
using MoNo.Graphics;
using MoNo.Wpf;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// LightingViewport.xaml の相互作用ロジック
    /// </summary>
    public partial class LightingViewport : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Identifiers are assigned only in the static constructor, which runs before any instance
        /// exists, so the CLR wrappers below can use them freely.
        /// </summary>
        public static readonly DependencyProperty BackgroundTopColorProperty;
        public static readonly DependencyProperty BackgroundBottomColorProperty;

        public static readonly DependencyProperty LightDirectionProperty;
        public static readonly DependencyProperty LightAmbientStrengthProperty;
        public static readonly DependencyProperty LightDiffuseStrengthProperty;
        public static readonly DependencyProperty LightSpecularStrengthProperty;
        public static readonly DependencyProperty SubLightAmbientStrengthProperty;
        public static readonly DependencyProperty SubLightDiffuseStrengthProperty;
        public static readonly DependencyProperty SubLightSpecularStrengthProperty;

        public static readonly DependencyProperty MaterialColorProperty;
        public static readonly DependencyProperty MaterialSpecularStrengthProperty;
        public static readonly DependencyProperty MaterialShininessProperty;

        /// <summary>
        /// The key stays private so that only this class can write LightPosition; outside code sees
        /// just LightPositionProperty, which is taken from the key.
        /// </summary>
        private static readonly DependencyPropertyKey LightPositionPropertyKey;
        public static readonly DependencyProperty LightPositionProperty;

        public Color BackgroundTopColor
        {
            get { return (Color)GetValue(BackgroundTopColorProperty); }
            set { SetValue(BackgroundTopColorProperty, value); }
        }

        public Color BackgroundBottomColor
        {
            get { return (Color)GetValue(BackgroundBottomColorProperty); }
            set { SetValue(BackgroundBottomColorProperty, value); }
        }

        /// <summary>
        /// 光源の向き（鏡面反射の方向）
        /// </summary>
        public Direction3d LightDirection
        {
            get { return (Direction3d)GetValue(LightDirectionProperty); }
            set { SetValue(LightDirectionProperty, value); }
        }

        /// <summary>
        /// 主光源環境光
        /// </summary>
        public Double LightAmbientStrength
        {
            get { return (Double)GetValue(LightAmbientStrengthProperty); }
            set { SetValue(LightAmbientStrengthProperty, value); }
        }

        /// <summary>
        /// 主光源拡散反射
        /// </summary>
        public Double LightDiffuseStrength
        {
            get { return (Double)GetValue(LightDiffuseStrengthProperty); }
            set { SetValue(LightDiffuseStrengthProperty, value); }
        }

        /// <summary>
        /// 主光源鏡面反射
        /// </summary>
        public Double LightSpecularStrength
        {
            get { return (Double)GetValue(LightSpecularStrengthProperty); }
            set { SetValue(LightSpecularStrengthProperty, value); }
        }

        /// <summary>
        /// 追加光源環境光
        /// </summary>
        public Double SubLightAmbientStrength
        {
            get { return (Double)GetValue(SubLightAmbientStrengthProperty); }
            set { SetValue(SubLightAmbientStrengthProperty, value); }
        }

        /// <summary>
        /// 追加光源拡散反射
        /// </summary>
        public Double SubLightDiffuseStrength
        {
            get { return (Double)GetValue(SubLightDiffuseStrengthProperty); }
            set { SetValue(SubLightDiffuseStrengthProperty, value); }
        }

        /// <summary>
        /// 追加光源鏡面反射
        /// </summary>
        public Double SubLightSpecularStrength
        {
            get { return (Double)GetValue(SubLightSpecularStrengthProperty); }
            set { SetValue(SubLightSpecularStrengthProperty, value); }
        }

        /// <summary>
        /// オブジェクトへの照射色
        /// </summary>
        public Color MaterialColor
        {
            get { return (Color)GetValue(MaterialColorProperty); }
            set { SetValue(MaterialColorProperty, value); }
        }

        /// <summary>
        /// オブジェクトへの鏡面反射の強さ
        /// </summary>
        public Double MaterialSpecularStrength
        {
            get { return (Double)GetValue(MaterialSpecularStrengthProperty); }
            set { SetValue(MaterialSpecularStrengthProperty, value); }
        }

        /// <summary>
        /// 物体の輝き指数
        /// </summary>
        public Double MaterialShininess
        {
            get { return (Double)GetValue(MaterialShininessProperty); }
            set { SetValue(MaterialShininessProperty, value); }
        }

        /// <summary>
        /// 光源の座標
        /// </summary>
        public HmCod3d LightPosition
        {
            get { return (HmCod3d)GetValue(LightPositionProperty); }
            // Writes go through the key, and in this class the LightDirection change callback is
            // the only caller.
            private set { SetValue(LightPositionPropertyKey, value); }
        }

        /// <summary>
        /// Clamps strength to 0..1, scales it by 255 and truncates it to a grey with equal
        /// channels. For example, 0.5 gives 127.5, stored as 127, while 1.7 gives 255 and -0.2
        /// gives 0.
        /// </summary>
        internal static Color StrengthToColor(double strength)
        {
            var val = (byte)(System.Math.Max(0, System.Math.Min(strength, 1)) * 0xFF);
            return Color.FromRgb(val, val, val);
        }

        /// <summary>
        /// Generic, so that one method matches every property's ChangedEventArgs type; it ignores
        /// the old and new values and only asks the viewport to repaint.
        /// </summary>
        static void OnViewRefresh<T>(LightingViewport self, PropertyHelper<LightingViewport>.ChangedEventArgs<T> e)
        {
            self.viewport.View.Invalidate();
        }

        public LightingViewport()
        {
            InitializeComponent();
            #region Emulation
            this.viewport.View.Operation = null;
            // The scene graph gets one entry, the sphere; the arrow is not an entry.
            this.viewport.SceneGraph.Entries.Add(new Entry(new WorldSphere()));
            // The arrow is drawn by a callback rather than stored geometry, so every repaint reads
            // the current LightDirection.
            this.viewport.View.Scenes.CameraScenes.Add(this.DrawLightDirectionArrow);
            // Each press hands the operation sequence from OnMouseDown to the default driver,
            // which runs the drag.
            this.viewport.View.Events.MouseDown += (sender, e) => OperationDriver.Default.Run(this.OnMouseDown(sender, e));
            this.viewport.View.Fit();
            #endregion
        }

        /// <summary>
        /// Draws the unit sphere but reports a bounding sphere of radius 2.5 at the origin, and a
        /// box derived from it, so the scene's stated extent leaves room around the drawn sphere.
        /// </summary>
        private class WorldSphere : IScene, IBoundary3d
        {
            public void Draw(ISceneContext con)
            {
                GraphicsUT.Draw(Sphere3d.Unit, con);
            }

            public Box3d BoundingBox
            {
                get { return this.BoundingSphere.BoundingBox; }
            }

            public Sphere3d BoundingSphere
            {
                get
                {
                    return new Sphere3d(Point3d.Zero, 2.5);
                }
            }
        }

        /// <summary>
        /// Builds the arrow in a local frame, with the tip at the origin, the shaft running out to
        /// z = 2 and four barbs 0.3 off the axis at z = 0.8. It then maps each point through a
        /// frame made from the light direction vector and the point at that vector's end.
        /// </summary>
        private void DrawLightDirectionArrow(ISceneContext sc)
        {
            var d = this.LightDirection.ToVector();
            var cs = new CodSys3d(d, new Point3d(d.X, d.Y, d.Z));
            var top = Point3d.Zero;
            var end = new Point3d(0, 0, 2);
            var px1 = new Point3d(0.3, 0, 0.8);
            var px2 = new Point3d(-0.3, 0, 0.8);
            var py1 = new Point3d(0, 0.3, 0.8);
            var py2 = new Point3d(0, -0.3, 0.8);
            top = cs.Globalize(top);
            end = cs.Globalize(end);
            px1 = cs.Globalize(px1);
            px2 = cs.Globalize(px2);
            py1 = cs.Globalize(py1);
            py2 = cs.Globalize(py2);
            // One strip draws everything: end to tip is the shaft, tip-px1-px2-tip is a triangle
            // in the local xz plane, and tip-py1-py2-tip is a triangle in the yz plane.
            sc.DrawLineStrip(gl =>
            {
                gl.Vertices(end, top, px1, px2, top, py1, py2, top);
            });
        }

        /// <summary>
        /// Yields a single LButtonUp operation whose MouseMove handler does the work; pos holds the
        /// last handled cursor position and is captured by the handler, so it carries over from one
        /// event to the next.
        /// </summary>
        IEnumerator<IOperation> OnMouseDown(object sender, MouseEventArgs e)
        {
            var pos = GraphicsUT.ToPoint2i(e.Location);
            var up = new LButtonUp(this.viewport.View);
            up.MouseMove += (sender2, e2) =>
            {
                // A move with no pixel change is skipped, since a zero screen delta would give a
                // zero rotation axis that cannot be normalised.
                if (GraphicsUT.ToPoint2i(e2.Location) != pos)
                {
                    var d = this.viewport.View.Camera.ScreenToWorld(GraphicsUT.ToPoint2i(e2.Location) - pos);
                    // The product of Ez with the world-space drag vector serves as the rotation
                    // axis.
                    var n = Vector3d.Ez * d;
                    // The angle grows with drag length relative to half the viewing depth. For a
                    // drag of world length 1 with depth 4 it is atan2(1, 2), about 0.46 rad or
                    // 26.6 degrees, and for a positive depth it stays below 90 degrees however
                    // long the drag.
                    var angle = System.Math.Atan2(d.Length, 0.5 * this.viewport.View.Camera.ViewingDepth);
                    var r = new Rotation3d(n.Normalize(), angle);
                    // Rotating the current direction, not the one at drag start, makes the steps
                    // accumulate; the explicit Invalidate that follows is needed because the
                    // LightDirection callback does not repaint.
                    this.LightDirection = r.Rotate(this.LightDirection);
                    this.viewport.View.Invalidate();
                    // Resetting pos makes the next event measure only the new movement.
                    pos = GraphicsUT.ToPoint2i(e2.Location);
                }
            };
            yield return up;
        }

        // DependencyPropertyを登録する（主に再描画用）
        static LightingViewport()
        {
            {
                // Every block follows one pattern: it passes a default value, a lambda o =>
                // o.Property built from the getter found by name, and a change callback to
                // PropertyHelper.Register. If a property is renamed without changing its get_
                // string, GetMethod returns null, Expression.Property throws, and the type
                // initialiser fails.
                var defaultVal = Colors.Gray;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                BackgroundTopColorProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Color>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_BackgroundTopColor")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = Colors.Black;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                BackgroundBottomColorProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Color>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_BackgroundBottomColor")), o),
                    defaultVal, OnViewRefresh);
            }

            {
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                // Registered without a default; its callback copies the new direction's vector
                // into LightPosition only when the change carries a new value.
                LightDirectionProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Direction3d>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_LightDirection")), o),
                        (self, e) =>
                        {
                            if (e.HasNewValue)
                            {
                                self.LightPosition = e.NewValue.ToVector();
                            }
                        });
            }
            {
                var defaultVal = 0.0;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                LightAmbientStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_LightAmbientStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.5;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                LightDiffuseStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_LightDiffuseStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.1;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                LightSpecularStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_LightSpecularStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.0;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                SubLightAmbientStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_SubLightAmbientStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.25;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                SubLightDiffuseStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_SubLightDiffuseStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.0;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                SubLightSpecularStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_SubLightSpecularStrength")), o),
                    defaultVal, OnViewRefresh);
            }

            {
                var defaultVal = Colors.DarkSlateBlue;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                MaterialColorProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Color>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_MaterialColor")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 0.2;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                MaterialSpecularStrengthProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_MaterialSpecularStrength")), o),
                    defaultVal, OnViewRefresh);
            }
            {
                var defaultVal = 10.0;
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                MaterialShininessProperty = PropertyHelper<LightingViewport>.Register(
                    Expression.Lambda<Func<LightingViewport, Double>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_MaterialShininess")), o),
                    defaultVal, OnViewRefresh);
            }

            {
                var o = Expression.Parameter(typeof(LightingViewport), "o");
                // RegisterReadOnly returns a key rather than the property itself, and the public
                // identifier is read from the key's DependencyProperty.
                LightPositionPropertyKey = PropertyHelper<LightingViewport>.RegisterReadOnly<HmCod3d>(
                    Expression.Lambda<Func<LightingViewport, HmCod3d>>(
                        Expression.Property(o, typeof(LightingViewport).GetMethod("get_LightPosition")), o));
                LightPositionProperty = LightingViewport.LightPositionPropertyKey.DependencyProperty;
            }
        }
    }
}
