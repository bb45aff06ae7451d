/*
 * Exposes a HalfedgeFace's head and hole flag, and walks its boundary: around hands the head
 * halfedge to Halfedge.aroundFace, and test runs FaceCheck over that same list to check each
 * halfedge refers back to this face.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
    public static class HalfedgeFace
    {
        public static Halfedge<a> head<a>(HalfedgeFace<a> face)
        {
            return face._head;
        }
        public static bool isHole<a>(HalfedgeFace<a> face)
        {
            return face.isHole;
        }
        public static FSharpList<Halfedge<a>> around<a>(HalfedgeFace<a> face){
            return Halfedge.aroundFace(face._head);
        }
        public static void test<a>(HalfedgeFace<a> face)
        {
            var list = Halfedge.aroundFace(face._head);
            // FaceCheck carries the face into the F# function value that SeqModule.Iterate calls
            // once per halfedge, in list order.
            SeqModule.Iterate<Halfedge<a>>(new HalfedgeFace.FaceCheck<a>(face), list);
        }
        [Serializable]
        internal class FaceCheck<a> : FSharpFunc<Halfedge<a>, Unit>
        {
            public HalfedgeFace<a> face;
            internal FaceCheck(HalfedgeFace<a> face)
                : base()
            {
                this.face = face;
            }
            public override Unit Invoke(Halfedge<a> he)
            {
                // Compares with F# generic equality rather than C# ==. Null is how F# represents
                // the Unit result.
                Test.check(LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<HalfedgeFace<a>>(he.face, face));
                return null;
            }
        }

    }
}
