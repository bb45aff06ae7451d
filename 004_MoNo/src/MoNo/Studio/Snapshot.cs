/*
 * Converts between an immutable record snapshot of a scene tree and the mutable WPF-side entry
 * nodes, and gives those records structural equality, hashing and binary serialization. toEntry
 * and toEntries turn snapshot entries into W.Entry nodes, and ofEntries wraps W.Entry nodes into a
 * SceneGraph. Material, Entry and SceneGraph are read-only records: every field is set once in the
 * constructor and only exposed through getters. The small FSharpFunc subclasses are function
 * objects passed to ListModule, SeqModule and OptionModule, and many of them just forward to the
 * static conversion methods. The three serializers are exported as ISerializer; the entry and
 * scene readers resolve child records through integer ids handed to the reading session.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using MoNo.Graphics;
using MoNo.IO;
using MoNo.Wpf;
using W = MoNo.Wpf;

namespace MoNo.Studio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
    using IntrinsicFunctions = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Snapshot
    {
        /// <summary>
        /// Folds the hash of every Entry field into one int, in reverse declaration order:
        /// polygonStyle first and payload last. Each step is a = constant + (fieldHash + (a
        /// &lt;&lt; 6) + (a &gt;&gt; 2)), so both the field order and the comparer change the
        /// result. Entry.GetHashCode(comp) calls it, and that comparer is passed down to every
        /// field, including the child list. The Unit argument is not read.
        /// </summary>
        internal static int ComputeEntryHash(IEqualityComparer comp, Entry @this, Unit unitVar)
        {
            // Starting from zero makes the shift terms vanish on the first step, so the first
            // field's hash plus the constant is the seed for the rest.
            int a = 0;
            // Worked number: with a = 0 and a polygonStyle hash of 7, a becomes -1640531527 + 7 =
            // -1640531520. Later lines mix this value in through the left shift and the
            // sign-keeping right shift.
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<PolygonStyles>>(comp, @this.polygonStyle) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<LineStipple>>(comp, @this.lineStipple) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<float>>(comp, @this.lineWidth) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<float>>(comp, @this.pointSize) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ITransform3d>>(comp, @this.transform) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.backMaterial) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.frontMaterial) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.material) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<bool>>(comp, @this.colorMaterial) + ((a << 6) + (a >> 2)));
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Color>>(comp, @this.color) + ((a << 6) + (a >> 2)));
            // The two flags go in as 1 or 0, so toggling either flag changes the hash even when
            // every option is the same.
            a = -1640531527 + ((@this.isVisible ? 1 : 0) + ((a << 6) + (a >> 2)));
            a = -1640531527 + ((@this.isEnabled ? 1 : 0) + ((a << 6) + (a >> 2)));
            // The child list hashes each child Entry with the same comparer, which leads back here
            // for each nested entry, so the cost grows with the size of the whole subtree.
            a = -1640531527 + (@this.children.GetHashCode(comp) + ((a << 6) + (a >> 2)));
            // The payload is hashed as a plain object through the comparer, so its own hashing
            // rules decide how two payloads spread.
            a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<object>(comp, @this.payload) + ((a << 6) + (a >> 2)));
            return a;
        }

        /// <summary>
        /// Builds a new mutable W.Entry tree from an immutable snapshot entry, recursing through
        /// the children so that the returned node owns freshly built child nodes. Options become
        /// nulls: value-type options become empty Nullable values and reference options become null
        /// references.
        /// </summary>
        public static W.Entry toEntry(Entry src)
        {
            W.Entry result = new W.Entry();
            // Plain assignment, so the new node and the snapshot refer to the same payload object.
            result.Object = src.payload;
            // Each child goes through EntryToWpfConverter, which calls back into toEntry. The
            // recursion is as deep as the tree, and children keep their list order.
            FSharpList<W.Entry> mapping = ListModule.Map<Entry, W.Entry>((FSharpFunc<Entry, W.Entry>)new EntryToWpfConverter(), src.children);
            // The collection is read once and captured by the adder, so all converted children
            // land in this node's own collection.
            EntryCollection objectArg = ((Node)result).Entries;
            // Children are added one by one in list order. The whole mapped list is built first,
            // so every child subtree is complete before anything is added.
            ListModule.Iterate<W.Entry>((FSharpFunc<W.Entry, Unit>)new EntryCollectionAdder(objectArg), mapping);
            ((Node)result).IsEnabled = src.isEnabled;
            ((Node)result).IsVisible = src.isVisible;
            ((Node)result).Color = OptionModule.ToNullable<Color>(src.color);
            ((Node)result).ColorMaterial = OptionModule.ToNullable<bool>(src.colorMaterial);
            ((Node)result).Material = OptionModule.ToObj<W.Material>(OptionModule.Map<Material, W.Material>((FSharpFunc<Material, W.Material>)new MaterialToWpfConverter(), src.material));
            ((Node)result).FrontMaterial = OptionModule.ToObj<W.Material>(OptionModule.Map<Material, W.Material>((FSharpFunc<Material, W.Material>)new FrontMaterialToWpfConverter(), src.frontMaterial));
            ((Node)result).BackMaterial = OptionModule.ToObj<W.Material>(OptionModule.Map<Material, W.Material>((FSharpFunc<Material, W.Material>)new BackMaterialToWpfConverter(), src.backMaterial));
            ((Node)result).Transform = OptionModule.ToObj<ITransform3d>(src.transform);
            ((Node)result).PointSize = OptionModule.ToNullable<float>(src.pointSize);
            ((Node)result).LineWidth = OptionModule.ToNullable<float>(src.lineWidth);
            ((Node)result).LineStipple = OptionModule.ToNullable<LineStipple>(src.lineStipple);
            ((Node)result).PolygonStyle = OptionModule.ToNullable<PolygonStyles>(src.polygonStyle);
            // The root node is returned once all its children and properties are set.
            return result;
        }
        /// <summary>
        /// SeqModule.ToList reads the input sequence fully into a list before anything is mapped.
        /// EntrySnapshotBuilder is then applied to each element, and the resulting list becomes the
        /// scene's top-level entries in the same order.
        /// </summary>
        public static SceneGraph ofEntries(IEnumerable<W.Entry> src)
        {
            // An empty input gives a SceneGraph holding an empty list, not null.
            return new SceneGraph(ListModule.Map<W.Entry, Entry>((FSharpFunc<W.Entry, Entry>)new EntrySnapshotBuilder(), SeqModule.ToList<W.Entry>(src)));
        }
        /// <summary>
        /// Maps the top-level entries one by one with EntryToWpfMapper, keeping their order. An
        /// empty scene gives an empty list.
        /// </summary>
        public static FSharpList<W.Entry> toEntries(SceneGraph src)
        {
            return ListModule.Map<Entry, W.Entry>((FSharpFunc<Entry, W.Entry>)new EntryToWpfMapper(), src.entries);
        }

        /// <summary>
        /// Immutable record of the lighting colours and shininess of a surface. Equality and
        /// hashing compare every one of the five fields.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Material : IEquatable<Material>, IStructuralEquatable
        {
            /// <summary>
            /// Each backing field is hidden from the debugger view, so the values show through the
            /// public getters instead.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color ambientColor;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color diffuseColor;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color specularColor;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color emissionColor;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal float shininess;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Color Ambient
            {
                get
                {
                    return ambientColor;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Color Diffuse
            {
                get
                {
                    return diffuseColor;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Color Specular
            {
                get
                {
                    return specularColor;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public Color Emission
            {
                get
                {
                    return emissionColor;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public float Shininess
            {
                get
                {
                    return shininess;
                }
            }
            /// <summary>
            /// Stores each argument unchanged. No range is checked, so any float, including NaN or
            /// a negative value, is accepted as shininess.
            /// </summary>
            public Material(Color ambient, Color diffuse, Color specular, Color emission,
              float shininess)
            {
                ambientColor = ambient;
                diffuseColor = diffuse;
                specularColor = specular;
                emissionColor = emission;
                this.shininess = shininess;
            }
            /// <summary>
            /// Uses the same fold as the entry hash, over shininess, emission, specular, diffuse
            /// and ambient, in that order.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int a = 0;
                    // Worked number: starting from a = 0, a shininess hash of h gives -1640531527
                    // + h, and each colour then folds into that value.
                    a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<float>(comp, shininess) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, emissionColor) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, specularColor) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, diffuseColor) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Color>(comp, ambientColor) + ((a << 6) + (a >> 2)));
                    return a;
                }
                else
                {
                    // The zero result belongs to a null receiver, which a normal instance call
                    // cannot produce.
                    return 0;
                }
            }
            /// <summary>
            /// Uses F#'s generic equality comparer, so the plain hash agrees with the structural
            /// Equals below.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Comparer-based equality. The colours go through the comparer, but shininess uses
            /// plain ==, so two materials whose shininess is NaN are unequal here.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // A null argument or one of another type fails the cast and returns false.
                    Material a = obj as Material;
                    if (a != null)
                    {
                        // The checks run ambient, diffuse, specular, emission, then shininess, and
                        // stop at the first mismatch.
                        if (HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, ambientColor, a.ambientColor))
                        {
                            if (HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, diffuseColor, a.diffuseColor))
                            {
                                if (HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, specularColor, a.specularColor))
                                {
                                    if (HashCompare.GenericEqualityWithComparerIntrinsic<Color>(comp, emissionColor, a.emissionColor))
                                    {
                                        return shininess == a.shininess;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Builds a new instance on every read: gray ambient, diffuse and specular colours,
            /// black emission, and shininess 10.
            /// </summary>
            public static Material Default
            {
                get
                {
                    return new Material(Colors.Gray, Colors.Gray, Colors.Gray, Colors.Black, 10.0f);
                }
            }
            /// <summary>
            /// Typed equality with ER semantics. Unlike the comparer overload, it treats two NaN
            /// shininess values as equal.
            /// </summary>
            public bool Equals(Material obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (HashCompare.GenericEqualityERIntrinsic<Color>(ambientColor, obj.ambientColor))
                        {
                            if (HashCompare.GenericEqualityERIntrinsic<Color>(diffuseColor, obj.diffuseColor))
                            {
                                if (HashCompare.GenericEqualityERIntrinsic<Color>(specularColor, obj.specularColor))
                                {
                                    if (HashCompare.GenericEqualityERIntrinsic<Color>(emissionColor, obj.emissionColor))
                                    {
                                        // Copies shininess into locals so the NaN test can look at
                                        // each value alone.
                                        float a = shininess;
                                        float b = obj.shininess;
                                        bool e;
                                        // A float is unequal to itself only when it is NaN, so e
                                        // is true only when both sides are NaN.
                                        if (a != a)
                                        {
                                            e = !(b == b);
                                        }
                                        else
                                        {
                                            e = false;
                                        }
                                        if (e)
                                        {
                                            // Both NaN counts as equal. Returning a == b here
                                            // would give false.
                                            return true;
                                        }
                                        else
                                        {
                                            // Otherwise ordinary float equality decides, so 0.0
                                            // and -0.0 are equal.
                                            return a == b;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Only another Material can be equal. The call goes to the typed overload, so the NaN
            /// rule above applies.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Material a = obj as Material;
                if (a != null)
                {
                    return Equals(a);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Immutable node of the scene snapshot. It holds an arbitrary payload, an ordered child
        /// list, two flags, and optional render settings where None, stored as null, means the
        /// setting is not given.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Entry : IEquatable<Entry>, IStructuralEquatable
        {
            /// <summary>
            /// Arbitrary object. It may be null, as in Default.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal object payload;
            /// <summary>
            /// Ordered child entries. Equality and hashing recurse through it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<Entry> children;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isEnabled;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isVisible;
            /// <summary>
            /// The option fields use null to mean None. toEntry relies on this when it maps them to
            /// null or to empty Nullable values.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Color> color;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<bool> colorMaterial;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Material> material;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Material> frontMaterial;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Material> backMaterial;
            /// <summary>
            /// The transform stays a reference: toEntry and the serializer hand the same instance
            /// on.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<ITransform3d> transform;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<float> pointSize;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<float> lineWidth;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<LineStipple> lineStipple;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<PolygonStyles> polygonStyle;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public object Object
            {
                get
                {
                    return payload;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpList<Entry> Entries
            {
                get
                {
                    return children;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpOption<Color> Color
            {
                get
                {
                    return color;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public FSharpOption<bool> ColorMaterial
            {
                get
                {
                    return colorMaterial;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public FSharpOption<Material> Material
            {
                get
                {
                    return material;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public FSharpOption<Material> FrontMaterial
            {
                get
                {
                    return frontMaterial;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public FSharpOption<Material> BackMaterial
            {
                get
                {
                    return backMaterial;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public FSharpOption<ITransform3d> Transform
            {
                get
                {
                    return transform;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public FSharpOption<float> PointSize
            {
                get
                {
                    return pointSize;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 11)]
            public FSharpOption<float> LineWidth
            {
                get
                {
                    return lineWidth;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 12)]
            public FSharpOption<LineStipple> LineStipple
            {
                get
                {
                    return lineStipple;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 13)]
            public FSharpOption<PolygonStyles> PolygonStyle
            {
                get
                {
                    return polygonStyle;
                }
            }
            /// <summary>
            /// Stores every argument unchanged, with no null or range checks. A null list here
            /// would make the later hash and equality calls on children throw.
            /// </summary>
            public Entry(object @object, FSharpList<Entry> entries, bool isEnabled, bool isVisible, FSharpOption<Color> color,
              FSharpOption<bool> colorMaterial, FSharpOption<Material> material, FSharpOption<Material> frontMaterial, FSharpOption<Material> backMaterial, FSharpOption<ITransform3d> transform,
              FSharpOption<float> pointSize, FSharpOption<float> lineWidth, FSharpOption<LineStipple> lineStipple, FSharpOption<PolygonStyles> polygonStyle)
            {
                payload = @object;
                children = entries;
                this.isEnabled = isEnabled;
                this.isVisible = isVisible;
                this.color = color;
                this.colorMaterial = colorMaterial;
                this.material = material;
                this.frontMaterial = frontMaterial;
                this.backMaterial = backMaterial;
                this.transform = transform;
                this.pointSize = pointSize;
                this.lineWidth = lineWidth;
                this.lineStipple = lineStipple;
                this.polygonStyle = polygonStyle;
            }
            /// <summary>
            /// Passes null where the helper expects Unit, which is how F# represents the unit
            /// value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    return ComputeEntryHash(comp, this, null);
                }
                return 0;
            }
            /// <summary>
            /// Uses the generic equality comparer, so it agrees with the typed Equals for ordinary
            /// values.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Comparer-based structural equality. It checks payload, children, the two flags,
            /// colour and colourMaterial in that order and returns false at the first mismatch.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    Entry a = obj as Entry;
                    if (a != null)
                    {
                        if (HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, payload, a.payload))
                        {
                            FSharpList<Entry> b = children;
                            FSharpList<Entry> e = a.children;
                            // The child list compares element by element with the same comparer,
                            // which recurses into this method for each nested entry.
                            if (b.Equals((object)e, comp))
                            {
                                if (isEnabled == a.isEnabled)
                                {
                                    if (isVisible == a.isVisible)
                                    {
                                        if (HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Color>>(comp, color, a.color))
                                        {
                                            if (HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<bool>>(comp, colorMaterial, a.colorMaterial))
                                            {
                                                // When those fields match, vl gives the result for
                                                // this pair and comparer.
                                                return vl(this, a, comp, null);
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Builds a new entry on every read: null payload, empty child list, enabled and
            /// visible, and every optional setting None.
            /// </summary>
            public static Entry Default
            {
                get
                {
                    // The empty list comes from ListModule.Empty, so Entries is never null on a
                    // default entry.
                    return new Entry((object)null, ListModule.Empty<Entry>(),
                      true, true, null,
                      null, null, null, null, null, null,
                      null, null, null);
                }
            }
            /// <summary>
            /// Typed equality with ER semantics. It checks payload, children and the two flags
            /// before handing the rest to vm.
            /// </summary>
            public bool Equals(Entry obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (HashCompare.GenericEqualityERIntrinsic<object>(payload, obj.payload))
                        {
                            if (HashCompare.GenericEqualityERIntrinsic<FSharpList<Entry>>(children, obj.children))
                            {
                                if (isEnabled == obj.isEnabled)
                                {
                                    if (isVisible == obj.isVisible)
                                    {
                                        // The result comes from vm once payload, children and
                                        // flags all match.
                                        return vm(this, obj, null);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// A null or non-Entry argument is unequal. Otherwise the typed overload decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Entry a = obj as Entry;
                if (a != null)
                {
                    return Equals(a);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Root record of a snapshot: an ordered list of top-level entries. Equality and hashing go
        /// through that list.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SceneGraph : IEquatable<SceneGraph>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<Entry> entries;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpList<Entry> Entries
            {
                get
                {
                    return entries;
                }
            }
            /// <summary>
            /// Stores the list unchanged. ofEntries and the scene reader both pass freshly built
            /// lists.
            /// </summary>
            public SceneGraph(FSharpList<Entry> entries)
            {
                this.entries = entries;
            }
            /// <summary>
            /// A single fold step over the entry list's hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int a = 0;
                    // Worked number: a is still 0, so a list hash of 100 gives -1640531527 + 100 =
                    // -1640531427.
                    a = -1640531527 + (entries.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                    return a;
                }
                else
                {
                    return 0;
                }
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// A non-SceneGraph or null argument is unequal. Otherwise the two entry lists compare
            /// element by element with the given comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    SceneGraph a = obj as SceneGraph;
                    if (a != null)
                    {
                        FSharpList<Entry> b = entries;
                        FSharpList<Entry> e = a.entries;
                        return b.Equals((object)e, comp);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Typed equality compares the entry lists with ER semantics, which reaches
            /// Entry.Equals(Entry) for each pair.
            /// </summary>
            public bool Equals(SceneGraph obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return HashCompare.GenericEqualityERIntrinsic<FSharpList<Entry>>(entries, obj.entries);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Routes to the typed overload when the argument is a SceneGraph.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                SceneGraph a = obj as SceneGraph;
                if (a != null)
                {
                    return Equals(a);
                }
                else
                {
                    return false;
                }
            }
        }

        [Serializable]
        internal partial class WpfToMaterialMapper : FSharpFunc<W.Material, Material>
        {
            internal WpfToMaterialMapper()
            {
            }
        }

        [Serializable]
        internal partial class OptionMaterialMapMapper : FSharpFunc<FSharpOption<W.Material>, FSharpOption<Material>>
        {
            /// <summary>
            /// Material conversion function held by this object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<W.Material, Material> mapping;
            internal OptionMaterialMapMapper(FSharpFunc<W.Material, Material> mapping)
            {
                this.mapping = mapping;
            }
        }

        [Serializable]
        internal partial class MaterialToOptionMapper : FSharpFunc<W.Material, FSharpOption<Material>>
        {
            /// <summary>
            /// Option-to-option function that this object holds for later calls.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<W.Material>, FSharpOption<Material>> g;

            internal MaterialToOptionMapper(FSharpFunc<FSharpOption<W.Material>, FSharpOption<Material>> g)
            {
                this.g = g;
            }
        }

        [Serializable]
        internal partial class EntrySnapshotMapper : FSharpFunc<W.Entry, Entry>
        {
            internal EntrySnapshotMapper()
            {
            }
        }

        /// <summary>
        /// Function object that lets ListModule.Map call toEntry on each child snapshot.
        /// </summary>
        [Serializable]
        internal class EntryToWpfConverter : FSharpFunc<Entry, W.Entry>
        {
            internal EntryToWpfConverter()
            {
            }

            /// <summary>
            /// Recursion point for toEntry: each call converts one whole child subtree.
            /// </summary>
            public override W.Entry Invoke(Entry src)
            {
                return toEntry(src);
            }
        }

        /// <summary>
        /// Function object that appends each converted node to the collection captured when it was
        /// created.
        /// </summary>
        [Serializable]
        internal class EntryCollectionAdder : FSharpFunc<W.Entry, Unit>
        {
            /// <summary>
            /// The collection of the node under construction in toEntry.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public EntryCollection objectArg;
            internal EntryCollectionAdder(EntryCollection objectArg)
            {
                this.objectArg = objectArg;
            }

            /// <summary>
            /// Adds the node and returns null, the unit value that FSharpFunc&lt;_, Unit&gt;
            /// expects.
            /// </summary>
            public override Unit Invoke(W.Entry arg00)
            {
                objectArg.Add(arg00);
                return null;
            }
        }

        /// <summary>
        /// Function object used by OptionModule.Map for the main material. It runs only when the
        /// option is Some.
        /// </summary>
        [Serializable]
        internal class MaterialToWpfConverter : FSharpFunc<Material, W.Material>
        {
            internal MaterialToWpfConverter()
            {
            }

            public override W.Material Invoke(Material src)
            {
                // Forwards to toMaterial, so all three material converters produce the same result
                // for the same input.
                return toMaterial(src);
            }
        }

        /// <summary>
        /// Same forwarding as the main material converter, used for the front material.
        /// </summary>
        [Serializable]
        internal class FrontMaterialToWpfConverter : FSharpFunc<Material, W.Material>
        {
            internal FrontMaterialToWpfConverter()
            {
            }

            public override W.Material Invoke(Material src)
            {
                return toMaterial(src);
            }
        }

        /// <summary>
        /// Same forwarding again, used for the back material.
        /// </summary>
        [Serializable]
        internal class BackMaterialToWpfConverter : FSharpFunc<Material, W.Material>
        {
            internal BackMaterialToWpfConverter()
            {
            }

            public override W.Material Invoke(Material src)
            {
                return toMaterial(src);
            }
        }

        [Serializable]
        internal partial class EntrySnapshotBuilder : FSharpFunc<W.Entry, Entry>
        {
            internal EntrySnapshotBuilder()
            {
            }
        }

        [Serializable]
        internal partial class EntryToWpfMapper : FSharpFunc<Entry, W.Entry>
        {
            internal EntryToWpfMapper()
            {
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class MaterialSerializer : AbstractSerializer<Material>
        {
            /// <summary>
            /// The Guid that TargetGuid returns for Material records.
            /// </summary>
            internal Guid materialTypeId;
            /// <summary>
            /// Identifies the serialized type by the Guid held in materialTypeId.
            /// </summary>
            public override Guid TargetGuid
            {
                get
                {
                    return materialTypeId;
                }
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class EntrySerializer : AbstractSerializer<Entry>
        {
            /// <summary>
            /// The Guid that TargetGuid returns for Entry records.
            /// </summary>
            internal Guid entryTypeId;
            public override Guid TargetGuid
            {
                get
                {
                    return entryTypeId;
                }
            }
            /// <summary>
            /// Lists the objects an entry refers to, in this order: payload, each child, any
            /// materials that are present, then the transform if present.
            /// </summary>
            public override IEnumerable<object> GetDependencies(Entry target)
            {
                // Yielded as is, null included.
                yield return target.payload;
                // Children are yielded in list order.
                foreach (Entry child in target.children)
                {
                    yield return child;
                }
                // Choose with an identity function keeps only the Some materials, in material,
                // front, back order, so missing ones add nothing.
                FSharpList<Material> materials = ListModule.Choose<FSharpOption<Material>, Material>((FSharpFunc<FSharpOption<Material>, FSharpOption<Material>>)new OptionMaterialIdentity(),
                                        FSharpList<FSharpOption<Material>>.Cons(target.material, FSharpList<FSharpOption<Material>>.Cons(target.frontMaterial, FSharpList<FSharpOption<Material>>.Cons(target.backMaterial, FSharpList<FSharpOption<Material>>.Empty))));
                foreach (Material material in materials)
                {
                    yield return material;
                }
                // None is stored as null, so this check yields the transform only when it is
                // present.
                if (target.transform != null)
                {
                    yield return target.transform.Value;
                }
            }
            /// <summary>
            /// Rebuilds an entry from the stream: a payload id, an array of child ids, then the
            /// flags and option values. Payload, children and materials come back through session
            /// lookups rather than inline data.
            /// </summary>
            public override Entry ReadTarget(BinaryReader reader, IReadingSession session)
            {
                // The payload is read as an int id and turned into the object the session already
                // holds for it.
                object payload = session.GetObject(reader.ReadInt32());
                // Child ids come as an int array, one id per child, in child order.
                int[] childIds = SerializationExtensions.ReadMonoArray<int>(reader);
                if (childIds == null)
                {
                    // A null array stops the read with ArgumentNullException before any child is
                    // looked up.
                    throw new ArgumentNullException("array");
                }
                // An empty id array gives an empty child list.
                Entry[] children = new Entry[childIds.Length];
                for (int i = 0; i < childIds.Length; i++)
                {
                    // Each id is resolved through the session and unboxed to Entry. The array
                    // keeps the child order that was read.
                    children[i] = IntrinsicFunctions.UnboxGeneric<Entry>(session.GetObject(childIds[i]));
                }
                // C# evaluates arguments left to right, so isEnabled is read before isVisible and
                // the optional fields follow in constructor order. The stream must hold them in
                // exactly this order.
                return new Entry(payload, ArrayModule.ToList<Entry>(children), reader.ReadBoolean(), reader.ReadBoolean(),
                  vp<Color>(reader), vp<bool>(reader), vp<Material>(reader, session), vp<Material>(reader, session), vp<Material>(reader, session),
                  vp<ITransform3d>(reader, session), vp<float>(reader),
                  vp<float>(reader), vp<LineStipple>(reader), vp<PolygonStyles>(reader));
            }
        }

        /// <summary>
        /// Identity function that lets ListModule.Choose drop the None options.
        /// </summary>
        [Serializable]
        internal class OptionMaterialIdentity : FSharpFunc<FSharpOption<Material>, FSharpOption<Material>>
        {
            internal OptionMaterialIdentity()
            {
            }
            /// <summary>
            /// Returns the option unchanged: Some is kept and None is filtered out.
            /// </summary>
            public override FSharpOption<Material> Invoke(FSharpOption<Material> x)
            {
                return x;
            }
        }

        [Serializable]
        internal partial class EntryWriteIndexer : FSharpFunc<Entry, int>
        {
            /// <summary>
            /// Writing session kept for mapping an entry to an int.
            /// </summary>
            public IWritingSession session;
            internal EntryWriteIndexer(IWritingSession session)
            {
                this.session = session;
            }
        }

        [Serializable]
        [Export(typeof(ISerializer))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class SceneDataSerializer : AbstractSerializer<SceneGraph>
        {
            /// <summary>
            /// The Guid that TargetGuid returns for SceneGraph records.
            /// </summary>
            internal Guid sceneDataTypeId;
            public override Guid TargetGuid
            {
                get
                {
                    return sceneDataTypeId;
                }
            }
            /// <summary>
            /// Rebuilds a scene from an int array of entry ids, turning each id into the entry the
            /// session holds for it.
            /// </summary>
            public override SceneGraph ReadTarget(BinaryReader reader, IReadingSession session)
            {
                // Ids come in top-level entry order, one per entry.
                int[] entryIds = SerializationExtensions.ReadMonoArray<int>(reader);
                if (entryIds == null)
                {
                    // A null array stops the read before any lookup.
                    throw new ArgumentNullException("array");
                }
                Entry[] entries = new Entry[entryIds.Length];
                for (int i = 0; i < entryIds.Length; i++)
                {
                    // Each id is resolved through the session and unboxed to Entry.
                    entries[i] = IntrinsicFunctions.UnboxGeneric<Entry>(session.GetObject(entryIds[i]));
                }
                // The array becomes an F# list, so the scene keeps the order that was read.
                return new SceneGraph(ArrayModule.ToList<Entry>(entries));
            }
        }

        [Serializable]
        internal partial class EntryWriteKeyFunction : FSharpFunc<Entry, int>
        {
            /// <summary>
            /// Writing session kept for mapping an entry to an int key.
            /// </summary>
            public IWritingSession session;
            internal EntryWriteKeyFunction(IWritingSession session)
            {
                this.session = session;
            }
        }
    }
}
