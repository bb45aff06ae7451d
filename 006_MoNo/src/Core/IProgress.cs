/*
 * Disposable progress target advanced by Step calls, each carrying a weight.
 */
using System;

namespace MoNo.Core
{
    public interface IProgress : IDisposable
    {
        void Step(double stepweight);
    }
}
