/*
 * A scene draws into an ISceneContext, a decoration brackets drawing with PreDraw and PostDraw,
 * and a factory builds a scene for targets of its TargetType.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using MoNo.OpenGL;
using MoNo.Core;
using static MoNo.OpenGL.MGL;


namespace MoNo.Graphics
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IScene
    {
        void Draw(ISceneContext sc);
    }

    public interface IDecoration
    {
        void PreDraw(ISceneContext sc);
        void PostDraw(ISceneContext sc);
    }

    public interface ISceneFactory
    {
        Type TargetType { get; }
        IScene NewInstance(object target, params object[] args);
    }
}
