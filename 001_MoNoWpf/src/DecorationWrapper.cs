/*
 * Lets a plain IDecoration live in a freezable DecorationCollection. It stores the decoration in
 * the Body dependency property and forwards PreDraw and PostDraw to it. With no Body, both calls
 * do nothing.
 */
using System.Windows;
using MoNo.Graphics;

namespace MoNo.Wpf
{
    class DecorationWrapper : Decoration
    {
        public static readonly DependencyProperty BodyProperty =
            PropertyHelper<DecorationWrapper>.Register(o => o.Body);

        public IDecoration Body
        {
            get { return (IDecoration)GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DecorationWrapper();
        }

        public override void PreDraw(ISceneContext sc)
        {
            Body?.PreDraw(sc);
        }

        public override void PostDraw(ISceneContext sc)
        {
            Body?.PostDraw(sc);
        }
    }
}
