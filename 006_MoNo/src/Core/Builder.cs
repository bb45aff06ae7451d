/*
 * Drives incremental building of a graph of dependents rooted at the shared task collection, using
 * the global breath count as a clock. Build visits only stale nodes and builds their dependent
 * sources first. It rebuilds a node only when some source carries a newer stamp. Rebuild first
 * advances the clock so every node is stale, then rebuilds them all. Both passes stamp each
 * processed node with the current count and then advance the clock, so values changed afterwards
 * compare as newer.
 */
using System;

namespace MoNo.Core
{
    public static class Builder
    {
        #region public

        public static BuildCollection Tasks { get { return _tasks; } }
        public static bool IsRunning { get { return _running; } }
        public static void Run() { using (var scope = Progress.Start("building ...")) { scope.Step(1.0); Build(); } }
        public static void RunRebuild() { using (var scope = Progress.Start("building ...")) { scope.Step(1.0); Rebuild(); } }

        public static void Build()
        {
            RunExclusive("Build", () =>
            {
                Build(_tasks);
                Breath.Increment();
            });
        }

        public static void Rebuild()
        {
            RunExclusive("Rebuild", () =>
            {
                Breath.Increment();
                Rebuild(_tasks);
                Breath.Increment();
            });
        }

        /// <summary>
        /// A call made while another pass is running returns without running the action. The flag
        /// is cleared in finally, so a throwing pass does not block later ones.
        /// </summary>
        private static void RunExclusive(object reporter, Action action)
        {
            if (!_running)
            {
                _running = true;
                try
                {
                    using (ErrorReport.Push(reporter))
                    {
                        action();
                    }
                }
                finally
                {
                    _running = false;
                }
            }
        }

        public static bool Build(IDependent node)
        {
            using (var scope = Sub.PushBuildProgress.Run(node))
            {
                return Build(node, scope);
            }
        }

        private static bool Build(IDependent node, BuildProgress progress)
        {
            // A node is entered only if its stamp is older than the clock and it has not been
            // visited in this pass; the footmark set keeps shared sources from being processed
            // twice.
            if (node.BreathCount < Breath.SystemBreathCount && progress.Footmarks.Add(node))
            {
                // 子のビルド
                var maxChildBreath = 0;
                foreach (var child in node.Sources)
                {
                    if (child is IDependent)
                    {
                        Build((IDependent)child, progress);
                    }
                    // Null sources are skipped. The newest stamp among the sources decides whether
                    // this node is out of date.
                    if (child != null)
                    {
                        maxChildBreath = Math.Max(maxChildBreath, child.BreathCount);
                    }
                }

                // 自身のビルド
                if (node.BreathCount < maxChildBreath)
                {
                    if (node is IBuild)
                    {
                        progress.Step((IBuild)node);
                        ErrorReport.Try(node, () =>
                        {
                            ((IBuild)node).Build();
                        });
                    }
                    // Nodes that are not IBuild are still stamped, so a collection becomes current
                    // once any of its sources changed.
                    node.Touch();
                    return true;
                }
            }
            return false;
        }

        public static void Rebuild(IDependent node)
        {
            using (var scope = Sub.PushRebuildProgress.Run(node))
            {
                Rebuild(node, scope);
            }
        }

        private static void Rebuild(IDependent node, BuildProgress progress)
        {
            // No footmarks are needed: after its first visit a node holds the current count, which
            // is no longer below the clock, so a second path to it is skipped. Unlike Build, the
            // node builds whether or not any source is newer.
            if (node.BreathCount < Breath.SystemBreathCount)
            {
                // 子のビルド
                foreach (var child in node.Sources)
                {
                    if (child is IDependent)
                    {
                        Rebuild((IDependent)child, progress);
                    }
                }
                // 自身のビルド
                if (node is IBuild)
                {
                    progress.Step((IBuild)node);
                    ErrorReport.Try(node, () =>
                    {
                        ((IBuild)node).Build();
                    });
                }
                node.Touch();
            }
        }

        public static bool NeedToBuild()
        {
            return NeedToBuild(_tasks);
        }

        public static bool NeedToBuild(IDependent node)
        {
            // Only a stale node can need work. A source needs work if it does so recursively or if
            // its stamp is newer than the node's. Nothing is built or stamped here.
            if (node.BreathCount < Breath.SystemBreathCount)
            {
                foreach (var source in node.Sources)
                {
                    if (source is IDependent && NeedToBuild((IDependent)source))
                    {
                        return true;
                    }
                    if (source != null && node.BreathCount < source.BreathCount)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
        #region fields

        private static readonly BuildCollection _tasks = new BuildCollection();
        private static bool _running = false;

        #endregion
    }
}
