/*
 * Exposes a HalfedgeVertex's head halfedge and stored value, and walks the halfedges around it:
 * around hands the head to Halfedge.aroundVertex, and test runs VertexCheck over that same list to
 * check each halfedge's vertex equals this one, matching HalfedgeFace.test.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Geometries
{
    public static class HalfedgeVertex
    {
        public static Halfedge<a> head<a>(HalfedgeVertex<a> vertex)
        {
            return vertex._head;
        }
        public static a value<a>(HalfedgeVertex<a> vertex)
        {
            return vertex._value;
        }
        public static FSharpList<Halfedge<a>> around<a>(HalfedgeVertex<a> vertex){
            return Halfedge.aroundVertex(vertex._head);
        }
        /// <summary>
        /// Only callable when the vertex payload implements IPoint3d; the position is read from the
        /// stored value, not kept on the vertex itself.
        /// </summary>
        public static Point3d position<a>(HalfedgeVertex<a> vertex) where a : IPoint3d
        {
            return vertex._value.Position;
        }
        public static void test<a>(HalfedgeVertex<a> vertex)
        {
            var list = Halfedge.aroundVertex(vertex._head);
            // The list starts from the head, so a vertex whose head is not attached to it fails on
            // the first check.
            SeqModule.Iterate<Halfedge<a>>(new HalfedgeVertex.VertexCheck<a>(vertex), list);
        }

        [Serializable]
        internal class VertexCheck<a> : FSharpFunc<Halfedge<a>, Unit>
        {
            public HalfedgeVertex<a> vertex;
            internal VertexCheck(HalfedgeVertex<a> vertex)
                : base() {
                this.vertex = vertex;
            }
            public override Unit Invoke(Halfedge<a> he) {
                // Each halfedge's vertex field is compared with F# generic equality, and the
                // outcome goes to Test.check.
                Test.check(LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<HalfedgeVertex<a>>(he.vertex, vertex));
                return null;
            }
        }



    }
}
