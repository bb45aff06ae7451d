/*
 * Disposable contract holding a reporter object, its Error items and their count, and a Try call
 * that runs an action with a given reporter and returns a bool.
 */
using System;
using System.Collections.Generic;

namespace MoNo.Core
{
    public interface IErrorReport : IDisposable
    {
        object Reporter { get; }
        IEnumerable<Error> Errors { get; }
        int ErrorCount { get; }

        bool Try(object reporter, Action action);
    }
}
