/*
 * Builds a BuildProgress sized by how many IBuild nodes in a dependency graph are out of date, or
 * one built with no arguments when Progress is not busy. The walk goes depth first from the given
 * node and visits each IDependent once. A node is stale when any source is stale or has a higher
 * BreathCount, and each stale IBuild node adds one.
 */
using MoNo.Core;
using System.Collections.Generic;

namespace MoNo.Core.Sub
{
    static class PushBuildProgress
    {
        public static BuildProgress Run(IDependent node)
        {
            if (Progress.IsBusy)
            {
                var p = Progress.Push();
                int count;
                GetTotalBuildWeights(node, out count);
                return new BuildProgress(p, count);
            }
            else
            {
                return new BuildProgress();
            }
        }

        static void GetTotalBuildWeights(IDependent root, out int count)
        {
            count = 0;
            GetTotalBuildWeights(root, new HashSet<IDependent>(), ref count);
        }

        static bool GetTotalBuildWeights(IDependent node, HashSet<IDependent> footmarks, ref int count)
        {
            // A node already seen returns true, so a repeated or cyclic path reads as stale to its
            // caller without being counted again.
            if (!footmarks.Add(node)) return true;

            // Nodes at or above the system count are treated as current, and their sources are not
            // walked.
            if (node.BreathCount < Breath.SystemBreathCount)
            {
                bool shouldBeBuild = false;
                foreach (var src in node.Sources)
                {
                    // The recursion is not skipped once staleness is known, so every source
                    // subtree still adds its own count.
                    if (src is IDependent && GetTotalBuildWeights((IDependent)src, footmarks, ref count))
                    {
                        shouldBeBuild = true;
                    }
                    if (src != null && node.BreathCount < src.BreathCount)
                    {
                        shouldBeBuild = true;
                    }
                }
                if (shouldBeBuild)
                {
                    if (node is IBuild)
                    {
                        ++count;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
