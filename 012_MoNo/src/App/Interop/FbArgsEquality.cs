/*
 * Computes hash codes and structural equality for FbArgs values and supplies an F# function object
 * that attaches a texture type to a framebuffer. The hash folds ten fields one after another
 * through Mix, so the field order fixes the result. Two equality checks are offered. One takes an
 * IEqualityComparer and compares clearDepth with plain ==. The other uses F# ER equality and
 * treats two NaN clear depths as equal. Every member works on its arguments alone and shares no
 * state.
 */
using System.Collections;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Graphics;
using MoNo.OpenGL;

namespace App.Interop
{
    internal static class FbArgsEquality
    {
        /// <summary>
        /// Folds one value into a running hash: a fixed constant plus the value plus the old hash
        /// shifted left by 6 and right by 2. For example, Mix(0, 5) gives -1640531527 + 5 =
        /// -1640531522.
        /// </summary>
        static int Mix(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// Starts from 0 and mixes the fields in a fixed order, from clearStencil to
        /// useDepthBuffer. Reordering these calls changes every hash produced. Non-primitive fields
        /// are hashed through the comparer, so the comparer's notion of equality drives their
        /// contribution.
        /// </summary>
        internal static int ComputeHash(IEqualityComparer comp, FbArgs args, Unit unitVar)
        {
            int hash = 0;
            hash = Mix(hash, args.clearStencil);
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, args.clearDepth));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Color4f>(comp, args.clearColor));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Light[]>(comp, args.lights));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<CameraData>(comp, args.camera));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Sphere3d>(comp, args.worldSphere));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Size2i>(comp, args.screenSize));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<GLTextureType>>(comp, args.colorBufferType));
            // The two booleans enter the hash as 1 or 0.
            hash = Mix(hash, args.useStencilBuffer ? 1 : 0);
            hash = Mix(hash, args.useDepthBuffer ? 1 : 0);
            return hash;
        }

        /// <summary>
        /// Short-circuits on the first differing field, checking the cheap boolean first. Here
        /// clearDepth uses plain ==, so two NaN depths compare unequal, unlike in IsEqualTo.
        /// </summary>
        internal static bool AreEqualWithComparer(FbArgs args, FbArgs other, IEqualityComparer comp, Unit unitVar)
        {
            return args.useStencilBuffer == other.useStencilBuffer
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<GLTextureType>>(comp, args.colorBufferType, other.colorBufferType)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Size2i>(comp, args.screenSize, other.screenSize)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Sphere3d>(comp, args.worldSphere, other.worldSphere)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<CameraData>(comp, args.camera, other.camera)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Light[]>(comp, args.lights, other.lights)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Color4f>(comp, args.clearColor, other.clearColor)
                && args.clearDepth == other.clearDepth
                && args.clearStencil == other.clearStencil;
        }

        /// <summary>
        /// Uses F# ER equality for the non-primitive fields, then compares the clear values by
        /// hand.
        /// </summary>
        internal static bool IsEqualTo(FbArgs args, FbArgs other, Unit unitVar)
        {
            if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<GLTextureType>>(args.colorBufferType, other.colorBufferType)
                || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Size2i>(args.screenSize, other.screenSize)
                || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Sphere3d>(args.worldSphere, other.worldSphere)
                || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<CameraData>(args.camera, other.camera)
                || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Light[]>(args.lights, other.lights)
                || !LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Color4f>(args.clearColor, other.clearColor))
            {
                return false;
            }
            double depth = args.clearDepth;
            double otherDepth = other.clearDepth;
            // NaN never equals itself under ==, so a separate case makes two NaN depths count as
            // equal.
            bool depthEqual = (double.IsNaN(depth) && double.IsNaN(otherDepth)) || depth == otherDepth;
            return depthEqual && args.clearStencil == other.clearStencil;
        }

        /// <summary>
        /// An F#-callable function from a texture type to unit that keeps the framebuffer it writes
        /// to.
        /// </summary>
        internal class TextureAttacher : FSharpFunc<GLTextureType, Unit>
        {
            public MGL.IFramebuffer framebuffer;

            internal TextureAttacher(MGL.IFramebuffer framebuffer)
            {
                this.framebuffer = framebuffer;
            }

            public override Unit Invoke(GLTextureType buftype)
            {
                // Each call binds the given texture type to the first color attachment, Color00.
                framebuffer.AssignTexture(GLAttachment.Color00, buftype);
                // F# unit is represented as null here.
                return null;
            }
        }
    }
}
