/*
 * Checks the undo history, the dependency builder, nested progress scopes, error-report scopes and
 * the document serializer of the core library. Each history fact installs a fresh History through
 * ActiveHistoryWith before changing a Memorable. Doubler gives the builder a dependent that counts
 * its builds, and IntSerializer gives a registry an int serializer. The serializer facts write to
 * a temporary file and delete it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoNo.Core;
using MoNo.IO;
using Xunit;

namespace MoNo.Tests
{
    // MoNo.Progress (MoNo.FSharp) would hide MoNo.Core.Progress inside namespace MoNo.
    using Progress = MoNo.Core.Progress;

    // History, Builder, Progress and ErrorReport are static: these tests run one after another.
    [Collection("MoNo.Core statics")]
    public class Part006Tests
    {
        /// <summary>
        /// Dependent whose only source is the memorable. Build stores twice the source value and
        /// counts its runs, so a fact can tell a rebuild from a skipped one.
        /// </summary>
        private class Doubler : BreathObject, IBuild
        {
            private readonly Memorable<int> _src;
            public int Result, Builds;
            public Doubler(Memorable<int> src) { _src = src; }
            public IEnumerable<IBreath> Sources { get { yield return _src; } }
            public void Build() { Result = _src.Value * 2; ++Builds; }
        }

        /// <summary>
        /// Only the Guid is given here, and the rest comes from AbstractSerializer&lt;int&gt;.
        /// </summary>
        private class IntSerializer : AbstractSerializer<int>
        {
            public override Guid TargetGuid { get { return new Guid("0E1C6A53-5B5E-4D0B-8A51-6E2C0F9A7D11"); } }
        }

        /// <summary>
        /// Installs a new History as the active one and calls AddRef on the memorable, before any
        /// change the fact wants recorded.
        /// </summary>
        private static History ActiveHistoryWith(Memorable<int> m)
        {
            var h = new History();
            History.ActiveHistory = h;
            m.AddRef();
            return h;
        }

        [Fact]
        public void HistoryUndoRedoAndCancelAMemorableChange()
        {
            var m = new Memorable<int>(1);
            var h = ActiveHistoryWith(m);
            m.Value = 2;
            h.Commit();
            m.Value = 3;
            h.Commit();
            // The commits recorded 1 to 2 and 2 to 3, so Undo goes back to 2 and Redo forward to
            // 3.
            h.Undo();
            Assert.Equal(2, m.Value);
            h.Redo();
            Assert.Equal(3, m.Value);
            m.Value = 5;
            // Cancel drops the change to 5 that was never committed, and CurrentAge still counts
            // the two commits.
            h.Cancel();
            Assert.Equal(3, m.Value);
            Assert.Equal(2, h.CurrentAge);
        }

        [Fact]
        public void HistoryCapacityTrimKeepsUndoWorking()
        {
            var m = new Memorable<int>(1);
            var h = ActiveHistoryWith(m);
            for (var v = 2; v <= 4; v++) { m.Value = v; h.Commit(); }
            // After commits of 2, 3 and 4, lowering Capacity to 2 leaves one episode. One Undo
            // goes from 4 to 3, after which no undo is left but a redo is.
            h.Capacity = 2;
            Assert.Equal(1, h.Episodes.Count);
            h.Undo();
            Assert.Equal(3, m.Value);
            Assert.False(h.CanUndo);
            Assert.True(h.CanRedo);
        }

        [Fact]
        public void BuilderRebuildsADependentOnlyAfterItsSourceChanges()
        {
            var m = new Memorable<int>(1);
            var d = new Doubler(m);
            CoreUT.Build(d);
            Assert.Equal(2, d.Result);
            Assert.False(CoreUT.NeedToBuild(d));
            // With the source unchanged NeedToBuild is false and this Build does not run Doubler
            // again, so Builds stays 1. After the source becomes 5, one more build gives 5 * 2 =
            // 10.
            CoreUT.Build(d);
            Assert.Equal(1, d.Builds);
            m.Value = 5;
            Assert.True(CoreUT.NeedToBuild(d));
            CoreUT.Build(d);
            Assert.Equal(10, d.Result);
            Assert.Equal(2, d.Builds);
        }

        [Fact]
        public void NestedProgressReachesOne()
        {
            using (var root = Progress.Start("root"))
            {
                root.Step(0.5);
                using (var child = Progress.Push("child"))
                {
                    child.Step(0.5);
                    child.Step(0.5);
                    Assert.Equal(0.25, Progress.Value);
                }
                Assert.Equal(0.5, Progress.Value);
                root.Step(0.5);
                // An empty Push is expected to leave the value just under 1, at 0.99999. Only
                // disposing root brings it to 1.0 and clears IsBusy.
                using (Progress.Push()) { }
                Assert.Equal(0.99999, Progress.Value);
            }
            Assert.Equal(1.0, Progress.Value);
            Assert.False(Progress.IsBusy);
        }

        [Fact]
        public void ErrorReportCollectsErrorsOfTry()
        {
            IErrorReport report = null;
            // The callback receives the scope's report, which is read after disposal. Try returns
            // false when its action throws and records the error under its reporter name, with the
            // message "b: boom" and the thrown exception inside.
            using (ErrorReport.Push("outer", r => report = r))
            {
                Assert.True(ErrorReport.Try("a", () => { }));
                Assert.False(ErrorReport.Try("b", () => { throw new InvalidOperationException("boom"); }));
            }
            var error = report.Errors.Single();
            Assert.Equal("b", error.Reporter);
            Assert.Equal("b: boom", error.Message);
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }

        [Fact]
        public void ErrorReportNestedScopeHandsErrorsToItsParentAndNoScopeRethrows()
        {
            IErrorReport report = null;
            using (ErrorReport.Push("outer", r => report = r))
            {
                // A scope with a null callback passes its errors to the enclosing scope, and a Try
                // with no reporter name is recorded under the scope's name, "inner". Outside any
                // scope, Try rethrows.
                using (ErrorReport.Push("inner", null))
                {
                    ErrorReport.Try(null, () => { throw new Exception("x"); });
                }
            }
            Assert.Equal("inner", report.Errors.Single().Reporter);
            Assert.Throws<FormatException>(() => ErrorReport.Try("none", () => { throw new FormatException(); }));
        }

        [Fact]
        public void DocumentRoundTripKeepsSharing()
        {
            var registry = new SerializerRegistry();
            registry.RegisterSerializer(new IntSerializer());
            var shared = new object[] { 1, 2 };
            var path = Path.GetTempFileName();
            try
            {
                // shared appears twice in the root. After reading, both slots hold one instance,
                // so the object graph keeps its sharing.
                registry.WriteDocument(path, new object[] { shared, 7, shared, new[] { 3, 4 } });
                var root = (object[])registry.ReadDocument(path);
                Assert.Equal(7, root[1]);
                Assert.Same(root[0], root[2]);
                Assert.Equal(new object[] { 1, 2 }, (object[])root[0]);
                // An array of a value type keeps its elements too.
                Assert.Equal(new object[] { 3, 4 }, (object[])root[3]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DocumentProgressStepsAddUpToTheWhole()
        {
            // MoNo.IO.Serialization hands IProgressToken.Notify(stepweight) in as the callback.
            var registry = new SerializerRegistry();
            var steps = new List<double>();
            var path = Path.GetTempFileName();
            try
            {
                // Each callback value is a step weight. Over a whole write, and again over a whole
                // read, they add up to 1 within nine decimal places.
                registry.WriteDocumentProgressive(path, new object[] { new object[0], new object[0] }, steps.Add);
                Assert.Equal(1.0, steps.Sum(), 9);
                steps.Clear();
                registry.ReadDocumentProgressive(path, steps.Add);
                Assert.Equal(1.0, steps.Sum(), 9);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SerializerLookupWalksBaseTypes()
        {
            var registry = new SerializerRegistry();
            // A registry with nothing registered accepts string[] but not string, and writing a
            // lone string throws NotSupportedException.
            Assert.True(registry.IsSerializable(typeof(string[])));
            Assert.False(registry.IsSerializable(typeof(string)));
            var path = Path.GetTempFileName();
            Assert.Throws<NotSupportedException>(() => registry.WriteDocument(path, "text"));
            File.Delete(path);
        }

        [Fact]
        public void ReadDocumentRejectsAFileThatIsNotADocument()
        {
            var path = Path.GetTempFileName();
            try
            {
                // Text that is not a document is rejected with InvalidFormatException.
                File.WriteAllText(path, "solid cube\nendsolid cube\n");
                Assert.Throws<InvalidFormatException>(() => new SerializerRegistry().ReadDocument(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReadDocumentRejectsAnObjectOfAnUnknownSerializer()
        {
            var writer = new SerializerRegistry();
            writer.RegisterSerializer(new IntSerializer());
            var path = Path.GetTempFileName();
            try
            {
                writer.WriteDocument(path, new object[] { 1 });
                // A document written with IntSerializer cannot be read by a registry that lacks
                // it.
                Assert.Throws<InvalidFormatException>(() => new SerializerRegistry().ReadDocument(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
