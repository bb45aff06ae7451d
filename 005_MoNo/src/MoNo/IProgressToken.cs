/*
 * Disposable progress handle; Notify reports a step and Push opens a nested, captioned child
 * token.
 */
using MoNo;
using Microsoft.FSharp.Core;
using System;
namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IProgressToken : IDisposable
    {
        void Notify(Double stepweight);
        void Notify();
        IProgressToken Push(Double stepweight, string caption);
    }
}
