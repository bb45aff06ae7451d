/*
 * Turns a live MoNo.Wpf entry tree into an immutable Snapshot.Entry tree, with each nullable or
 * null property wrapped as an F# option. Materials are converted in both directions. The file also
 * holds the field-by-field equality helpers for Entry and the write side of the binary serializers
 * for Material, Entry and SceneGraph, with the option writers and readers they share. Objects
 * stored in the session, such as payloads, children, materials and transforms, are written as
 * integer keys, not inline.
 */
using System.Windows.Media;
using MoNo.Graphics;
using MoNo.IO;
using W = MoNo.Wpf;

namespace MoNo.Studio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

    /// <summary>
    /// The rest of Snapshot: taking a snapshot of a live entry, the material conversions, the
    /// field comparisons Entry's equality hands on, and the write halves of the serializers.
    /// </summary>
    public static partial class Snapshot
    {
        /// <summary>
        /// Copies a live display entry, children first, into an immutable snapshot; a property
        /// the entry leaves unset becomes None.
        /// </summary>
        public static Entry ofEntry(W.Entry src)
        {
            // The three nested closures turn a possibly null WPF material into an optional
            // snapshot material: null becomes None, and anything else goes through ofMaterial. All
            // three material properties use this one converter.
            FSharpFunc<W.Material, FSharpOption<Material>> material = new MaterialToOptionMapper(new OptionMaterialMapMapper(new WpfToMaterialMapper()));
            // Children are snapshotted by mapping EntrySnapshotMapper, which calls ofEntry, over a
            // list copy of the entries, so the whole subtree is copied recursively. Nullable
            // values become None when null, so a PointSize of null gives None and 2.0 gives Some
            // 2.0. The transform is wrapped with OfObj.
            return new Entry(src.Object, ListModule.Map<W.Entry, Entry>(new EntrySnapshotMapper(), SeqModule.ToList<W.Entry>(((W.Node)src).Entries)),
              ((W.Node)src).IsEnabled, ((W.Node)src).IsVisible, OptionModule.OfNullable<Color>(((W.Node)src).Color), OptionModule.OfNullable<bool>(((W.Node)src).ColorMaterial),
              material.Invoke(((W.Node)src).Material), material.Invoke(((W.Node)src).FrontMaterial), material.Invoke(((W.Node)src).BackMaterial),
              OptionModule.OfObj<ITransform3d>(((W.Node)src).Transform), OptionModule.OfNullable<float>(((W.Node)src).PointSize), OptionModule.OfNullable<float>(((W.Node)src).LineWidth),
              OptionModule.OfNullable<LineStipple>(((W.Node)src).LineStipple), OptionModule.OfNullable<PolygonStyles>(((W.Node)src).PolygonStyle));
        }

        public static Material ofMaterial(W.Material src)
        {
            // The five values are passed in the Material constructor's order: ambient, diffuse,
            // specular, emission, shininess.
            return new Material(src.Ambient, src.Diffuse, src.Specular, src.Emission, src.Shininess);
        }

        public static W.Material toMaterial(Material src)
        {
            // The inverse of ofMaterial: converting a WPF material one way and back gives a new
            // WPF material with the same five values.
            return new W.Material { Ambient = src.ambientColor, Diffuse = src.diffuseColor, Specular = src.specularColor, Emission = src.emissionColor, Shininess = src.shininess };
        }

        /// <summary>
        /// Compares the fields from material onward through the comparer.
        /// </summary>
        internal static bool vl(Entry @this, Entry other, IEqualityComparer comp, Unit unitVar)
        {
            // Stops at the first field that differs, and leaves color and colorMaterial to the
            // caller. The comparer passed in decides how each option is compared, so this path can
            // differ from vm, for example on NaN values.
            return HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.material, other.material)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.frontMaterial, other.frontMaterial)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Material>>(comp, @this.backMaterial, other.backMaterial)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ITransform3d>>(comp, @this.transform, other.transform)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<float>>(comp, @this.pointSize, other.pointSize)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<float>>(comp, @this.lineWidth, other.lineWidth)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<LineStipple>>(comp, @this.lineStipple, other.lineStipple)
              && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<PolygonStyles>>(comp, @this.polygonStyle, other.polygonStyle);
        }

        /// <summary>
        /// Compares the fields from color onward, as the typed Equals does.
        /// </summary>
        internal static bool vm(Entry @this, Entry other, Unit unitVar)
        {
            // ER equality treats NaN as equal to NaN, so two entries whose point sizes are both
            // Some NaN compare equal here, and equality stays reflexive.
            return HashCompare.GenericEqualityERIntrinsic<FSharpOption<Color>>(@this.color, other.color)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<bool>>(@this.colorMaterial, other.colorMaterial)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<Material>>(@this.material, other.material)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<Material>>(@this.frontMaterial, other.frontMaterial)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<Material>>(@this.backMaterial, other.backMaterial)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<ITransform3d>>(@this.transform, other.transform)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<float>>(@this.pointSize, other.pointSize)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<float>>(@this.lineWidth, other.lineWidth)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<LineStipple>>(@this.lineStipple, other.lineStipple)
              && HashCompare.GenericEqualityERIntrinsic<FSharpOption<PolygonStyles>>(@this.polygonStyle, other.polygonStyle);
        }

        /// <summary>
        /// An option of a value: a flag, then the value if present. Colours go as A, R, G, B
        /// bytes and enums as Int32, other values in their marshalled layout.
        /// </summary>
        internal static void wp<T>(BinaryWriter writer, FSharpOption<T> option) where T : struct
        {
            // A one-byte flag comes first: false ends the option, so None takes one byte; true
            // means the value follows.
            writer.Write(option != null);
            if (option == null)
                return;
            // The value is boxed so the type tests below can choose an encoding for a T that is
            // only known at run time.
            object value = option.Value;
            // The tests run in order: Color first, then any enum as an Int32 (an enum value of 2
            // is written as the four bytes of Int32 2), and everything else, such as bool and
            // float, through WriteMonoData.
            if (value is Color)
                ViewportSettingSerializer.WriteColor(writer, (Color)value);
            else if (typeof(T).IsEnum)
                writer.Write(Convert.ToInt32(value));
            else
                writer.WriteMonoData(value);
        }

        /// <summary>
        /// Mirrors the struct overload of wp: one flag, then the same three encodings tested in the
        /// same order, checking typeof(T) instead of the value.
        /// </summary>
        internal static FSharpOption<T> vp<T>(BinaryReader reader) where T : struct
        {
            if (!reader.ReadBoolean())
                return null;
            object value;
            if (typeof(T) == typeof(Color))
                value = ViewportSettingSerializer.ReadColor(reader);
            else if (typeof(T).IsEnum)
                value = Enum.ToObject(typeof(T), reader.ReadInt32());
            else
                value = reader.ReadMonoData(typeof(T));
            // Unboxing needs value to be a boxed T. Enum.ToObject gives the enum's boxed form, and
            // the other two branches read T directly.
            return FSharpOption<T>.Some((T)value);
        }

        /// <summary>
        /// An option of an object: a flag, then the object's key in the session if present.
        /// </summary>
        internal static void wp<T>(BinaryWriter writer, FSharpOption<T> option, IWritingSession session) where T : class
        {
            // Only the session's integer key for the object is written, not the object itself.
            writer.Write(option != null);
            if (option != null)
                writer.Write(session.GetKey(option.Value));
        }

        internal static FSharpOption<T> vp<T>(BinaryReader reader, IReadingSession session) where T : class
        {
            if (!reader.ReadBoolean())
                return null;
            // If the key names an object of another type, the cast throws InvalidCastException.
            return FSharpOption<T>.Some((T)session.GetObject(reader.ReadInt32()));
        }

        internal partial class WpfToMaterialMapper
        {
            public override Material Invoke(W.Material src)
            {
                return ofMaterial(src);
            }
        }

        internal partial class OptionMaterialMapMapper
        {
            public override FSharpOption<Material> Invoke(FSharpOption<W.Material> option)
            {
                // Option.map calls mapping only for Some; None passes through unchanged.
                return OptionModule.Map<W.Material, Material>(mapping, option);
            }
        }

        internal partial class MaterialToOptionMapper
        {
            /// <summary>
            /// A null material is None.
            /// </summary>
            public override FSharpOption<Material> Invoke(W.Material src)
            {
                // OfObj turns null into None first, so g never receives a null material.
                return g.Invoke(OptionModule.OfObj<W.Material>(src));
            }
        }

        internal partial class EntrySnapshotMapper
        {
            public override Entry Invoke(W.Entry src)
            {
                // The mapper ofEntry uses for each child, which is what makes the snapshot
                // recursive.
                return ofEntry(src);
            }
        }

        internal partial class EntrySnapshotBuilder
        {
            public override Entry Invoke(W.Entry src)
            {
                return ofEntry(src);
            }
        }

        internal partial class EntryToWpfMapper
        {
            public override W.Entry Invoke(Entry src)
            {
                // The reverse direction, from a snapshot entry back to a live entry, in a form
                // that can be mapped over a list.
                return toEntry(src);
            }
        }

        internal partial class EntryWriteIndexer
        {
            public override int Invoke(Entry e)
            {
                // Turns each child entry into its session key, so EntrySerializer can write the
                // children as an int array.
                return session.GetKey(e);
            }
        }

        internal partial class EntryWriteKeyFunction
        {
            public override int Invoke(Entry e)
            {
                // Turns each top-level entry into its session key for SceneDataSerializer.
                return session.GetKey(e);
            }
        }

        internal partial class MaterialSerializer
        {
            public MaterialSerializer()
            {
                // A fixed Guid, the same on every instance, that identifies this serializer's
                // data.
                materialTypeId = new Guid("fa4ba07d-ad42-4e7d-a412-6718b0558358");
            }

            public override void WriteTarget(BinaryWriter writer, Material target, IWritingSession session)
            {
                // Four colours and then shininess as a float; ReadTarget below reads them back in
                // exactly this order.
                ViewportSettingSerializer.WriteColor(writer, target.ambientColor);
                ViewportSettingSerializer.WriteColor(writer, target.diffuseColor);
                ViewportSettingSerializer.WriteColor(writer, target.specularColor);
                ViewportSettingSerializer.WriteColor(writer, target.emissionColor);
                writer.Write(target.shininess);
            }

            public override Material ReadTarget(BinaryReader reader, IReadingSession session)
            {
                // Arguments are evaluated left to right, in the order they were written.
                return new Material(ViewportSettingSerializer.ReadColor(reader), ViewportSettingSerializer.ReadColor(reader),
                  ViewportSettingSerializer.ReadColor(reader), ViewportSettingSerializer.ReadColor(reader), reader.ReadSingle());
            }
        }

        internal partial class EntrySerializer
        {
            public EntrySerializer()
            {
                entryTypeId = new Guid("ce265542-78a7-4890-8b39-7b5f59ffa462");
            }

            /// <summary>
            /// The same fields in the same order as ReadTarget reads them.
            /// </summary>
            public override void WriteTarget(BinaryWriter writer, Entry target, IWritingSession session)
            {
                // The payload is written as its session key and the children as an array of their
                // keys, so child entries are referred to rather than nested inside this record.
                writer.Write(session.GetKey(target.payload));
                writer.WriteMonoArray<int>(ListModule.ToArray<int>(ListModule.Map<Entry, int>(new EntryWriteIndexer(session), target.children)));
                writer.Write(target.isEnabled);
                writer.Write(target.isVisible);
                // Value options use the struct overload of wp, so a color of None costs one false
                // byte. The materials and the transform use the keyed class overload, which writes
                // the flag and then an Int32 key.
                wp<Color>(writer, target.color);
                wp<bool>(writer, target.colorMaterial);
                wp<Material>(writer, target.material, session);
                wp<Material>(writer, target.frontMaterial, session);
                wp<Material>(writer, target.backMaterial, session);
                wp<ITransform3d>(writer, target.transform, session);
                wp<float>(writer, target.pointSize);
                wp<float>(writer, target.lineWidth);
                wp<LineStipple>(writer, target.lineStipple);
                wp<PolygonStyles>(writer, target.polygonStyle);
            }
        }

        internal partial class SceneDataSerializer
        {
            public SceneDataSerializer()
            {
                sceneDataTypeId = new Guid("fe68e5f2-1eb1-420c-818e-11c11bb3ed20");
            }

            public override IEnumerable<object> GetDependencies(SceneGraph target)
            {
                // The top-level entries are the scene graph's dependencies: the objects whose keys
                // WriteTarget below writes.
                return target.entries;
            }

            public override void WriteTarget(BinaryWriter writer, SceneGraph target, IWritingSession session)
            {
                // Only the keys of the top-level entries are written; each entry already carries
                // its children's keys.
                writer.WriteMonoArray<int>(ListModule.ToArray<int>(ListModule.Map<Entry, int>(new EntryWriteKeyFunction(session), target.entries)));
            }
        }
    }
}
