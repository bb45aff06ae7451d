/*
 * Turns mesh objects, their parts and node graphs into drawable scenes, and reads and writes those
 * types and their textures and materials in a binary form. createNodeScene hands NodeSceneBuilder
 * to memoizeRec, and the builder maps each node's content to a scene: child lists become composite
 * scenes, references become transformed scenes and shapes become mesh object scenes, with a node
 * material wrapping the result. A mesh object scene holds one part scene per part. All its parts
 * share one dictionary of texture objects keyed by image, and the object scene disposes those
 * texture objects. Part drawers draw from pinned arrays and leave out material and texture while
 * the highlight decoration is on the context's stack. Each serializer writes a reference to
 * another object as a session key and lists that object among its dependencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Graphics;
using MoNo.IO;
using GeoCG = MoNo.Geometries.CG;
using MGL = MoNo.OpenGL.MGL;
using ArrayModule = MoNo.Collection.ArrayModule;

namespace MoNo.Geometries.Scenes
{
    public static partial class CG
    {
        /// <summary>
        /// One instance, returned by highlightDecoration on every get, so all callers receive the
        /// same object.
        /// </summary>
        private static readonly IDecoration highlightDecorationInstance = new MeshObjHighlightDecoration();

        /// <summary>
        /// While this decoration is on a scene context's decoration stack, MeshPartDrawer.Invoke
        /// skips the part's material and texture binding.
        /// </summary>
        public static IDecoration highlightDecoration
        {
            get { return highlightDecorationInstance; }
        }

        /// <summary>
        /// Builds the draw closure for one part. Points are gathered through the part's own vertex
        /// list, so the part's triangle, quad and polygon indices refer to positions in that
        /// gathered array and not to the object's full point list.
        /// </summary>
        public static IScene createMeshPartScene(FSharpFunc<GeoCG.TexImage, FSharpOption<MGL.ITextureObject>> tryGetTexObj, Immutarray<Point3f> points, GeoCG.MeshPart part)
        {
            // Example: points has 10 entries and part.Vertices is [4, 7, 2]; partPoints becomes
            // [points[4], points[7], points[2]], so a triangle index 0 draws points[4].
            Point3f[] partPoints = Array.ConvertAll(part.Vertices.__RAW_ARRAY__, index => points[index]);
            // The drawer passes this wrapper's Ptr to the vertex array on every draw, so the
            // wrapper is kept for the scene's lifetime.
            PinnedArray<Point3f> pinnedPoints = PinnedArray.ofArray<Point3f>(partPoints);
            // Optional normals stay None when the part has none, and no array is made for them.
            FSharpOption<PinnedArray<Vector3f>> normals = OptionModule.Map(
                FSharpFunc<Immutarray<Vector3f>, PinnedArray<Vector3f>>.FromConverter(array => PinnedArray.ofArray<Vector3f>(array.__RAW_ARRAY__)),
                part.Normals);
            FSharpOption<PinnedArray<Point2f>> texcods = OptionModule.Map(
                FSharpFunc<GeoCG.TexMap, PinnedArray<Point2f>>.FromConverter(texMap => PinnedArray.ofArray<Point2f>(texMap.TexCoords.__RAW_ARRAY__)),
                part.TexMap);
            // Bind rather than Map, because the lookup may itself give None (for an image that is
            // neither TexImage3b nor TexImage4b). texobj is therefore None either when there is no
            // TexMap or when its image yields no texture object.
            FSharpOption<MGL.ITextureObject> texobj = OptionModule.Bind(
                FSharpFunc<GeoCG.TexMap, FSharpOption<MGL.ITextureObject>>.FromConverter(texMap => tryGetTexObj.Invoke(texMap.TexImage)),
                part.TexMap);
            // The material is converted once here, not on each draw; MGLMaterial.apply still
            // adjusts its alpha per draw.
            FSharpOption<MGL.Material> mat = OptionModule.Map(
                FSharpFunc<GeoCG.Material, MGL.Material>.FromConverter(m => MGLMaterial.ofCGMaterial(m)),
                part.Material);
            // The drawer reads this array as raw uint indices, three per Triangle, so each
            // Triangle is treated as three consecutive vertex indices.
            PinnedArray<GeoCG.Triangle> tris = PinnedArray.ofArray<GeoCG.Triangle>(part.Triangles.__RAW_ARRAY__);
            // Each Quad is read as four consecutive vertex indices in the same way.
            PinnedArray<GeoCG.Quad> quads = PinnedArray.ofArray<GeoCG.Quad>(part.Quads.__RAW_ARRAY__);
            // The drawer captures every array and option, so the part's data is gathered once and
            // reused on every draw.
            var drawer = new MeshPartDrawer(part, pinnedPoints, normals, texcods, texobj, mat, tris, quads);
            // The scene's draw action is drawer.Invoke.
            return GraphicsUT.CreateScene(new Action<ISceneContext>(drawer.Invoke));
        }

        /// <summary>
        /// Every part scene shares one texture map through a single lookup, so two parts with an
        /// equal texture image reuse one texture object. The same map is handed to MeshObjScene,
        /// whose Dispose releases those objects.
        /// </summary>
        public static IBoundedScene createMeshObjScene(GeoCG.MeshObj mobj)
        {
            // Starts empty. It is filled lazily by TextureObjectLookup as part scenes are built
            // below.
            var texObjMap = new Dictionary<GeoCG.TexImage, MGL.ITextureObject>();
            FSharpFunc<GeoCG.TexImage, FSharpOption<MGL.ITextureObject>> tryGetTexObj = new TextureObjectLookup(texObjMap);
            Immutarray<Point3f> points = mobj.Points;
            // Part scenes keep the order of mobj.Parts, which is the order MeshObjScene draws them
            // in.
            IScene[] partScenes = Array.ConvertAll(mobj.Parts.__RAW_ARRAY__, part => createMeshPartScene(tryGetTexObj, points, part));
            var scenes = new Immutarray<IScene>(partScenes);
            // The box covers every point of the object, including any that no part references, and
            // is widened from single to double precision.
            Box3d bbox = MoNo.Extensions.To3d(MoNo.Extensions.GetBoundingBox((IEnumerable<Point3f>)mobj.Points));
            return new MeshObjScene(texObjMap, scenes, bbox);
        }

        /// <summary>
        /// Converts the material and wraps the scene. The wrapper passes draw calls, disposal and
        /// bounds through to the inner scene.
        /// </summary>
        internal static IBoundedScene applyMaterial(IBoundedScene scene, GeoCG.Material mat)
        {
            MGL.Material material = MGLMaterial.ofCGMaterial(mat);
            return new MaterialScene(scene, material);
        }

        /// <summary>
        /// memoizeRec receives NodeSceneBuilder and supplies the function that the builder calls
        /// for child nodes and referenced nodes.
        /// </summary>
        public static IBoundedScene createNodeScene(GeoCG.Node node)
        {
            return GeoCG.NodeModule.memoizeRec<GeoCG.Node, IBoundedScene>(new NodeSceneBuilder()).Invoke(node);
        }

        /// <summary>
        /// Exported as an ISceneFactory through MEF. It builds a mesh object scene and ignores the
        /// extra args.
        /// </summary>
        [Serializable]
        [Export(typeof(ISceneFactory))]
        public class MeshObjSceneFactory : AbstractSceneFactory<GeoCG.MeshObj>
        {
            protected override IScene Create(GeoCG.MeshObj target, object[] args)
            {
                return createMeshObjScene(target);
            }
        }

        /// <summary>
        /// Exported as an ISceneFactory through MEF. It builds a node scene and ignores the extra
        /// args.
        /// </summary>
        [Serializable]
        [Export(typeof(ISceneFactory))]
        public class NodeSceneFactory : AbstractSceneFactory<GeoCG.Node>
        {
            protected override IScene Create(GeoCG.Node target, object[] args)
            {
                return createNodeScene(target);
            }
        }

        /// <summary>
        /// Bundles an array with a GCHandle and the address the drawers read. Equality and hashing
        /// cover all three fields, so two wrappers of equal arrays with different handles or
        /// addresses are not equal.
        /// </summary>
        [Serializable]
        internal sealed class PinnedArray<T> : IEquatable<PinnedArray<T>>, IStructuralEquatable
        {
            /// <summary>
            /// The wrapped elements. Drawers use the array's Length to count indices, and use ptr
            /// for the data itself.
            /// </summary>
            internal Immutarray<T> array;
            /// <summary>
            /// Stored as given. This class never allocates or frees the handle itself.
            /// </summary>
            internal System.Runtime.InteropServices.GCHandle handle;
            /// <summary>
            /// Address of the first element. Enablers and DrawElements cast it to a typed pointer.
            /// </summary>
            internal IntPtr ptr;

            internal Immutarray<T> Array
            {
                get { return array; }
            }

            internal System.Runtime.InteropServices.GCHandle Handle
            {
                get { return handle; }
            }

            internal IntPtr Ptr
            {
                get { return ptr; }
            }

            internal PinnedArray(Immutarray<T> array, System.Runtime.InteropServices.GCHandle handle, IntPtr ptr)
            {
                this.array = array;
                this.handle = handle;
                this.ptr = ptr;
            }

            /// <summary>
            /// Folds the fields in the fixed order ptr, handle, array. Each step adds the field's
            /// hash under comp, plus the running hash shifted left by 6 and right by 2, to a
            /// constant. Reordering the steps changes every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IntPtr>(comp, ptr) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Runtime.InteropServices.GCHandle>(comp, handle) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Immutarray<T>>(comp, array) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            /// <summary>
            /// Uses F#'s generic equality comparer, so the hash agrees with Equals(object).
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Null, or an object of another type, gives false. Otherwise array, handle and ptr are
            /// compared in that order under comp, stopping at the first mismatch.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as PinnedArray<T>;
                if (other == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Immutarray<T>>(comp, array, other.array)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Runtime.InteropServices.GCHandle>(comp, handle, other.handle)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IntPtr>(comp, ptr, other.ptr);
            }

            /// <summary>
            /// Same three comparisons as the comparer overload, but in F#'s equivalence-relation
            /// mode, with no comparer passed in.
            /// </summary>
            public bool Equals(PinnedArray<T> obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Immutarray<T>>(array, obj.array)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.Runtime.InteropServices.GCHandle>(handle, obj.handle)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IntPtr>(ptr, obj.ptr);
            }

            /// <summary>
            /// Casts, then defers to the typed Equals. A non-PinnedArray object is never equal.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var other = obj as PinnedArray<T>;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [Serializable]
        internal partial class MeshObjHighlightDecoration : IDecoration
        {
            /// <summary>
            /// Pushed under its own type, so the part drawers see it while the object is
            /// highlighted.
            /// </summary>
            void IDecoration.PreDraw(ISceneContext sc)
            {
                sc.PushDecoration(this);
            }

            void IDecoration.PostDraw(ISceneContext sc)
            {
                // Pops by type. This must match the type that MeshPartDrawer.Invoke peeks for, or
                // highlighting would not end.
                sc.PopDecoration(typeof(MeshObjHighlightDecoration));
            }
        }

        /// <summary>
        /// An F# function object for OptionModule.Iterate, so the normal array is enabled only when
        /// the part has normals.
        /// </summary>
        [Serializable]
        internal class NormalArrayEnabler : FSharpFunc<PinnedArray<Vector3f>, Unit>
        {
            public MGL.VertexArrayScope vas;

            internal NormalArrayEnabler(MGL.VertexArrayScope vas)
            {
                this.vas = vas;
            }

            public override unsafe Unit Invoke(PinnedArray<Vector3f> normals)
            {
                // The pointer is read on later DrawElements calls, so the array it points into
                // must stay in place while vas is open. Returning null gives F#'s unit value.
                vas.EnableNormal((Vector3f*)normals.Ptr.ToPointer());
                return null;
            }
        }

        /// <summary>
        /// Same pattern as NormalArrayEnabler, for texture coordinates. It runs only when the part
        /// has a TexMap.
        /// </summary>
        [Serializable]
        internal class TexCoordArrayEnabler : FSharpFunc<PinnedArray<Point2f>, Unit>
        {
            public MGL.VertexArrayScope vas;

            internal TexCoordArrayEnabler(MGL.VertexArrayScope vas)
            {
                this.vas = vas;
            }

            public override unsafe Unit Invoke(PinnedArray<Point2f> texcods)
            {
                // Enables the UV array from the pinned coordinates. These are indexed by the same
                // per-part vertex indices as the points.
                vas.EnableUV((Point2f*)texcods.Ptr.ToPointer());
                return null;
            }
        }

        /// <summary>
        /// Lets OptionModule.Iterate apply an optional material to the drawer's pushed scope. It
        /// goes through MGLMaterial.apply, so the scope's current colour alpha can override the
        /// material alpha.
        /// </summary>
        [Serializable]
        internal class ScopeMaterialSetter : FSharpFunc<MGL.Material, Unit>
        {
            public IScope scope;

            internal ScopeMaterialSetter(IScope scope)
            {
                this.scope = scope;
            }

            public override Unit Invoke(MGL.Material m)
            {
                MGLMaterial.apply(scope, m);
                return null;
            }
        }

        /// <summary>
        /// A do-nothing disposable that stands in for a texture binding, so the drawer's using
        /// block is the same whether or not a texture is bound.
        /// </summary>
        [Serializable]
        internal sealed class ScopeDisposable : IDisposable
        {
            void IDisposable.Dispose()
            {
            }
        }

        /// <summary>
        /// Holds the same set of per-part arrays and options as MeshPartDrawer, assigned once in
        /// the constructor.
        /// </summary>
        [Serializable]
        internal sealed class MeshPartResources
        {
            public GeoCG.MeshPart part;
            public PinnedArray<Point3f> points;
            public FSharpOption<PinnedArray<Vector3f>> normals;
            public FSharpOption<PinnedArray<Point2f>> texcods;
            public FSharpOption<MGL.ITextureObject> texobj;
            public FSharpOption<MGL.Material> mat;
            public PinnedArray<GeoCG.Triangle> tris;
            public PinnedArray<GeoCG.Quad> quads;

            public MeshPartResources(GeoCG.MeshPart part, PinnedArray<Point3f> points, FSharpOption<PinnedArray<Vector3f>> normals, FSharpOption<PinnedArray<Point2f>> texcods, FSharpOption<MGL.ITextureObject> texobj, FSharpOption<MGL.Material> mat, PinnedArray<GeoCG.Triangle> tris, PinnedArray<GeoCG.Quad> quads)
            {
                this.part = part;
                this.points = points;
                this.normals = normals;
                this.texcods = texcods;
                this.texobj = texobj;
                this.mat = mat;
                this.tris = tris;
                this.quads = quads;
            }
        }

        [Serializable]
        internal sealed partial class MeshPartDrawer
        {
            /// <summary>
            /// Part whose Polygons are drawn each frame. Triangles and quads come from the pinned
            /// fields below instead.
            /// </summary>
            public GeoCG.MeshPart part;
            /// <summary>
            /// Per-part points, gathered through part.Vertices. All index arrays point into this.
            /// </summary>
            public PinnedArray<Point3f> points;
            public FSharpOption<PinnedArray<Vector3f>> normals;
            public FSharpOption<PinnedArray<Point2f>> texcods;
            /// <summary>
            /// None when the part has no TexMap, or when its image produced no texture object.
            /// </summary>
            public FSharpOption<MGL.ITextureObject> texobj;
            public FSharpOption<MGL.Material> mat;
            public PinnedArray<GeoCG.Triangle> tris;
            public PinnedArray<GeoCG.Quad> quads;

            public MeshPartDrawer(GeoCG.MeshPart part, PinnedArray<Point3f> points, FSharpOption<PinnedArray<Vector3f>> normals, FSharpOption<PinnedArray<Point2f>> texcods, FSharpOption<MGL.ITextureObject> texobj, FSharpOption<MGL.Material> mat, PinnedArray<GeoCG.Triangle> tris, PinnedArray<GeoCG.Quad> quads)
            {
                this.part = part;
                this.points = points;
                this.normals = normals;
                this.texcods = texcods;
                this.texobj = texobj;
                this.mat = mat;
                this.tris = tris;
                this.quads = quads;
            }

            /// <summary>
            /// Draws the triangles, quads and polygons of the part from the pinned arrays. While
            /// the highlight decoration is pushed, the part's material and texture are left out,
            /// so the part shows in the current colour.
            /// </summary>
            internal unsafe void Invoke(ISceneContext sc)
            {
                // Read before pushing the scope, so the check sees the decoration pushed by the
                // highlight PreDraw around this object.
                bool highlighted = sc.PeekDecoration(typeof(MeshObjHighlightDecoration)) != null;
                // The scope is pushed first and disposed last, so any material set below is undone
                // after the vertex array scope closes.
                using (IScope scope = sc.Push())
                using (var vas = new MGL.VertexArrayScope())
                {
                    if (!highlighted)
                    {
                        // Highlighted parts skip this, so they draw in whatever colour is current
                        // in the context.
                        OptionModule.Iterate(new ScopeMaterialSetter(scope), mat);
                    }
                    // Vertices must be enabled before any DrawElements call, because every index
                    // refers into this array.
                    vas.EnableVertex((Point3f*)points.Ptr.ToPointer());
                    OptionModule.Iterate(new NormalArrayEnabler(vas), normals);
                    OptionModule.Iterate(new TexCoordArrayEnabler(vas), texcods);
                    // texobj != null means Some. The bind stays active for all three draw calls
                    // and is released when the using block ends.
                    IDisposable binding = texobj != null && !highlighted ? (IDisposable)texobj.Value.Bind() : new ScopeDisposable();
                    using (binding)
                    {
                        // The count is in indices, not triangles. For example, 5 triangles give 15
                        // uint indices read from tris.Ptr.
                        vas.DrawElements(MoNo.OpenGL.GLPrimType.Triangles, 3 * tris.Array.Length, (uint*)tris.Ptr.ToPointer());
                        // Likewise 4 indices per quad. Zero quads gives a count of 0.
                        vas.DrawElements(MoNo.OpenGL.GLPrimType.Quads, 4 * quads.Array.Length, (uint*)quads.Ptr.ToPointer());
                        // Polygons vary in vertex count, so each one is a separate call with its
                        // own managed index array instead of one pinned buffer.
                        foreach (GeoCG.Polygon polygon in part.Polygons)
                        {
                            vas.DrawElements(MoNo.OpenGL.GLPrimType.Polygon, polygon.Vertices.__RAW_ARRAY__);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores a newly created texture object under its image. TextureObjectLookup calls it only
        /// after TryGetValue has missed, so Dictionary.Add does not meet a duplicate key there.
        /// </summary>
        [Serializable]
        internal class TextureObjectRegistrar : FSharpFunc<MGL.ITextureObject, Unit>
        {
            public Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap;
            public GeoCG.TexImage texImage;

            internal TextureObjectRegistrar(Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap, GeoCG.TexImage texImage)
            {
                this.texObjMap = texObjMap;
                this.texImage = texImage;
            }

            public override Unit Invoke(MGL.ITextureObject texObj)
            {
                texObjMap.Add(texImage, texObj);
                return null;
            }
        }

        [Serializable]
        internal partial class TextureObjectLookup : FSharpFunc<GeoCG.TexImage, FSharpOption<MGL.ITextureObject>>
        {
            /// <summary>
            /// Shared with MeshObjScene, which disposes every value in it.
            /// </summary>
            public Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap;

            internal TextureObjectLookup(Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap)
            {
                this.texObjMap = texObjMap;
            }

            /// <summary>
            /// An image already in the map gives its texture object; another one is made into a
            /// texture object and registered. TexNoImage gives None.
            /// </summary>
            public override FSharpOption<MGL.ITextureObject> Invoke(GeoCG.TexImage texImage)
            {
                MGL.ITextureObject texObj;
                // A hit returns the stored object, so equal images met in later parts reuse one
                // texture object.
                if (texObjMap.TryGetValue(texImage, out texObj))
                {
                    return FSharpOption<MGL.ITextureObject>.Some(texObj);
                }
                // Only these two image cases produce a texture. Any other case yields None and is
                // not stored, so a later lookup of it repeats these type tests.
                var rgb = texImage as GeoCG.TexImage.TexImage3b;
                var rgba = texImage as GeoCG.TexImage.TexImage4b;
                FSharpOption<MGL.ITextureObject> created =
                    rgb != null ? FSharpOption<MGL.ITextureObject>.Some(MGL.CreateTextureObject(rgb.Item1, rgb.Item2.__RAW_ARRAY__)) :
                    rgba != null ? FSharpOption<MGL.ITextureObject>.Some(MGL.CreateTextureObject(rgba.Item1, rgba.Item2.__RAW_ARRAY__)) :
                    null;
                // Registers only when created is Some. None leaves the map unchanged.
                OptionModule.Iterate(new TextureObjectRegistrar(texObjMap, texImage), created);
                return created;
            }
        }

        [Serializable]
        internal sealed partial class MeshObjScene : IBoundedScene
        {
            /// <summary>
            /// Owned by this scene. It contains every texture object created while its part scenes
            /// were built.
            /// </summary>
            public Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap;
            /// <summary>
            /// Drawn in order. Later parts draw over earlier ones where they overlap.
            /// </summary>
            public Immutarray<IScene> scenes;
            /// <summary>
            /// Computed once from the object's points. Both boundary properties derive from it.
            /// </summary>
            public Box3d bbox;

            internal MeshObjScene(Dictionary<GeoCG.TexImage, MGL.ITextureObject> texObjMap, Immutarray<IScene> scenes, Box3d bbox)
            {
                this.texObjMap = texObjMap;
                this.scenes = scenes;
                this.bbox = bbox;
            }

            /// <summary>
            /// No scope is pushed here, so each part scene manages its own state.
            /// </summary>
            void IScene.Draw(ISceneContext sc)
            {
                foreach (IScene scene in scenes)
                {
                    scene.Draw(sc);
                }
            }

            /// <summary>
            /// Releases the texture objects that TextureObjectLookup collected for this object's
            /// parts.
            /// </summary>
            void IDisposable.Dispose()
            {
                foreach (MGL.ITextureObject texObj in texObjMap.Values)
                {
                    ((IDisposable)texObj).Dispose();
                }
            }

            Box3d IBoundary3d.BoundingBox
            {
                get { return bbox; }
            }

            Sphere3d IBoundary3d.BoundingSphere
            {
                // The sphere is derived from the box on every get.
                get { return bbox.BoundingSphere; }
            }
        }

        [Serializable]
        internal sealed partial class MaterialScene : IBoundedScene
        {
            /// <summary>
            /// Inner scene that draws under the material. Disposal and bounds forward to it.
            /// </summary>
            public IBoundedScene scene;
            /// <summary>
            /// Converted material. Its alpha is replaced by the scope's colour alpha when that
            /// alpha is below 255.
            /// </summary>
            public MGL.Material mat;

            internal MaterialScene(IBoundedScene scene, MGL.Material mat)
            {
                this.scene = scene;
                this.mat = mat;
            }

            void IScene.Draw(ISceneContext sc)
            {
                // Pushing a scope limits the material to the inner draw. Disposing the scope
                // restores the previous state.
                using (IScope scope = sc.Push())
                {
                    // Applied before drawing. A highlighted part drawer does not override it, and
                    // a non-highlighted part with its own material does.
                    MGLMaterial.apply(scope, mat);
                    scene.Draw(sc);
                }
            }

            /// <summary>
            /// Disposes the wrapped scene, which in turn releases any texture objects it owns.
            /// </summary>
            void IDisposable.Dispose()
            {
                ((IDisposable)scene).Dispose();
            }

            Box3d IBoundary3d.BoundingBox
            {
                get { return ((IBoundary3d)scene).BoundingBox; }
            }

            Sphere3d IBoundary3d.BoundingSphere
            {
                get { return ((IBoundary3d)scene).BoundingSphere; }
            }
        }

        [Serializable]
        internal sealed partial class TransformedScene : IBoundedScene
        {
            /// <summary>
            /// Local-to-outer transform for the referenced scene.
            /// </summary>
            public CodSys3d codsys;
            public IBoundedScene src;
            /// <summary>
            /// Bounding sphere in the outer frame, computed by NodeSceneBuilder when the scene is
            /// created.
            /// </summary>
            public Sphere3d sphere;

            internal TransformedScene(CodSys3d codsys, IBoundedScene src, Sphere3d sphere)
            {
                this.codsys = codsys;
                this.src = src;
                this.sphere = sphere;
            }

            void IScene.Draw(ISceneContext sc)
            {
                using (IScope scope = sc.Push())
                {
                    // Multiplies codsys into the pushed scope's matrix. The matrix is restored
                    // when the scope is disposed, so siblings are unaffected.
                    scope.MultMatrix(codsys);
                    src.Draw(sc);
                }
            }

            void IDisposable.Dispose()
            {
                ((IDisposable)src).Dispose();
            }

            Box3d IBoundary3d.BoundingBox
            {
                // The box encloses the stored sphere, not the transformed box of the source, so it
                // can be larger than the drawn geometry.
                get { return sphere.BoundingBox; }
            }

            Sphere3d IBoundary3d.BoundingSphere
            {
                get { return sphere; }
            }
        }

        /// <summary>
        /// The step function for memoizeRec. It maps one node to a scene and uses reccall for any
        /// nested node.
        /// </summary>
        [Serializable]
        internal class NodeSceneBuilder : OptimizedClosures.FSharpFunc<FSharpFunc<GeoCG.Node, IBoundedScene>, GeoCG.Node, IBoundedScene>
        {
            internal NodeSceneBuilder()
            {
            }

            public override IBoundedScene Invoke(FSharpFunc<GeoCG.Node, IBoundedScene> reccall, GeoCG.Node node)
            {
                // Content is one of Children, Reference or Shape. The first two are tested with
                // as-casts, and the last is taken as the remaining case.
                GeoCG.Content content = node.Content;
                var children = content as GeoCG.Content.Children;
                var reference = content as GeoCG.Content.Reference;
                IBoundedScene scene;
                if (children != null)
                {
                    // Child scenes keep the order of the node's children. An empty child list
                    // still yields a composite scene.
                    IBoundedScene[] childScenes = Array.ConvertAll(children.Item.__RAW_ARRAY__, child => reccall.Invoke(child));
                    scene = GraphicsUT.CreateCompositeScene((IEnumerable<IBoundedScene>)new Immutarray<IBoundedScene>(childScenes));
                }
                else if (reference != null)
                {
                    CodSys3d codsys = reference.Item2;
                    // The referenced node goes through reccall, so its scene is built from the
                    // same builder as every other node.
                    IBoundedScene src = reccall.Invoke(reference.Item1);
                    Sphere3d srcSphere = ((IBoundary3d)src).BoundingSphere;
                    // Only the centre is mapped through codsys.Globalize. The radius is copied
                    // unchanged.
                    var sphere = new Sphere3d(codsys.Globalize(srcSphere.Center), srcSphere.Radius);
                    scene = new TransformedScene(codsys, src, sphere);
                }
                else
                {
                    // Anything that is neither Children nor Reference is cast to Shape. A
                    // different case would throw InvalidCastException here.
                    scene = createMeshObjScene(((GeoCG.Content.Shape)content).Item);
                }
                // With a node material the scene is wrapped in a MaterialScene. With None the
                // scene is returned as built.
                return OptionModule.DefaultValue<IBoundedScene>(scene, OptionModule.Map(
                    FSharpFunc<GeoCG.Material, IBoundedScene>.FromConverter(mat => applyMaterial(scene, mat)),
                    node.Material));
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class TexImageSerializer : AbstractSerializer<GeoCG.TexImage>
        {
            /// <summary>
            /// Returned as TargetGuid. Each serializer in this file has its own distinct value.
            /// </summary>
            internal Guid targetGuid = new Guid("ECF8F474-86FE-49CC-AC85-B21D2450A93C");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Writes a tag byte: 1 for TexImage3b, 2 for TexImage4b, 0 for any other case. Only
            /// the first two carry a size and pixel array.
            /// </summary>
            public override void WriteTarget(BinaryWriter writer, GeoCG.TexImage target, IWritingSession session)
            {
                var rgb = target as GeoCG.TexImage.TexImage3b;
                var rgba = target as GeoCG.TexImage.TexImage4b;
                if (rgb != null)
                {
                    writer.Write((byte)1);
                    // Size first, then pixels. ReadTarget reads them back in the same order.
                    SerializationExtensions.WriteMonoData<Size2i>(writer, rgb.Item1);
                    SerializationExtensions.WriteMonoArray<Color3b>(writer, rgb.Item2.__RAW_ARRAY__);
                }
                else if (rgba != null)
                {
                    writer.Write((byte)2);
                    SerializationExtensions.WriteMonoData<Size2i>(writer, rgba.Item1);
                    SerializationExtensions.WriteMonoArray<Color4b>(writer, rgba.Item2.__RAW_ARRAY__);
                }
                else
                {
                    writer.Write((byte)0);
                }
            }

            /// <summary>
            /// Mirrors WriteTarget. Any tag other than 1 or 2, not only 0, reads back as TexNoImage
            /// with nothing more consumed.
            /// </summary>
            public override GeoCG.TexImage ReadTarget(BinaryReader reader, IReadingSession session)
            {
                switch (reader.ReadByte())
                {
                    case 1:
                        return GeoCG.TexImage.NewTexImage3b(SerializationExtensions.ReadMonoData<Size2i>(reader), new Immutarray<Color3b>(SerializationExtensions.ReadMonoArray<Color3b>(reader)));
                    case 2:
                        return GeoCG.TexImage.NewTexImage4b(SerializationExtensions.ReadMonoData<Size2i>(reader), new Immutarray<Color4b>(SerializationExtensions.ReadMonoArray<Color4b>(reader)));
                    default:
                        return GeoCG.TexImage.TexNoImage;
                }
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class TexMapSerializer : AbstractSerializer<GeoCG.TexMap>
        {
            internal Guid targetGuid = new Guid("D3A483F5-1821-467A-AB4A-EF56C648DD82");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Lists the image so the session can give it a key before WriteTarget asks for it.
            /// </summary>
            public override IEnumerable<object> GetDependencies(GeoCG.TexMap target)
            {
                yield return target.TexImage;
            }

            public override void WriteTarget(BinaryWriter writer, GeoCG.TexMap target, IWritingSession session)
            {
                // Only the image's key is stored. The image's own bytes come from
                // TexImageSerializer.
                writer.Write(session.GetKey(target.TexImage));
                SerializationExtensions.WriteMonoArray<Point2f>(writer, target.TexCoords.__RAW_ARRAY__);
            }

            /// <summary>
            /// Reads the key and then the coordinates, the order WriteTarget wrote them. The key is
            /// resolved through the session and unboxed as a TexImage.
            /// </summary>
            public override GeoCG.TexMap ReadTarget(BinaryReader reader, IReadingSession session)
            {
                GeoCG.TexImage texImage = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.TexImage>(session.GetObject(reader.ReadInt32()));
                return new GeoCG.TexMap(texImage, new Immutarray<Point2f>(SerializationExtensions.ReadMonoArray<Point2f>(reader)));
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class MaterialSerializer : AbstractSerializer<GeoCG.Material>
        {
            internal Guid targetGuid = new Guid("74F8DEEF-82AA-4821-BABC-77B2DB1A2C83");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Ambient, diffuse and specular colours, then shininess and alpha.
            /// </summary>
            public override void WriteTarget(BinaryWriter writer, GeoCG.Material target, IWritingSession session)
            {
                // Order is fixed: three colours, then shininess and alpha. ReadTarget depends on
                // it.
                SerializationExtensions.WriteMonoData<Color3f>(writer, target.Ambient);
                SerializationExtensions.WriteMonoData<Color3f>(writer, target.Diffuse);
                SerializationExtensions.WriteMonoData<Color3f>(writer, target.Specular);
                writer.Write(target.Shininess);
                writer.Write(target.Alpha);
            }

            public override GeoCG.Material ReadTarget(BinaryReader reader, IReadingSession session)
            {
                // C# evaluates arguments left to right, so the reads happen in the written order:
                // ambient, diffuse, specular, shininess, alpha.
                return new GeoCG.Material(SerializationExtensions.ReadMonoData<Color3f>(reader), SerializationExtensions.ReadMonoData<Color3f>(reader), SerializationExtensions.ReadMonoData<Color3f>(reader), reader.ReadSingle(), reader.ReadSingle());
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class MeshPartSerializer : AbstractSerializer<GeoCG.MeshPart>
        {
            internal Guid targetGuid = new Guid("F4EC4A7C-0B57-439C-BD74-72B373DAAAED");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Only the TexMap and Material are separate objects with keys. Normals are written
            /// inline.
            /// </summary>
            public override IEnumerable<object> GetDependencies(GeoCG.MeshPart target)
            {
                FSharpOption<GeoCG.TexMap> texMap = target.TexMap;
                if (texMap != null)
                {
                    yield return texMap.Value;
                }
                FSharpOption<GeoCG.Material> material = target.Material;
                if (material != null)
                {
                    yield return material.Value;
                }
            }

            public override void WriteTarget(BinaryWriter writer, GeoCG.MeshPart target, IWritingSession session)
            {
                // Layout: name, vertex indices, normals flag and array, TexMap flag and key,
                // Material flag and key, triangles, quads, polygon count, then each polygon's
                // indices.
                writer.Write(target.Name);
                SerializationExtensions.WriteMonoArray<int>(writer, target.Vertices.__RAW_ARRAY__);
                // cd writes a presence byte first, so a reader can tell an absent option from a
                // present one.
                cd(writer, target.Normals, new NormalsWriter(writer));
                cd(writer, target.TexMap, new TexMapKeyWriter(writer, session));
                cd(writer, target.Material, new MaterialKeyWriter(writer, session));
                SerializationExtensions.WriteMonoArray<GeoCG.Triangle>(writer, target.Triangles.__RAW_ARRAY__);
                SerializationExtensions.WriteMonoArray<GeoCG.Quad>(writer, target.Quads.__RAW_ARRAY__);
                // The count is written before the polygons, because each polygon is a separate
                // array of its own length.
                writer.Write(target.Polygons.Length);
                foreach (GeoCG.Polygon polygon in target.Polygons)
                {
                    SerializationExtensions.WriteMonoArray<int>(writer, polygon.Vertices.__RAW_ARRAY__);
                }
            }

            /// <summary>
            /// Reads fields in exactly the order WriteTarget wrote them. Any change to one side
            /// must be matched on the other.
            /// </summary>
            public override GeoCG.MeshPart ReadTarget(BinaryReader reader, IReadingSession session)
            {
                string name = reader.ReadString();
                Immutarray<int> vertices = ArrayModule.toImmutarray<int>().Invoke(SerializationExtensions.ReadMonoArray<int>(reader));
                FSharpOption<Immutarray<Vector3f>> normals = ce(reader, FSharpFunc<Unit, Immutarray<Vector3f>>.FromConverter(
                    _ => ArrayModule.toImmutarray<Vector3f>().Invoke(SerializationExtensions.ReadMonoArray<Vector3f>(reader))));
                FSharpOption<GeoCG.TexMap> texMap = ce(reader, FSharpFunc<Unit, GeoCG.TexMap>.FromConverter(
                    _ => LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.TexMap>(session.GetObject(reader.ReadInt32()))));
                FSharpOption<GeoCG.Material> material = ce(reader, FSharpFunc<Unit, GeoCG.Material>.FromConverter(
                    _ => LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.Material>(session.GetObject(reader.ReadInt32()))));
                Immutarray<GeoCG.Triangle> triangles = ArrayModule.toImmutarray<GeoCG.Triangle>().Invoke(SerializationExtensions.ReadMonoArray<GeoCG.Triangle>(reader));
                Immutarray<GeoCG.Quad> quads = ArrayModule.toImmutarray<GeoCG.Quad>().Invoke(SerializationExtensions.ReadMonoArray<GeoCG.Quad>(reader));
                int polygonCount = reader.ReadInt32();
                // A negative count stops the read with ArgumentException before any array is
                // allocated.
                if (polygonCount < 0)
                {
                    throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count");
                }
                var polygons = new GeoCG.Polygon[polygonCount];
                for (int i = 0; i < polygonCount; i++)
                {
                    // cf reads one polygon's index array per step. The index i is passed but not
                    // used.
                    polygons[i] = cf(reader, i);
                }
                return new GeoCG.MeshPart(name, vertices, normals, texMap, material, triangles, quads, new Immutarray<GeoCG.Polygon>(polygons));
            }
        }

        /// <summary>
        /// Used by cd to write present normals as a plain array.
        /// </summary>
        [Serializable]
        internal class NormalsWriter : FSharpFunc<Immutarray<Vector3f>, Unit>
        {
            public BinaryWriter writer;

            internal NormalsWriter(BinaryWriter writer)
            {
                this.writer = writer;
            }

            public override Unit Invoke(Immutarray<Vector3f> nrms)
            {
                // Writes the whole normals array. ce on the reading side reads it back as one
                // array.
                SerializationExtensions.WriteMonoArray<Vector3f>(writer, nrms.__RAW_ARRAY__);
                return null;
            }
        }

        /// <summary>
        /// Used by cd to write a present TexMap as its session key. The TexMap itself is serialized
        /// separately as a dependency.
        /// </summary>
        [Serializable]
        internal class TexMapKeyWriter : FSharpFunc<GeoCG.TexMap, Unit>
        {
            public BinaryWriter writer;
            public IWritingSession session;

            internal TexMapKeyWriter(BinaryWriter writer, IWritingSession session)
            {
                this.writer = writer;
                this.session = session;
            }

            public override Unit Invoke(GeoCG.TexMap x)
            {
                writer.Write(session.GetKey(x));
                return null;
            }
        }

        /// <summary>
        /// Used by cd to write a present Material as its session key.
        /// </summary>
        [Serializable]
        internal class MaterialKeyWriter : FSharpFunc<GeoCG.Material, Unit>
        {
            public BinaryWriter writer;
            public IWritingSession session;

            internal MaterialKeyWriter(BinaryWriter writer, IWritingSession session)
            {
                this.writer = writer;
                this.session = session;
            }

            public override Unit Invoke(GeoCG.Material x)
            {
                writer.Write(session.GetKey(x));
                return null;
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class MeshObjSerializer : AbstractSerializer<GeoCG.MeshObj>
        {
            internal Guid targetGuid = new Guid("C2474F76-026A-468B-8D56-B859EF1E783F");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Lists each part so that every part has a session key before WriteTarget writes it.
            /// </summary>
            public override IEnumerable<object> GetDependencies(GeoCG.MeshObj target)
            {
                foreach (GeoCG.MeshPart part in target.Parts)
                {
                    yield return part;
                }
            }

            public override void WriteTarget(BinaryWriter writer, GeoCG.MeshObj target, IWritingSession session)
            {
                writer.Write(target.Name);
                SerializationExtensions.WriteMonoArray<Point3f>(writer, target.Points.__RAW_ARRAY__);
                // Stores part keys in part order. ReadTarget resolves them in that same order.
                int[] partKeys = Array.ConvertAll(target.Parts.__RAW_ARRAY__, part => session.GetKey(part));
                SerializationExtensions.WriteMonoArray<int>(writer, partKeys);
            }

            public override GeoCG.MeshObj ReadTarget(BinaryReader reader, IReadingSession session)
            {
                string name = reader.ReadString();
                Immutarray<Point3f> points = ArrayModule.toImmutarray<Point3f>().Invoke(SerializationExtensions.ReadMonoArray<Point3f>(reader));
                int[] partKeys = SerializationExtensions.ReadMonoArray<int>(reader);
                // Each key is resolved through the session and unboxed as a MeshPart, so part
                // order matches the written order.
                GeoCG.MeshPart[] parts = Array.ConvertAll(partKeys, key => LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.MeshPart>(session.GetObject(key)));
                return new GeoCG.MeshObj(name, points, ArrayModule.toImmutarray<GeoCG.MeshPart>().Invoke(parts));
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class NodeSerializer : AbstractSerializer<GeoCG.Node>
        {
            internal Guid targetGuid = new Guid("78AD9B7D-86AF-47DB-A5A8-D2F88EEF6B25");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Content is always listed. The material is listed only when present.
            /// </summary>
            public override IEnumerable<object> GetDependencies(GeoCG.Node target)
            {
                yield return target.Content;
                FSharpOption<GeoCG.Material> material = target.Material;
                if (material != null)
                {
                    yield return material.Value;
                }
            }

            public override void WriteTarget(BinaryWriter writer, GeoCG.Node target, IWritingSession session)
            {
                // Written in the order content key, name, material flag and key. ReadTarget's
                // left-to-right argument evaluation reads them in the same order.
                writer.Write(session.GetKey(target.Content));
                writer.Write(target.Name);
                // The lambda writes a present material as its session key, the same way
                // MaterialKeyWriter does for parts.
                cd(writer, target.Material, FSharpFunc<GeoCG.Material, Unit>.FromConverter(x =>
                {
                    writer.Write(session.GetKey(x));
                    return null;
                }));
            }

            public override GeoCG.Node ReadTarget(BinaryReader reader, IReadingSession session)
            {
                // The argument order must stay content, name, material, because the argument
                // expressions read the stream.
                return new GeoCG.Node(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.Content>(session.GetObject(reader.ReadInt32())), reader.ReadString(), ce(reader, new NodeMaterialReader(reader, session)));
            }
        }

        [Serializable]
        internal partial class NodeMaterialReader : FSharpFunc<Unit, GeoCG.Material>
        {
            public BinaryReader reader;
            public IReadingSession session;

            internal NodeMaterialReader(BinaryReader reader, IReadingSession session)
            {
                this.reader = reader;
                this.session = session;
            }

            /// <summary>
            /// ce calls this only after a nonzero flag. It reads the material's key and resolves it
            /// through the session.
            /// </summary>
            public override GeoCG.Material Invoke(Unit unitVar)
            {
                return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.Material>(session.GetObject(reader.ReadInt32()));
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        public partial class ContentSerializer : AbstractSerializer<GeoCG.Content>
        {
            internal Guid targetGuid = new Guid("BF296881-0FD0-4B04-AA5D-4E488C6F0662");

            public override Guid TargetGuid
            {
                get { return targetGuid; }
            }

            /// <summary>
            /// Yields each child node, the referenced node, or the mesh object, whichever the case
            /// holds.
            /// </summary>
            public override IEnumerable<object> GetDependencies(GeoCG.Content target)
            {
                var children = target as GeoCG.Content.Children;
                var reference = target as GeoCG.Content.Reference;
                if (children != null)
                {
                    foreach (object node in (IEnumerable)children.Item)
                    {
                        yield return node;
                    }
                }
                else if (reference != null)
                {
                    yield return reference.Item1;
                }
                else
                {
                    yield return ((GeoCG.Content.Shape)target).Item;
                }
            }

            /// <summary>
            /// Tags: 1 for Children, 2 for Reference, 0 for Shape. Here 0 is a real case, unlike
            /// TexImage, where 0 means no image.
            /// </summary>
            public override void WriteTarget(BinaryWriter writer, GeoCG.Content target, IWritingSession session)
            {
                var children = target as GeoCG.Content.Children;
                var reference = target as GeoCG.Content.Reference;
                if (children != null)
                {
                    writer.Write((byte)1);
                    // Children are stored as keys in order, and read back in the same order.
                    int[] nodeKeys = Array.ConvertAll(children.Item.__RAW_ARRAY__, node => session.GetKey(node));
                    SerializationExtensions.WriteMonoArray<int>(writer, nodeKeys);
                }
                else if (reference != null)
                {
                    writer.Write((byte)2);
                    writer.Write(session.GetKey(reference.Item1));
                    // The transform is written inline after the referenced node's key. ReadTarget
                    // reads it back as CodSys3d.
                    SerializationExtensions.WriteMonoData(writer, (object)reference.Item2);
                }
                else
                {
                    GeoCG.MeshObj mesh = ((GeoCG.Content.Shape)target).Item;
                    writer.Write((byte)0);
                    // A shape stores only the mesh object's key. The mesh itself is a dependency.
                    writer.Write(session.GetKey(mesh));
                }
            }

            /// <summary>
            /// Reads the tag byte, then the case's fields in written order.
            /// </summary>
            public override GeoCG.Content ReadTarget(BinaryReader reader, IReadingSession session)
            {
                switch (reader.ReadByte())
                {
                    case 0:
                        return GeoCG.Content.NewShape(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.MeshObj>(session.GetObject(reader.ReadInt32())));
                    case 1:
                        int[] nodeKeys = SerializationExtensions.ReadMonoArray<int>(reader);
                        GeoCG.Node[] nodes = Array.ConvertAll(nodeKeys, key => LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.Node>(session.GetObject(key)));
                        return GeoCG.Content.NewChildren(new Immutarray<GeoCG.Node>(nodes));
                    case 2:
                        return GeoCG.Content.NewReference(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<GeoCG.Node>(session.GetObject(reader.ReadInt32())), SerializationExtensions.ReadMonoData<CodSys3d>(reader));
                    default:
                        // Any other tag throws, where TexImageSerializer falls back to TexNoImage
                        // instead.
                        throw new Exception("Serializer of CG.Content: Unknown Content Type");
                }
            }
        }

        /// <summary>
        /// A flag byte (1 present, 0 absent), then the value through write when present.
        /// </summary>
        internal static void cd<T>(BinaryWriter writer, FSharpOption<T> option, FSharpFunc<T, Unit> write)
        {
            // A null option is F#'s None.
            if (option != null)
            {
                writer.Write((byte)1);
                write.Invoke(option.Value);
            }
            else
            {
                writer.Write((byte)0);
            }
        }

        /// <summary>
        /// Reads what cd wrote: any nonzero flag means a value follows, read through read.
        /// </summary>
        internal static FSharpOption<T> ce<T>(BinaryReader reader, FSharpFunc<Unit, T> read)
        {
            if (reader.ReadByte() != 0)
            {
                // Unit is passed as null, F#'s representation of the unit value.
                return FSharpOption<T>.Some(read.Invoke(null));
            }
            return null;
        }

        /// <summary>
        /// Reads one polygon as its array of vertex indices; the index of the polygon is not needed.
        /// </summary>
        internal static GeoCG.Polygon cf(BinaryReader reader, int index)
        {
            return new GeoCG.Polygon(new Immutarray<int>(SerializationExtensions.ReadMonoArray<int>(reader)));
        }

        internal static class MGLMaterial
        {
            /// <summary>
            /// Copies the single alpha into all three colours; other fields keep their defaults.
            /// Example: diffuse (1, 0, 0) with alpha 0.5 gives Color4f(1, 0, 0, 0.5).
            /// </summary>
            internal static MGL.Material ofCGMaterial(GeoCG.Material m)
            {
                MGL.Material result = default(MGL.Material);
                result.Ambient = new Color4f(m.Ambient, m.Alpha);
                result.Diffuse = new Color4f(m.Diffuse, m.Alpha);
                result.Specular = new Color4f(m.Specular, m.Alpha);
                result.Shininess = m.Shininess;
                return result;
            }

            /// <summary>
            /// Keeps each colour's RGB and the shininess, and replaces only the alpha of ambient,
            /// diffuse and specular.
            /// </summary>
            internal static MGL.Material setAlpha(float alpha, MGL.Material src)
            {
                MGL.Material result = src;
                result.Ambient = new Color4f(src.Ambient.ToColor3f(), alpha);
                result.Diffuse = new Color4f(src.Diffuse.ToColor3f(), alpha);
                result.Specular = new Color4f(src.Specular.ToColor3f(), alpha);
                return result;
            }

            internal static void apply(IScope scope, MGL.Material m)
            {
                // Takes the alpha of the scope's current colour. At 255 the material is used as it
                // is; otherwise, for example, 128 gives 128 / 255 ≈ 0.502, which replaces the
                // material's own alpha.
                byte alpha = scope.Color.A;
                // Turned off before setting the material, so the material's colours are used
                // instead of the current colour tracking them.
                scope.ColorMaterial = false;
                scope.SetMaterial(alpha == 255 ? m : setAlpha(alpha / 255f, m));
            }
        }
    }
}
