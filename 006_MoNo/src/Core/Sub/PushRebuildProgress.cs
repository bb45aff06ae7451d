/*
 * Builds a BuildProgress sized by the number of IBuild nodes reachable from the given node,
 * ignoring staleness, or one built with no arguments when Progress is not busy. A shared set makes
 * the walk visit each IDependent once, so shared sources and cycles are counted a single time.
 */
using System.Collections.Generic;

namespace MoNo.Core.Sub
{
    static class PushRebuildProgress
    {
        public static BuildProgress Run(IDependent node)
        {
            if (Progress.IsBusy)
            {
                var p = Progress.Push();
                int count;
                GetTotalRebuildWeights(node, out count);
                return new BuildProgress(p, count);
            }
            else
            {
                return new BuildProgress();
            }
        }

        static void GetTotalRebuildWeights(IDependent root, out int count)
        {
            count = 0;
            GetTotalRebuildWeights(root, new HashSet<IDependent>(), ref count);
        }

        static void GetTotalRebuildWeights(IDependent node, HashSet<IDependent> footmarks, ref int count)
        {
            if (footmarks.Add(node))
            {
                foreach (var src in node.Sources)
                {
                    if (src is IDependent)
                    {
                        GetTotalRebuildWeights((IDependent)src, footmarks, ref count);
                    }
                }
                // Counted after its sources: with A depending on B, both IBuild, the count is 2.
                if (node is IBuild)
                {
                    ++count;
                }
            }
        }
    }
}
