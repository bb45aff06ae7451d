/*
 * Tests the control layer's scene factory, cameras, progress reporting and operation driver under
 * xUnit. The scene factory tests register delegate factories for a small class hierarchy, check
 * which factory NewInstance chooses, and check how a Breath-wrapped value's scene is rebuilt. The
 * camera tests fit cameras to spheres and round-trip points between world and screen. The progress
 * tests run functions through a ProgressTokenSource, with and without cancellation. The operation
 * tests drive Operation objects through an OperationDriver, using a hand-made view context whose
 * mouse events a test fires itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MoNo.Ctrl;
using MoNo.Graphics;
using Xunit;

namespace MoNo.Tests
{
    public class Part002SceneFactoryTests
    {
        // SceneFactory takes its plug-in factories from CoreUT.PluginContainer, which scans every
        // assembly beside the tests; the WPF ones cannot load under Mono, so the container here
        // holds the studio's assemblies (MoNo*.dll) that load.
        static Part002SceneFactoryTests()
        {
            // An aggregate catalog lets each assembly that loads add its exports, while one that
            // fails is simply left out.
            var catalog = new AggregateCatalog();
            foreach (var file in Directory.GetFiles(".", "MoNo*.dll"))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    // GetCustomAttributes and GetTypes make an assembly whose attributes or types
                    // cannot be loaded throw here, inside the try, so it never reaches the
                    // catalog.
                    assembly.GetCustomAttributes(false);
                    assembly.GetTypes();
                    catalog.Catalogs.Add(new AssemblyCatalog(assembly));
                }
                catch (Exception) { }
            }
            // The static constructor runs once, before the class's first test, so every test here
            // composes from this one container.
            CoreUT.PluginContainer = new CompositionContainer(catalog);
        }

        /// <summary>
        /// Factories are registered for Shape and Box only, so Crate can only be served by the
        /// factory of its nearest registered base.
        /// </summary>
        private class Shape { }
        private class Box : Shape { }
        private class Crate : Box { }

        private class Named : IScene
        {
            /// <summary>
            /// Static, so a test can see which scene drew even when that scene was made inside a
            /// factory; the tests that read it all share it.
            /// </summary>
            public static string LastDrawn;
            public readonly string Name;
            public Named(string name) { Name = name; }
            public void Draw(ISceneContext sc) { LastDrawn = Name; }
        }

        [Fact]
        public void NewInstancePicksTheFactoryOfTheMostDerivedRegisteredType()
        {
            SceneFactory.AddSceneFactory(new DelegateSceneFactory<Shape>(s => new Named("shape")));
            SceneFactory.AddSceneFactory(new DelegateSceneFactory<Box>(b => new Named("box")));

            // Crate resolves to Box's factory and Shape to its own, so the lookup starts at the
            // value's own type and moves towards its bases until a factory is found.
            Assert.Equal("box", ((Named)SceneFactory.NewInstance(new Crate())).Name);
            Assert.Equal("shape", ((Named)SceneFactory.NewInstance(new Shape())).Name);
            // No factory: a scene stands for itself, anything else gives null.
            var scene = new Named("own");
            Assert.Same(scene, SceneFactory.NewInstance(scene));
            // A string has no factory and is not a scene, so NewInstance returns null rather than
            // throwing.
            Assert.Null(SceneFactory.NewInstance("no factory"));
        }

        [Fact]
        public void BreathSceneRebuildsFromTheCurrentValue()
        {
            SceneFactory.AddSceneFactory(new DelegateSceneFactory<Shape>(s => new Named("shape")));
            SceneFactory.AddSceneFactory(new DelegateSceneFactory<Box>(b => new Named("box")));
            var breath = new MoNo.Core.Breath<Shape>(new Crate());
            var scene = SceneFactory.NewInstance(breath);

            // The Breath's scene is built with CoreUT.Build before each Draw; after Value changes
            // to a plain Shape, the rebuild switches from Box's factory to Shape's.
            CoreUT.Build((MoNo.Core.IDependent)scene);
            // Named.Draw never reads its context, so null is enough here.
            scene.Draw(null);
            Assert.Equal("box", Named.LastDrawn);
            breath.Value = new Shape();
            CoreUT.Build((MoNo.Core.IDependent)scene);
            scene.Draw(null);
            Assert.Equal("shape", Named.LastDrawn);
        }
    }

    public class Part002CameraTests
    {
        /// <summary>
        /// 800 by 600, so the screen's middle pixel is (400, 300).
        /// </summary>
        private static readonly Size2i Screen = new Size2i(800, 600);

        [Fact]
        public void CameraDataFittedToASphereSeesItWhole()
        {
            var sphere = new Sphere3d(new Point3d(3, -2, 5), 4);
            var fitted = CameraFactory.NewInstance(sphere, Screen);
            // The rotation gives fitted a viewing position unlike a freshly made camera's, so the
            // later equalities only hold if ApplyTo carries that position over.
            fitted.Rotate(new Vector3d(1, 1, 0), 0.7);
            fitted.Fit(sphere);
            var camera = CameraFactory.NewInstance(sphere, Screen);
            new CameraData(fitted).ApplyTo(camera);
            // A copy starts where its source is and then moves alone.
            var copy = CameraFactory.NewInstance(camera);
            Assert.Equal(camera.ViewingPos, copy.ViewingPos);
            copy.Rotate(new Vector3d(0, 1, 0), 0.5);
            copy.ViewingScale *= 2;
            // Rotating and scaling the copy left camera unchanged, so it still matches the fitted
            // camera its CameraData came from.
            Assert.Equal(fitted.ViewingPos, camera.ViewingPos);
            Assert.Equal(fitted.ViewingScale, camera.ViewingScale);

            Assert.Equal(new Point2i(400, 300), camera.WorldToScreen(sphere.Center));
            var pos = camera.ViewingPos;
            // The six surface points along the view's U, V and N axes through the centre are the
            // sphere's extremes in screen x, y and depth, so each must fall inside the window and
            // in the 0-to-1 depth range.
            foreach (var axis in new[] { pos.U, -pos.U, pos.V, -pos.V, pos.N, -pos.N })
            {
                var p = camera.WorldToScreen3d(sphere.Center + sphere.Radius * axis);
                // Pixel centres run from 0 to size-1, so the window's edges lie half a pixel out.
                Assert.InRange(p.X, -0.5 - 1e-9, Screen.X - 0.5 + 1e-9);
                Assert.InRange(p.Y, -0.5 - 1e-9, Screen.Y - 0.5 + 1e-9);
                Assert.InRange(p.Z, -1e-9, 1 + 1e-9);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WorldAndScreenProjectionsRoundTrip(bool perspective)
        {
            var world = new Sphere3d(new Point3d(1, 2, 3), 10);
            var camera = CameraFactory.NewInstance(world, Screen);
            camera.Perspective = perspective;
            camera.Rotate(new Vector3d(0, 1, 1), 0.4);
            camera.Fit(world);

            var pt = new Point2i(123, 456);
            // A point taken at pixel (123, 456) and depth 0.3 must project back to the same pixel
            // and the same depth, to nine decimal places.
            var p = camera.ScreenToWorld(pt, 0.3);
            double depth;
            Assert.Equal(pt, camera.WorldToScreen(p, out depth));
            Assert.Equal(0.3, depth, 9);
        }
    }

    public class Part002ProgressTests
    {
        [Fact]
        public void ProgressTokenSourceRunsAProgressWithWeightedSteps()
        {
            var source = new ProgressTokenSource();
            var values = new List<double>();
            source.ProgressChanged += (s, e) => values.Add(e.Value);
            double afterHalf = -1;

            // Start returns the function's result, 42; ProgressChanged is raised as the run goes.
            var result = source.Start("job", Progress.ByFunc(token =>
            {
                // The pushed step is worth half the whole; once it is disposed the step counts as
                // finished, so the overall value reads 0.5 right after the using block.
                using (var half = token.Push(0.5, "half"))
                    half.Notify(0.5);
                afterHalf = source.CurrentValue;
                return 42;
            }));

            Assert.Equal(42, result);
            Assert.Equal(0.5, afterHalf, 9);
            // The first value reported is 0 and the last 1, whatever the steps in between.
            Assert.Equal(0.0, values[0]);
            Assert.Equal(1.0, values[values.Count - 1]);
            Assert.False(source.IsBusy);
        }

        [Fact]
        public void CancelStopsTheRunAtItsNextNotify()
        {
            var source = new ProgressTokenSource();
            // Cancel inside the running function does not stop it there; the Notify after it
            // throws OperationCanceledException, which Start lets through.
            Assert.Throws<OperationCanceledException>(() => source.Start("job", Progress.ByFunc(token =>
            {
                source.Cancel();
                token.Notify(0.1);
                return 0;
            })));
            // Even a cancelled run leaves the source no longer busy.
            Assert.False(source.IsBusy);
        }
    }

    // OperationDriver commits the active history (static) when an operation ends.
    [Collection("MoNo.Core statics")]
    public class Part002OperationTests
    {
        /// <summary>
        /// Lets a test send a mouse press, at (10, 20) with one click, to whatever operation
        /// listens on the view.
        /// </summary>
        private class Events : ViewEvents
        {
            public void Down(MouseButtons button)
            {
                FireMouseDown(this, new ViewMouseEventArgs(null, new MouseEventArgs(button, 1, 10, 20, 0)));
            }
        }

        /// <summary>
        /// A minimal view context: the holder collects the scenes of entered operations, and
        /// Invalidate and Refresh do nothing, since no window is drawn.
        /// </summary>
        private class Context : IViewContext
        {
            public readonly Events Source = new Events();
            public readonly SceneHolder Holder = new SceneHolder();
            public IViewEvents Events { get { return Source; } }
            public ISceneHolder Scenes { get { return Holder; } }
            public Cursor Cursor { get; set; }
            public void Invalidate() { }
            public void Refresh() { }
        }

        /// <summary>
        /// Turns fixed operations into the enumerator a driver runs one after another.
        /// </summary>
        private static IEnumerator<IOperation> Sequence(params IOperation[] ops)
        {
            return ((IEnumerable<IOperation>)ops).GetEnumerator();
        }

        [Fact]
        public void DriverRunsACompositeOperationToItsEnd()
        {
            var con = new Context();
            var first = new Operation(con);
            var second = new Operation(con);
            var scene = new SceneCollection();
            second.WorldScenes.Add(scene);
            var driver = new OperationDriver();
            var ended = 0;
            driver.Terminated += (s, e) => ++ended;

            // Run returns true on starting the sequence, and only the first operation is entered;
            // the second enters once the first exits.
            Assert.True(driver.Run(Sequence(first, second), null));
            Assert.True(first.IsEntered);
            first.Exit();
            Assert.False(first.IsEntered);
            Assert.True(second.IsEntered);
            // An entered operation's scenes are drawn with the view's.
            Assert.Contains(second.WorldScenes, con.Holder.WorldScenes);
            second.Exit();

            Assert.False(second.IsEntered);
            // Once an operation exits, its scenes leave the view's holder.
            Assert.DoesNotContain(second.WorldScenes, con.Holder.WorldScenes);
            Assert.False(driver.IsActive);
            // Terminated fires once for the whole sequence, not once per operation.
            Assert.Equal(1, ended);
        }

        [Fact]
        public void DriverAbortCancelsTheCompositeAndSkipsTheRest()
        {
            var con = new Context();
            var first = new Operation(con);
            var second = new Operation(con);
            var driver = new OperationDriver();
            var ended = 0;
            var succeeded = 0;
            first.Succeeded += (s, e) => ++succeeded;
            driver.Terminated += (s, e) => ++ended;

            driver.Run(Sequence(first, second), null);
            // Aborting while the first operation is entered ends it without success and never
            // enters the second.
            driver.Abort();

            Assert.False(first.IsEntered);
            Assert.False(second.IsEntered);
            Assert.False(driver.IsActive);
            Assert.Equal(1, ended);
            Assert.Equal(0, succeeded);
            // An empty sequence has nothing to start, so Run returns false.
            Assert.False(driver.Run(Sequence(), null));
        }

        [Fact]
        public void InterruptSuspendsTheRunningOperationUntilTheInterruptEnds()
        {
            var con = new Context();
            var running = new Operation(con);
            var interrupt = new Operation(con);
            var driver = new OperationDriver();

            driver.Run(running);
            // Interrupt suspends the running operation and makes the interrupting one active; when
            // that one exits, the suspended one resumes, still attached.
            driver.Interrupt(interrupt);
            Assert.True(running.IsSuspended);
            Assert.Same(interrupt, driver.ActiveOperation);

            interrupt.Exit();
            Assert.False(running.IsSuspended);
            Assert.True(running.IsAttached);
            Assert.Same(running, driver.ActiveOperation);

            // An interrupt, or a run, that ends inside its own Run leaves no dead session behind.
            var quick = new Operation(con);
            // quick exits from inside its own Entered handler, so it has already ended by the time
            // Interrupt or Run returns.
            quick.Entered += (s, e) => quick.Exit();
            driver.Interrupt(quick);
            Assert.Same(running, driver.ActiveOperation);
            Assert.False(running.IsSuspended);
            driver.Run(quick);
            Assert.False(driver.IsActive);

            // A suspended operation still ends on Abort: its scenes leave the view and it calls back.
            var view = new Context();
            var suspended = new Operation(view);
            var ended = 0;
            // Run with a callback starts the operation without a driver; the callback counts its
            // end.
            suspended.Run(() => ++ended);
            suspended.Suspend();
            suspended.Abort();
            Assert.False(suspended.IsEntered);
            Assert.Empty(view.Holder.WorldScenes);
            Assert.Equal(1, ended);
        }

        [Fact]
        public void MouseOperationEndsOnlyOnItsButton()
        {
            var con = new Context();
            var op = new LButtonDown(con);
            var driver = new OperationDriver();
            driver.Run(op);

            // A right press is seen, so EventType becomes MouseDown, but the operation stays
            // entered; only the left press ends it, and that press's arguments are kept.
            con.Source.Down(MouseButtons.Right);
            Assert.True(op.IsEntered);
            Assert.Equal(MouseOperations.MouseDown, op.EventType);
            con.Source.Down(MouseButtons.Left);
            Assert.False(op.IsEntered);
            Assert.Equal(MouseButtons.Left, op.EventArgs.Button);
            Assert.False(driver.IsActive);
        }
    }
}
