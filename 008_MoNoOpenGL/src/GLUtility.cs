/*
 * Bundles the arguments of the alpha test, stencil test, stencil operation and color mask into
 * small value objects with preset factories. Each static property and factory builds a new
 * instance on every access, so a caller that changes the mutable GLStencilOp fields never alters a
 * preset seen elsewhere.
 */
using System;


namespace MoNo.OpenGL
{
    public class GLAlphaFunc
    {
        public readonly GLTestFunc Func;
        public readonly Clamp Ref;

        public GLAlphaFunc(GLTestFunc func, Clamp refvalue) {
            this.Func = func;
            this.Ref = refvalue;
        }
        /// <summary>
        /// Uses default(Clamp) as the reference, and the EqualZero and NotEqualZero presets rely on
        /// it.
        /// </summary>
        public GLAlphaFunc(GLTestFunc func) : this(func, default(Clamp)) {
        }

        public static GLAlphaFunc Never { get { return new GLAlphaFunc(GLTestFunc.Never); } }
        public static GLAlphaFunc Always { get { return new GLAlphaFunc(GLTestFunc.Always); } }
        public static GLAlphaFunc EqualZero { get { return new GLAlphaFunc(GLTestFunc.Equal); } }
        public static GLAlphaFunc NotEqualZero { get { return new GLAlphaFunc(GLTestFunc.NotEqual); } }

        public static GLAlphaFunc Equal(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.Equal, refvalue); }
        public static GLAlphaFunc NotEqual(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.NotEqual, refvalue); }
        public static GLAlphaFunc Less(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.Less, refvalue); }
        public static GLAlphaFunc Greater(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.Greater, refvalue); }
        public static GLAlphaFunc LessOrEqual(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.LessOrEqual, refvalue); }
        public static GLAlphaFunc GreaterOrEqual(Clamp refvalue) { return new GLAlphaFunc(GLTestFunc.GreaterOrEqual, refvalue); }
    }

    public class GLStencilFunc
    {
        public readonly GLTestFunc Func;
        public readonly int Ref;
        public readonly UInt32 Mask;

        public GLStencilFunc(GLTestFunc func, int refvalue, UInt32 mask) {
            this.Func = func;
            this.Ref = refvalue;
            this.Mask = mask;
        }
        /// <summary>
        /// ~(UInt32)0 is 0xFFFFFFFF, so every stencil bit takes part in the comparison. With mask
        /// 0x0F, a reference of 0x13 would instead be compared as 3 against the low four bits of
        /// the stored value.
        /// </summary>
        public GLStencilFunc(GLTestFunc func, int refvalue) : this(func, refvalue, ~ (UInt32) 0) {
        }
        /// <summary>
        /// Uses reference 0 with the full mask, so EqualZero passes only where the stored stencil
        /// value is 0.
        /// </summary>
        public GLStencilFunc(GLTestFunc func) : this(func, 0) {
        }

        public static GLStencilFunc Never { get { return new GLStencilFunc(GLTestFunc.Never); } }
        public static GLStencilFunc Always { get { return new GLStencilFunc(GLTestFunc.Always); } }
        public static GLStencilFunc EqualZero { get { return new GLStencilFunc(GLTestFunc.Equal); } }
        public static GLStencilFunc NotEqualZero { get { return new GLStencilFunc(GLTestFunc.NotEqual); } }

        public static GLStencilFunc Equal(int refvalue) { return new GLStencilFunc(GLTestFunc.Equal, refvalue); }
        public static GLStencilFunc NotEqual(int refvalue) { return new GLStencilFunc(GLTestFunc.NotEqual, refvalue); }
        public static GLStencilFunc Less(int refvalue) { return new GLStencilFunc(GLTestFunc.Less, refvalue); }
        public static GLStencilFunc Greater(int refvalue) { return new GLStencilFunc(GLTestFunc.Greater, refvalue); }
        public static GLStencilFunc LessOrEqual(int refvalue) { return new GLStencilFunc(GLTestFunc.LessOrEqual, refvalue); }
        public static GLStencilFunc GreaterOrEqual(int refvalue) { return new GLStencilFunc(GLTestFunc.GreaterOrEqual, refvalue); }
    }

    /// <summary>
    /// Fail applies when the stencil test fails, ZFail when the stencil test passes but the depth
    /// test fails, and ZPass when both pass. Each field starts as Keep.
    /// </summary>
    public class GLStencilOp
    {
        public GLStencilAction Fail = GLStencilAction.Keep;
        public GLStencilAction ZFail = GLStencilAction.Keep;
        public GLStencilAction ZPass = GLStencilAction.Keep;

        public GLStencilOp(GLStencilAction fail, GLStencilAction zfail, GLStencilAction zpass) {
            Fail = fail;
            ZFail = zfail;
            ZPass = zpass;
        }
        /// <summary>
        /// Uses one action for all three outcomes, so the result of the depth test no longer
        /// changes what is written.
        /// </summary>
        public GLStencilOp(GLStencilAction action): this(action, action, action) {
        }

        public GLStencilOp() {
        }

        public static GLStencilOp Keep { get { return new GLStencilOp(); } }
    }

    /// <summary>
    /// Because this is a struct, default(GLColorMask) has all four flags false, the same as False;
    /// a true flag lets writes reach that channel.
    /// </summary>
    public struct GLColorMask
    {
        public Boolean R;
        public Boolean G;
        public Boolean B;
        public Boolean A;

        public GLColorMask(Boolean r, Boolean g, Boolean b, Boolean a) {
            this.R = r;
            this.G = g;
            this.B = b;
            this.A = a;
        }

        public static GLColorMask True { get { return new GLColorMask() { R=true, G=true, B=true, A=true }; } }
        public static GLColorMask False { get { return new GLColorMask() { R=false, G=false, B=false, A=false }; } }

        /// <summary>
        /// Inverts each channel, so (true, false, true, true) becomes (false, true, false, false)
        /// and !True equals False.
        /// </summary>
        public static GLColorMask operator !(GLColorMask mask) {
            return new GLColorMask(!mask.R, !mask.G, !mask.B, !mask.A);
        }
    }
}
