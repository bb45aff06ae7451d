/*
 * Provides FSharp.Core function and sequence objects over soups and meshes. The three classes
 * derived from GeneratedSequenceBase<object> are resumable state machines. The base class calls
 * GenerateNext again and again, pc records where it stopped, and current carries each yielded
 * value out through LastGenerated. GetFreshEnumerator starts a new copy at pc 0 over the same
 * target. TriangleSoupSequence yields each triangle of a soup boxed as object, SoupItemsSequence
 * yields the soup's Items collection as one element, and MeshPartsSequence yields a mesh's
 * Vertices and then its Facets. TriangleKeyFunc is a function value that asks an IWritingSession
 * for a triangle's integer key.
 */
namespace Internal
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using MoNo;
    using MoNo.Geometries;
    using MoNo.IO;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core.CompilerServices;
    using CompilationMappingAttribute = global::Microsoft.FSharp.Core.CompilationMappingAttribute;
    using SourceConstructFlags = global::Microsoft.FSharp.Core.SourceConstructFlags;
    
    internal static class Closures
    {
        [global::System.Serializable, global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class TriangleSoupSequence<TPoint> : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<object> where TPoint : struct, global::MoNo.IPoint3d
        {
            /// <summary>
            /// Soup whose Items are enumerated; GetFreshEnumerator copies this reference into each
            /// new instance, so every enumeration of one sequence reads the same soup.
            /// </summary>
            public global::MoNo.Geometries.Soup<global::MoNo.Geometries.Triangle<TPoint>> target;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::MoNo.Immutarray<global::MoNo.Geometries.Triangle<TPoint>> x;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public object current;

            public TriangleSoupSequence(global::MoNo.Geometries.Soup<global::MoNo.Geometries.Triangle<TPoint>> target, global::MoNo.Immutarray<global::MoNo.Geometries.Triangle<TPoint>> x, int pc, object current)
            {
                this.target = target;
                this.x = x;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Return codes follow GeneratedSequenceBase: 0 stops, 1 yields current, and 2
            /// continues with the sequence placed in next. The first call returns 2 with the soup's
            /// items cast to object, so each triangle comes out as its own boxed element.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<object> next)
            {
                switch (this.pc)
                {
                    case 1:
                    {
                        // Drops the reference to the items once they have been handed over, then
                        // moves to the finished state.
                        this.x = null;
                        this.pc = 2;
                    }
                    break;
                    case 2:
                    {
                    }
                    break;
                    default:
                    {
                        this.x = this.target.Items;
                        this.pc = 1;
                        next = global::Microsoft.FSharp.Collections.SeqModule.Cast<object>(this.x);
                        return 2;
                    }
                }

                // Reached from states 1 and 2, so every later call also lands here and returns 0
                // and the sequence stays finished.
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                // Marks the sequence finished; since CheckClose is false there is nothing else to
                // release.
                this.pc = 2;
            }

            public override bool CheckClose
            {
                get
                {
                    // False tells the base class that this sequence has no cleanup to run when it
                    // is closed early.
                    return false;
                }
            }

            public override object LastGenerated
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<object> GetFreshEnumerator()
            {
                // Starts a new enumeration from state 0 over the same soup, leaving this
                // instance's progress untouched.
                return new global::Internal.Closures.TriangleSoupSequence<TPoint>(this.target, null, 0, null);
            }
        }

        /// <summary>
        /// Function value that turns a triangle into the integer key its writing session returns
        /// for it.
        /// </summary>
        [global::System.Serializable]
        internal class TriangleKeyFunc<TPoint> : global::Microsoft.FSharp.Core.FSharpFunc<global::MoNo.Geometries.Triangle<TPoint>,int> where TPoint : struct, global::MoNo.IPoint3d
        {
            /// <summary>
            /// Session queried for keys; it is fixed at construction and shared by every Invoke
            /// call.
            /// </summary>
            public global::MoNo.IO.IWritingSession session;

            internal TriangleKeyFunc(global::MoNo.IO.IWritingSession session)
            {
                this.session = session;
            }

            public override int Invoke(global::MoNo.Geometries.Triangle<TPoint> triangle)
            {
                return this.session.GetKey(triangle);
            }
        }

        [global::System.Serializable, global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SoupItemsSequence<tri> : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<object> where tri : global::MoNo.IBoundary3d
        {
            /// <summary>
            /// Soup whose Items collection is yielded.
            /// </summary>
            public global::MoNo.Geometries.Soup<tri> target;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public object current;

            public SoupItemsSequence(global::MoNo.Geometries.Soup<tri> target, int pc, object current)
            {
                this.target = target;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Yields exactly one element, the soup's Items collection itself rather than the
            /// triangles in it. The first call returns 1 with current set to Items, and the second
            /// moves to state 2 and stops.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<object> next)
            {
                switch (this.pc)
                {
                    case 1:
                    {
                        this.pc = 2;
                    }
                    break;
                    case 2:
                    {
                    }
                    break;
                    default:
                    {
                        this.pc = 1;
                        this.current = this.target.Items;
                        return 1;
                    }
                }

                // Clearing current means LastGenerated no longer returns the Items collection
                // after the sequence has ended.
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                this.pc = 2;
            }

            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }

            public override object LastGenerated
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<object> GetFreshEnumerator()
            {
                return new global::Internal.Closures.SoupItemsSequence<tri>(this.target, 0, null);
            }
        }

        [global::System.Serializable, global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MeshPartsSequence<TVertex> : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<object> where TVertex : struct, global::MoNo.IPoint3d
        {
            /// <summary>
            /// Mesh whose Vertices and Facets are yielded.
            /// </summary>
            public global::MoNo.Geometries.Mesh<TVertex> target;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public object current;

            public MeshPartsSequence(global::MoNo.Geometries.Mesh<TVertex> target, int pc, object current)
            {
                this.target = target;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Yields two elements in a fixed order, one per call: the mesh's Vertices collection,
            /// then its Facets collection. The third call moves to state 3 and returns 0.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<object> next)
            {
                switch (this.pc)
                {
                    case 1:
                    {
                        this.pc = 2;
                        this.current = this.target.Facets;
                        return 1;
                    }
                    case 2:
                    {
                        this.pc = 3;
                    }
                    break;
                    case 3:
                    {
                    }
                    break;
                    default:
                    {
                        this.pc = 1;
                        this.current = this.target.Vertices;
                        return 1;
                    }
                }

                this.current = null;
                return 0;
            }

            public override void Close()
            {
                // Jumps to state 3 so any later GenerateNext call stops at once, even if Facets
                // has not been yielded yet.
                this.pc = 3;
            }

            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }

            public override object LastGenerated
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public override global::System.Collections.Generic.IEnumerator<object> GetFreshEnumerator()
            {
                // Each fresh enumerator begins at state 0, so it yields Vertices first again.
                return new global::Internal.Closures.MeshPartsSequence<TVertex>(this.target, 0, null);
            }
        }
    }
}
