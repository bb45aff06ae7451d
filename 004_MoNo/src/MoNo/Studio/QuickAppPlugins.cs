/*
 * Supplies the studio's file importers and the context menus that export or convert geometry
 * objects. Importers are exported through MEF as IFileImporter; each reads a file under a progress
 * token and wraps the result in a default Snapshot.Entry through Imported. Context-menu factories,
 * chosen by the type of the clicked object, build menu trees from FolderOf, CommandItem,
 * ActionItem and makeExportMenu. Export items chain a save-file dialog into a writer function
 * whose progress is run by the application context. Convert items replace or split the object held
 * by the clicked Entry, and Format derives the menu and dialog strings from a caption and filter
 * patterns.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
    internal static partial class QuickAppPlugins
    {
        /// <summary>
        /// Builds an Export folder holding one command for the given format; writer maps the chosen
        /// file path to a Progress that performs the write, so nothing is written until the command
        /// runs and a path is picked.
        /// </summary>
        internal static MenuItem makeExportMenu<TProgress>(Format format, MoNo.Wpf.ApplicationContext con, bool canExecute, FSharpFunc<string, TProgress> writer)
            where TProgress : Progress<Unit>
        {
            string caption = "Export";
            string header = format.FilterCaption;
            // canExecute becomes a constant reactive value, so the item's enabled state is fixed
            // when the menu is built and does not follow later changes to the object.
            FSharpOption<IReactive<bool>> enabled = FSharpOption<IReactive<bool>>.Some(Reactive.ofValue<bool>(canExecute));
            // The command shows a save dialog filtered by format.DialogFilter, passes the chosen
            // path to writer, runs the returned progress through the context's ProgressRunner, and
            // finishes with unit; con must be castable to both MessengerContext and IContRunner
            // for this to work.
            Cont<ISession, Unit> cmd = Computations.cont.Run<Unit>(FSharpFunc<Unit, Cont<ISession, Unit>>.FromConverter(start =>
                Computations.cont.Bind<string, Unit>(
                    ((MoNo.Wpf.MessengerContext)con).ShowSaveFileDialog(format.DialogFilter),
                    FSharpFunc<string, Cont<ISession, Unit>>.FromConverter(path =>
                        Computations.cont.Bind<Unit, Unit>(
                            Cont.ofProgress<Unit>(((IContRunner)con).ProgressRunner, writer.Invoke(path)),
                            FSharpFunc<Unit, Cont<ISession, Unit>>.FromConverter(written => Computations.cont.Return<Unit>(null)))))));
            // The folder has exactly one child, headed by FilterCaption; for a hypothetical
            // caption "STL" with one filter "*.stl" the header reads "STL (*.stl)".
            return MenuItem.Folder(
                caption,
                ListModule.OfArray(new[]
                {
                    MenuItem.New(header, MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>((IContRunner)con, enabled, cmd), null, null, null)
                }),
                null,
                null);
        }

        /// <summary>
        /// Passes null, which is F# None for the option parameter, as the enabled signal, so no
        /// reactive enablement is attached to this command.
        /// </summary>
        private static MenuItem CommandItem(string header, MoNo.Wpf.ApplicationContext con, Cont<ISession, Unit> cmd)
        {
            return MenuItem.New(header, MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>((IContRunner)con, null, cmd), null, null, null);
        }

        private static MenuItem ActionItem(string header, MoNo.Wpf.ApplicationContext con, Action action)
        {
            // Wraps a synchronous action in a continuation that calls it once when the command
            // starts and then completes with Zero, letting plain conversions reuse CommandItem's
            // command plumbing.
            Cont<ISession, Unit> cmd = Computations.cont.Run<Unit>(FSharpFunc<Unit, Cont<ISession, Unit>>.FromConverter(start =>
            {
                action();
                return Computations.cont.Zero();
            }));
            return CommandItem(header, con, cmd);
        }

        /// <summary>
        /// Children keep argument order; params allows any number of items, including none.
        /// </summary>
        private static MenuItem FolderOf(string caption, params MenuItem[] items)
        {
            return MenuItem.Folder(caption, ListModule.OfArray(items), null, null);
        }

        private static FSharpOption<Snapshot.Entry> Imported(object value)
        {
            // Every field except the value is copied from Snapshot.Entry.Default, so an imported
            // object starts with default children, visibility, colours, materials, transform and
            // drawing styles; the entry is always wrapped in Some.
            Snapshot.Entry defaults = Snapshot.Entry.Default;
            return FSharpOption<Snapshot.Entry>.Some(new Snapshot.Entry(
                value,
                defaults.children,
                defaults.isEnabled,
                defaults.isVisible,
                defaults.color,
                defaults.colorMaterial,
                defaults.material,
                defaults.frontMaterial,
                defaults.backMaterial,
                defaults.transform,
                defaults.pointSize,
                defaults.lineWidth,
                defaults.lineStipple,
                defaults.polygonStyle));
        }

        /// <summary>
        /// Implements the structural equality and comparison interfaces so F# generic comparison
        /// and hashing treat two formats with the same caption and filters as equal.
        /// </summary>
        [Serializable]
        internal sealed class Format : IEquatable<Format>, IStructuralEquatable, IComparable<Format>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Both fields are assignable internally; changing them after a Format is used as a key
            /// alters its hash and ordering.
            /// </summary>
            internal string CaptionText;
            internal FSharpList<string> FilterList;

            internal Format(string caption, FSharpList<string> filters)
            {
                CaptionText = caption;
                FilterList = filters;
            }

            internal string Caption
            {
                get { return CaptionText; }
            }

            internal FSharpList<string> Filters
            {
                get { return FilterList; }
            }

            /// <summary>
            /// Filters are joined with semicolons, e.g. ["*.obj"; "*.OBJ"] gives "*.obj;*.OBJ"; an
            /// empty list gives an empty pattern.
            /// </summary>
            internal string FilterPattern
            {
                get { return string.Join(";", FilterList); }
            }

            internal string FilterCaption
            {
                get { return string.Format("{0} ({1})", CaptionText, FilterPattern); }
            }

            /// <summary>
            /// Produces the dialog filter syntax "description|pattern"; with caption "OBJ" and
            /// filters ["*.obj"] this yields "OBJ (*.obj)|*.obj", the description repeating the
            /// pattern shown after it.
            /// </summary>
            internal string DialogFilter
            {
                get { return string.Format("{0} ({1})|{2}", CaptionText, FilterPattern, FilterPattern); }
            }

            public int CompareTo(Format obj)
            {
                // Uses F#'s generic comparer for the filter list, so ordering matches F#
                // structural comparison.
                return CompareTo(obj, LanguagePrimitives.GenericComparer);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Format)obj);
            }

            /// <summary>
            /// Orders by caption using ordinal character codes, then by the filter list with comp;
            /// a null other yields 1, so any instance sorts after null.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Format other = (Format)obj;
                if (other == null)
                    return 1;
                int result = string.CompareOrdinal(CaptionText, other.CaptionText);
                if (result != 0)
                    return result;
                return FilterList.CompareTo(other.FilterList, comp);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                // Starts from zero and mixes in the filter-list hash with a fixed constant and
                // shifted copies of the running value, then folds in the caption hash the same
                // way; a null caption counts as 0.
                hash = -1640531527 + (FilterList.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                // The caption hash comes from string.GetHashCode rather than comp, so it is
                // consistent with the string.Equals used in Equals.
                int captionHash = CaptionText == null ? 0 : CaptionText.GetHashCode();
                hash = -1640531527 + (captionHash + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Any object that is not a Format, including null, is unequal rather than causing
                // an exception.
                Format other = obj as Format;
                if (other == null)
                    return false;
                // Captions compare with ordinal string equality; the filter lists compare
                // element-wise using comp.
                return string.Equals(CaptionText, other.CaptionText) && FilterList.Equals(other.FilterList, comp);
            }

            public bool Equals(Format obj)
            {
                if (obj == null)
                    return false;
                // Uses F#'s equivalence-relation equality for the lists, so two formats with equal
                // captions and element-wise equal filter lists are equal.
                return string.Equals(CaptionText, obj.CaptionText)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(FilterList, obj.FilterList);
            }

            public override bool Equals(object obj)
            {
                Format other = obj as Format;
                // Routes through the typed overload after a type test, so hashing and this
                // equality agree for equal contents.
                return other != null && Equals(other);
            }
        }

        [System.ComponentModel.Composition.Export(typeof(IFileImporter))]
        internal partial class MonoImporter : IFileImporter
        {
            internal string DisplayName;
            internal FSharpList<string> FileFilters2;

            /// <summary>
            /// The returned Progress does nothing until run with a token; reading happens inside
            /// that run.
            /// </summary>
            Progress<FSharpOption<Snapshot.Entry>> IFileImporter.TryImport(string path)
            {
                return new Progress<FSharpOption<Snapshot.Entry>>(FSharpFunc<IProgressToken, FSharpOption<Snapshot.Entry>>.FromConverter(token =>
                {
                    // The read is given the full weight of 1 within this progress, so its reports
                    // make up the whole import progress.
                    object document = Progress.Run<object>(token, 1d, (Progress<object>)MoNo.IO.Serialization.ReadDocumentProgressive(path));
                    // A null document is returned as null, which is F#'s None, signalling that
                    // nothing was imported; otherwise the document is wrapped by Imported.
                    if (document == null)
                        return null;
                    return Imported(document);
                }));
            }
        }

        [System.ComponentModel.Composition.Export(typeof(IFileImporter))]
        internal partial class STLImporter : IFileImporter
        {
            internal string DisplayName;
            internal FSharpList<string> FileFilters5;

            Progress<FSharpOption<Snapshot.Entry>> IFileImporter.TryImport(string path)
            {
                return new Progress<FSharpOption<Snapshot.Entry>>(FSharpFunc<IProgressToken, FSharpOption<Snapshot.Entry>>.FromConverter(token =>
                {
                    // The triangle soup read from path is wrapped as-is, without conversion to a
                    // mesh.
                    MoNo.Geometries.Soup<MoNo.Geometries.Triangle<Point3d>> stl =
                        Progress.Run<MoNo.Geometries.Soup<MoNo.Geometries.Triangle<Point3d>>>(token, 1d, MoNo.Geometries.STLFormat.readTris3d(false, path));
                    return Imported(stl);
                }));
            }
        }

        [System.ComponentModel.Composition.Export(typeof(IFileImporter))]
        internal partial class OBJImporter : IFileImporter
        {
            internal string DisplayName;
            internal FSharpList<string> FileFilters3;

            Progress<FSharpOption<Snapshot.Entry>> IFileImporter.TryImport(string path)
            {
                // The OBJ reader's progress is run with full weight and the resulting MeshObj
                // becomes the entry value.
                return new Progress<FSharpOption<Snapshot.Entry>>(FSharpFunc<IProgressToken, FSharpOption<Snapshot.Entry>>.FromConverter(token =>
                    Imported(Progress.Run<MoNo.Geometries.CG.MeshObj>(token, 1d, MoNo.Geometries.OBJFormat.read(path)))));
            }
        }

        [System.ComponentModel.Composition.Export(typeof(IFileImporter))]
        internal partial class OffImporter : IFileImporter
        {
            internal string DisplayName;
            internal FSharpList<string> FileFilters4;

            Progress<FSharpOption<Snapshot.Entry>> IFileImporter.TryImport(string path)
            {
                // The OFF file is read as a double-precision mesh and wrapped with default entry
                // settings.
                return new Progress<FSharpOption<Snapshot.Entry>>(FSharpFunc<IProgressToken, FSharpOption<Snapshot.Entry>>.FromConverter(token =>
                    Imported(Progress.Run<MoNo.Geometries.Mesh<Point3d>>(token, 1d, MoNo.Geometries.OffFormat.readMesh3d(path)))));
            }
        }

        /// <summary>
        /// Exported for object, giving every entry a MoNo-format export item.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class ObjectMenu : ContextMenuFactory<object>
        {
            public override FSharpList<MenuItem> CreateMenuItems(object target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                // Export is enabled only when the runtime type of target is serializable; target
                // must be non-null because GetType is called on it, and ObjectExportWriter
                // captures target for the write.
                return ListModule.OfArray(new[]
                {
                    makeExportMenu<Progress<Unit>>(Formats.MoNo, con, MoNo.IO.Serialization.IsSerializable(target.GetType()), new ObjectExportWriter(target))
                });
            }
        }

        internal partial class ObjectExportWriter : FSharpFunc<string, Progress<Unit>>
        {
            /// <summary>
            /// The object written when the export command runs; it is captured when the menu is
            /// built.
            /// </summary>
            public object target;

            internal ObjectExportWriter(object target)
            {
                this.target = target;
            }
        }

        /// <summary>
        /// Adds STL export and a conversion to a double-precision mesh for triangle soups.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class Tris3dMenu : ContextMenuFactory<MoNo.Geometries.Soup<MoNo.Geometries.Triangle<Point3d>>>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.Soup<MoNo.Geometries.Triangle<Point3d>> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                Cont<ISession, Unit> toMesh = Computations.cont.Run<Unit>(FSharpFunc<Unit, Cont<ISession, Unit>>.FromConverter(start =>
                {
                    // Async Delay defers the progressive meshing until the async is started by the
                    // context's AsyncRunner, so building the menu does not compute the mesh.
                    FSharpAsync<MoNo.Geometries.Mesh<Point3d>> meshing = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<MoNo.Geometries.Mesh<Point3d>>(
                        FSharpFunc<Unit, FSharpAsync<MoNo.Geometries.Mesh<Point3d>>>.FromConverter(run =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Return<MoNo.Geometries.Mesh<Point3d>>(MoNo.Geometries.Mesh.ofTris3dProgressive(target).Run())));
                    return Computations.cont.Bind<MoNo.Geometries.Mesh<Point3d>, Unit>(
                        Cont.ofAsync<MoNo.Geometries.Mesh<Point3d>>(((IContRunner)con).AsyncRunner, meshing),
                        FSharpFunc<MoNo.Geometries.Mesh<Point3d>, Cont<ISession, Unit>>.FromConverter(mesh =>
                        {
                            // The finished mesh replaces the entry's object, which happens only
                            // after meshing completes.
                            entry.Object = mesh;
                            return Computations.cont.Zero();
                        }));
                }));

                // STL export writes the soup directly without converting it first.
                return ListModule.OfArray(new[]
                {
                    makeExportMenu<Progress<Unit>>(Formats.STL, con, true,
                        FSharpFunc<string, Progress<Unit>>.FromConverter(path => MoNo.Geometries.STLFormat.writeTris3d(path, target))),
                    FolderOf("Convert",
                        CommandItem("Mesh3d", con, toMesh))
                });
            }
        }

        /// <summary>
        /// Converts a cloud of any IPoint3d point type into a cloud of plain Point3d positions.
        /// </summary>
        internal class CloudMenuFactory<TPoint> : ContextMenuFactory<MoNo.Geometries.Cloud<TPoint>> where TPoint : IPoint3d
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.Cloud<TPoint> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                return ListModule.OfArray(new[]
                {
                    FolderOf("Convert",
                        ActionItem("to Cloud3d", con, () =>
                        {
                            // Array.ConvertAll allocates a new array of positions, so the new
                            // cloud does not share storage with the source points.
                            Point3d[] points = Array.ConvertAll(target.Points.__RAW_ARRAY__, point => point.Position);
                            entry.Object = new MoNo.Geometries.Cloud<Point3d>(new Immutarray<Point3d>(points));
                        }))
                });
            }
        }

        /// <summary>
        /// Shared menu for meshes of any IPoint3d type; subclasses append type-specific items after
        /// these.
        /// </summary>
        internal class MeshMenuFactory<TPoint> : ContextMenuFactory<MoNo.Geometries.IMesh<TPoint>> where TPoint : IPoint3d
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.IMesh<TPoint> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                // STL export converts the mesh to triangles inside the writer, so the conversion
                // happens at write time for each chosen path.
                return ListModule.OfArray(new[]
                {
                    makeExportMenu<Progress<Unit>>(Formats.STL, con, true,
                        FSharpFunc<string, Progress<Unit>>.FromConverter(path =>
                            MoNo.Geometries.STLFormat.writeTris3d(path, MoNo.Geometries.Mesh.toTris3d<TPoint>(target)))),
                    FolderOf("Convert",
                        ActionItem("Mesh.toTris3d", con, () => entry.Object = MoNo.Geometries.Mesh.toTris3d<TPoint>(target)),
                        ActionItem("Mesh.toMesh3d", con, () => entry.Object = MoNo.Geometries.Mesh.toMesh3d<TPoint>(target)),
                        ActionItem("Mesh.toMesh3f", con, () => entry.Object = MoNo.Geometries.Mesh.toMesh3f<TPoint>(target)),
                        ActionItem("Mesh.toSmooth", con, () => entry.Object = MoNo.Geometries.Mesh.toSmooth<TPoint>(target)),
                        ActionItem("to Cloud", con, () => entry.Object = new MoNo.Geometries.Cloud<TPoint>(target.Vertices)))
                });
            }
        }

        /// <summary>
        /// For Point3d meshes, the base items come first, then OBJ export and a MeshObj conversion,
        /// so the list contains two Export folders and two Convert folders.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class Mesh3dMenu : MeshMenuFactory<Point3d>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.IMesh<Point3d> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                // Append keeps base items in front of the added ones.
                return ListModule.Append(
                    base.CreateMenuItems(target, entry, con),
                    ListModule.OfArray(new[]
                    {
                        makeExportMenu<Progress<Unit>>(Formats.OBJ, con, true,
                            FSharpFunc<string, Progress<Unit>>.FromConverter(path =>
                                MoNo.Geometries.OBJFormat.write(path, MoNo.Geometries.CG.MeshObjModule.ofMesh3d(target)))),
                        FolderOf("Convert",
                            ActionItem("CG.MeshObj", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.ofMesh3d(target)))
                    }));
            }
        }

        /// <summary>
        /// Same layout as the Point3d menu, using the single-precision MeshObj conversion.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class Mesh3fMenu : MeshMenuFactory<Point3f>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.IMesh<Point3f> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                return ListModule.Append(
                    base.CreateMenuItems(target, entry, con),
                    ListModule.OfArray(new[]
                    {
                        makeExportMenu<Progress<Unit>>(Formats.OBJ, con, true,
                            FSharpFunc<string, Progress<Unit>>.FromConverter(path =>
                                MoNo.Geometries.OBJFormat.write(path, MoNo.Geometries.CG.MeshObjModule.ofMesh3f(target)))),
                        FolderOf("Convert",
                            ActionItem("CG.MeshObj", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.ofMesh3f(target)))
                    }));
            }
        }

        /// <summary>
        /// Same layout as the Point3d menu, using the conversion for meshes with normals.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class MeshNormal3dMenu : MeshMenuFactory<PointNormal3d>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.IMesh<PointNormal3d> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                return ListModule.Append(
                    base.CreateMenuItems(target, entry, con),
                    ListModule.OfArray(new[]
                    {
                        makeExportMenu<Progress<Unit>>(Formats.OBJ, con, true,
                            FSharpFunc<string, Progress<Unit>>.FromConverter(path =>
                                MoNo.Geometries.OBJFormat.write(path, MoNo.Geometries.CG.MeshObjModule.ofMeshNormal3d(target)))),
                        FolderOf("Convert",
                            ActionItem("CG.MeshObj", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.ofMeshNormal3d(target)))
                    }));
            }
        }

        /// <summary>
        /// Same layout as the Point3d menu, for single-precision points with normals.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class MeshNormal3fMenu : MeshMenuFactory<PointNormal3f>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.IMesh<PointNormal3f> target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                return ListModule.Append(
                    base.CreateMenuItems(target, entry, con),
                    ListModule.OfArray(new[]
                    {
                        makeExportMenu<Progress<Unit>>(Formats.OBJ, con, true,
                            FSharpFunc<string, Progress<Unit>>.FromConverter(path =>
                                MoNo.Geometries.OBJFormat.write(path, MoNo.Geometries.CG.MeshObjModule.ofMeshNormal3f(target)))),
                        FolderOf("Convert",
                            ActionItem("CG.MeshObj", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.ofMeshNormal3f(target)))
                    }));
            }
        }

        /// <summary>
        /// Offers OBJ export, conversions that replace the object, and decompositions that move
        /// parts into child entries.
        /// </summary>
        [System.ComponentModel.Composition.Export(typeof(IContextMenuFactory))]
        internal class MeshObjMenu : ContextMenuFactory<MoNo.Geometries.CG.MeshObj>
        {
            public override FSharpList<MenuItem> CreateMenuItems(MoNo.Geometries.CG.MeshObj target, MoNo.Wpf.Entry entry, MoNo.Wpf.ApplicationContext con)
            {
                return ListModule.OfArray(new[]
                {
                    makeExportMenu<Progress<Unit>>(Formats.OBJ, con, true,
                        FSharpFunc<string, Progress<Unit>>.FromConverter(path => MoNo.Geometries.OBJFormat.write(path, target))),
                    FolderOf("Convert",
                        ActionItem("Mesh3d", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.toMesh3d(target)),
                        ActionItem("Mesh3f", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.toMesh3f(target)),
                        ActionItem("To Smooth", con, () => entry.Object = MoNo.Geometries.CG.MeshObjModule.toSmooth(target))),
                    FolderOf("Decompose",
                        ActionItem("to MeshObj", con, () =>
                        {
                            // Clearing the object before adding children leaves the entry holding
                            // only its parts; existing child entries are kept and the new ones are
                            // appended.
                            entry.Object = null;
                            foreach (MoNo.Geometries.CG.MeshObj obj in MoNo.Geometries.CG.MeshObjModule.decompose(target))
                                entry.Entries.Add(new MoNo.Wpf.Entry(obj));
                        }),
                        ActionItem("to Mesh3f / MeshNormal3f", con, () =>
                        {
                            entry.Object = null;
                            // Each part is either a TriMeshNormal3f or a TriMesh3f; the cast in
                            // the else branch assumes no other case occurs.
                            foreach (MoNo.Geometries.CG.TriMesh part in MoNo.Geometries.CG.MeshObjModule.decomposeToTriMesh(target))
                            {
                                // A normal-carrying part keeps its normals by adding its inner
                                // Item; other parts add the plain single-precision mesh.
                                MoNo.Geometries.CG.TriMesh.TriMeshNormal3f normalMesh = part as MoNo.Geometries.CG.TriMesh.TriMeshNormal3f;
                                if (normalMesh != null)
                                    entry.Entries.Add(new MoNo.Wpf.Entry(normalMesh.Item));
                                else
                                    entry.Entries.Add(new MoNo.Wpf.Entry(((MoNo.Geometries.CG.TriMesh.TriMesh3f)part).Item));
                            }
                        }),
                        ActionItem("to Mesh3d", con, () =>
                        {
                            // Each double-precision part becomes its own child entry, in the order
                            // decomposeToMesh3d yields them.
                            entry.Object = null;
                            foreach (MoNo.Geometries.Mesh<Point3d> x in MoNo.Geometries.CG.MeshObjModule.decomposeToMesh3d(target))
                                entry.Entries.Add(new MoNo.Wpf.Entry(x));
                        }),
                        ActionItem("to Mesh3f", con, () =>
                        {
                            // Same as above for single-precision parts.
                            entry.Object = null;
                            foreach (MoNo.Geometries.Mesh<Point3f> x in MoNo.Geometries.CG.MeshObjModule.decomposeToMesh3f(target))
                                entry.Entries.Add(new MoNo.Wpf.Entry(x));
                        }))
                });
            }
        }

        /// <summary>
        /// Names the formats used by the menus; each getter reads the current instance held by the
        /// startup QuickAppPlugins class on every access.
        /// </summary>
        internal static class Formats
        {
            internal static Format MoNo
            {
                // The global:: qualifier is needed because the property name MoNo would otherwise
                // shadow the MoNo namespace.
                get { return global::MoNo.Studio.Startup.QuickAppPlugins.RailBinaryFormat; }
            }

            internal static Format STL
            {
                get { return global::MoNo.Studio.Startup.QuickAppPlugins.StlFormat; }
            }

            internal static Format OBJ
            {
                get { return global::MoNo.Studio.Startup.QuickAppPlugins.ObjFormat; }
            }

            internal static Format OFF
            {
                get { return global::MoNo.Studio.Startup.QuickAppPlugins.OffFormat; }
            }
        }
    }
}
