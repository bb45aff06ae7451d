/*
 * Enumerable sequence of Episode values with a count and an int-keyed read-only indexer.
 */
using System.Collections.Generic;

namespace MoNo.Core
{
    public interface IEpisodeCollection : IEnumerable<Episode>
    {
        int Count { get; }
        Episode this[int age] { get; }
    }
}
