/*
 * Ties an OpenGL clip plane to the drawing of the World scene location. PreDraw claims a free
 * clip-plane slot and loads Equation into it. PostDraw draws the capping face if requested and
 * then releases the slot. _clipNo carries the claimed slot from one call to the other, with -1
 * meaning no slot is held. The two calls must therefore be paired around the same drawing.
 */
using System;
using System.Linq;
using System.Windows;
using MoNo.CSharpUtils;
using MoNo.Graphics;
using MoNo.OpenGL;
using MoNo.Wpf.Extensions;
using MoNo.Wpf.Sub;

namespace MoNo.Wpf
{
    /// <summary>
    /// Clips geometry drawn in the World scene location with this plane, optionally filling the
    /// cut with a capping face in CappingMaterial.
    /// </summary>
    public class ClipPlane : Decoration
    {
        public static readonly DependencyProperty EquationProperty =
            PropertyHelper<ClipPlane>.Register(o => o.Equation, new Plane3d(CodSys3d.Unit));

        public static readonly DependencyProperty IsEnabledProperty =
            PropertyHelper<ClipPlane>.Register(o => o.IsEnabled, true);

        public static readonly DependencyProperty IsCappedProperty =
            PropertyHelper<ClipPlane>.Register(o => o.IsCapped);

        public static readonly DependencyProperty CappingMaterialProperty =
            PropertyHelper<ClipPlane>.Register(o => o.CappingMaterial);


        public Plane3d Equation
        {
            get { return (Plane3d)GetValue(EquationProperty); }
            set { SetValue(EquationProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool IsCapped
        {
            get { return (bool)GetValue(IsCappedProperty); }
            set { SetValue(IsCappedProperty, value); }
        }

        public Material CappingMaterial
        {
            get { return (Material)GetValue(CappingMaterialProperty); }
            set { SetValue(CappingMaterialProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ClipPlane();
        }

        private int _clipNo = -1;

        public override void PreDraw(ISceneContext sc)
        {
            if ((IsEnabled) && (sc.Location == SceneLocation.World))
            {
                // Picks the lowest slot from 0 to MaxClipPlanes-1 that is not yet enabled. For
                // example, with slots 0 and 1 held by enclosing clip planes, this one takes 2.
                // When every slot is taken the result is -1 and nothing is clipped.
                _clipNo = Enumerable.Range(0, MGL.MaxClipPlanes)
                    .Where(i => !MGL.IsClipPlaneEnabled(i))
                    .TryHead()
                    .GetOr(-1);

                if (_clipNo >= 0)
                {
                    MGL.EnableClipPlane(_clipNo, true);
                    MGL.SetClipPlane(_clipNo, Equation);
                    if (IsCapped)
                    {
                        // Capping is prepared before the geometry is drawn, while the plane is
                        // already active.
                        ClipCapping.PreDraw();
                    }
                }
            }
        }

        public override void PostDraw(ISceneContext sc)
        {
            // Nothing to undo when PreDraw was disabled, ran in another location or found no free
            // slot.
            if (_clipNo < 0) return;

            if (IsCapped)
            {
                // Places the cap using the plane gradient and the origin's projection onto the
                // plane.
                var codsys = new CodSys3d(Equation.Gradient, Equation.Project(Point3d.Zero));
                // Falls back to the default material when CappingMaterial is unset.
                var material = this.ReadValue<Material>(CappingMaterialProperty)
                    .Map(m => m.ToGLMaterial())
                    .GetOr(MoNo.Graphics.Material.Default.ToGLMaterial());
                ClipCapping.PostDraw(sc, _clipNo, codsys, material);
            }

            MGL.EnableClipPlane(_clipNo, false);
            // Resetting marks the slot as released, so a PostDraw without a new PreDraw returns
            // early.
            _clipNo = -1;
        }
    }
}
