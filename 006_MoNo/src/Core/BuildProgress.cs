/*
 * Carries the state of one build pass: an optional progress sink, the fraction each build step
 * reports, and the set of dependents already visited, so a shared node is processed once. With the
 * parameterless constructor Progress stays null, so Step and Dispose do nothing.
 */
using MoNo;
using MoNo.Core;
using System;
using System.Collections.Generic;

namespace MoNo.Core
{
    class BuildProgress : IDisposable
    {
        public readonly IProgress Progress;
        public readonly double EachBuildWeight;
        public readonly HashSet<IDependent> Footmarks = new HashSet<IDependent>();

        public BuildProgress()
        {
        }

        public BuildProgress(IProgress progress, int totalCount)
        {
            Progress = progress;
            EachBuildWeight = 1.0 / totalCount;
        }

        #region IDisposable

        public void Dispose()
        {
            if (Progress != null)
            {
                Progress.Dispose();
            }
        }

        #endregion

        public void Step(IBuild node)
        {
            if (Progress != null)
            {
                Progress.Step(EachBuildWeight);
            }
        }
    }
}
