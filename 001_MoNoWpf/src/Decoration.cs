/*
 * Base for freezable decorations that bracket drawing with PreDraw and PostDraw. Create adapts any
 * plain IDecoration by wrapping it.
 */
using System.Windows;
using MoNo.Graphics;

namespace MoNo.Wpf
{
    public abstract class Decoration : FreezableEx, IDecoration
    {
        public abstract void PreDraw(ISceneContext sc);
        public abstract void PostDraw(ISceneContext sc);

        public static Decoration Create(IDecoration deco)
        {
            return new DecorationWrapper { Body = deco };
        }
    }
}
