/*
 * Imports and exports point clouds as plain text and adds these actions to the application's
 * menus. readCloud turns a reader into one of two cloud kinds, and writeCloud3d and
 * writeCloudNormal3d write files in the layout it reads back. The small FSharpFunc subclasses are
 * steps of F# sequence pipelines or of continuation chains. The main-menu import runs an open
 * dialog, opens the file, reads it asynchronously, then either adds the cloud to the document or
 * shows an error. Each context-menu export runs a save dialog, then an asynchronous write. Every
 * chain is started by cont.Run and wrapped as a WPF command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MoNo.Geometries;
using MoNo.Wpf;
using CloudImport = MoNo.Result<Microsoft.FSharp.Core.FSharpChoice<MoNo.Geometries.Cloud<MoNo.PointNormal3d>, MoNo.Geometries.Cloud<MoNo.Point3d>>, System.Exception>;
using CloudChoice = Microsoft.FSharp.Core.FSharpChoice<MoNo.Geometries.Cloud<MoNo.PointNormal3d>, MoNo.Geometries.Cloud<MoNo.Point3d>>;
using SessionCont = MoNo.Cont<MoNo.ISession, Microsoft.FSharp.Core.Unit>;

namespace MoNo.Studio.StdPlugin
{
    public static partial class Formats
    {
        /// <summary>
        /// Needs at least six values in file order X Y Z NX NY NZ, while the PointNormal3d
        /// constructor takes the normal first. With fewer than six values it throws
        /// IndexOutOfRangeException, which readCloud's catch turns into an Error.
        /// </summary>
        internal static PointNormal3d CreatePointNormal(double[] vals)
        {
            return new PointNormal3d(new Vector3d(vals[3], vals[4], vals[5]),
                                     new Point3d(vals[0], vals[1], vals[2]));
        }

        /// <summary>
        /// Reads a text file of points, one a line: lines of 3 values (X Y Z) give a
        /// Cloud&lt;Point3d&gt;, lines of 6 (X Y Z NX NY NZ) a Cloud&lt;PointNormal3d&gt;; the first
        /// line read decides which. Any failure gives Error with the exception.
        /// </summary>
        public static CloudImport readCloud(TextReader reader)
        {
            try
            {
                // Builds a lazy sequence of the reader's lines, where each element pulls the next
                // ReadLine and TakeWhile stops at the first null, the end of input. Nothing is
                // read until ToArray below enumerates it. It can be enumerated only once usefully,
                // because a second pass would go on reading from where the reader stopped.
                IEnumerable<string> lines = SeqModule.TakeWhile<string>(new IsNotNull(), SeqModule.InitializeInfinite<string>(new TextReaderLine(reader)));
                // Splits each line on spaces, commas and tabs, drops lines with fewer than three
                // tokens (blank lines, short headers) and parses the rest. A kept line with a
                // non-numeric token throws FormatException, so the whole import becomes Error.
                double[][] values = SeqModule.ToArray<double[]>(SeqModule.Map<string[], double[]>(new TokensToDoubles(),
                    SeqModule.Filter<string[]>(new HasThreeOrMoreTokens(), SeqModule.Map<string, string[]>(new SplitLine(), lines))));
                int[] counts = ArrayModule.Map<double[], int>(new CountValues(), values);
                // Only the first kept line decides the kind. A file starting "1 2 3 0 0 1" gives
                // point-normals, and a later three-value line then fails the import through
                // CreatePointNormal. A file starting "1 2 3" gives plain points, and values past
                // the third are dropped on every line. A file with no kept line gives an empty
                // Point3d cloud.
                if (counts.Length > 0 && counts[0] >= 6)
                {
                    return CloudImport.NewOk(CloudChoice.NewChoice1Of2(new Cloud<PointNormal3d>(
                        new Immutarray<PointNormal3d>(Array.ConvertAll<double[], PointNormal3d>(values, CreatePointNormal)))));
                }
                return CloudImport.NewOk(CloudChoice.NewChoice2Of2(new Cloud<Point3d>(
                    new Immutarray<Point3d>(Array.ConvertAll<double[], Point3d>(values, vals => new Point3d(vals[0], vals[1], vals[2]))))));
            }
            catch (Exception e)
            {
                // Catches reading and parsing failures, including those raised while the reader is
                // enumerated; nothing is rethrown, so callers see failure only through the Error
                // case.
                return CloudImport.NewError(e);
            }
        }

        /// <summary>
        /// Writes one point a line as "X Y Z", the format readCloud reads back.
        /// </summary>
        public static void writeCloud3d(string path, Cloud<Point3d> target)
        {
            // StreamWriter(path) overwrites any existing file. The using block closes the file
            // even when a write throws, but the exception still reaches the caller.
            using (StreamWriter writer = new StreamWriter(path))
            {
                foreach (Point3d p in target.Points)
                {
                    // Values are joined by single spaces, one of the separators SplitLine accepts.
                    writer.WriteLine(string.Join(" ", ToText(p.X), ToText(p.Y), ToText(p.Z)));
                }
            }
        }

        /// <summary>
        /// Writes one point a line as "X Y Z NX NY NZ", the order CreatePointNormal reads.
        /// </summary>
        public static void writeCloudNormal3d(string path, Cloud<PointNormal3d> target)
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                foreach (PointNormal3d p in target.Points)
                {
                    // Because the first line then holds six values, reading the file back gives a
                    // point-normal cloud again.
                    writer.WriteLine(string.Join(" ", ToText(p.Point.X), ToText(p.Point.Y), ToText(p.Point.Z),
                                                      ToText(p.Normal.X), ToText(p.Normal.Y), ToText(p.Normal.Z)));
                }
            }
        }

        // "R" keeps every digit, so a value reads back equal; like TokensToDoubles, it follows
        // the current culture.
        private static string ToText(double value)
        {
            return value.ToString("R");
        }

        // text file parser
        internal class TokensToDoubles : FSharpFunc<string[], double[]>
        {
            public override double[] Invoke(string[] tokens)
            {
                // Uses the invariant culture, so "1.5" reads the same in every locale; any
                // non-numeric token throws FormatException and fails the whole import.
                return Array.ConvertAll<string, double>(tokens, t => double.Parse(t, CultureInfo.InvariantCulture));
            }
        }

        internal class HasThreeOrMoreTokens : FSharpFunc<string[], bool>
        {
            public override bool Invoke(string[] tokens)
            {
                return tokens.Length >= 3; // XYZ
            }
        }

        internal class SplitLine : FSharpFunc<string, string[]>
        {
            public override string[] Invoke(string line)
            {
                // RemoveEmptyEntries makes a run of separators count as one, so "1,  2\t3" gives
                // three tokens and a blank line gives none.
                return line.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        internal class IsNotNull : FSharpFunc<string, bool>
        {
            public override bool Invoke(string line)
            {
                return line != null;
            }
        }

        /// <summary>
        /// Adapts a TextReader to SeqModule.InitializeInfinite. The index is ignored and each call
        /// consumes the next line, so results depend on call order, not on the index.
        /// </summary>
        internal class TextReaderLine : FSharpFunc<int, string>
        {
            private readonly TextReader stream;

            internal TextReaderLine(TextReader stream)
            {
                this.stream = stream;
            }

            public override string Invoke(int index)
            {
                return stream.ReadLine();
            }
        }

        /// <summary>
        /// readCloud reads only the first of these counts.
        /// </summary>
        internal class CountValues : FSharpFunc<double[], int>
        {
            public override int Invoke(double[] values)
            {
                return values.Length;
            }
        }

        /// <summary>
        /// Exported through MEF as a main-menu factory, it adds a "Point Cloud" folder with one
        /// import item that runs the OpenCloudFileDialog chain in the QuickAppContext.
        /// </summary>
        [Serializable]
        [Export(typeof(IMenuFactory))]
        public class PointCloudMainMenu : MenuFactory<QuickAppContext>
        {
            public override FSharpList<MenuItem> CreateMenuItems(QuickAppContext con)
            {
                var importItem = MenuItem.New("Import from text file",
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(con, null,
                        MoNo.Computations.cont.Run<Unit>(new OpenCloudFileDialog(con))),
                    null, null, null);
                return ListModule.OfArray(new[]
                {
                    MenuItem.Folder("Point Cloud", ListModule.OfArray(new[] { importItem }), null, null)
                });
            }
        }

        /// <summary>
        /// ReadCloudFromStream wraps this in Delay, so readCloud runs only when the context's
        /// AsyncRunner starts the async, not while the chain is being built. The read itself is
        /// synchronous inside that async.
        /// </summary>
        internal class ReadCloudAsync : FSharpFunc<Unit, FSharpAsync<CloudImport>>
        {
            private readonly StreamReader reader;

            internal ReadCloudAsync(StreamReader reader)
            {
                this.reader = reader;
            }

            public override FSharpAsync<CloudImport> Invoke(Unit unit)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<CloudImport>(readCloud(reader));
            }
        }

        /// <summary>
        /// Ends the error branch of ImportResultHandler with unit after the message step.
        /// </summary>
        internal class ReturnUnitCont : FSharpFunc<Unit, SessionCont>
        {
            public override SessionCont Invoke(Unit unit)
            {
                return MoNo.Computations.cont.Return<Unit>(null);
            }
        }

        internal class ImportResultHandler : FSharpFunc<CloudImport, SessionCont>
        {
            private readonly QuickAppContext con;

            internal ImportResultHandler(QuickAppContext con)
            {
                this.con = con;
            }

            /// <summary>
            /// On Error it shows a message containing the exception and adds nothing. On Ok it adds
            /// one Entry holding the cloud to the current document's entries. Anything not Error is
            /// cast to Ok, and anything not Choice2Of2 to Choice1Of2, which holds for the two-case
            /// types readCloud produces.
            /// </summary>
            public override SessionCont Invoke(CloudImport result)
            {
                var error = result as CloudImport.Error;
                if (error != null)
                {
                    return MoNo.Computations.cont.Bind<Unit, Unit>(
                        con.ShowErrorMessage(string.Format("点群のインポートに失敗しました： {0}", error.Item)),
                        new ReturnUnitCont());
                }

                var choice = ((CloudImport.Ok)result).Item;
                // Choice2Of2 holds the plain Point3d cloud and Choice1Of2 the point-normal cloud,
                // matching the cases readCloud builds.
                var points = choice as CloudChoice.Choice2Of2;
                if (points != null)
                {
                    con.Document.Val.Entries.Add(new Entry(points.Item));
                    return MoNo.Computations.cont.Zero();
                }

                var pointNormals = ((CloudChoice.Choice1Of2)choice).Item;
                con.Document.Val.Entries.Add(new Entry(pointNormals));
                return MoNo.Computations.cont.Zero();
            }
        }

        internal class ReadCloudFromStream : FSharpFunc<StreamReader, SessionCont>
        {
            private readonly QuickAppContext con;

            internal ReadCloudFromStream(QuickAppContext con)
            {
                this.con = con;
            }

            public override SessionCont Invoke(StreamReader reader)
            {
                // Runs the delayed read through the context's AsyncRunner and binds its result to
                // ImportResultHandler; this step does not close the reader.
                var read = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<CloudImport>(new ReadCloudAsync(reader));
                return MoNo.Computations.cont.Bind<CloudImport, Unit>(
                    MoNo.Cont.ofAsync<CloudImport>(((IContRunner)con).AsyncRunner, read),
                    new ImportResultHandler(con));
            }
        }

        internal class ReadCloudFromFile : FSharpFunc<string, SessionCont>
        {
            private readonly QuickAppContext con;

            internal ReadCloudFromFile(QuickAppContext con)
            {
                this.con = con;
            }

            public override SessionCont Invoke(string path)
            {
                // The StreamReader is opened when this step runs, before cont.Using. If the path
                // cannot be opened, the constructor throws here, outside readCloud's try, so no
                // Error result and no message from ImportResultHandler follow.
                return MoNo.Computations.cont.Using<StreamReader, Unit>(new StreamReader(path), new ReadCloudFromStream(con));
            }
        }

        internal class OpenCloudFileDialog : FSharpFunc<Unit, SessionCont>
        {
            private readonly QuickAppContext con;

            internal OpenCloudFileDialog(QuickAppContext con)
            {
                this.con = con;
            }

            public override SessionCont Invoke(Unit unit)
            {
                // The filter limits the dialog to .txt, .asc, .pts and .xyz files, and the chosen
                // path is bound to ReadCloudFromFile.
                return MoNo.Computations.cont.Bind<string, Unit>(
                    con.ShowOpenFileDialog("point cloud text file (*.txt;*.asc;*.pts;*.xyz)|*.txt;*.asc;*.pts;*.xyz"),
                    new ReadCloudFromFile(con));
            }
        }

        /// <summary>
        /// Context menu for entries holding a Cloud&lt;Point3d&gt;; the export item captures that
        /// cloud and runs SaveCloud3dDialog.
        /// </summary>
        [Serializable]
        [Export(typeof(IContextMenuFactory))]
        public class Cloud3dMenu : ContextMenuFactory<Cloud<Point3d>>
        {
            public override FSharpList<MenuItem> CreateMenuItems(Cloud<Point3d> target, Entry entry, ApplicationContext con)
            {
                var exportItem = MenuItem.New("text file (space separated X Y Z)",
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(con, null,
                        MoNo.Computations.cont.Run<Unit>(new SaveCloud3dDialog(target, con))),
                    null, null, null);
                return ListModule.OfArray(new[]
                {
                    MenuItem.Folder("Export", ListModule.OfArray(new[] { exportItem }), null, null)
                });
            }
        }

        internal class WriteCloud3dAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            private readonly Cloud<Point3d> target;
            private readonly string path;

            internal WriteCloud3dAsync(Cloud<Point3d> target, string path)
            {
                this.target = target;
                this.path = path;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The write runs synchronously once the delayed async starts. An I/O exception
                // thrown here leaves through the async and is not turned into a result.
                writeCloud3d(path, target);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Finishes the save chain with unit once the write step has completed.
        /// </summary>
        internal class ReturnUnit : FSharpFunc<Unit, SessionCont>
        {
            public override SessionCont Invoke(Unit unit)
            {
                return MoNo.Computations.cont.Return<Unit>(null);
            }
        }

        internal class SaveCloud3dHandler : FSharpFunc<string, SessionCont>
        {
            private readonly Cloud<Point3d> target;
            private readonly ApplicationContext con;

            internal SaveCloud3dHandler(Cloud<Point3d> target, ApplicationContext con)
            {
                this.target = target;
                this.con = con;
            }

            public override SessionCont Invoke(string path)
            {
                // Delay keeps the file from being written while the chain is built; the write
                // happens when the AsyncRunner starts the async.
                var write = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteCloud3dAsync(target, path));
                return MoNo.Computations.cont.Bind<Unit, Unit>(
                    MoNo.Cont.ofAsync<Unit>(((IContRunner)con).AsyncRunner, write),
                    new ReturnUnit());
            }
        }

        internal class SaveCloud3dDialog : FSharpFunc<Unit, SessionCont>
        {
            private readonly Cloud<Point3d> target;
            private readonly ApplicationContext con;

            internal SaveCloud3dDialog(Cloud<Point3d> target, ApplicationContext con)
            {
                this.target = target;
                this.con = con;
            }

            public override SessionCont Invoke(Unit unit)
            {
                // The filter accepts any file name, and the chosen path goes to
                // SaveCloud3dHandler.
                return MoNo.Computations.cont.Bind<string, Unit>(
                    con.ShowSaveFileDialog("text file (*.*)|*.*"),
                    new SaveCloud3dHandler(target, con));
            }
        }

        /// <summary>
        /// Same export flow as Cloud3dMenu for point-normal clouds, writing six values a line
        /// through writeCloudNormal3d.
        /// </summary>
        [Serializable]
        [Export(typeof(IContextMenuFactory))]
        public class CloudNormal3dMenu : ContextMenuFactory<Cloud<PointNormal3d>>
        {
            public override FSharpList<MenuItem> CreateMenuItems(Cloud<PointNormal3d> target, Entry entry, ApplicationContext con)
            {
                var exportItem = MenuItem.New("text file (space separated X Y Z)",
                    MoNo.Wpf.Cont.toWpfCommand<IReactive<bool>>(con, null,
                        MoNo.Computations.cont.Run<Unit>(new SaveCloudNormalDialog(target, con))),
                    null, null, null);
                return ListModule.OfArray(new[]
                {
                    MenuItem.Folder("Export", ListModule.OfArray(new[] { exportItem }), null, null)
                });
            }
        }

        internal class WriteCloudNormalAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            private readonly Cloud<PointNormal3d> target;
            private readonly string path;

            internal WriteCloudNormalAsync(Cloud<PointNormal3d> target, string path)
            {
                this.target = target;
                this.path = path;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The write runs synchronously when the delayed async starts, as in
                // WriteCloud3dAsync.
                writeCloudNormal3d(path, target);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal class ContinueWithUnit : FSharpFunc<Unit, SessionCont>
        {
            public override SessionCont Invoke(Unit unit)
            {
                return MoNo.Computations.cont.Return<Unit>(null);
            }
        }

        internal class SaveCloudNormalHandler : FSharpFunc<string, SessionCont>
        {
            private readonly Cloud<PointNormal3d> target;
            private readonly ApplicationContext con;

            internal SaveCloudNormalHandler(Cloud<PointNormal3d> target, ApplicationContext con)
            {
                this.target = target;
                this.con = con;
            }

            public override SessionCont Invoke(string path)
            {
                // Delays the write until the AsyncRunner starts it, then ends the chain with
                // ContinueWithUnit.
                var write = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteCloudNormalAsync(target, path));
                return MoNo.Computations.cont.Bind<Unit, Unit>(
                    MoNo.Cont.ofAsync<Unit>(((IContRunner)con).AsyncRunner, write),
                    new ContinueWithUnit());
            }
        }

        internal class SaveCloudNormalDialog : FSharpFunc<Unit, SessionCont>
        {
            private readonly Cloud<PointNormal3d> target;
            private readonly ApplicationContext con;

            internal SaveCloudNormalDialog(Cloud<PointNormal3d> target, ApplicationContext con)
            {
                this.target = target;
                this.con = con;
            }

            public override SessionCont Invoke(Unit unit)
            {
                return MoNo.Computations.cont.Bind<string, Unit>(
                    con.ShowSaveFileDialog("text file (*.*)|*.*"),
                    new SaveCloudNormalHandler(target, con));
            }
        }
    }
}
