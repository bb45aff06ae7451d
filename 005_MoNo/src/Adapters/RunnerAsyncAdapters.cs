/*
 * Closures that turn C# callbacks taking a CancellationToken into F# Async computations tied to an
 * IContRunner. Each Invoke reads the token from the runner's AsyncRunner at the moment it runs,
 * not when the closure is constructed. A delegate therefore sees whichever token is current when
 * the async actually starts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MoNo;

namespace Adapters
{
	internal static partial class RunnerAsyncAdapters
	{
		[Serializable]
		internal partial class AsyncActionClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public IContRunner @this;
			public Action<CancellationToken> Action;

			internal AsyncActionClosure(IContRunner @this, Action<CancellationToken> action)
			{
				this.@this = @this;
				this.Action = action;
			}

			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				Action(@this.AsyncRunner.CancellationToken);
				// The action has already run synchronously inside Invoke, so Zero only has to
				// yield a completed Async of unit.
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		[Serializable]
		internal partial class AsyncTaskClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public IContRunner @this;
			public Func<CancellationToken, Task> TaskFunc;

			internal AsyncTaskClosure(IContRunner @this, Func<CancellationToken, Task> taskfunc)
			{
				this.@this = @this;
				this.TaskFunc = taskfunc;
			}

			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Calling the delegate starts the task here, and AwaitTask then waits on it, so a
				// faulted task surfaces its exception through the returned async.
				return FSharpAsync.AwaitTask(TaskFunc(@this.AsyncRunner.CancellationToken));
			}
		}

		[Serializable]
		internal partial class AsyncResultClosure<T> : FSharpFunc<Unit, FSharpAsync<T>>
		{
			public IContRunner @this;
			public Func<CancellationToken, T> ResultFunc;

			internal AsyncResultClosure(IContRunner @this, Func<CancellationToken, T> resultfunc)
			{
				this.@this = @this;
				this.ResultFunc = resultfunc;
			}

			public override FSharpAsync<T> Invoke(Unit unitVar)
			{
				// Unlike the task variants, the result is computed synchronously inside Invoke,
				// and Return only wraps the finished value.
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ResultFunc(@this.AsyncRunner.CancellationToken));
			}
		}

		[Serializable]
		internal partial class AsyncTaskResultClosure<T> : FSharpFunc<Unit, FSharpAsync<T>>
		{
			public IContRunner @this;
			public Func<CancellationToken, Task<T>> TaskResultFunc;

			internal AsyncTaskResultClosure(IContRunner @this, Func<CancellationToken, Task<T>> taskresultfunc)
			{
				this.@this = @this;
				this.TaskResultFunc = taskresultfunc;
			}

			public override FSharpAsync<T> Invoke(Unit unitVar)
			{
				return FSharpAsync.AwaitTask(TaskResultFunc(@this.AsyncRunner.CancellationToken));
			}
		}
	}
}
